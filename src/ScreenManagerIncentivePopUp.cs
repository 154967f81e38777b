/*
 * Holds five static show/hide flags for incentive markers and applies them to visibility groups
 * built from the screen's incentive_1 to incentive_5 objects. Other screens set the flags and call
 * RefreshDisplay, which can run before or after this screen is initialised.
 */
using UnityEngine;

public class ScreenManagerIncentivePopUp : ScreenManagerBase
{
	private static GUIScreenDock _incentiveScreenDock;
	private static VisibilityGroup[] incentiveVisibilityGroups;

	public static bool[] DO_SHOW_INCENTIVES = new bool[5];

    protected override void initialise()
	{
		incentiveVisibilityGroups = new VisibilityGroup[DO_SHOW_INCENTIVES.Length];

		for (int i = 0; i < DO_SHOW_INCENTIVES.Length; i++) {
			incentiveVisibilityGroups[i] = new VisibilityGroup(_screen.GetGUIObject(string.Format("incentive_{0}", (i + 1))));
		}

		RefreshDisplay();

		base.initialise();
    }

	/// <summary>
	/// Returns false while the dock cannot be found or the groups are not built yet, so callers can
	/// retry. The dock is activated when it is first found and then cached.
	/// </summary>
	public static bool RefreshDisplay()
	{
		if (_incentiveScreenDock == null) {
			_incentiveScreenDock = Facades<GUILayoutFacade>.Instance.GetDock("IncentivePopUp");
			if (_incentiveScreenDock != null) {
				_incentiveScreenDock.active = true;
			} else {
				return false;
			}
		}

		if (incentiveVisibilityGroups == null) {
			return false;
		}

		for (int i = 0; i < DO_SHOW_INCENTIVES.Length; i++) {
			incentiveVisibilityGroups[i].isVisible = DO_SHOW_INCENTIVES[i];
		}

		return true;
	}
}
