using UnityEngine;

/// <summary>
/// Inspector settings of a distance-field text style (edge, outline, glow). Its GUITextStyle pushes
/// them into the materials of the text that uses it.
/// </summary>
[ExecuteInEditMode]
public class GUIEd_TextStyle : MonoBehaviour
{
	public float edge = 0.5f;
	public float aascale = 0.05f;
	public float outline = 0;
	public float outlinesize = 0;
	public float glowx = 0;
	public float glowy = 0;
	public float glowstart = 0;
	public float glowend = 0;
	public Color outlineColor = Color.black;
	public Color glowColor = Color.black;

	public GUITextStyle _style = null;

	public void Refresh(bool force)
	{
		if (_style == null)
		{
			_style = new GUITextStyle(this);
			force = true;
		}

		if (force)
		{
			_style.ConfigureShaders();
		}
	}
}
