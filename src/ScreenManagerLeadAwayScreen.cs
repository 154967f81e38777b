using UnityEngine;

/// <summary>
/// Shown after the save instead of the end-of-wave screen once the game has been beaten: the
/// final wave of the last level won. Continue goes on to the end-of-wave screen.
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
			OnContinuePressed();
		}
	}
	
	public void OnContinuePressed() {
		OnSelectButtonRelease();
		Facades<FlowFacade>.Instance.FollowLink("EndOfWave");
	}
}
