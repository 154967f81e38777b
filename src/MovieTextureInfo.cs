using UnityEngine;

/// <summary>
/// A movie shown through the IMGUI: its texture drawn over the whole screen.
/// </summary>
public class MovieTextureInfo
{
	public Texture movieTexture;

	public void onGUI()
	{
		if (movieTexture != null)
		{
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), movieTexture);
		}
	}
}
