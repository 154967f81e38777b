using UnityEngine;

/// <summary>
/// Shown after the save instead of the end-of-wave screen once the game has been beaten (the final
/// wave of the last level won): it leads the player on to the upgrades, or back to the end of the
/// wave.
/// </summary>
public class ScreenManagerLeadAwayScreen : ScreenManagerBase {
	public static bool gameEnded(bool won) {
		if (!won || Facades<GameFacade>.Instance == null || !Facades<GameFacade>.Instance.IsFinalWave) {
			return false;
		}
		return Facades<GameFacade>.Instance.getCurrentLevelNumber() >= Facades<LevelSettingsFacade>.Instance.numLevels;
	}
	
	protected override void updateScreen() {
		if (Input.GetKeyUp(KeyCode.Return)) {
			OnUpgradeButtonPressed();
		} else if (Input.GetKeyUp(KeyCode.LeftArrow)) {
			OnBackButtonPressed();
		}
	}
	
	public void OnUpgradeButtonPressed() {
		OnSelectButtonRelease();
		Facades<FlowFacade>.Instance.FollowLink("Upgrade");
	}
	
	public void OnBackButtonPressed() {
		OnBackButtonRelease();
		Facades<FlowFacade>.Instance.FollowLink("Back");
	}
}
