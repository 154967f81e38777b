/// <summary>
/// Shows, hides and enables one button object of a screen.
/// </summary>
public class ButtonManager
{
	private GUIEd_Object _buttonObject;

	public ButtonManager(GUIEd_Object buttonObject)
	{
		_buttonObject = buttonObject;
	}

	public GUIObject buttonGUIObject
	{
		get { return _buttonObject._object; }
	}

	/// <summary>
	/// Shows and enables the button, or hides and disables it, at once.
	/// </summary>
	public void enableDisable(bool doEnable)
	{
		_buttonObject.SetActive(doEnable);
		buttonGUIObject.active = doEnable;
	}

	/// <summary>
	/// The GUIEd_Object's isActive; the node follows on its next update.
	/// </summary>
	public bool isVisible
	{
		get { return _buttonObject.isActive; }
		set { _buttonObject.isActive = value; }
	}

	public bool isActive
	{
		get { return buttonGUIObject.active; }
	}
}
