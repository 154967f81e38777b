/*
 * Acts as the root GUI object for one screen, wrapping the GUIEd_Screen component passed in on
 * creation and exposing it through IGUIObject. Layout values come from that component or from
 * GUILayoutFacade: the screen rect always spans from (0, 0) to the facade's width and height.
 * Changing active or interactive updates the component and, in play mode, tells GUILayoutFacade so
 * the layout can react, and activation also cascades to the screen's child objects.
 */
using UnityEngine;
using DeepThought;

public class GUIScreenDock : Neuron, IGUIObject
{
    /// <summary>
    /// Fixed anchor for every screen dock: pinned top-left with centred modes and no aspect lock;
    /// setters ignore their input so the values never change.
    /// </summary>
    internal class GUIScreenAnchor : IGUIAnchor
    {
        public bool left
        {
            get {return true;}
            set {}
        }

        public bool top
        {
            get {return true;}
            set {}
        }

        public bool bottom
        {
            get {return false;}
            set {}
        }

        public bool right
        {
            get {return false;}
            set {}
        }

        public bool horizontal
        {
            get {return false;}
            set {}
        }

        public bool vertical
        {
            get {return false;}
            set {}
        }

        public float lockratio
        {
            get {return 1f;}
            set {}
        }

        public GUIAnchor.LockAspect lockaspect
        {
            get {return GUIAnchor.LockAspect.None;}
            set {}
        }

        public AnchorMode anchorModeH
        {
            get {return AnchorMode.Center;}
            set {}
        }

        public AnchorMode anchorModeV
        {
            get {return AnchorMode.Center;}
            set {}
        }
    }

    /// <summary>
    /// One anchor instance is created lazily by the first dock and shared by all of them.
    /// </summary>
    static GUIScreenAnchor s_anchor ;
    private Rect _rect;
    private Rect _screenBoundsNormalised;
    private GUIEd_Screen _monoScreen;
    private GameObject _gameObject;

    public GUIScreenDock(Neuron parent, CreationParameters parameters)
        : base(parent, parameters)
    {
        if (s_anchor == null)
        {
            s_anchor = new GUIScreenAnchor();
        }

        // param must be a GUIEd_Screen; otherwise the cast gives null and the next line throws.
        _monoScreen = parameters.param as GUIEd_Screen;
        _gameObject = _monoScreen.gameObject;
    }

    public GUIEd_Screen MonoScreen
    {
        get
        {
            return _monoScreen;
        }
    }

    public IGUIObject uiGroup
    {
        get { return this; }
    }

    public GameObject gameObject
    {
        get
        {
            return _gameObject;
        }
    }

    public IGUIAnchor anchor
    {
        get { return s_anchor; }
    }

    /// <summary>
    /// A screen has no parent-relative rectangle, so this always returns null and callers must use
    /// screenBounds.
    /// </summary>
    public GUIRect bounds
    {
        get
        {
            Debug.LogWarning("Screen Dock has no local bounds, use screenBounds instead.");
            return null;
        }
    }

    public Rect screenBounds
    {
        get { return GetScreenRect(); }
    }

    public float depth
    {
        get { return 0; }
    }

    public string localisationRoot
    {
        get { return _monoScreen.localisationRoot; }
    }

    public bool overlay
    {
        get { return _monoScreen.overlay; }
    }

    public bool modal
    {
        get { return _monoScreen.modal; }
    }

    public bool solo
    {
        get { return _monoScreen.solo; }
    }

    public bool active
    {
        get { return _monoScreen.isActive; }
        set
        {
            // On activation the GameObject is switched on first so its children are active before
            // they are told about the change.
            if (value)
            {
                if (_monoScreen != null && _monoScreen.gameObject != null)
                {
                    _monoScreen.gameObject.SetActive(value);
                }
            }

            _monoScreen.isActive = value;

            if (_monoScreen == null || _monoScreen.gameObject == null)
            {
                Debug.LogError("GUIScreenDock: monoscreen [" + name + "] was null? [" + (_monoScreen == null) + "], game object null? [" + (_monoScreen == null  ||  _monoScreen.gameObject == null) + "]");
                return;
            }

            // Iterating a Transform visits only direct children, so only GUIEd_Object components
            // one level below the screen are updated.
            foreach (Transform tr in _monoScreen.transform)
            {
                GUIEd_Object guiedo = tr.GetComponent<GUIEd_Object>();

                if (guiedo != null)
                {
                    guiedo._object.active = value;
                }
            }

            // Layout messages and the OnScreenActivated or OnScreenDeactivated calls go out only
            // in play mode; DontRequireReceiver lets screens without those methods pass.
            if (Application.isPlaying)
            {
                if (value)
                {
                    Facades<GUILayoutFacade>.Instance.SendMessage(this, GUILayoutFacade.Message.Activate, null);

                    if (_monoScreen != null)
                    {
                        _monoScreen.enabled = true;
                        _monoScreen.SendMessage("OnScreenActivated", SendMessageOptions.DontRequireReceiver);
                    }
                }
                else
                {
                    Facades<GUILayoutFacade>.Instance.SendMessage(this, GUILayoutFacade.Message.Deactivate, null);

                    if (_monoScreen != null)
                    {
                        _monoScreen.enabled = true;
                        _monoScreen.SendMessage("OnScreenDeactivated", SendMessageOptions.DontRequireReceiver);
                    }
                }
            }

            // On deactivation the GameObject is switched off last, after the notifications above
            // have gone out.
            if (!value)
            {
                _monoScreen.gameObject.SetActive(value);
            }
        }
    }

    public bool interactive
    {
        get { return _monoScreen.interactive; }
        set
        {
            _monoScreen.interactive = value;

            // In edit mode only the flag changes; no layout message is sent.
            if (Application.isPlaying)
            {
                if (value)
                {
                    Facades<GUILayoutFacade>.Instance.SendMessage(this, GUILayoutFacade.Message.Interactive, null);
                }
                else
                {
                    Facades<GUILayoutFacade>.Instance.SendMessage(this, GUILayoutFacade.Message.NonInteractive, null);
                }
            }
        }
    }

    /// <summary>
    /// Writes into a reused field and returns it; Rect is a struct, so each caller gets its own
    /// copy.
    /// </summary>
    private Rect GetScreenRect()
    {
        _rect.xMin = 0;
        _rect.yMin = 0;
        _rect.xMax = Facades<GUILayoutFacade>.Instance.ScreenWidth;
        _rect.yMax = Facades<GUILayoutFacade>.Instance.ScreenHeight;

        return _rect;
    }

    public Rect GetNormalizedScreenRect(ScreenSpace screenSpace)
    {
        _screenBoundsNormalised.xMin = 0;
        _screenBoundsNormalised.yMin = 0;
        _screenBoundsNormalised.xMax = 1;
        _screenBoundsNormalised.yMax = 1;
        // flip vertically for a bottom-left origin
        if (screenSpace == ScreenSpace.BLOrigin)
        {
            // Setting yMin to 1 then yMax to 0 leaves y at 1 with a height of -1, so the rect runs
            // downward from the top.
            _screenBoundsNormalised.yMin = 1;
            _screenBoundsNormalised.yMax = 0;
        }

        return _screenBoundsNormalised;
    }
}
