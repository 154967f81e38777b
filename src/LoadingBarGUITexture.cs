using UnityEngine;

/// <summary>
/// The start-up loading bar: its texture drawn across part of the screen, as wide as the progress.
/// </summary>
public class LoadingBarGUITexture : MonoBehaviour
{
	/// <summary>
	/// Cleared when the bar must not show at all, such as after a failed download.
	/// </summary>
	public static bool doShowBar = true;

	public bool visible = true;
	public Texture barTexture;
	public Rect normalisedArea = new Rect(0.1f, 0.9f, 0.8f, 0.02f);

	private float _widthPercentage;

	public void SetWidthPercentage(float percentage)
	{
		_widthPercentage = Mathf.Clamp01(percentage);
	}

	void OnGUI()
	{
		if (!visible || !doShowBar || barTexture == null)
		{
			return;
		}

		GUI.DrawTexture(new Rect(normalisedArea.x * Screen.width, normalisedArea.y * Screen.height, normalisedArea.width * Screen.width * _widthPercentage, normalisedArea.height * Screen.height), barTexture);
	}
}
