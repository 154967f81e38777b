/// <summary>
/// The upgrade screen's pages. The value is the page index, and the lower-case name is the store
/// product id.
/// </summary>
public enum UpgradePages
{
	P_LEVEL_PACK_ONE,
	P_ARMOUR_PACK_ONE,
	P_WEAPON_PACK_ONE,
	P_COMBO_PACK_ONE,
	P_SPORTS_PACK
}
