/// <summary>
/// Names the two directions a fade can run in.
/// </summary>
public enum FadeType
{
	FADE_IN,
	FADE_OUT
}
