using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Pools instances per prefab (or per Resources name): Spawn reuses a pooled instance when one is
/// free and Destroy returns an instance to its pool instead of destroying it. It also keeps an
/// index of live objects by tag for the game's tag searches.
/// </summary>
public class PrefabSpawner {
	private static Dictionary<GameObject, ObjectCache> caches = new Dictionary<GameObject, ObjectCache>();
	private static Dictionary<string, GameObject> resourcePrefabs = new Dictionary<string, GameObject>();
	private static Dictionary<GameObject, CachedObjectData> cachedObjects = new Dictionary<GameObject, CachedObjectData>();
	private static Dictionary<string, List<GameObject>> taggedObjects = new Dictionary<string, List<GameObject>>();
	private static List<string> navMeshLayerNames = new List<string>();
	private static int validNavMeshLayers = -1;
	
	public static int numObjectsCached {
		get { return cachedObjects.Count; }
	}
	
	private static GameObject getResourcePrefab(string resourceName) {
		GameObject prefab;
		if (!resourcePrefabs.TryGetValue(resourceName, out prefab) || prefab == null) {
			prefab = Resources.Load(resourceName) as GameObject;
			resourcePrefabs[resourceName] = prefab;
		}
		return prefab;
	}
	
	private static ObjectCache getCache(GameObject prefab) {
		ObjectCache cache;
		if (!caches.TryGetValue(prefab, out cache)) {
			cache = new ObjectCache(prefab);
			caches[prefab] = cache;
		}
		return cache;
	}
	
	private static GameObject createInstance(ObjectCache cache, Vector3 position, Quaternion rotation) {
		GameObject instance = Object.Instantiate(cache.prefab, position, rotation) as GameObject;
		instance.name = cache.prefab.name;
		cache.instances.Add(instance);
		CachedObjectData data = new CachedObjectData();
		data.cacheObjectBelongsTo = cache;
		cachedObjects[instance] = data;
		return instance;
	}
	
	public static GameObject Spawn(string resourceName, Vector3 position, Quaternion rotation) {
		GameObject prefab = getResourcePrefab(resourceName);
		if (prefab == null) {
			if (Debug.isDebugBuild) { Debug.LogWarning("PrefabSpawner: No prefab found in Resources at [" + resourceName + "]"); }
			return null;
		}
		return Spawn(prefab, position, rotation);
	}
	
