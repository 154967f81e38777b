/*
 * Builds a neuron tree from an XML text asset, then instantiates several prefab lists in stages,
 * with frame-spaced waits between steps. Static flags carry load progress, a finished flag and a
 * pause handshake. Awake keeps a single instance alive across scene loads. Outside the editor,
 * Android, iPhone and Windows players, and when the domain list is non-empty, Awake wipes the
 * scene and throws if the page host does not match an entry. Start counts the assets and runs
 * LoadPrefabs. Once the root exists, Unity's frame callbacks are forwarded to it. Named resource
 * groups can be loaded and torn down on demand.
 */
#define USE_COROUTINES

using System.Collections.Generic;

using UnityEngine;

using System.Collections;
using System;


[RequireComponent(typeof(XMLLoaderBehaviour))]
public sealed class DeepThoughtBehaviour : MonoBehaviour {
    /// <summary>
    /// Each wait loop in LoadPrefabs and LoadResourceGroup spins in steps of one end-of-frame plus
    /// 0.05 s for as long as this is true. LoadPrefabs sets it to true itself just before
    /// initialising the root, so something reached from that initialisation must clear it, or
    /// loading never gets past that point.
    /// </summary>
    public static bool DO_PAUSE_ASSET_LOADING = false;
	/// <summary>
	/// Copied from the pause flag on every pass of a wait loop, so code that requests a pause can
	/// see when the loader has actually reached a wait point.
	/// </summary>
	public static bool HAS_PAUSED = false;
	
    /// <summary>
    /// Set in Awake by the surviving instance; until then the Instance getter falls back to a scene
    /// search, which can still return null.
    /// </summary>
    static DeepThoughtBehaviour _instance = null; 
	public static DeepThoughtBehaviour Instance {
		get {
			if (_instance == null){
				_instance = FindObjectOfType(typeof(DeepThoughtBehaviour)) as DeepThoughtBehaviour;
			}
			return _instance;
		}
	}
	
    public TextAsset rootXml;
    public bool createUplink = false;
    public int uplinkPort = 2012;

    public GameObject[] preInitialisationPrefabs;

    public GameObject[] delayedInitialisationPrefabs;

    public GameObject[] launchPrefabs;

    public GameObject[] launchPrefabs_Web;

    public GameObject[] launchPrefabs_Mobile; 

    /// <summary>
    /// Groups are matched by name in loadResourceGroup and clearResourceGroup, and the first match
    /// wins.
    /// </summary>
    public ResourceGroup[] signalLoadedResourcePrefabs; 

    public string[] trustedDomains;

    private bool allowAllDomains = false;

    private DeepThoughtRoot _rootNode;
    private XMLLoaderBehaviour _xmlLoader;

    /// <summary>
    /// Shared by the startup load and by resource group loads: false while either is running, true
    /// once one completes.
    /// </summary>
    static bool _isLoadFinished = false;
    
    private static bool _disableSaveOnExit = false;
    public static void DebugQuitWithoutSaving() {
    }

    /// <summary>
    /// Progress counters: the total covers the pre-initialisation, delayed and launch lists only;
    /// mobile prefabs are neither counted nor added to assetsLoaded.
    /// </summary>
    private static int totalAssetsToLoad = 0;
    private static int assetsLoaded = 0;


    public static float LoadProgress {
        get {
            // Zero until Start sets the total, or when all counted lists are empty. Otherwise, for
            // example, 3 of 4 instantiated gives 0.75; the clamp holds the result within 0..1.
            if (totalAssetsToLoad == 0) return 0f;
            return Mathf.Clamp01((float)assetsLoaded/(float)totalAssetsToLoad);
        }
    }


    public DeepThoughtRoot RootNeuron {
        get {
            return _rootNode;
        }
    }

    public XMLLoaderBehaviour XMLLoader {
        get {
            if (_xmlLoader == null) {
                _xmlLoader = GetComponent<XMLLoaderBehaviour>();
            }

            return _xmlLoader;
        }
    }

    public static bool IsLoadFinished {
        get {
            return _isLoadFinished;
        }
    }

    private bool _illegalDomain = false;

