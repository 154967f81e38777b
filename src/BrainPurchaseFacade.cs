/*
 * Turns completed in-app purchases into rewards: a currency grant sized by pack type, plus the
 * armour, weapon and level categories each pack unlocks. completePurchase and unlockContent
 * override PurchaseFacade hooks. completePurchase grants currency, marks the product owned, then
 * calls unlockContent for the same id. On initialise, a game-wide flag can unlock the everything
 * pack's content up front without any currency. Every unlock and currency change goes to the
 * registered PlayerDataFacade instance.
 */
using UnityEngine;

public class BrainPurchaseFacade : PurchaseFacade
{
    /// <summary>
    /// Both switches below match on these ids, so they must equal
    /// ProductInformation.internalProductId exactly for a case to run.
    /// </summary>
    public const string WEAPON_PACK_INTERNAL_ID = "WeaponPackOne";
    public const string ARMOUR_PACK_INTERNAL_ID = "ArmourPackOne";
    public const string LEVEL_PACK_INTERNAL_ID = "LevelPackOne";
	public const string COMBO_PACK_INTERNAL_ID = "ComboPackOne";
    public const string SPORTS_PACK_INTERNAL_ID = "SportsPack";
    public const string COMBO_PACK_TWO_INTERNAL_ID = "ComboPackTwo";
    public const string EVERYTHING_PACK_INTERNAL_ID = "EverythingPack";

    /// <summary>
    /// Currency granted on first purchase. Any id not named in completePurchase's switch, including
    /// the weapon, armour and level packs, gets POINTS_FOR_INDIVIDUAL_PACKS.
    /// </summary>
    public const int POINTS_FOR_EVERYTHING_PACK = 2000;
    public const int POINTS_FOR_INDIVIDUAL_PACKS = 300;
    public const int POINTS_FOR_SPORTS_PACK = 1000;
    public const int POINTS_FOR_MULTI_PACK = 1000;

    public BrainPurchaseFacade(DeepThought.Neuron parent, DeepThought.CreationParameters parameters)
        : base(parent, parameters)
    {
        // Registers under Facades<BrainPurchaseFacade>, the same lookup this class uses to reach
        // PlayerDataFacade.
        Facades<BrainPurchaseFacade>.Register(this);
    }

    public override void onMessage(DeepThought.Neuron messageItem, DeepThought.Neuron resultItem)
    {
        // The base class handles every message before the initialise check below.
        base.onMessage(messageItem, resultItem);

        if (messageItem.getName() == INITIALISE_STRING)
        {
            bespokeInitialise();
        }
    }

    private void bespokeInitialise()
    {
        // When the flag is set, the everything pack's content is unlocked on initialise without
        // granting currency or marking any product owned.
        if (GameFacade.DO_ENABLE_ALL_UPGRADES_BY_DEFAULT)
        {
            unlockContent(EVERYTHING_PACK_INTERNAL_ID);
        }
    }

    protected override void completePurchase(ProductInformation productInfo)
    {
        // This guard makes the grant happen once per product, so a repeated completion for an
        // owned product changes nothing.
        if (productInfo.isOwned)
        {
            return;
        }

        // Example: ComboPackOne and ComboPackTwo share one case and each give 1000, SportsPack
        // gives 1000, EverythingPack gives 2000, and WeaponPackOne falls to the default and gives
        // 300.
        switch (productInfo.internalProductId)
        {
            case EVERYTHING_PACK_INTERNAL_ID:
                if (Debug.isDebugBuild)
                {
                    Debug.Log("UpgradeScreen: Gifting player [" + POINTS_FOR_EVERYTHING_PACK + "] points.");
                }

                Facades<PlayerDataFacade>.Instance.changeCurrency(POINTS_FOR_EVERYTHING_PACK);
                break;

            case SPORTS_PACK_INTERNAL_ID:
                if (Debug.isDebugBuild)
                {
                    Debug.Log("UpgradeScreen: Gifting player [" + POINTS_FOR_SPORTS_PACK + "] points.");
                }

                Facades<PlayerDataFacade>.Instance.changeCurrency(POINTS_FOR_SPORTS_PACK);
                break;

            case COMBO_PACK_TWO_INTERNAL_ID:
            case COMBO_PACK_INTERNAL_ID:
                if (Debug.isDebugBuild)
                {
                    Debug.Log("UpgradeScreen: Gifting player [" + POINTS_FOR_MULTI_PACK + "] points.");
                }

                Facades<PlayerDataFacade>.Instance.changeCurrency(POINTS_FOR_MULTI_PACK);
                break;

            default:
                if (Debug.isDebugBuild)
                {
                    Debug.Log("UpgradeScreen: Gifting player [" + POINTS_FOR_INDIVIDUAL_PACKS + "] points.");
                }

                Facades<PlayerDataFacade>.Instance.changeCurrency(POINTS_FOR_INDIVIDUAL_PACKS);
                break;
        }

        productInfo.isOwned = true;

        // Initialise uses the same method, so a purchase and the default unlock grant identical
        // categories.
        unlockContent(productInfo.internalProductId);

        updateDebugDisplay();
    }

