/*
 * Holds the game's shared data in one lazily created object that any code reaches through
 * Instance: weapon, armour, enemy and ally definitions, death and explosion sounds, effect prefabs
 * and music resource names. It loads nothing itself, so its fields stay null until other code
 * assigns them.
 */
using UnityEngine;

[System.Serializable]
public class CachedObjectData
{
    public ObjectCache cacheObjectBelongsTo;
    public bool isActive;
}


public class ResourceLoader 
{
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
	
	public const string IN_GAME_MUSIC_RESOURCES_NAME	= "mu_ingame";
	public const string MENU_MUSIC_RESOURCES_NAME		= "mu_intro";

	public const string INFINITE_BRAIN_ATTACK_MUSIC_NAME = "Brain Attack 30 sec";
	
	public GameObject[] prefabTest;
	
	// Singleton pattern
	static ResourceLoader _instance;	
	
	/// <summary>
	/// The first read creates the object, and every later read returns that same object; as a plain
	/// class it belongs to no scene.
	/// </summary>
	public static ResourceLoader Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ResourceLoader();
			}
			return _instance;
		}
	}
}
