using UnityEngine;

public class ObjectSpawner : MonoBehaviour {

    public GameObject prefab;
    public float spawnInterval = 1f;
    float spawnTimer;

    void Start () {
        if (prefab == null) {
            return;
        }

        // Caches about one second of spawns, capped at the target frame rate; for example, an
        // interval of 0.25 caches 4 objects.
        PrefabSpawner.PrePopulateCache(prefab, Mathf.Min(Mathf.FloorToInt(1f / spawnInterval), Application.targetFrameRate)); // make sure we only predistance ourselves as much as the framerate can give (otherwise, we may disable objects before they have time to be used)
    }

    void Update () {

        if (prefab == null) {
            return;
        }

        spawnTimer += Time.deltaTime;
        // The timer restarts at zero instead of carrying the overshoot, so the real interval
        // drifts slightly above spawnInterval.
        if (spawnTimer < spawnInterval) {
            return;
        }
        spawnTimer = 0;

        PrefabSpawner.Spawn(prefab, this.transform.position, this.transform.rotation);

    }


}
