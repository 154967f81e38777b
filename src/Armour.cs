/// <summary>
/// Armour category names; ArmourFacade treats the first as default.
/// </summary>
public class Armour
{
	public static string[] ARMOUR_CATEGORY_STRINGS = new string[] { "armourDefault", "armourSeasonTwo", "armourPackOne", "armourPackTwo" };
}
