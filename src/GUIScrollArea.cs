using DeepThought;
using UnityEngine;

/// <summary>
/// A GUIObject whose content scrolls by its "scrollX" and "scrollY" values. On initialise it tells
/// the buttons and draggers below it, by path, that input inside it is shifted by that scroll.
/// </summary>
public class GUIScrollArea : GUIObject, IGUIClippingArea
{
	private Neuron _insideMessage;

	public GUIScrollArea(Neuron parent, CreationParameters parameters)
		: base(parent, parameters)
	{
		_insideMessage = Extensions.CreateMessage(GUIInputButton.INSIDE_CLIPPING_AREA_STRING, DOWN_STRING);
	}

	public bool cursorIsInsideArea
	{
		get
		{
			GUILayoutFacade layout = Facades<GUILayoutFacade>.Instance;
			float screenHeight = layout != null ? layout.ScreenHeight : Screen.height;
			return screenBounds.Contains(new Vector2(Input.mousePosition.x, screenHeight - Input.mousePosition.y));
		}
	}

	public Vector2 inputPositionOffset
	{
		get
		{
			Neuron x = tryGetChild("scrollX");
			Neuron y = tryGetChild("scrollY");
			return new Vector2(x == null ? 0 : x.Number, y == null ? 0 : y.Number);
		}
	}

	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		base.onMessage(messageItem, resultItem);

		if (messageItem.getName() == INITIALISE_STRING)
		{
			_insideMessage.Text = getPath();
			message(_insideMessage);
		}
	}
}
