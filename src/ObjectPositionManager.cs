/*
 * Keeps one handled GameObject following an anchor Transform, and can also glide the anchor to a
 * new local position while carrying the handled object along. Each frame, update either advances
 * that eased anchor move and shifts the handled object by the same world-space delta, or pulls the
 * object toward the anchor's position plus an offset. manageNewGameObject sets the handled object
 * and its offset. clear destroys the object together with its weapon and shadow children, and
 * removeObject hands it back without destroying it. The static helpers attach shadow or
 * hero-indicator objects that follow a skeleton bone, and swap or remove the weapon under the
 * right-wrist bone.
 */
using UnityEngine;

public class ObjectPositionManager
{
	public const string HERO_INDICATOR_RESOURCES_LOCATION 		= "HeroIndicator";
	public const string SHADOW_PREFAB_RESOURCES_LOCATION 		= "Shadow";
	public const string SHADOW_BRAIN_PREFAB_RESOURCES_LOCATION 	= "ShadowBrain";
	
	/// <summary>
	/// Child paths that removeShadow searches: both the prefab names and their "(Clone)" instance
	/// names, as direct children and under ShadowHolder.
	/// </summary>
	private static string[] SHADOW_PATHS = 
	{
		"Shadow",
		"Shadow(Clone)",
		"ShadowBrain",
		"ShadowBrain(Clone)",
		"ShadowRenderTex",
		"ShadowRenderTex(Clone)",
		"ShadowHolder/Shadow",
		"ShadowHolder/Shadow(Clone)",
		"ShadowHolder/ShadowRenderTex",
		"ShadowHolder/ShadowRenderTex(Clone)",
		"HeroIndicator",
		"HeroIndicator(Clone)",
	};
	
	
	//MAIN INFORMATION
	public Transform position;
	/// <summary>
	/// Null when nothing is handled; update, clear and both setWeapon overloads return early in
	/// that case.
	/// </summary>
	public GameObject gameObjectHandled = null;
	
	//MOVEMENT
	private Vector3 selfMoveStartPos;
	/// <summary>
	/// Both values are local positions of position, captured when moveToNewLocalPosition is called.
	/// </summary>
	private Vector3 selfMoveTargetPos;
	
	private Vector3 startPosition;
	/// <summary>
	/// World-space offset added to the anchor's position while tracking, taken from the handled
	/// object's ObjectPositionOffset, or zero if it has none.
	/// </summary>
	private Vector3 offset;
	
	private float moveTime = 0.3f;
	
	private float selfMoveTime;
	/// <summary>
	/// selfMoveTime counts down from selfMoveDuration, and update turns their ratio into progress
	/// t.
	/// </summary>
	private float selfMoveDuration;
	private float currentMoveTime;
	
	/// <summary>
	/// While true, update runs only the anchor move and skips tracking for that frame.
	/// </summary>
	private bool isSelfMoving;
	
	//DELAY FRAME
	public bool doDelayFrame;
	
	public ObjectPositionManager (Transform position, float moveTime = 0.3f)
	{
		this.offset = Vector3.zero;
		this.position = position;
		this.moveTime = moveTime;
	}
	
	/// <summary>
	/// A null argument is ignored and keeps the current handled object; a non-null one replaces the
	/// reference without destroying the previous object.
	/// </summary>
	public void manageNewGameObject (GameObject objectToHandle)
	{
		if (objectToHandle == null)
		{
			return;
		}
		
		gameObjectHandled = objectToHandle;
		
		ObjectPositionOffset posOffset = gameObjectHandled.GetComponent<ObjectPositionOffset>();
		
		if (posOffset != null)
		{
			offset = posOffset.offset;
		}
		else
		{
			offset = Vector3.zero;
		}
		
		startPosition = objectToHandle.transform.position;
		
		currentMoveTime = moveTime;
	}
	