    /// <summary>
    /// Unknown ids fall to the empty default and unlock nothing. The everything pack's set is the
    /// union of every other case, and ComboPackOne's set is the union of the armour, weapon and
    /// level pack cases.
    /// </summary>
    protected override void unlockContent(string productInternalId)
    {

        switch (productInternalId)
        {
            case COMBO_PACK_INTERNAL_ID:
				Facades<PlayerDataFacade>.Instance.unlockArmourCategory(Armour.ARMOUR_CATEGORY_STRINGS[2]);
                Facades<PlayerDataFacade>.Instance.unlockWeaponCategory(Weapon.WEAPON_CATEGORY_STRINGS[2]);
				Facades<PlayerDataFacade>.Instance.unlockLevelCategory("levelPackOne");
				break;

            case ARMOUR_PACK_INTERNAL_ID:
				Facades<PlayerDataFacade>.Instance.unlockArmourCategory(Armour.ARMOUR_CATEGORY_STRINGS[2]);
				break;

			case WEAPON_PACK_INTERNAL_ID:
                Facades<PlayerDataFacade>.Instance.unlockWeaponCategory(Weapon.WEAPON_CATEGORY_STRINGS[2]);
				break;

            case LEVEL_PACK_INTERNAL_ID:
                Facades<PlayerDataFacade>.Instance.unlockLevelCategory("levelPackOne");
				break;

            case SPORTS_PACK_INTERNAL_ID:
                Facades<PlayerDataFacade>.Instance.unlockWeaponCategory(Weapon.WEAPON_CATEGORY_STRINGS[4]);
                Facades<PlayerDataFacade>.Instance.unlockLevelCategory("levelPackThree");
				break;

            case COMBO_PACK_TWO_INTERNAL_ID:
                Facades<PlayerDataFacade>.Instance.unlockArmourCategory(Armour.ARMOUR_CATEGORY_STRINGS[3]);
                Facades<PlayerDataFacade>.Instance.unlockWeaponCategory(Weapon.WEAPON_CATEGORY_STRINGS[3]);
                Facades<PlayerDataFacade>.Instance.unlockLevelCategory("levelPackTwo");
				break;

            // Keep this list in step with the other cases whenever a pack's contents change.
            case EVERYTHING_PACK_INTERNAL_ID:
                Facades<PlayerDataFacade>.Instance.unlockArmourCategory(Armour.ARMOUR_CATEGORY_STRINGS[2]); 
                Facades<PlayerDataFacade>.Instance.unlockArmourCategory(Armour.ARMOUR_CATEGORY_STRINGS[3]); 
                Facades<PlayerDataFacade>.Instance.unlockWeaponCategory(Weapon.WEAPON_CATEGORY_STRINGS[2]);
                Facades<PlayerDataFacade>.Instance.unlockWeaponCategory(Weapon.WEAPON_CATEGORY_STRINGS[3]);
                Facades<PlayerDataFacade>.Instance.unlockWeaponCategory(Weapon.WEAPON_CATEGORY_STRINGS[4]);
                Facades<PlayerDataFacade>.Instance.unlockLevelCategory("levelPackOne");
                Facades<PlayerDataFacade>.Instance.unlockLevelCategory("levelPackThree");
                Facades<PlayerDataFacade>.Instance.unlockLevelCategory("levelPackTwo");
				break;

			default:
				break;
		}
	}
}
