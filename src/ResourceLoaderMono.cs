/*
 * Copies the resource arrays and prefabs set on this component into the shared ResourceLoader
 * object in Awake, then sets GameFacade's static feature flags, then destroys its own GameObject.
 * The copied data lives on in the static ResourceLoader.Instance, so code that reads those fields
 * still works after this object is gone. That holds only once this Awake has run; before that, the
 * fields hold whatever was last assigned, or null.
 */
using UnityEngine;

public class ResourceLoaderMono : MonoBehaviour 
{
	/// ====================================================
	/// Public: Used to specify different profiles for every scene
	/// ====================================================	
	///

	public WeaponDefinition[] weaponDefinitions;
	public WeaponDefinition[] noveltyWeaponDefinitions;
	public ArmourDefinition[] armourDefinitions;
	public EnemyDefinition[] brainDefinitions;
	public EnemyDefinition[] henchmenDefinitions;
	public AllyDefinition[] allyDefinitions;
	public GameObject heroIndicator;
	public AudioAndVolume[] brainDeathSounds;
	public AudioAndVolume[] enemyHenchmanDeathSounds;
	public AudioAndVolume[] enemyHenchmanExplodeSounds;
	public AudioAndVolume[] heroDeathSounds;
	public AudioAndVolume[] heroExplodeSounds;
	public GameObject hitFxPrefab;
	public GameObject explodeFxPrefab;
	
	public GameObject camAndPosition;	
	
	public GameObject[] prefabTest;
	
	/// <summary>
	/// Awake runs as the object loads, before Start on objects in the same scene, so their Start
	/// code sees the resources supplied here. Each assignment copies the array reference, not its
	/// contents, and replaces whatever an earlier loader assigned.
	/// </summary>
	public void Awake()
	{		
		if (Debug.isDebugBuild)
		{
			Debug.Log("ResourceLoaderMono: Resources initialised.");
		}		
		ResourceLoader.Instance.weaponDefinitions = weaponDefinitions;
		ResourceLoader.Instance.noveltyWeaponDefinitions = noveltyWeaponDefinitions;		
		ResourceLoader.Instance.armourDefinitions = armourDefinitions;
		ResourceLoader.Instance.brainDefinitions = brainDefinitions;
		ResourceLoader.Instance.henchmenDefinitions = henchmenDefinitions;
		ResourceLoader.Instance.allyDefinitions = allyDefinitions;
		ResourceLoader.Instance.heroIndicator = heroIndicator;
		ResourceLoader.Instance.brainDeathSounds = brainDeathSounds;
		ResourceLoader.Instance.enemyHenchmanDeathSounds = enemyHenchmanDeathSounds;
		ResourceLoader.Instance.enemyHenchmanExplodeSounds = enemyHenchmanExplodeSounds;
		ResourceLoader.Instance.heroDeathSounds = heroDeathSounds;
		ResourceLoader.Instance.heroExplodeSounds = heroExplodeSounds;		
		ResourceLoader.Instance.hitFxPrefab = hitFxPrefab;
		ResourceLoader.Instance.explodeFxPrefab = explodeFxPrefab;
		ResourceLoader.Instance.camAndPosition = camAndPosition;	
		ResourceLoader.Instance.prefabTest = prefabTest;
		
		// These are static fields, so each value set here lasts for the rest of the run unless
		// other code or a later loader changes it.
		GameFacade.DO_ENABLE_ALL_UPGRADES_BY_DEFAULT = true;
		
		// FEATURES -========================================		
		GameFacade.DO_ENABLE_ADS								= true;
		GameFacade.DO_ENABLE_ANALYTICS							= true;
		GameFacade.DO_ENABLE_HIGH_SCORES_SCREEN					= true;
		GameFacade.DO_ENABLE_SIGN_IN							= false;
		GameFacade.DO_ENABLE_INVITES							= false;
		GameFacade.DO_ENABLE_UPGRADES							= true;
		
		// Pack One/Two -====================================
		
		// Fun season		
		GameFacade.DO_ENABLE_PACK_ONE_ARMOURS					= true;
		GameFacade.DO_ENABLE_PACK_ONE_WEAPONS					= true;
		
		// Sports Season
		GameFacade.DO_ENABLE_SPORTS_PACK_LEVEL					= true;		
		GameFacade.DO_ENABLE_SPORTS_PACK_WEAPONS				= true;
		
		// Season Two -======================================
		GameFacade.DO_SHOW_SEASON_TWO_LEVELS					= false;			
		// Season two levels are both hidden and disabled here; showing and enabling them are
		// controlled by separate flags.
		GameFacade.DO_ENABLE_SEASON_TWO_LEVELS					= false;
		GameFacade.DO_ENABLE_SEASON_TWO_ALLIES					= false;
		GameFacade.DO_ENABLE_SEASON_TWO_WEAPONS					= false;
		GameFacade.DO_ENABLE_SEASON_TWO_ARMOURS					= false;
		
		// Season Three
		
		GameFacade.DO_ENABLE_PACK_TWO_ARMOURS					= false;
		GameFacade.DO_ENABLE_PACK_TWO_WEAPONS					= false;
		
		//============================================================================
		// End: FEATURES ---		
		//============================================================================
		
		// Having passed the resources to the static resource loader instance we can now delete ourselves
		Destroy(this.gameObject);
    }
}