	/// <summary>
	/// Starting a move during another move restarts from the current local position. A duration of
	/// 0 finishes on the next update: -deltaTime/0 is negative infinity, so 1 minus it clamps to t
	/// = 1.
	/// </summary>
	public void moveToNewLocalPosition (Vector3 newLocalPosition, float selfMoveTime)
	{
		selfMoveStartPos = position.localPosition;
		selfMoveTargetPos = newLocalPosition;
		
		this.selfMoveTime = selfMoveTime;
		this.selfMoveDuration = selfMoveTime;
		
		isSelfMoving = true;
	}
	
	public void update ()
	{
		if(doDelayFrame == true)
		{
			doDelayFrame = false;
			return;
		}
		
		if (isSelfMoving)
		{
			selfMoveTime -= Time.deltaTime;
			
			// Example: with a duration of 0.5 and 0.1 s elapsed, selfMoveTime is 0.4 and t = 1 -
			// 0.8 = 0.2.
			float t = Mathf.Clamp01(1 - (selfMoveTime / selfMoveDuration));
			
			// The world position is recorded before the local position changes, so the handled
			// object gets the true world delta even under a moved or rotated parent.
			Vector3 returnVector = position.position;
		
			position.localPosition = Vector3.Lerp (selfMoveStartPos, selfMoveTargetPos, EaseFunc_FAST_IN_SLOW_OUT(t));
				
			returnVector = position.position - returnVector;
			
			if ( gameObjectHandled != null)
			{
				gameObjectHandled.transform.position += returnVector;
			}
			
			if (t >= 1.0f)
			{
				isSelfMoving = false;
				if (currentMoveTime > 0)
				{
					startPosition = position.position + offset;
				}
			}
			// Returns so that tracking does not also move the object in the same frame as the
			// anchor move.
			return;
		}
		
		if (gameObjectHandled == null)
		{
			return;
		}
		
		Vector3 goalPosition = gameObjectHandled.transform.position;
		Vector3 trackingPosition = position.position + offset;
		
		// The object snaps to the anchor's height, while x and z close 25% of the remaining gap
		// per frame. Example: x = 0 with target 4 gives 1, then 1.75, then about 2.31.
		goalPosition.y = trackingPosition.y;
		
		goalPosition.x = Mathf.Lerp (goalPosition.x, trackingPosition.x, 0.25f);
		goalPosition.z = Mathf.Lerp (goalPosition.z, trackingPosition.z, 0.25f);

		gameObjectHandled.transform.position = goalPosition;
	}
	
	public void clear ()
	{
		// An inactive handled object is neither destroyed nor released here, so gameObjectHandled
		// stays set.
		if ( gameObjectHandled != null && gameObjectHandled.activeInHierarchy )
		{
			removeCurrentWeapon(gameObjectHandled);
			
			removeShadow(gameObjectHandled);
			
			if(gameObjectHandled.name.StartsWith("WeaponHolder-"))
			{
				// Example: "WeaponHolder-Rifle" gives "Rifle", and the direct child with that name
				// is destroyed.
				string weaponToRemove = gameObjectHandled.name.Replace("WeaponHolder-", string.Empty);
				
				Transform tempTransform = gameObjectHandled.transform.Find(weaponToRemove);
				
				if (tempTransform != null)
				{
					PrefabSpawner.Destroy (tempTransform.gameObject);
				}
			}
			
			PrefabSpawner.Destroy (gameObjectHandled);
			gameObjectHandled = null;
		}
	}
	
	public static void addShadow (GameObject objectToAddShadowTo)
	{
		GameObject shadowObject = null;
		
		// Any name containing "Brain" gets the ShadowBrain prefab; all others get the plain Shadow
		// prefab.
		if ( objectToAddShadowTo.name.Contains("Brain") )
		{
			shadowObject = PrefabSpawner.Spawn (SHADOW_BRAIN_PREFAB_RESOURCES_LOCATION, objectToAddShadowTo.transform.position, objectToAddShadowTo.transform.rotation);
		}
		else
		{
			shadowObject = PrefabSpawner.Spawn (SHADOW_PREFAB_RESOURCES_LOCATION, objectToAddShadowTo.transform.position, objectToAddShadowTo.transform.rotation);
		}
		
		if (shadowObject != null)
		{
			attachShadowFollowObject(shadowObject, objectToAddShadowTo);
		}
	}
	
