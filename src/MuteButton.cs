/*
 * Switches a mute toggle between on and off looks. It sets a shader alpha on the root image and
 * the vertex colours of its "highlight" and "icon" children, which are looked up once in the
 * constructor.
 */
using UnityEngine;

public class MuteButton
{
	private GUIObject buttonRoot, highlight, icon;
	private GUIEd_Object buttonRootEd, highlightEd, iconEd;

	/// <summary>
	/// The root image is drawn at an alpha of 0.4 when on and 0.2 when off.
	/// </summary>
	float offRootAlpha = 0.2f;
	float onRootAlpha = 0.4f;

	Color highlightOnColour = new Color(0.60784316f, 0.9372549f, 0.011764706f);
	Color highlightOffColour = new Color(0.12941177f, 0.31764707f, 0.11372549f);
	
	Color iconOnColour = new Color(0.60784316f, 0.9372549f, 0.011764706f	);
	Color iconOffColour = new Color(0.2509804f, 0.5411765f, 0.16078432f);



	public MuteButton (GUIEd_Object buttonRoot)
	{
		buttonRootEd = buttonRoot;
		highlightEd = buttonRoot.GetGUIObject ("highlight");
		iconEd = buttonRoot.GetGUIObject ("icon");
	}

	public void turnOn()
	{
		setAlpha (buttonRootEd, onRootAlpha);
		setColour (highlightEd, highlightOnColour);
		setColour (iconEd, iconOnColour);
	}

	public void turnOff()
	{
		setAlpha (buttonRootEd, offRootAlpha);
		setColour (highlightEd, highlightOffColour);
		setColour (iconEd, iconOffColour);
	}

	Color setA(Color colour, float newA)
	{
		colour.a = newA;
		return colour;
	}

	/// <summary>
	/// All four corners get the same colour, so the fill is flat, and PollVertexColors then applies
	/// the change.
	/// </summary>
	void setColour(GUIEd_Object edObject, Color newColour)
	{
		edObject.bottomLeft = newColour;
		edObject.bottomRight = newColour;
		edObject.topLeft = newColour;
		edObject.topRight = newColour;
		edObject.PollVertexColors ();
	}

	/// <summary>
	/// Alpha goes straight into the image data's shader value, with no poll call after it.
	/// </summary>
	void setAlpha(GUIEd_Object edObject, float alpha)
	{
		edObject._object.imageData.alphaInShader = alpha;
	}
}