    /// <summary>
    /// Strips the scheme from the page URL and keeps the text before the first slash, that is the
    /// host plus any port. It then accepts the host if it ends with any entry, so any subdomain of
    /// a listed entry also passes. Debug builds, the editor and allowAllDomains skip the check, as
    /// does an empty or null list.
    /// </summary>
    private bool CheckTrustedDomains() {
        if (Debug.isDebugBuild || Application.isEditor || allowAllDomains) {
            Debug.Log("Not Checking Trusted Domains");
            return true;
        }

        if (trustedDomains == null || trustedDomains.Length == 0) return true;

        foreach (string domain in trustedDomains) {
            string urlFixedForHTTPS = Application.absoluteURL.Replace("https://", string.Empty);

            urlFixedForHTTPS = urlFixedForHTTPS.Replace("http://", string.Empty);

            int charIndexOfFirstBackslash = urlFixedForHTTPS.IndexOf('/');
            urlFixedForHTTPS = urlFixedForHTTPS.Substring(0, charIndexOfFirstBackslash);

            Debug.Log("Checking Domain: " + urlFixedForHTTPS);
            if (urlFixedForHTTPS.EndsWith(domain)) {
                Debug.Log("Application is running on allowed domain: " + domain);
                return true;
            }
        }
        return false;
    }

    private void Awake() {
        // Editor, Android, iPhone and Windows players, and an empty domain list, all bypass the
        // domain check.
        this.allowAllDomains = Application.isEditor
            || (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WindowsPlayer)
            || this.trustedDomains.Length == 0;

        // The search includes this object, so a count above one means an earlier instance exists;
        // the newcomer destroys its own GameObject and the earlier one stays.
        var otherInstances = FindSceneObjectsOfType(typeof(DeepThoughtBehaviour)) as DeepThoughtBehaviour[];

        if (otherInstances.Length > 1) {
            if (Debug.isDebugBuild) {
                Debug.Log("Deep Thought already initialised: skipping " + gameObject.name);
            }
            Destroy(gameObject);
            return;
        }

        _instance = this;
        
        // Verify the domain before trying to load anything
        if (!CheckTrustedDomains()) {
            // On failure every other scene object is destroyed at once. The flag is set before
            // throwing so that Start, Update, LateUpdate, OnDrawGizmos and OnApplicationQuit all
            // return early. The exception also skips DontDestroyOnLoad.
            GameObject[] allObjects = FindSceneObjectsOfType(typeof(GameObject)) as GameObject[];
            foreach (GameObject go in allObjects) {
                if (go != gameObject) {
                    DestroyImmediate(go);
                }
            }

            _illegalDomain = true;
            throw new Exception("ILLEGAL DOMAIN");
        }

        DontDestroyOnLoad(gameObject);
    }

	private void Start() {
        if (_illegalDomain) return;

        // Counted here, before the coroutine starts, so LoadProgress has a total from the first
        // frame of loading.
        totalAssetsToLoad = preInitialisationPrefabs.Length + delayedInitialisationPrefabs.Length + launchPrefabs.Length;

        StartCoroutine(LoadPrefabs());
	}

    /// <summary>
    /// Saves through the save facade and ends the tracking session; either step is skipped when its
    /// facade instance is null.
    /// </summary>
    private void OnApplicationQuit() {
        if (_illegalDomain) return;
        if (_disableSaveOnExit) return;

        Debug.Log("User Quit: Saving Locally!");

        var saveFacade = Facades<SaveDataFacade>.Instance;

        if (saveFacade != null) {
            saveFacade.SaveAll();
        }

        var tracker = Facades<TrackingFacade>.Instance;

        if (tracker != null) {
            tracker.EndSession();
        }
    }
    
    /// <summary>
    /// Gaining focus starts a tracking session and losing it ends one; with no tracker instance
    /// nothing happens.
    /// </summary>
    private void OnApplicationFocus(bool focus) {
        var tracker = Facades<TrackingFacade>.Instance;

        if (tracker == null) return;

        if (focus) {
            tracker.StartSession();
        }
        else {
            tracker.EndSession();
        }
    }
    
