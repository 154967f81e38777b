/// <summary>
/// One row of an achievement list: its name, its progress and a tick once it is complete.
/// </summary>
public class AchievementBar
{
	private GUIEd_Object _background;
	private GUIEd_Object _nameLabel;
	private GUIEd_Object _valueLabel;
	private GUIEd_Object _completeIcon;

	public AchievementBar(GUIEd_Object background)
	{
		_background = background;
		// The three children are found once by these names; any may be missing, which is why
		// SetText and the icon check skip a null one.
		_nameLabel = background.GetGUIObject("AchNameLabel");
		_valueLabel = background.GetGUIObject("percentLbl");
		_completeIcon = background.GetGUIObject("CompleteIcon");
	}

	public void enableDisable(bool doEnable)
	{
		_background.isActive = doEnable;
	}

	public void displayAchievement(Achievement achievement)
	{
		LocalisationFacade localisation = Facades<LocalisationFacade>.Instance;
		// With no localisation facade, or an empty localised string, the row shows the
		// achievement's own name.
		string title = localisation != null ? localisation.GetStringOrEmpty("Achievement/" + achievement.Name) : null;

		SetText(_nameLabel, string.IsNullOrEmpty(title) ? achievement.Name : title);
		// Progress is clamped, then floored, so 0.456 shows 45%, 0.999 shows 99%, and only
		// completion shows 100%.
		SetText(_valueLabel, achievement.HasCompleted ? "100%" : UnityEngine.Mathf.FloorToInt(UnityEngine.Mathf.Clamp01(achievement.Progress) * 100) + "%");

		if (_completeIcon != null)
		{
			_completeIcon.isActive = achievement.HasCompleted;
		}
	}

	private static void SetText(GUIEd_Object label, string text)
	{
		if (label != null)
		{
			label.textid = text;
			label.PollTextProperties();
		}
	}
}
