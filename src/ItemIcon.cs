/*
 * Shows one pickup icon out of a fixed set of child objects. The constructor looks up one child
 * per path, in array order, and a dictionary maps item keys to positions in that same order.
 * setItemIcon selects an index and shows it; an unknown key makes the Dictionary indexer throw
 * KeyNotFoundException.
 */
using System.Collections.Generic;

public class ItemIcon
{
	private const string ICON_PREFIX = "pickup_";

	private static string[] iconPaths = new string[] {
		"pickup_health",
		"pickup_speed",
		"pickup_power",
		"pickup_autofire",
		"pickup_grenade",
		"pickup_turretGun",
		"pickup_turretFire",
		"pickup_turretMissile",
		"pickup_strike",
		"pickup_teamAssemble",
		"pickup_turretBomb",
		"pickup_invincibility"};
	/// <summary>
	/// Each index must match the position of the matching path in iconPaths, because it selects an
	/// entry of itemIconVisibilityObjs.
	/// </summary>
	private static Dictionary<string, int> bounusKeyToIconIdx = new Dictionary<string, int>() {
		{"HealthPickup", 0},
		{"SpeedPickup", 1},
		{"PowerPickup", 2},
		{"AutoFirePickup", 3},
		{"Grenade", 4},
		{"TurretGun", 5},
		{"TurretFire", 6},
		{"TurretMissile", 7},
		{"Strike", 8},
		{"TeamAssemble", 9},
		{"TurretBase", 10},
		{"InvincibilityPickup", 11},
	};

	private int displayItemIndex;
	private List<GUIEd_Object> itemIconVisibilityObjs;

	public ItemIcon (GUIEd_Object itemIconObj)
	{
		itemIconVisibilityObjs = new List<GUIEd_Object> ();
		foreach (string itemIconPath in iconPaths) {
			itemIconVisibilityObjs.Add (itemIconObj.GetGUIObject (itemIconPath));
		}
	}

	public void setItemIcon(string itemName)
	{
		displayItemIndex = bounusKeyToIconIdx [itemName];
		isVisible = true;
	}

	public bool isVisible
	{
		set
		{
			for(int i = 0; i < itemIconVisibilityObjs.Count; i++)
			{
				// Only the selected index can be visible. Setting false hides all of them, and the
				// selection is kept for the next true.
				itemIconVisibilityObjs[i].isVisible = value && displayItemIndex == i;
			}
		}
	}
}