	public static void addHeroIndicator (GameObject objectToAddHeroIndicatorTo)
	{
		if ( objectToAddHeroIndicatorTo == null )
		{
			return;
		}
		
		GameObject shadowObject = PrefabSpawner.Spawn (HERO_INDICATOR_RESOURCES_LOCATION, objectToAddHeroIndicatorTo.transform.position, objectToAddHeroIndicatorTo.transform.rotation);
		
		if (shadowObject != null)
		{
			attachShadowFollowObject(shadowObject, objectToAddHeroIndicatorTo);
		}
	}
	
	/// <summary>
	/// The spawned prefab must carry a ShadowFollow component, because follow is used without a
	/// null check. It follows the "root/waist" bone, or "root/spine" if there is no waist, and
	/// stays null if neither exists. Its offset comes from the same source as manageNewGameObject.
	/// </summary>
	private static void attachShadowFollowObject (GameObject shadowFollowObject, GameObject objectToAddShallowFollowObjecTo)
	{
		shadowFollowObject.transform.parent = objectToAddShallowFollowObjecTo.transform;
		
		ShadowFollow follow = shadowFollowObject.GetComponent<ShadowFollow>();
	
		follow.transformToFollow = objectToAddShallowFollowObjecTo.transform.Find("root/waist");
		
		if (follow.transformToFollow == null)
		{
			follow.transformToFollow = objectToAddShallowFollowObjecTo.transform.Find("root/spine");
		}
		
		follow.heightMarkTransform = objectToAddShallowFollowObjecTo.transform;
		
		ObjectPositionOffset posOffset = objectToAddShallowFollowObjecTo.GetComponent<ObjectPositionOffset>();
		
		if (posOffset != null)
		{
			follow.offset = posOffset.offset;
		}
		else
		{
			follow.offset = Vector3.zero;
		}
	}
	
	public static void removeShadow (GameObject objectToRemoveShadowFrom)
	{
		Transform tempTransform = null;
		foreach ( string path in SHADOW_PATHS )
		{
			// Transform.Find returns only the first match, so a second child with the same path
			// survives.
			tempTransform = objectToRemoveShadowFrom.transform.Find( path );
			
			if (tempTransform != null)
			{
				PrefabSpawner.Destroy (tempTransform.gameObject);
			}
		}
		
		// The holder is destroyed after its inner shadow paths have been handled by the loop
		// above.
		tempTransform = objectToRemoveShadowFrom.transform.Find("ShadowHolder");
		
		if (tempTransform != null)
		{
			PrefabSpawner.Destroy (tempTransform.gameObject);
		}
	}
	
	/// <summary>
	/// Gives up ownership without destroying anything, and returns null if nothing was handled.
	/// </summary>
	public GameObject removeObject ()
	{
		GameObject objectToHandle_ = gameObjectHandled;
		gameObjectHandled = null;
		return objectToHandle_;
	}
	
	/// <summary>
	/// Maps t = 0 to 0, t = 0.5 to 0.875 (cos(pi/2) = 0, 0.5^3 = 0.125) and t = 1 to 1, so the
	/// motion starts fast and ends slowly.
	/// </summary>
	private float EaseFunc_FAST_IN_SLOW_OUT (float t)
	{
		return 1f- (Mathf.Pow((1f - Mathf.Cos((1.0f-t) * Mathf.PI))/2f, 3));
	}
	
	public void setWeapon( int weaponIdx )
	{
		if ( gameObjectHandled == null )
		{
			return;
		}
		
		WeaponDefinition newWeaponDef = Facades<WeaponFacade>.Instance.GetWeapon(weaponIdx);
		setNewWeapon(newWeaponDef, gameObjectHandled);
	}
	
	public void setWeapon( string weaponName )
	{
		if ( gameObjectHandled == null )
		{
			return;
		}
		
		WeaponDefinition newWeaponDef = Facades<WeaponFacade>.Instance.GetWeapon(weaponName);
		setNewWeapon(newWeaponDef, gameObjectHandled);
	}
	
