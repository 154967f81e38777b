using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The shop's 3D carousel: steps through the armours and weapons the ResourceLoader holds and shows
/// the browsed armour, holding the browsed weapon, at the display point. Indices run from 1 to the
/// number displayed. Display row 0 is armour, 1 and 2 the weapon slots; the camera tether moves to
/// that row's point.
/// </summary>
public class ArmourViewManager : MonoBehaviour {
	public static ArmourViewManager Instance;
	
	private const string RIGHT_WRIST_PATH = "root/waist/middleSpine/rightArm/rightElbow/rightWrist";
	
	public Transform displayPoint;
	public Transform cameraTether;
	public Transform[] displayRowPoints;
	
	private List<ArmourDefinition> armours = new List<ArmourDefinition>();
	private List<WeaponDefinition> weapons = new List<WeaponDefinition>();
	private GameObject shownArmour;
	
	public int CurrentArmourIndex { get; private set; }
	public int CurrentWeaponIndex { get; private set; }
	public int CurrentWeaponSlot { get; private set; }
	
	public int NumDisplayArmours {
		get { return armours.Count; }
	}
	
	public int NumDisplayWeapons {
		get { return weapons.Count; }
	}
	
	public string CurrentArmourName {
		get { return armours.Count == 0 ? null : armours[CurrentArmourIndex - 1].armourName; }
	}
	
	public string CurrentWeaponName {
		get { return weapons.Count == 0 ? null : weapons[CurrentWeaponIndex - 1].weaponName; }
	}
	
	/// <summary>
	/// True when the browsed armour's category is one the player has.
	/// </summary>
	public bool IsCurrentArmourAvalible {
		get { return armours.Count > 0 && Facades<PlayerDataFacade>.Instance.getArmourCategories(true).Contains(armours[CurrentArmourIndex - 1].armourCategory); }
	}
	
	public bool IsCurrentWeaponAvalible {
		get { return weapons.Count > 0 && Facades<PlayerDataFacade>.Instance.getWeaponCategories(true).Contains(weapons[CurrentWeaponIndex - 1].weaponCategoryName); }
	}
	
	void Awake() {
		Instance = this;
	}
	
	void OnDestroy() {
		if (Instance == this) {
			Instance = null;
		}
	}
	
	/// <summary>
	/// Starts on the equipped armour and weapon one.
	/// </summary>
	public void init() {
		armours.Clear();
		weapons.Clear();
		if (ResourceLoader.Instance.armourDefinitions != null) {
			armours.AddRange(ResourceLoader.Instance.armourDefinitions);
		}
		if (ResourceLoader.Instance.weaponDefinitions != null) {
			weapons.AddRange(ResourceLoader.Instance.weaponDefinitions);
		}
		string equippedArmour = Facades<PlayerDataFacade>.Instance.currentArmour;
		CurrentArmourIndex = Mathf.Max(1, armours.FindIndex(a => a.armourName == equippedArmour) + 1);
		changeSlot(0);
	}
	
	public void moveArmourLeft() {
		CurrentArmourIndex = Mathf.Max(1, CurrentArmourIndex - 1);
		refreshArmours();
	}
	
	public void moveArmourRight() {
		CurrentArmourIndex = Mathf.Min(armours.Count, CurrentArmourIndex + 1);
		refreshArmours();
	}
	
	public void moveWeaponLeft() {
		CurrentWeaponIndex = Mathf.Max(1, CurrentWeaponIndex - 1);
		refreshArmours();
	}
	
	public void moveWeaponRight() {
		CurrentWeaponIndex = Mathf.Min(weapons.Count, CurrentWeaponIndex + 1);
		refreshArmours();
	}
	
	/// <summary>
	/// Browses the weapons from the one equipped in the slot.
	/// </summary>
	public void changeSlot(int slot) {
		CurrentWeaponSlot = slot;
		string equippedWeapon = Facades<PlayerDataFacade>.Instance.getWeapon(slot);
		CurrentWeaponIndex = Mathf.Max(1, weapons.FindIndex(w => w.weaponName == equippedWeapon) + 1);
		refreshArmours();
	}
	
	public void setDisplayRow(int row) {
		if (cameraTether != null && displayRowPoints != null && row >= 0 && row < displayRowPoints.Length) {
			cameraTether.position = displayRowPoints[row].position;
			cameraTether.rotation = displayRowPoints[row].rotation;
		}
	}
	
	public void refreshArmours() {
		clearAllArmours();
		if (armours.Count == 0) {
			return;
		}
		Transform point = displayPoint != null ? displayPoint : transform;
		shownArmour = armours[CurrentArmourIndex - 1].getHDInstance(point.position, point.rotation, true);
		shownArmour.transform.parent = point;
		if (weapons.Count > 0 && shownArmour.transform.Find(RIGHT_WRIST_PATH) != null) {
			ObjectPositionManager.setNewWeapon(weapons[CurrentWeaponIndex - 1], shownArmour);
		}
	}
	
	public void clearAllArmours() {
		if (shownArmour == null) {
			return;
		}
		ObjectPositionManager.removeCurrentWeapon(shownArmour);
		PrefabSpawner.Destroy(shownArmour);
		shownArmour = null;
	}
}
