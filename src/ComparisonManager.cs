/// <summary>
/// Shows a stat of the item on display and how it differs from the equipped one: the value, the
/// signed difference and an up or down arrow for better or worse.
/// </summary>
public class ComparisonManager
{
	private GUIEd_Object _mainLabel;
	private GUIEd_Object _diffLabel;
	private GUIEd_Object _arrowUp;
	private GUIEd_Object _arrowDown;
	private bool _isVisible;

	public ComparisonManager(GUIEd_Object mainLabel, GUIEd_Object diffLabel, GUIEd_Object arrowUp, GUIEd_Object arrowDown, bool isVisible)
	{
		_mainLabel = mainLabel;
		_diffLabel = diffLabel;
		_arrowUp = arrowUp;
		_arrowDown = arrowDown;
		enableDisable(isVisible);
	}

	/// <summary>
	/// With lowerIsBetter a smaller value than the equipped one counts as better.
	/// </summary>
	public void setValues(int equippedValue, int shownValue, bool lowerIsBetter)
	{
		int difference = shownValue - equippedValue;

		_mainLabel.textid = shownValue.ToString();
		_mainLabel.PollTextProperties();
		_diffLabel.textid = difference == 0 ? " " : (difference > 0 ? "+" : string.Empty) + difference;
		_diffLabel.PollTextProperties();

		bool better = lowerIsBetter ? difference < 0 : difference > 0;
		_arrowUp.isActive = _isVisible && difference != 0 && better;
		_arrowDown.isActive = _isVisible && difference != 0 && !better;
	}

	public void enableDisable(bool doEnable)
	{
		_isVisible = doEnable;
		_mainLabel.isActive = doEnable;
		_diffLabel.isActive = doEnable;

		if (!doEnable)
		{
			_arrowUp.isActive = false;
			_arrowDown.isActive = false;
		}
	}
}