	public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation) {
		ObjectCache cache = getCache(prefab);
		GameObject instance = null;
		while (instance == null && cache.availableInstances.Count > 0) {
			instance = cache.availableInstances.Pop();
		}
		if (instance == null) {
			instance = createInstance(cache, position, rotation);
		} else {
			instance.transform.position = position;
			instance.transform.rotation = rotation;
			instance.SetActive(true);
		}
		cachedObjects[instance].isActive = true;
		AddObjectToTaglist(instance);
		NavMeshAgent agent = instance.GetComponent<NavMeshAgent>();
		if (agent != null) {
			agent.walkableMask = validNavMeshLayers;
		}
		return instance;
	}
	
	/// <summary>
	/// Returns a spawned instance to its pool; anything not made here is destroyed.
	/// </summary>
	public static void Destroy(GameObject objectToDestroy) {
		if (objectToDestroy == null) {
			return;
		}
		removeObjectFromTaglist(objectToDestroy);
		CachedObjectData data;
		if (!cachedObjects.TryGetValue(objectToDestroy, out data)) {
			Object.Destroy(objectToDestroy);
			return;
		}
		if (!data.isActive) {
			return;
		}
		data.isActive = false;
		objectToDestroy.transform.parent = null;
		objectToDestroy.SetActive(false);
		data.cacheObjectBelongsTo.availableInstances.Push(objectToDestroy);
	}
	
	public static IEnumerator PrePopulateCache(string resourceName, int numToPrepopulate) {
		GameObject prefab = getResourcePrefab(resourceName);
		if (prefab == null) {
			yield break;
		}
		IEnumerator e = PrePopulateCache(prefab, numToPrepopulate);
		while (e.MoveNext()) {
			yield return e.Current;
		}
	}
	
	/// <summary>
	/// Creates pooled, inactive instances until the pool has numToPrepopulate free ones, one per
	/// frame.
	/// </summary>
	public static IEnumerator PrePopulateCache(GameObject prefab, int numToPrepopulate) {
		if (prefab == null) {
			yield break;
		}
		ObjectCache cache = getCache(prefab);
		while (cache.availableInstances.Count < numToPrepopulate) {
			GameObject instance = createInstance(cache, Vector3.zero, Quaternion.identity);
			instance.SetActive(false);
			cache.availableInstances.Push(instance);
			yield return null;
		}
	}
	
	/// <summary>
	/// Destroys every instance of the prefab, in use or not, and drops its pool.
	/// </summary>
	public static void EmptyObjectFromCache(GameObject prefab) {
		ObjectCache cache;
		if (prefab == null || !caches.TryGetValue(prefab, out cache)) {
			return;
		}
		foreach (GameObject instance in cache.instances) {
			cachedObjects.Remove(instance);
			removeObjectFromTaglist(instance);
		}
		cache.empty(true);
		caches.Remove(prefab);
	}
	
	public static void EmptyCache(DeepThoughtBehaviour.ReturnFunction onComplete) {
		IEnumerator e = EmptyCacheCoroutine(onComplete);
		while (e.MoveNext()) {
		}
	}
	
	/// <summary>
	/// Destroys the free instances of every pool, one pool per step, then calls onComplete.
	/// </summary>
	public static IEnumerator EmptyCacheCoroutine(DeepThoughtBehaviour.ReturnFunction onComplete) {
		foreach (ObjectCache cache in new List<ObjectCache>(caches.Values)) {
			foreach (GameObject instance in cache.availableInstances) {
				cachedObjects.Remove(instance);
			}
			cache.empty(false);
			yield return null;
		}
		if (onComplete != null) {
			onComplete();
		}
	}
	
	/// <summary>
	/// Forgets every pool, instance, resource prefab and tag entry; instances still in the scene go
	/// with it.
	/// </summary>
	public static void DestroyCache() {
		caches.Clear();
		resourcePrefabs.Clear();
		cachedObjects.Clear();
		taggedObjects.Clear();
	}
	
	public static void AddObjectToTaglist(GameObject objectToAdd) {
		string tag = objectToAdd.tag;
		if (string.IsNullOrEmpty(tag) || tag == "Untagged") {
			return;
		}
		List<GameObject> objects;
		if (!taggedObjects.TryGetValue(tag, out objects)) {
			objects = new List<GameObject>();
			taggedObjects[tag] = objects;
		}
		if (!objects.Contains(objectToAdd)) {
			objects.Add(objectToAdd);
		}
	}
	
	private static void removeObjectFromTaglist(GameObject objectToRemove) {
		List<GameObject> objects;
		if (taggedObjects.TryGetValue(objectToRemove.tag, out objects)) {
			objects.Remove(objectToRemove);
		}
	}
	
	/// <summary>
	/// Adds the live, active objects with the tag to the list.
	/// </summary>
	public static void FindGameObjectsWithTag(string tag, ref List<GameObject> foundObjects) {
		List<GameObject> objects;
		if (!taggedObjects.TryGetValue(tag, out objects)) {
			return;
		}
		for (int i = objects.Count - 1; i >= 0; i--) {
			if (objects[i] == null) {
				objects.RemoveAt(i);
			} else if (objects[i].activeInHierarchy) {
				foundObjects.Add(objects[i]);
			}
		}
	}
	
	public static void FindGameObjectsWithTags(string[] tags, ref List<GameObject> foundObjects) {
		foreach (string tag in tags) {
			FindGameObjectsWithTag(tag, ref foundObjects);
		}
	}
	
	public static GameObject[] FindGameObjectsWithTag(params string[] tags) {
		List<GameObject> foundObjects = new List<GameObject>();
		FindGameObjectsWithTags(tags, ref foundObjects);
		return foundObjects.ToArray();
	}
	
	/// <summary>
	/// Marks a named NavMesh layer walkable or not for every agent in the level and every agent
	/// spawned later. Each layer name is given a bit of the walkable mask the first time it is seen.
	/// </summary>
	public static void setValidNavMeshLayers(string layer, bool isWalkable) {
		if (!navMeshLayerNames.Contains(layer)) {
			navMeshLayerNames.Add(layer);
		}
		int layerBit = 1 << navMeshLayerNames.IndexOf(layer);
		validNavMeshLayers = isWalkable ? validNavMeshLayers | layerBit : validNavMeshLayers & ~layerBit;
		foreach (Object agent in Object.FindObjectsOfType(typeof(NavMeshAgent))) {
			(agent as NavMeshAgent).walkableMask = validNavMeshLayers;
		}
	}
}
