/*
 * Steps a frame counter in the _Settings vector of each listed material at a fixed interval, kept
 * alive across scenes as a single instance.
 */
using UnityEngine;

public class SpriteSheetShaderAnimator : MonoBehaviour
{

    public static SpriteSheetShaderAnimator Instance;
    public Material[] materialsToAnimate;
    public float delay = 0.05f;
    private float _lastUpdateTime;
    public bool doUpdates;

    void Awake()
    {
        // A later copy destroys its own GameObject, leaving the first instance in charge.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;

        _lastUpdateTime = 0;

        DontDestroyOnLoad(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        if (!doUpdates) return;

        // Steps at most once per delay seconds; with 0.05 that is 20 steps a second, fewer if
        // frames are slower.
        if (Time.time < _lastUpdateTime + delay) return;

        _lastUpdateTime = Time.time;

        for (int i = 0; i < materialsToAnimate.Length; ++i)
        {
            Vector4 settings = materialsToAnimate[i].GetVector("_Settings");
            // z counts up to x and wraps, moving w on by one, and w wraps at y: with x 4 and y 2
            // the pair cycles through eight states.
            settings.z += 1.0f;
            if (settings.z >= settings.x)
            {
                settings.z = 0;
                settings.w += 1.0f;
                if (settings.w >= settings.y)
                {
                    settings.w = 0.0f;
                }
            }
            materialsToAnimate[i].SetVector("_Settings", settings);
        }
    }

    void OnDestroy()
    {
        // Resets the counters so the shared materials are not left mid-sequence.
        for (int i = 0; i < materialsToAnimate.Length; ++i)
        {
            if (materialsToAnimate[i].HasProperty("_Settings"))
            {
                Vector4 settings = materialsToAnimate[i].GetVector("_Settings");

                settings.z = 0;
                settings.w = 0;

                materialsToAnimate[i].SetVector("_Settings", settings);
            }
        }
    }
}
