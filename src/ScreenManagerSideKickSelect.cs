using UnityEngine;

/// <summary>
/// The sidekick screen: shows the chosen sidekick in the SidekickSelect rig; Back returns.
/// </summary>
public class ScreenManagerSideKickSelect : ScreenManagerBase {
	public static ScreenManagerSideKickSelect Instance;
	
	public static void ClearInstance() {
		Instance = null;
	}
	
	protected override void initialise() {
		Instance = this;
		base.initialise();
	}
	
	protected override void updateScreen() {
		if (Input.GetKeyUp(KeyCode.LeftArrow)) {
			OnBackButtonPressed();
		}
	}
	
	public void OnBackButtonPressed() {
		OnBackButtonRelease();
		Facades<FlowFacade>.Instance.FollowLink("Back");
	}
}
