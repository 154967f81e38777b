using UnityEngine;

/// <summary>
/// The sidekick screen: shows the current sidekick's model on the SidekickSelect rig while it is
/// open; Back returns to the game menu.
/// </summary>
public class ScreenManagerSideKickSelect : ScreenManagerBase {
	/// <summary>
	/// Static so a scene load can drop it (ClearInstance) while the screen object lives on.
	/// </summary>
	private static GameObject allyHDInstance;
	
	public static void ClearInstance() {
		allyHDInstance = null;
	}
	
	protected override void onShow() {
		string allyName = Facades<PlayerDataFacade>.Instance.currentAllyName;
		AllyDefinition ally = AllyManager.Instance.GetAlly(allyName);
		if (allyName == "NoAlly" || ally == null || SidekickSelect.Instance == null) {
			return;
		}
		Transform rig = SidekickSelect.Instance.transform;
		allyHDInstance = ally.InstantiateHDPrefab(rig.position, rig.rotation, true);
	}
	
	protected override void onHide() {
		if (allyHDInstance != null) {
			PrefabSpawner.Destroy(allyHDInstance);
			allyHDInstance = null;
		}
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
