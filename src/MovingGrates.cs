/*
 * Drives two grate groups through a timed cycle of out, moving in, in and moving out, sliding them
 * toward each other and back, and switches three named nav mesh layers on the spawner to match
 * each phase. Every frame, in any phase, each tagged object inside the cached area whose x lies at
 * least safeDistance from both groups' current x is dropped. Dropping disables the object's agent
 * and collider and gives it a rigidbody with gravity and its last movement speed. Start must
 * succeed first; if a group or the collider is missing, Update does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class MovingGrates : MonoBehaviour {

    public GameObject lowerGratesGroup;
    public GameObject upperGratesGroup;
    public float moveInTime = 3;
    public float inTime = 3;
    public float moveOutTime = 3;
    public float outTime = 3;
    private Bounds areaBounds;

    public string outerNavMeshLayerName;
    public string middleNavMeshLayerName;
    public string innerNavMeshLayerName;

    public string[] affectedTags;

    private List<GameObject> targets = new List<GameObject>();

    Vector3 lowerGatesStartPoint;
    Vector3 lowerGatesEndPoint;
    Vector3 upperGatesStartPoint;
    Vector3 upperGatesEndPoint;

    float safeDistance;

    GateMoveState state = GateMoveState.OUT;

    float currentTimer;
    bool hasNeccesaryAssets = true;
    /// <summary>
    /// Makes the layer switch in the middle of a move happen once per move; cleared when a move
    /// starts.
    /// </summary>
    bool hasSetNavMeshLayers;

    void Start () {

        if (lowerGratesGroup == null || upperGratesGroup == null || collider == null) {
            Debug.LogWarning("Moving Grates: Gates are not assigned!");
            hasNeccesaryAssets = false;
            return;
        }

        // Read before the collider is disabled, because a disabled collider reports empty bounds.
        areaBounds = collider.bounds;
        collider.enabled = false;

        lowerGatesStartPoint = lowerGratesGroup.transform.position;
        upperGatesStartPoint = upperGratesGroup.transform.position;

        // Each group stops a third of the way toward the other's start: with lower at x 0 and
        // upper at x 12, they end at x 4 and x 8.
        lowerGatesEndPoint = Vector3.Lerp(lowerGatesStartPoint, upperGatesStartPoint, 0.333333f);
        upperGatesEndPoint = Vector3.Lerp(upperGatesStartPoint, lowerGatesStartPoint, 0.333333f);

        // With the same numbers safeDistance is 12 / 6 = 2, so objects within 2 units in x of
        // either group's current x are kept.
        safeDistance = (upperGatesStartPoint.x - lowerGatesStartPoint.x) / 6f; // based on the assumption that they are facing the same direction on build

        // Matches the OUT state the cycle starts in, where only the outer layer is on.
        PrefabSpawner.setValidNavMeshLayers(outerNavMeshLayerName, true);
        PrefabSpawner.setValidNavMeshLayers(middleNavMeshLayerName, false);
        PrefabSpawner.setValidNavMeshLayers(innerNavMeshLayerName, false);
    }

    void Update () {

        if (!hasNeccesaryAssets) {
            return;
        }

        switch (state) {
            case GateMoveState.OUT:
                currentTimer += Time.deltaTime;
                // Each phase ends once its timer passes the set time, and the timer then restarts
                // at zero; entering MOVING_IN already turns the middle layer on alongside the
                // outer one.
                if (currentTimer > outTime) {
                    currentTimer = 0;
                    hasSetNavMeshLayers = false;
                    state = GateMoveState.MOVING_IN;
                    PrefabSpawner.setValidNavMeshLayers(outerNavMeshLayerName, true);
                    PrefabSpawner.setValidNavMeshLayers(middleNavMeshLayerName, true);
                    PrefabSpawner.setValidNavMeshLayers(innerNavMeshLayerName, false);
                }
                break;
            case GateMoveState.MOVING_IN:
                currentTimer += Time.deltaTime;
                // Clamp01 holds the groups at their end points when the last frame overshoots
                // moveInTime; at ratio 0.5 the outer layer is turned off and the inner one on.
                var moveInLerpRatio = Mathf.Clamp01(currentTimer / moveInTime);
                lowerGratesGroup.transform.position = Vector3.Lerp(lowerGatesStartPoint, lowerGatesEndPoint, moveInLerpRatio);
                upperGratesGroup.transform.position = Vector3.Lerp(upperGatesStartPoint, upperGatesEndPoint, moveInLerpRatio);
                if (!hasSetNavMeshLayers && moveInLerpRatio >= 0.5f) {
                    hasSetNavMeshLayers = true;
                    PrefabSpawner.setValidNavMeshLayers(outerNavMeshLayerName, false);
                    PrefabSpawner.setValidNavMeshLayers(middleNavMeshLayerName, true);
                    PrefabSpawner.setValidNavMeshLayers(innerNavMeshLayerName, true);
                }
                if (currentTimer > moveInTime) {
                    currentTimer = 0;
                    state = GateMoveState.IN;
                    PrefabSpawner.setValidNavMeshLayers(outerNavMeshLayerName, false);
                    PrefabSpawner.setValidNavMeshLayers(middleNavMeshLayerName, false);
                    PrefabSpawner.setValidNavMeshLayers(innerNavMeshLayerName, true);
                }
                break;
            case GateMoveState.IN:
                currentTimer += Time.deltaTime;
                if (currentTimer > inTime) {
                    currentTimer = 0;
                    hasSetNavMeshLayers = false;
                    state = GateMoveState.MOVING_OUT;
                    PrefabSpawner.setValidNavMeshLayers(outerNavMeshLayerName, false);
                    PrefabSpawner.setValidNavMeshLayers(middleNavMeshLayerName, true);
                    PrefabSpawner.setValidNavMeshLayers(innerNavMeshLayerName, true);
                }
                break;
            case GateMoveState.MOVING_OUT:
                currentTimer += Time.deltaTime;
                // Reuses moveInLerpRatio from the MOVING_IN section, since switch sections share
                // one scope; here it runs from the end points back to the start points.
                moveInLerpRatio = Mathf.Clamp01(currentTimer / moveOutTime);
                lowerGratesGroup.transform.position = Vector3.Lerp(lowerGatesEndPoint, lowerGatesStartPoint, moveInLerpRatio);
                upperGratesGroup.transform.position = Vector3.Lerp(upperGatesEndPoint, upperGatesStartPoint, moveInLerpRatio);
                if (!hasSetNavMeshLayers && moveInLerpRatio >= 0.5f) {
                    hasSetNavMeshLayers = true;
                    PrefabSpawner.setValidNavMeshLayers(outerNavMeshLayerName, true);
                    PrefabSpawner.setValidNavMeshLayers(middleNavMeshLayerName, true);
                    PrefabSpawner.setValidNavMeshLayers(innerNavMeshLayerName, false);
                }
                if (currentTimer > moveOutTime) {
                    currentTimer = 0;
                    state = GateMoveState.OUT;
                    PrefabSpawner.setValidNavMeshLayers(outerNavMeshLayerName, true);
                    PrefabSpawner.setValidNavMeshLayers(middleNavMeshLayerName, false);
                    PrefabSpawner.setValidNavMeshLayers(innerNavMeshLayerName, false);
                }
                break;
        }

        targets.Clear();
        PrefabSpawner.FindGameObjectsWithTags(affectedTags, ref targets);

        // Objects outside the area, or close in x to either grate group, are left alone; only x is
        // compared with the groups.
        for (int i = targets.Count - 1; i >= 0; i--) {
            if (!areaBounds.Contains(targets[i].transform.position)) {
                continue;
            }

            if (Mathf.Abs(targets[i].transform.position.x - lowerGratesGroup.transform.position.x) < safeDistance) {
                continue;
            }

            if (Mathf.Abs(targets[i].transform.position.x - upperGratesGroup.transform.position.x) < safeDistance) {
                continue;
            }

            dropActor(targets[i]);
        }

    }

    void dropActor (GameObject actorToDrop) {

        // An actor already dropped keeps its fall speed.
        var releaseVelocity = actorToDrop.rigidbody == null ? Vector3.zero : actorToDrop.rigidbody.velocity;
        AnimationControls animationControls = actorToDrop.GetComponent<AnimationControls>();
        if (animationControls != null) {
            // When animation data exists, it replaces the rigidbody velocity with the displacement
            // per frame: moving 0.1 units in a 0.02 s frame gives 5 units per second.
            releaseVelocity = (actorToDrop.transform.position - animationControls.positionLastFrame) / Time.deltaTime;
        }

        NavMeshAgent agent = actorToDrop.GetComponent<NavMeshAgent>();
        if (agent != null) {
            // The agent is turned off so it no longer drives the position, and the collider so the
            // object no longer collides with anything.
            agent.enabled = false;
        }

        if (actorToDrop.rigidbody == null) {
            // Added if absent, because the lines below read actorToDrop.rigidbody.
            actorToDrop.AddComponent<Rigidbody>();
        }

        if (actorToDrop.collider != null) {
            actorToDrop.collider.enabled = false;
        }

        actorToDrop.rigidbody.useGravity = true;
        actorToDrop.rigidbody.velocity = releaseVelocity;
        // Adds one frame of gravity: with gravity y at -9.81 and a 0.02 s frame, about -0.2 is
        // added to the y velocity.
        actorToDrop.rigidbody.velocity += new Vector3(0, Physics.gravity.y * Time.deltaTime, 0);
    }

}
