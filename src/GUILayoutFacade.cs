/*
 * Routes GUI layout messages for a tree of screen docks held under the "root" child node, and
 * tracks screen size and fullscreen state. onMessage dispatches by message name. On a location
 * change, the dock for the new location is activated and the others are deactivated, made
 * non-interactive or destroyed, depending on its solo, overlay and modal flags. In low-memory
 * mode, a missing dock is first loaded from Resources in a coroutine, and the switch runs when
 * loading completes. Fonts under the "fonts" child are loaded at construction and re-initialised
 * when localisation loads, and the instance registers itself so other code reaches it through
 * Facades<GUILayoutFacade>.Instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DeepThought;
using UnityEngine;

// Overall strategy is that the backdrop will be handled off to MonoBehaviours.
// These aren't exactly MVC, but are hopefully workable.
// Data is handled as part of a tree structure, and passed around as a blackboard around which several components will work.
// Each dock will have exactly one MonoBehaviour on it, which will be instantiated from a prefab by this class.

public class GUILayoutFacade : Neuron {
    /// <summary>
    /// Each value selects one of the four prebuilt message nodes that SendMessage delivers.
    /// </summary>
    public enum Message {
        Activate,
        Deactivate,
        Interactive,
        NonInteractive
    }

    /// <summary>
    /// Names of docks that changeDock only deactivates or makes non-interactive instead of
    /// destroying; filled once by the static constructor.
    /// </summary>
    private static List<string> exceptionScreens;

    private Neuron _fonts;
    private bool _interactive = true; // Hack to temporarily make a set of displays non interactive.
    private Material _debugMaterial;
    private float _screenWidth, _screenHeight;
    private bool _refreshing;
    private bool _updating;
    /// <summary>
    /// Carries the location-change message from OnLocationChangeIPodFour to changeDock, which may
    /// run frames later once loadDock finishes. A newer change arriving first replaces it.
    /// </summary>
    private Neuron _locationChangeTempStorage;
    /// <summary>
    /// Screen size captured in Initialise, restored by ToggleFullscreen when leaving fullscreen
    /// outside the editor.
    /// </summary>
    private float _defaultScreenWidth;
    private float _defaultScreenHeight;
    private bool _fullscreen;
    /// <summary>
    /// Built once and reused for every SendMessage call rather than created per send.
    /// </summary>
    private Neuron _activateMessage = Extensions.CreateMessage("activate", "down");
    private Neuron _deactivateMessage = Extensions.CreateMessage("deactivate", "down");
    private Neuron _interactiveMessage = Extensions.CreateMessage("interactive", "down");
    private Neuron _noninteractiveMessage = Extensions.CreateMessage("noninteractive", "down");

#region Member properties
    public float ScreenWidth { get { return _screenWidth; } }

    public float ScreenHeight { get { return _screenHeight; } }

    public bool Fullscreen { get { return _fullscreen; } }

    public bool Refreshing { get { return _refreshing; } }

    public bool interactive { get { return _interactive; } set { _interactive = value; } }

    /// <summary>
    /// Delivers the prebuilt message matching messageType to root; param is not read.
    /// </summary>
    public void SendMessage(Neuron root, Message messageType, string param = null) {
        switch (messageType) {
            case Message.Activate:
            root.message(_activateMessage);
            break;

            case Message.Deactivate:
            root.message(_deactivateMessage);
            break;

            case Message.Interactive:
            root.message(_interactiveMessage);
            break;

            case Message.NonInteractive:
            root.message(_noninteractiveMessage);
            break;
        }
    }

    public Material debugMaterial { get { return _debugMaterial; } }
#endregion

#region Constructor
    // Standard Node constructor
    public GUILayoutFacade(Neuron parent, CreationParameters parameters)
        : base(parent, parameters) {
            // The "fonts" child must be fetched before Initialise, which iterates it.
            _fonts = getChild("fonts");

            Neuron mat = getChild("debugMaterial");
            if (mat != null) {
            }

            Initialise();

            // Registration comes after Initialise, so the instance is reachable through Facades
            // only once fonts are loaded and dimensions are set.
            Facades<GUILayoutFacade>.Register(this);
    }

    static GUILayoutFacade()
    {
        exceptionScreens = new List<string>();
        exceptionScreens.Add("QuestionPopUp");
        exceptionScreens.Add("FadeIn");
        exceptionScreens.Add("IncentivePopUp");
        exceptionScreens.Add("NotificationPopUp");
    }
#endregion

#region StaticInitialisers
    /// <summary>
    /// Maps node type names to the classes created for them, so GUI trees can name these types,
    /// then runs GUIObject's own static setup.
    /// </summary>
    public static void StaticInitialise() {
        // Set standard node types
        NeuronFactoryStore.add<GUIObject>("uiobj");
        NeuronFactoryStore.add<GUIScreenDock>("dock");
        NeuronFactoryStore.add<GUILoader>("GUILoader");
        NeuronFactoryStore.add<GUIFont>("GUIFont");
        NeuronFactoryStore.add<Neuron>("default");
        NeuronFactoryStore.add<GUIInputButton>("button");
        NeuronFactoryStore.add<GUIScrollArea>("scrollarea");
        NeuronFactoryStore.add<GUIDragger>("dragger");

        // Run static initializers for ui objects
        GUIObject.StaticInitialise();
    }
#endregion

#region Create
    /// <summary>
    /// Docks go under the "root" child, where GetDock and the location-change handlers look for
    /// them, and start inactive until a location change activates them.
    /// </summary>
    public void AddScreenDock(GUIScreenDock dock) {
        Neuron root = getChild("root");
        root.add(dock);
        dock.active = false;
    }
#endregion

#region Messaging
    /// <summary>
    /// The base handler runs first. onLocationChange takes the destroying and loading path when
    /// GameFacade.IS_LOW_MEMORY_MODE is set, and otherwise the path that only deactivates docks.
    /// </summary>
    public override void onMessage(Neuron messageItem, Neuron resultItem) {
        base.onMessage(messageItem, resultItem);

        string mess = messageItem.getName();
        switch(mess)
        {
            case "guiRepaint":
                Repaint();
            break;

            case "postRender":
                PostRender();
            break;

            case "onLocationChange":
                if(GameFacade.IS_LOW_MEMORY_MODE)
                {
                    OnLocationChangeIPodFour(messageItem);
                }
                else
                {
                    OnLocationChange(messageItem);
                }
            break;

            case "sendMessageToScreen":
                SendMessageToScreen(messageItem);
            break;

            case "onLocalisationLoaded":
                OnLocalisationLoaded(false);
            break;

            case TICK_STRING:
                UpdateFullscreen();
            break;

            default:
            break;
        }
    }
#endregion

#region Initialise
    /// <summary>
    /// Loads every GUIFont child; then, only in play mode, records the current screen size as both
    /// the default and the active dimensions.
    /// </summary>
    void Initialise() {
        Debug.Log("Initialising GUI Layout");

        // Load fonts and initialise
        foreach (Neuron font in _fonts) {
            if (font is GUIFont)
                (font as GUIFont).LoadAndInitialise();
        }
        if (Application.isPlaying)
        {
            _defaultScreenWidth = Screen.width;
            _defaultScreenHeight = Screen.height;
            SetScreenDimensions(Screen.width, Screen.height);
            _fullscreen = false;
        }
    }

    void UpdateFullscreen() {
    }
#endregion

#region Updating
    /// <summary>
    /// Derived from this node's name, so a node named Layout uses a relay named Layout_relay.
    /// </summary>
    private string RelayName { get { return string.Format("{0}_relay", getName()); } }

    /// <summary>
    /// Finds or creates that relay in the tick relay list and points it at this node; _updating
    /// stops this from being repeated.
    /// </summary>
    void BeginUpdating() {
        if (_updating)
            return;

        Neuron tickRelayList = Facades<DeepThoughtRoot>.Instance.GetTickRelayList();
        Relay relay = tickRelayList.tryGetChild(RelayName) as Relay;

        if (relay == null) {
            relay = Extensions.CreateNode(RelayName, "relay", tickRelayList, string.Empty) as Relay;
        }

        relay.SetTarget(this);
        _updating = true;
    }

    /// <summary>
    /// Clears the relay's target but leaves the relay node in the list, so BeginUpdating can reuse
    /// it.
    /// </summary>
    void EndUpdating() {
        if (!_updating)
            return;

        Neuron tickRelayList = Facades<DeepThoughtRoot>.Instance.GetTickRelayList();
        Relay relay = tickRelayList.tryGetChild(RelayName) as Relay;

        if (relay != null) {
            relay.SetTarget(null);
        }

        _updating = false;
    }
#endregion

#region Messages

    /// <summary>
    /// When _fullscreen matches Screen.fullScreen, wasFullscreen is false and the test reduces to
    /// Screen.fullScreen. Both true leads to the windowed branch, and both false leads to the
    /// fullscreen branch.
    /// </summary>
    public void ToggleFullscreen() {
        bool wasFullscreen = (_fullscreen != Screen.fullScreen);

        if(wasFullscreen != Screen.fullScreen)
        {
            SetScreenDimensions(Application.isEditor ? Screen.width : _defaultScreenWidth, Application.isEditor ? Screen.height : _defaultScreenHeight);

            _fullscreen = false;
        }
        else
        {
            Resolution[] resolutions = Screen.resolutions;

            if(Debug.isDebugBuild)
            {
                foreach (Resolution res in resolutions)
                {
                    Debug.Log(string.Format("Layout Facade: supported full screen res: [{0}, {1}]", res.width, res.height));
                }

                Debug.Log("Selecting highest screen resolution ...");
            }

            // The last entry of Screen.resolutions is taken as the highest. In the editor, the
            // current screen size is used instead.
            Resolution highest = resolutions[resolutions.Length - 1];

            SetScreenDimensions(Application.isEditor ? Screen.width : highest.width, Application.isEditor ? Screen.height : highest.height);

            _fullscreen = true;
        }

        // The resolution setting has AT LEAST to be called when switching between full screen modes.
        // Safest to ensure that it's always called when going to fullscreen, if the resulotion differes to the screen width/height
        if(!wasFullscreen || (_fullscreen && ((Screen.width != _screenWidth) || (Screen.height != _screenHeight))))
        {
            // Applies the stored dimensions. This always runs when the flag matched Unity on
            // entry, because wasFullscreen is then false.
            Screen.SetResolution((int)_screenWidth, (int)_screenHeight, _fullscreen);
        }

        // Every dock is refreshed. Then the current location's dock, and the previous one if the
        // current is an overlay, are re-activated and told to refresh at the new size.
        Neuron root = this.getChild("root");

        foreach(Neuron child in root)
        {
            GUIScreenDock dock = child as GUIScreenDock;

            if(dock != null)
            {
                dock.MonoScreen.Refresh();
            }
        }

        GUIScreenDock currentDock = GetDock(Facades<FlowFacade>.Instance.CurrentLocation);
        GUIScreenDock previousDock = GetDock(Facades<FlowFacade>.Instance.PreviousLocation);

        // An overlay keeps the previous dock shown, and a modal overlay leaves that dock
        // non-interactive.
        if((previousDock != null) && (currentDock != null) && currentDock.overlay)
        {
            previousDock.active = true;
            previousDock.interactive = !currentDock.modal;

            previousDock.MonoScreen.SendRefreshMessage();
        }

        if(currentDock != null)
        {
            currentDock.active = true;
            currentDock.MonoScreen.SendRefreshMessage();
        }

        Facades<GUIRenderFacade>.Instance.Refresh();

    }

    /// <summary>
    /// The message names the dock in its "screen" text and the Unity message in "unityMessage". The
    /// screen component is enabled before sending, and a screen with no receiver for that message
    /// is not an error.
    /// </summary>
    void SendMessageToScreen(Neuron messageItem) {
        string dockName = messageItem.getText("screen");
        GUIScreenDock dock = GetDock(dockName);

        if (dock != null && dock.MonoScreen != null) {
            dock.MonoScreen.enabled = true;
            dock.MonoScreen.SendMessage(messageItem.getText("unityMessage"), SendMessageOptions.DontRequireReceiver);
        }
        else {
            Debug.LogWarning(dockName + " not found, or has no mono screen");
        }
    }

    /// <summary>
    /// Only stores the size. The resolution itself is changed in ToggleFullscreen through
    /// Screen.SetResolution.
    /// </summary>
    public void SetScreenDimensions(float width, float height) {
        if (Debug.isDebugBuild) {
            Debug.Log(string.Format("Layout Facade: Set Screen Dimensions to [{0}, {1}]", (int)width, (int)height));
        }

        _screenWidth = width;
        _screenHeight = height;
    }

    void Repaint() {
    }

    void PostRender() {
    }

    /// <summary>
    /// If the target dock is not yet in the tree, loadDock runs as a coroutine and calls changeDock
    /// when done. Otherwise changeDock runs at once. Either way, changeDock reads the stored
    /// message.
    /// </summary>
    void OnLocationChangeIPodFour(Neuron messageItem)
    {
        if (!_updating)
            BeginUpdating();

        Debug.Log("GUILayoutFacade: Received notification of location change.");

        string currentLocation = messageItem.getText("currentLocation");
        string previousLocation = messageItem.getText("previousLocation");

        GUIScreenDock currentDock = GetDock(currentLocation);

        _locationChangeTempStorage = messageItem;

        if(currentDock == null)
        {
            DeepThoughtBehaviour.Instance.StartCoroutine(loadDock(currentLocation, previousLocation, changeDock));
        }
        else
        {
            changeDock();
        }
    }

    /// <summary>
    /// Reads the stored message instead of taking parameters, so it can serve as loadDock's
    /// parameterless completion callback.
    /// </summary>
    private void changeDock()
    {
        string previousLoc = _locationChangeTempStorage.getText("previousLocation");
        string currentLocation = _locationChangeTempStorage.getText("currentLocation");
        string link = _locationChangeTempStorage.getText("link");

        Debug.Log(string.Format("GUI Layout Facade: Flow Location Has Changed From {0} to {1} via link {2}", previousLoc, currentLocation, link));

        GUIScreenDock previousDock = GetDock(previousLoc);
        GUIScreenDock currentDock = GetDock(currentLocation);

        if (currentDock != null)
        {
            Debug.Log("Activating " + currentDock.getName());

            ExternalMessageHandler.HideSpinner();

            // if solo, kill everything.
            if (currentDock.solo)
            {
                // Every other dock is deactivated; docks on the exception list stay alive but
                // non-interactive, and all others are destroyed. For example, an open
                // QuestionPopUp beneath a solo screen survives but takes no input.
                Neuron root = this.getChild("root");

                foreach (Neuron child in root)
                {
                    GUIScreenDock frontDock = child as GUIScreenDock;
                    if (frontDock != null && frontDock != currentDock)
                    {
                        frontDock.active = false;
                        if(exceptionScreens.Contains(frontDock.getName()) == false)
                        {
                            killDock(frontDock);
                        }
                        else
                        {
                            frontDock.interactive = false;
                        }
                    }
                }
            }
            else
            {
                // just kill the dock we've left
                if (previousDock != null)
                {
                    Debug.Log("Previous dock non null");

                    // A non-overlay replaces the previous dock, and so does a modal after a modal.
                    // Traced: a modal overlay over a non-modal dock fails this test, so the
                    // previous dock stays active and then becomes non-interactive through the
                    // check below.
                    if (currentDock.overlay == false || (previousDock.modal == true && currentDock.modal == true))
                    {
                        previousDock.active = false;
                        // Tests the location name rather than the dock's node name as the solo
                        // branch does; they match because GetDock found the dock by that name
                        // under root.
                        if(exceptionScreens.Contains(previousLoc) == false)
                        {
                            killDock(previousDock);
                        }
                    }

                    if (currentDock.modal == true && previousDock.active == true)
                    {
                        previousDock.interactive = false;
                    }
                }
                else
                {
                    Debug.Log("Previous dock null");
                }
            }

            // The new dock ends up active and interactive in every case, even if an earlier modal
            // had made it non-interactive.
            if (currentDock.active == false)
                currentDock.active = true;

            if (currentDock.interactive == false)
                currentDock.interactive = true;

            if (currentDock.MonoScreen != null)
            {
                currentDock.MonoScreen.enabled = true;

                // The screen's GameObject receives the previous location and the link as a
                // two-element string array.
                currentDock.MonoScreen.gameObject.SendMessage("OnLocationChange", new string[] { previousLoc, link },
                        SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            Debug.LogWarning("Current dock was null via link " + link);
        }
        // Re-enables the gui00 camera, even when no dock was found.
        visible = true;
    }

    /// <summary>
    /// Makes the previous dock non-interactive, shows the FadeIn dock at full alpha with a spinner,
    /// and frees memory. It then instantiates the Resources prefab named after the dock and waits
    /// until the dock appears in the tree before calling onComplete. The FadeIn dock must already
    /// exist, since it is used directly.
    /// </summary>
    IEnumerator loadDock(string dockName, string previousDockName, DeepThoughtBehaviour.ReturnFunction onComplete)
    {
        Debug.Log("GUILayoutFacade: Loading dock [" + dockName + "]...");

        GUIScreenDock previousDock = GetDock(previousDockName);

        if(previousDock != null)
        {
            previousDock.interactive = false;
        }


        GUIScreenDock fadeInScreenDock = Facades<GUILayoutFacade>.Instance.GetDock("FadeIn");

        ScreenManagerFadeIn.NextFadeType = FadeType.FADE_OUT;
        fadeInScreenDock.active = true;
        ScreenManagerFadeIn.Instance.currentFadeAlpha = 1.0f;



        ExternalMessageHandler.ShowSpinner();

        // Out of game, and for any dock but HUD, the prefab cache is emptied first by stepping its
        // coroutine inside this one and passing on each value it yields.
        if(Facades<GameFacade>.Instance.IsInGame == false && dockName != "HUD")
        {
            IEnumerator emptyCache = PrefabSpawner.EmptyCacheCoroutine(null);
            while (emptyCache.MoveNext())
            {
                yield return emptyCache.Current;
            }

            yield return new WaitForEndOfFrame();
        }

        Resources.UnloadUnusedAssets();

        yield return new WaitForEndOfFrame();
        GameObject dockPrefab = (GameObject)Resources.Load(dockName);
        yield return new WaitForEndOfFrame();
        GameObject.Instantiate(dockPrefab);
        yield return new WaitForEndOfFrame();

        GUIScreenDock currentDock = null;

        // The instantiated prefab is not in the tree at once. This polls each frame, with no time
        // limit, until a dock named dockName appears under root.
        while(currentDock == null)
        {
            yield return new WaitForEndOfFrame();
            currentDock = GetDock(dockName);
        }

        ExternalMessageHandler.HideSpinner();

        Debug.Log("GUILayoutFacade: Dock [" + dockName + "] loaded.");


        if (onComplete != null)
        {
            onComplete();
        }
    }

    /// <summary>
    /// Takes the screen's GameObject before kill and Dispose, then destroys it, deferred in play
    /// mode and immediately in the editor. A null or no longer alive dock is only logged.
    /// </summary>
    public void killDock(GUIScreenDock dock) {
        if (dock == null || !dock.Alive) {
            Debug.Log("GUILayoutFacade: Cannot kill that which does not live [" + (dock == null ? "Null" : dock.getName()) + "]");
            return;
        }
        Debug.Log("GUILayoutFacade: Dock killed [" + dock.getName() + "]");

       GameObject go = dock.MonoScreen.gameObject;

        dock.kill();
        dock.Dispose();

        if(Application.isPlaying)
        {
            UnityEngine.Object.Destroy(go);
        }
        else
        {
            UnityEngine.Object.DestroyImmediate(go);
        }
    }

    /// <summary>
    /// Applies the same activation rules as changeDock, but left docks are only deactivated or made
    /// non-interactive, never destroyed, and no exception list applies.
    /// </summary>
    void OnLocationChange(Neuron messageItem) {
        if (!_updating)
            BeginUpdating();

        string previousLoc = messageItem.getText("previousLocation");
        string currentLocation = messageItem.getText("currentLocation");
        string link = messageItem.getText("link");

        Debug.Log(string.Format("GUI Layout Facade: Flow Location Has Changed From {0} to {1} via link {2}", previousLoc, currentLocation, link));

        GUIScreenDock previousDock = GetDock(previousLoc);
        GUIScreenDock currentDock = GetDock(currentLocation);

        if (currentDock != null) {
            Debug.Log("Activating " + currentDock.getName());

            ExternalMessageHandler.HideSpinner();

            // if solo, deactivate everything else.
            if (currentDock.solo) {
                Neuron root = this.getChild("root");

                 foreach (Neuron child in root) {
                     GUIScreenDock frontDock = child as GUIScreenDock;
                     if (frontDock != null && frontDock != currentDock) {
                         frontDock.active = false;
                         frontDock.interactive = false;
                     }
                }
            }
            else {
                // just deactivate the dock we've left
                if (previousDock != null) {
                    if (currentDock.overlay == false || (previousDock.modal == true && currentDock.modal == true)) {
                        previousDock.active = false;
                    }

                    if (currentDock.modal == true && previousDock.active == true) {
                        previousDock.interactive = false;
                    }
                }
            }

            if (currentDock.active == false)
                currentDock.active = true;

            if (currentDock.interactive == false)
                currentDock.interactive = true;

            if (currentDock.MonoScreen != null) {
                currentDock.MonoScreen.enabled = true;

                currentDock.MonoScreen.gameObject.SendMessage("OnLocationChange", new string[]{previousLoc, link},
                        SendMessageOptions.DontRequireReceiver);
            }
        }
        else {
            Debug.LogWarning("Current dock was null via link " + link);
        }
        visible = true;
    }

    /// <summary>
    /// Outside play mode this does nothing unless force is true. It re-runs Initialise on each
    /// GUIFont child, then clears the asset-loading pause flag.
    /// </summary>
    public void OnLocalisationLoaded(bool force = false) {
        if (!Application.isPlaying && !force)
            return;

        Debug.Log("Initialising Fonts");
        // Load fonts and initialise
        foreach (Neuron font in _fonts) {
            if (font is GUIFont)
                (font as GUIFont).Initialise();
        }

        DeepThoughtBehaviour.DO_PAUSE_ASSET_LOADING = false;
    }

    /// <summary>
    /// Looks up the path root/{name}, so only direct children of root match. A null or empty name
    /// returns null without a lookup, as does a node that is not a dock.
    /// </summary>
    public GUIScreenDock GetDock(string name) {
        if (name == null || name == string.Empty) {
            return null;
        }

        string dockName = string.Format("root/{0}", name);
        Neuron dock = tryGetNeuron(dockName);

        return dock as GUIScreenDock;
    }

    /// <summary>
    /// Linear search comparing _pFontName, so the first match wins; a miss logs a warning and
    /// returns null.
    /// </summary>
    public GUIFont GetFont(string fontName) {
        if (_fonts.numChildren > 0) {
            foreach (Neuron font in _fonts) {
                if (font is GUIFont) {
                    GUIFont _font = (font as GUIFont);
                    if (_font._pFontName == fontName)
                        return _font;
                }
            }
        }

        Debug.LogWarning("JQD - GUILayoutFacade::GetFont - the font requested can not be found. Font Name: " + fontName);
        return null;
    }

    /// <summary>
    /// Write-only; setting it enables or disables the gui00 camera.
    /// </summary>
    public bool visible { set { Facades<GUIRenderFacade>.Instance.GetCamera("gui00").enabled = value; } }

    /// <summary>
    /// Re-initialises each GUIFont child without reloading, unlike Initialise, which calls
    /// LoadAndInitialise.
    /// </summary>
    public void RefreshFontSet() {
        if (_fonts.numChildren > 0) {
            foreach(Neuron font in _fonts) {
                if(font is GUIFont) {
                    GUIFont _font = (font as GUIFont);
                    _font.Initialise();
                }
            }
        }
    }

#endregion

#region Refresh
    // Force a refresh of all the GUI docks
    public void Refresh() {
        // Refreshing reads true while each dock under root is refreshed. Each dock's active flag
        // is then restored to what its screen reported before the refresh.
        _refreshing = true;
        Neuron root = this.getChild( "root" );

        foreach ( Neuron child in root ) {
            GUIScreenDock dock = child as GUIScreenDock;
            bool wasActive = dock.MonoScreen.isActive;
            dock.MonoScreen.Refresh();
            dock.active = wasActive;
        }

        _refreshing = false;
    }

    public void ResumeFromPause() {
        Debug.Log("GUI Layout: Refreshing on resume from pause");
        Refresh();
    }
#endregion
}