	/// <summary>
	/// The right-wrist bone must exist, because it is dereferenced without a check. Only the first
	/// child named "Weapon_…" or "HDWeapon_…" is considered. If its name starts with the requested
	/// weapon name, the method returns and nothing changes; otherwise that child is replaced.
	/// </summary>
	public static void setNewWeapon (WeaponDefinition wepDef, GameObject actorToAddWeaponTo, bool doUsePrefabSpawner = true)
	{
		Transform rightWrist = actorToAddWeaponTo.transform.Find("root/waist/middleSpine/rightArm/rightElbow/rightWrist");
		
		for (int i = 0; i < rightWrist.childCount; i++)
		{
			Transform child = rightWrist.GetChild(i);
			
			if (child.gameObject.name.StartsWith("Weapon_") || child.gameObject.name.StartsWith("HDWeapon_"))
			{
				if(child.gameObject.name.StartsWith(wepDef.weaponName))
				{
					return;
				}
				
				// Detaching first means the wrist no longer lists the old weapon as a child. The
				// break right after it keeps the loop index from running over the changed child
				// list.
				child.parent = null;
				PrefabSpawner.Destroy (child.gameObject);
				break;
			}
		}

		GameObject newWeapon =  wepDef.getHDInstance (Vector3.zero, Quaternion.identity, doUsePrefabSpawner);

		newWeapon.transform.parent = rightWrist;
		// The new weapon is placed at the wrist's local origin with no rotation and unit scale.
		newWeapon.transform.localPosition = Vector3.zero;
		newWeapon.transform.localEulerAngles = Vector3.zero;
		newWeapon.transform.localScale = Vector3.one;
	}
	
	/// <summary>
	/// Same flow as the WeaponDefinition overload, but it compares against the prefab's name. A
	/// Unity-instantiated clone's name starts with that name, so a clone of the same prefab counts
	/// as already equipped.
	/// </summary>
	public static void setNewWeapon (GameObject weapon, GameObject actorToAddWeaponTo, bool doUsePrefabSpawner = true)
	{
		Transform rightWrist = actorToAddWeaponTo.transform.Find("root/waist/middleSpine/rightArm/rightElbow/rightWrist");
		
		for (int i = 0; i < rightWrist.childCount; i++)
		{
			Transform child = rightWrist.GetChild(i);
			
			if (child.gameObject.name.StartsWith("Weapon_") || child.gameObject.name.StartsWith("HDWeapon_"))
			{
				if(child.gameObject.name.StartsWith(weapon.name))
				{
					return;
				}
				
				child.parent = null;
				PrefabSpawner.Destroy (child.gameObject);
				break;
			}
		}

		GameObject newWeapon = doUsePrefabSpawner ? PrefabSpawner.Spawn (weapon, Vector3.zero, Quaternion.identity) : (GameObject)GameObject.Instantiate (weapon, Vector3.zero, Quaternion.identity);

		newWeapon.transform.parent = rightWrist;
		newWeapon.transform.localPosition = Vector3.zero;
		newWeapon.transform.localEulerAngles = Vector3.zero;
		newWeapon.transform.localScale = Vector3.one;
	}
	
	/// <summary>
	/// Unlike setNewWeapon, this returns quietly when the wrist bone is missing, and it removes
	/// only the first weapon child.
	/// </summary>
	public static void removeCurrentWeapon (GameObject actorToRemoveWeaponFrom)
	{
		Transform rightWrist = actorToRemoveWeaponFrom.transform.Find("root/waist/middleSpine/rightArm/rightElbow/rightWrist");
		
		if (rightWrist == null)
		{
			return;
		}
		
		for (int i = 0; i < rightWrist.childCount; i++)
		{
			Transform child = rightWrist.GetChild(i);
			
			if (child.gameObject.name.StartsWith("Weapon_") || child.gameObject.name.StartsWith("HDWeapon_"))
			{
				child.parent = null;
				PrefabSpawner.Destroy (child.gameObject);
				break;
			}
		}
	}
}
