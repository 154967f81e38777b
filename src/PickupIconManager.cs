/*
 * Shows one of eight pickup icons under a tracked pickup, chosen from the pickup's item name, and
 * hides the rest.
 */
using UnityEngine;
using System.Collections.Generic;

public class PickupIconManager : IconManager
{
    private static string[] ICON_NAMES =
	{
        "health_Pickup", 
        "speed_Pickup", 
        "damage_Pickup", 
        "autofire_Pickup", 
        "airstrike_Pickup", 
        "turret_Pickup", 
        "team_Pickup", 
        "grenade_Pickup"};
	
	/// <summary>
	/// Maps item names to indices into ICON_NAMES, with several keys sharing an icon: all turret
	/// keys use 5 and InvincibilityPickup uses 2.
	/// </summary>
	private static Dictionary<string, int> bounusKeyToIconIdx;
	static PickupIconManager()
	{
		bounusKeyToIconIdx = new Dictionary<string, int>{
			{"HealthPickup"  		, 0}
			, {"SpeedPickup"    	, 1}
			, {"PowerPickup"  		, 2}
			, {"AutoFirePickup"  	, 3}
			, {"Strike"				, 4}
			, {"TurretGun"    		, 5}
			, {"TurretFire" 		, 5}
			, {"TurretMissile"   	, 5}
			, {"TeamAssemble"   	, 6}
			, {"Grenade"   			, 7}
			, {"InvincibilityPickup", 2}
			, {"TurretBase"			, 5}
		};
	}
	
	
	private GUIEd_Object[] iconVisObjs;
	
	private int displayIndex;
	

	public PickupIconManager (GUIEd_Object baseObj) : base(baseObj)
	{
		iconVisObjs = new GUIEd_Object[ICON_NAMES.Length];
		
		for (int i = 0; i < ICON_NAMES.Length; i++)
		{
			iconVisObjs[i] = baseObj.GetGUIObject(ICON_NAMES[i]);
		}
	}
	
	public override void startTracking (GameObject objectToTrack, Camera cameraToUseForTracking)
	{
		base.startTracking (objectToTrack, cameraToUseForTracking);
		
		// SpecialEffectPickup is checked before ItemPickup. If the object has neither,
		// displayIndex keeps its previous value.
		SpecialEffectPickup specialPickup = objectToTrack.GetComponent<SpecialEffectPickup>();
		
		if (specialPickup != null)
		{
			setType (specialPickup.itemName);
			return;
		}
		
		ItemPickup itemPickup = objectToTrack.GetComponent<ItemPickup>();
		
		if (itemPickup != null)
		{
			setType (itemPickup.itemName);
			return;
		}
	}
		
	/// <summary>
	/// Unknown keys fall back to index 0. The index is stored even while hidden, so a later
	/// isVisible = true shows the right icon.
	/// </summary>
	public void setType (string pickUpKey)
	{
		if (!bounusKeyToIconIdx.ContainsKey(pickUpKey))
		{
			displayIndex = 0;
		}
		else
		{
			displayIndex = bounusKeyToIconIdx[pickUpKey];
		}
			
		if (!isVisible)
		{
			return;
		}
		
		for (int i = 0; i < iconVisObjs.Length; i++)
		{
			iconVisObjs[i].isActive = (i == displayIndex);
			iconVisObjs[i].isVisible = (i == displayIndex);
		}
	}
	
	public override bool isVisible
	{
		get
		{
			return icon.isActive;
		}
		// Turns the base object on or off, and turns on only the child at displayIndex when value
		// is true.
		set
		{
			icon._object.active = value;
			
			for (int i = 0; i < iconVisObjs.Length; i++)
			{
				iconVisObjs[i].isActive = value && (i == displayIndex);
				iconVisObjs[i].isVisible = value && (i == displayIndex);
			}
		}
	}
}
