/*
 * Keeps a record, keyed by instance ID, for each actor whose tagged object stands inside the
 * rink's cached bounds, and updates those records every frame. Update adds new arrivals and
 * collects dead or departed records, then removes them. It updates the remaining records, pushes
 * close actors apart, pushes actors back out of hidden wall volumes and pushes pucks out of gate
 * volumes. Start has to run first, because it caches the bounds, hides the walls and gates and
 * spawns the puck. A static list lets every rink be reset together.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Collider))]
public class IceRink : MonoBehaviour {

    public const float ICE_FRICTION_DECIMAL = 0.475f;

    [SerializeField] public GameObject puckPrefab;
    private GameObject _puckInstance;

    [SerializeField]
    public GameObject[] walls;

    [SerializeField]
    public GameObject[] gates;
    private Bounds[] wallBoundries;
    private Bounds[] gateBoundries;

    private List<GameObject> targets = new List<GameObject>();
    /// <summary>
    /// Keyed by GetInstanceID, so one actor has at most one record; entering again replaces the
    /// record instead of throwing on a duplicate key.
    /// </summary>
    private Dictionary<int, ObjectOnIceRink> _objectsOnIceRink = new Dictionary<int, ObjectOnIceRink>();

    /// <summary>
    /// Reused each frame to collect keys first, because removing from the dictionary inside its own
    /// foreach would throw.
    /// </summary>
    private List<int> entriesToRemove = new List<int>();

    [SerializeField]
    public List<string> affectedTags;
    private string[] tagsArray;

    private Bounds iceRinkBounds;

    // Automatically clean up all ice rink instances upon level restart
    private static List<IceRink> AllIceRinks = new List<IceRink>();
    public static void ResetAllIceRinks () {
        // Walks backwards so RemoveAt does not shift entries not yet visited; a destroyed rink
        // compares equal to null under Unity's equality and is dropped instead of reset.
        for (int i = AllIceRinks.Count - 1; i >= 0; i--) {
            if (AllIceRinks[i] == null) {
                AllIceRinks.RemoveAt(i);
                continue;
            }
            AllIceRinks[i].Reset();
        }
    }

    public static void ClearInstances () {
        AllIceRinks.Clear();
    }

    // Initialize wall data and cache bounds
    private void Start () {

        // Bounds are read before the collider is disabled, because a disabled collider reports
        // empty bounds; after this the rink finds objects by testing their positions, not through
        // physics.
        iceRinkBounds = collider.bounds;
        collider.enabled = false;

        tagsArray = affectedTags.ToArray();

        wallBoundries = new Bounds[walls.Length];
        gateBoundries = new Bounds[gates.Length];
        // Each wall and gate object is hidden after its bounds are cached; a null entry or one
        // without a collider is skipped and keeps a default Bounds, so the arrays stay
        // index-aligned with walls and gates.
        for (int i = walls.Length - 1; i >= 0; i--) {
            if (walls[i] == null || walls[i].collider == null) {
                continue;
            }
            wallBoundries[i] = walls[i].collider.bounds;
            walls[i].SetActive(false);
        }

        for (int i = gates.Length - 1; i >= 0; i--) {
            if (gates[i] == null || gates[i].collider == null) {
                continue;
            }
            gateBoundries[i] = gates[i].collider.bounds;
            gates[i].SetActive(false);
        }

        spawnPuck();

        // Keeps this rink from being added to the shared list twice.
        if (AllIceRinks.Contains(this)) {
            return;
        }

        AllIceRinks.Add(this);
    }


    // Spawns a puck
    private void spawnPuck () {
        // Spawns nothing without a prefab, and no second puck while the current one is still
        // active in the hierarchy.
        if (puckPrefab == null || (_puckInstance != null && _puckInstance.activeInHierarchy)) {
            return;
        }
        _puckInstance = PrefabSpawner.Spawn(puckPrefab, transform.position, transform.rotation);
        Actor actorScript = _puckInstance.GetComponent<Actor>();
        actorScript.init();
    }


    // Resets the map to initial state
    public void Reset () {

        _objectsOnIceRink.Clear();
        targets.Clear();
        entriesToRemove.Clear();

        if (_puckInstance != null) {
            // spawnPuck replaces the puck only if the old instance is no longer active after this
            // call.
            PrefabSpawner.Destroy(_puckInstance);
        }
        spawnPuck();
    }


    // Puts supported object in a quick experiment data container, saving all relevant data from the object, updated every frame until it leaves the ice rink
    private void OnTriggerEnter (Collider other) {
        GameObject obj = other.transform.gameObject;
        onObjectEnteredIceRink(obj);
    }


    private void onObjectEnteredIceRink (GameObject obj) {
        Actor actorScript = obj.GetComponent<Actor>();
        // Only objects that have an Actor and carry one of the configured tags get a record.
        if (actorScript == null || !affectedTags.Contains(obj.tag)) {
            return;
        }

        var record = new ObjectOnIceRink(actorScript);
        _objectsOnIceRink[obj.GetInstanceID()] = record;
    }


    private void OnTriggerExit (Collider other) {
        onObjectLeftIceRink(other.gameObject);
    }


    private void onObjectLeftIceRink (GameObject obj) {
        var instanceID = obj.GetInstanceID();
        // Unknown IDs are ignored, so a second exit for the same object does nothing; a known one
        // gets friction 8 before its record is dropped.
        if (_objectsOnIceRink.ContainsKey(instanceID)) {
            _objectsOnIceRink[instanceID].actorScript.friction = 8f;
            _objectsOnIceRink.Remove(instanceID);
        }
    }


    private void Update () {

        // An inactive puck is treated as gone and is spawned again.
        if (_puckInstance != null && !_puckInstance.activeInHierarchy) {
            spawnPuck();
        }

        targets.Clear();
        entriesToRemove.Clear();
        // Polling by tag and position each frame finds arrivals; an object is passed over if it is
        // already recorded, outside the bounds, inactive, without an Actor or dead.
        PrefabSpawner.FindGameObjectsWithTags(tagsArray, ref targets);

        for (int i = targets.Count - 1; i >= 0; i--) {
            var instanceID = targets[i].GetInstanceID();
            var alreadyOnIceRink = _objectsOnIceRink.ContainsKey(instanceID);
            if (alreadyOnIceRink) {
                continue;
            }

            if (!iceRinkBounds.Contains(targets[i].transform.position)) {
                continue;
            }

            Actor actorScript = targets[i].GetComponent<Actor>();
            if (targets[i].activeInHierarchy && actorScript != null && !actorScript.IsDead) {
                onObjectEnteredIceRink(targets[i]);
            }
        }

        if (_objectsOnIceRink == null || _objectsOnIceRink.Count == 0) {
            return;
        }
        // Only collects keys here; the matching records are removed after the loop.
        foreach (var kvp in _objectsOnIceRink) {
            var record = kvp.Value;
            if (record == null || record.actorScript == null || record.actorScript.IsDead) {
                entriesToRemove.Add(kvp.Key);
                continue;
            }

            if (!iceRinkBounds.Contains(record.actorScript.transform.position)) {
                entriesToRemove.Add(kvp.Key);
                continue;
            }
        }

        for (int i = entriesToRemove.Count - 1; i >= 0; i--) {
            var record = _objectsOnIceRink[entriesToRemove[i]];
            // A destroyed actor has no game object to hand over, so its entry is dropped directly.
            if (record == null || record.actorScript == null) {
                _objectsOnIceRink.Remove(entriesToRemove[i]);
                continue;
            }
            // Uses the normal exit path, so the friction change applies before the record is
            // removed.
            onObjectLeftIceRink(record.actorScript.gameObject);
        }

        float minDistance;
        foreach (var kvp in _objectsOnIceRink) {
            kvp.Value.update();

            foreach (var kvpInner in _objectsOnIceRink) {

                if (kvp.Key == kvpInner.Key) {
                    continue;
                }

                // Closeness is a square test on x and z with half-size 1.2, and height is ignored:
                // offsets of 1.0 on x and 1.1 on z count as touching, while 1.3 on either axis
                // does not.
                minDistance = 1.2f;
                var transform1 = kvp.Value.actorScript.transform;
                var transform2 = kvpInner.Value.actorScript.transform;

                if (Mathf.Abs(transform1.position.x - transform2.position.x) > minDistance || Mathf.Abs(transform1.position.z - transform2.position.z) > minDistance) {
                    continue;
                }

                // A touched puck records the other actor's name without Unity's "(Clone)" suffix,
                // so "Player(Clone)" becomes "Player", and gets a random spin from impact.
                if (kvp.Value.puckScript != null) {
                    kvp.Value.puckScript.lastTouch = kvpInner.Value.actorScript.name.Replace("(Clone)", string.Empty);
                    kvp.Value.puckScript.impact(kvpInner.Value.actorScript.gameObject);
                }

                if (kvpInner.Value.puckScript != null) {
                    kvpInner.Value.puckScript.lastTouch = kvp.Value.actorScript.name.Replace("(Clone)", string.Empty);
                    kvpInner.Value.puckScript.impact(kvp.Value.actorScript.gameObject);
                }

                // Each actor is pushed away from the other along their offset; the outer and inner
                // loops visit a close pair in both orders, so the pair gets both pushes twice per
                // frame.
                kvp.Value.actorScript.applyForce(transform1.position - transform2.position, 0.08f, false, false);
                kvpInner.Value.actorScript.applyForce(transform2.position - transform1.position, 0.08f, false, false);
            }
        }

        foreach (var kvp in _objectsOnIceRink) {

            // Walls are hidden, so containment in a wall's cached bounds takes the place of a
            // collision and pushes the actor along that wall's forward direction.
            for (int i = wallBoundries.Length - 1; i >= 0; i--) {
                if (wallBoundries[i].Contains(kvp.Value.actorScript.transform.position)) {
                    kvp.Value.actorScript.applyForce(walls[i].transform.forward, 0.08f, false, false);
                }
            }

            // Only pucks are pushed by gate volumes; other actors pass through gates.
            if (kvp.Value.puckScript == null) {
                continue;
            }

            for (int i = gateBoundries.Length - 1; i >= 0; i--) {
                if (gateBoundries[i].Contains(kvp.Value.actorScript.transform.position)) {
                    kvp.Value.actorScript.applyForce(gates[i].transform.forward, 0.08f, false, false);
                }
            }

        }

    }

}
