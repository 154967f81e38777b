/*
 * Wraps one statistic row: a background with a name label and a value label, all shown and hidden
 * together through isActive. Rows start hidden until StatisticScrollArea fills them.
 */
using UnityEngine;

public class StatBar {

	private bool _isActive = false;

	private GUIEd_Object background;
	private GUIEd_Object nameLabel;
	private GUIEd_Object valueLabel;

	public StatBar(GUIEd_Object background) {
		this.background = background;
		nameLabel = background.GetGUIObject("AchNameLabel");
		valueLabel = background.GetGUIObject("percentLbl");
		isActive = false;
	}

	public float barHeight {
		get { return background._object.screenBounds.height; }
	}

	public bool isActive {
		get { return _isActive; }
		set{
			_isActive = value;
			// The same flag goes to all three objects, so a row never shows only part of itself.
			background.isActive = _isActive;
			nameLabel.isActive = _isActive;
			valueLabel.isActive = _isActive;
		}
	}

	public void setText(string nameText, string valueText) {
		nameLabel.textid = nameText;
		nameLabel.PollTextProperties();
		valueLabel.textid = valueText;
		valueLabel.PollTextProperties();
	}
}
