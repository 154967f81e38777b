/*
 * Picks fog and target frame rate for the running platform in Awake: Android gets fog.android at
 * 30 frames per second, editors and web players their own fog flags at 60, and every other
 * platform fog.others at 60.
 */
using UnityEngine;

public class PerPlatformEnvironmentSettings : MonoBehaviour {

    [System.Serializable]
    public class FogSettings {
        public bool iPhone;
        public bool android;
        public bool editor = true;
        public bool webplayer = true;
        public bool others = true;
    }
    
    public FogSettings fog;

    /// <summary>
    /// Setting the frame rate in Awake puts it in place before Start methods that read it, such as
    /// ObjectSpawner's cache sizing.
    /// </summary>
    void Awake () {

        switch (Application.platform) {
            case RuntimePlatform.Android:
                RenderSettings.fog = fog.android;
                Application.targetFrameRate = 30;
                break;
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.OSXEditor:
                RenderSettings.fog = fog.editor;
                Application.targetFrameRate = 60;
                break;
            case RuntimePlatform.WindowsWebPlayer:
            case RuntimePlatform.OSXWebPlayer:
                RenderSettings.fog = fog.webplayer;
                Application.targetFrameRate = 60;
                break;
            default:
                RenderSettings.fog = fog.others;
                Application.targetFrameRate = 60;
                break;
        }
    }
}