	/// <summary>
	/// Runs the startup sequence: bind, build the tree, add the optional uplink, pre-initialisation
	/// prefabs, root Initialise, launch, delayed and mobile prefabs, scene initialise, release.
	/// Each step is followed by an end-of-frame wait plus 0.05 s, so instantiations land on
	/// separate frames.
	/// </summary>
	private IEnumerator LoadPrefabs() {
        _isLoadFinished = false;

        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.05f);
		// Goes to components on this GameObject only; by default SendMessage expects a receiver to
		// exist.
		gameObject.SendMessage("BindApplicationNeurons");

        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.05f);
        
        Debug.Log("Building DeepThought heirachy. FrameCount [" + Time.frameCount + "]. Time [" + Time.realtimeSinceStartup + "]");
        
        // A tree that fails to build ends the load here.
        var doAbortLoad = false;
        
        try {
            // The as-cast yields null rather than throwing if the generated root is not a
            // DeepThoughtRoot.
            _rootNode = DeepThought.Neuron.generate(rootXml.text) as DeepThoughtRoot;
        }
        catch (Exception e) {
            if (Debug.isDebugBuild)
                Debug.LogError("Problem initialising Deep Thought hierarchy: " + e);

            _rootNode = null;
            doAbortLoad = true;
        }

        Debug.Log("DeepThought heirachy building complete. FrameCount [" + Time.frameCount + "]. Time [" + Time.realtimeSinceStartup + "]");
        
        // On a failed build the coroutine stops with IsLoadFinished false, and the frame callbacks
        // skip forwarding because _rootNode is null.
        if (doAbortLoad) {
            yield break;
        }
        
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.05f);

        if (createUplink) {
            try {
                if (Debug.isDebugBuild) { Debug.Log("Attempting Deep Thought Inspector Uplink on port " + uplinkPort); }
                // Adds the uplink as a child built from XML; a failure only logs a warning and
                // loading carries on.
                _rootNode.add(string.Format("<UplinkFacade name=\"uplinkFacade\" port=\"{0}\"/>", uplinkPort));
                if (Debug.isDebugBuild) { Debug.Log("Deep Thought Inspector initialised on uplink port " + uplinkPort); }
            }
            catch (Exception e) {
                if (Debug.isDebugBuild) { Debug.LogWarning("Problem Initialising Uplink, is the port being used? : \n" + e); }
            }
        }

        if (Debug.isDebugBuild)
            Debug.Log("Loading Prefabs");
        
        // Walks the list from the last element to the first. Nulling each slot drops this
        // component's reference to the prefab before UnloadUnusedAssets and the collection run.
        for (var x = preInitialisationPrefabs.Length - 1; x >= 0; --x) {
            Instantiate(preInitialisationPrefabs[x]);
  			preInitialisationPrefabs[x] = null;
            
            assetsLoaded++;

            Resources.UnloadUnusedAssets();
			System.GC.Collect();

            yield return new WaitForEndOfFrame();
            yield return new WaitForSeconds(0.05f);

            // A do-while runs at least once, so every instantiation gets one extra wait even when
            // no pause is requested.
            do {
                HAS_PAUSED = DO_PAUSE_ASSET_LOADING;
        
                yield return new WaitForEndOfFrame();
                yield return new WaitForSeconds(0.05f);            

            } while (DO_PAUSE_ASSET_LOADING);
        }


        // Disables the AudioListener on a GameObject named "Splash Music" when both exist, before
        // the root is initialised.
        var splashAudioObject = GameObject.Find("Splash Music");
        if (splashAudioObject != null) {
            var splashAudioListener = splashAudioObject.GetComponent<AudioListener>();

            if (splashAudioListener != null) {
                splashAudioListener.enabled = false;
            }
        }

        Debug.Log("Initialising DeepThought. FrameCount [" + Time.frameCount + "]. Time [" + Time.realtimeSinceStartup + "]");
        
        // Raised before Initialise, so the loop below holds the sequence until something started
        // during initialisation clears the flag.
        DO_PAUSE_ASSET_LOADING = true;
        
        _rootNode.Initialise(this);
        
        Debug.Log("DeepThought initialisation complete. FrameCount [" + Time.frameCount + "]. Time [" + Time.realtimeSinceStartup + "]");

        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.05f);
        
        do {
            HAS_PAUSED = DO_PAUSE_ASSET_LOADING;
        
            yield return new WaitForEndOfFrame();
            yield return new WaitForSeconds(0.05f);
        
        } while (DO_PAUSE_ASSET_LOADING);

        Debug.Log("Loading launch prefabs...");

        // Same per-item pattern as the pre-initialisation list: reverse order, slot nulled,
        // counted, assets unloaded, then waits.
        for (var x = launchPrefabs.Length - 1; x >= 0; --x) {
            Instantiate(launchPrefabs[x]);
            launchPrefabs[x] = null;

            assetsLoaded++;

            Resources.UnloadUnusedAssets();
            System.GC.Collect();

            yield return new WaitForEndOfFrame();
            yield return new WaitForSeconds(0.05f);

            do {
                HAS_PAUSED = DO_PAUSE_ASSET_LOADING;
        
                yield return new WaitForEndOfFrame();
                yield return new WaitForSeconds(0.05f);            

            } while (DO_PAUSE_ASSET_LOADING);
        }

        Debug.Log("Launch prefabs loaded.");
        
        Debug.Log("Loading delayed initialisation prefabs. FrameCount [" + Time.frameCount + "]. Time [" + Time.realtimeSinceStartup + "]");
        
        // Unlike the other lists, no asset unloading or collection runs between these
        // instantiations.
        for (var x = delayedInitialisationPrefabs.Length - 1; x >= 0; --x) {
            Instantiate(delayedInitialisationPrefabs[x]);
  			delayedInitialisationPrefabs[x] = null;
            assetsLoaded++;

            yield return new WaitForEndOfFrame();
            yield return new WaitForSeconds(0.05f);

            do {
                HAS_PAUSED = DO_PAUSE_ASSET_LOADING;
        
                yield return new WaitForEndOfFrame();
                yield return new WaitForSeconds(0.05f);            

            } while (DO_PAUSE_ASSET_LOADING);
        }

        Debug.Log("Delayed initialisation prefabs loaded. FrameCount [" + Time.frameCount + "]. Time [" + Time.realtimeSinceStartup + "]");

        Debug.Log("Loading launch prefabs mobile. FrameCount [" + Time.frameCount + "]. Time [" + Time.realtimeSinceStartup + "]");

        // Walked in forward order; slots are not nulled and the items do not count towards
        // LoadProgress.
        foreach(var neuronPrefab in launchPrefabs_Mobile) {
            Instantiate(neuronPrefab);

            Resources.UnloadUnusedAssets();
            System.GC.Collect();

            yield return new WaitForEndOfFrame();
            yield return new WaitForSeconds(0.05f);

            do {
                HAS_PAUSED = DO_PAUSE_ASSET_LOADING;
        
                yield return new WaitForEndOfFrame();
                yield return new WaitForSeconds(0.05f);            

            } while (DO_PAUSE_ASSET_LOADING);
        }

        Debug.Log("Launch prefabs mobile loaded. FrameCount [" + Time.frameCount + "]. Time [" + Time.realtimeSinceStartup + "]");

        // Expects a GameSceneInitialise component on this same GameObject.
        GetComponent<GameSceneInitialise>().Initialise();

        // Parsing data is released and memory swept before the finished flag is raised.
        DeepThought.Xml.Release();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        _isLoadFinished = true;
        yield return null;      
        yield break;
	}

    public delegate void ReturnFunction();
    private ReturnFunction onResourcePrefabListLoadCompleteFunction;

    /// <summary>
    /// The callback is stored in a single field, replacing any earlier one. If the first group with
    /// this name is not yet loaded, a coroutine starts and invokes the callback when it is done. If
    /// the group is already loaded, or no group matches, the callback runs immediately.
    /// </summary>
    public void loadResourceGroup(string groupName, ReturnFunction onResourcePrefabListLoadCompleteFunction) {
        
        Debug.Log("DeepThoughtBehaviour: Loading resource group [" + groupName + "]");

        this.onResourcePrefabListLoadCompleteFunction = onResourcePrefabListLoadCompleteFunction;

        for (int i = 0; i < signalLoadedResourcePrefabs.Length; i++)
        {
            if (signalLoadedResourcePrefabs[i].name == groupName)
            {
                if (!signalLoadedResourcePrefabs[i].hasBeenLoaded)
                {    
                    _isLoadFinished = false;
                    StartCoroutine(LoadResourceGroup(signalLoadedResourcePrefabs[i]));
                    return;
                }
                else
                {
                    break;
                }
            }
        }

        if (this.onResourcePrefabListLoadCompleteFunction != null)
        {
            this.onResourcePrefabListLoadCompleteFunction();
        }

        return;
    }

    /// <summary>
    /// Destroys any earlier instances, then loads and instantiates each location in order. It waits
    /// out any pause both before and after each instantiation, and marks the group loaded even when
    /// it has no locations. The callback is read from the field at the end, so a newer
    /// loadResourceGroup call made meanwhile replaces it.
    /// </summary>
    private IEnumerator LoadResourceGroup(ResourceGroup resourceGroup) {

        _isLoadFinished = false;

        clearResourceGroup(resourceGroup);

        if (resourceGroup.resourceLocations != null)
		{
            resourceGroup.loadedResources = new GameObject[resourceGroup.resourceLocations.Length];

            for (int i = 0; i < resourceGroup.resourceLocations.Length; i++)
            {
                // Resources.Load returns null for a path with no asset, and the as-cast gives null
                // for a non-GameObject asset.
                GameObject prefab = Resources.Load(resourceGroup.resourceLocations[i]) as GameObject;

                do {
                    HAS_PAUSED = DO_PAUSE_ASSET_LOADING;

                    yield return new WaitForEndOfFrame();
                    yield return new WaitForSeconds(0.05f);

                } while (DO_PAUSE_ASSET_LOADING);

                resourceGroup.loadedResources[i] = (GameObject)GameObject.Instantiate(prefab);

                GUIEd_Screen edScreen = resourceGroup.loadedResources[i].GetComponent<GUIEd_Screen>();

                if (edScreen != null)
                {
                    // The group's setting replaces the screen's own dontDestroyOnLoad value.
                    edScreen.dontDestroyOnLoad = resourceGroup.overrideDontDestroyOnLoadWith;
                }
                
                do {
                    HAS_PAUSED = DO_PAUSE_ASSET_LOADING;

                    yield return new WaitForEndOfFrame();
                    yield return new WaitForSeconds(0.05f);

                } while (DO_PAUSE_ASSET_LOADING);
            }
		}

        resourceGroup.hasBeenLoaded = true;

        _isLoadFinished = true;

        if (onResourcePrefabListLoadCompleteFunction != null)
        {
            onResourcePrefabListLoadCompleteFunction();
        }
    
        yield break;
    }

    /// <summary>
    /// Clears the first group whose name matches; an unknown name does nothing.
    /// </summary>
    public void clearResourceGroup(string resourceGroupName)
    {
        for (int i = 0; i < signalLoadedResourcePrefabs.Length; i++)
        {
            if (signalLoadedResourcePrefabs[i].name == resourceGroupName)
            {
                clearResourceGroup(signalLoadedResourcePrefabs[i]);

                return;
            }
        }

    }

    /// <summary>
    /// Kills the neuron behind each GUIEd_Screen, then destroys the instance and nulls its slot,
    /// skipping slots that are already null. Destroy is deferred and only allowed in play mode, so
    /// edit mode uses DestroyImmediate. The group is marked unloaded in every case.
    /// </summary>
    public void clearResourceGroup(ResourceGroup resourceGroup)
    {
        if (resourceGroup.loadedResources == null || resourceGroup.loadedResources.Length <= 0)
        {
            resourceGroup.hasBeenLoaded = false;

            return;
        }

        for (int i = 0; i < resourceGroup.loadedResources.Length; i++)
        {
            if (resourceGroup.loadedResources[i] == null)
            {
                continue;
            }

            GUIEd_Screen edScreen = resourceGroup.loadedResources[i].GetComponent<GUIEd_Screen>();
            if (edScreen != null)
            {
                edScreen._object.kill();
            }

			if (Application.isPlaying) {
				GameObject.Destroy(resourceGroup.loadedResources[i]);
				resourceGroup.loadedResources[i] = null;
			}
			else {
				GameObject.DestroyImmediate(resourceGroup.loadedResources[i]);
				resourceGroup.loadedResources[i] = null;
			}
        }

        resourceGroup.hasBeenLoaded = false;
    }

    /// <summary>
    /// The Escape check sits after the null-root return, so quitting by key works only once the
    /// tree exists.
    /// </summary>
    private void Update() {
        if (_illegalDomain) return;

        if (_rootNode == null) return;
        _rootNode.Update();

        if (Input.GetKeyDown(KeyCode.Escape)) {
            Application.Quit();
        }
    }

    private void LateUpdate() {
        if (_illegalDomain) return;

        if (_rootNode == null) return;
        _rootNode.LateUpdate();
    }

    private void OnDrawGizmos() {
        if (_illegalDomain) return;

        if (_rootNode == null) return;
        _rootNode.DrawGizmos();
    }

}
