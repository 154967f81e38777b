using DeepThought;
using UnityEngine;

// Type for loading Guis from XML
public class GUILoader : XMLLoader {
    private IGUIObject _root;

    #region Member properties
    public bool Active { get { return getBoolean("isActive"); } }
    public string Name { get { return this.getName(); } }
    public IGUIObject Root { get { return _root; } }
    #endregion

    #region Constructor
    // Standard Node constructor
    public GUILoader(Neuron parent, CreationParameters parameters)
        : base(parent, parameters) {
    }
    #endregion

    #region Operations
    /// <summary>
    /// A loaded root must be a ui object; a screen dock may only attach to a non-ui parent, and any
    /// other object only to a ui object parent. Any mismatch kills the loaded root.
    /// </summary>
    protected override void HandleLoadComplete(Neuron parent, Neuron child) {
       // Ensure children of the loaded node are ui objects
        _root = child as IGUIObject;
        if (_root == null) {
            // If no ui object, then cannot add
            Debug.LogWarning("Could not add loaded GUI. Root node must be a ui object");
            child.kill();
            return;
        }
        if (parent is IGUIObject) {
            // If dock and parent is a ui object, then can't add
            if (_root is GUIScreenDock) {
                Debug.LogWarning("Could not add loaded GUI. Root node must NOT be a screen dock if parent IS a ui object");
                Clear();
                return;
            }
        }
        else {
            // If not dock and parent is NOT a ui object, can't add
            if (!(_root is GUIScreenDock)) {
                Debug.LogWarning("Could not add loaded GUI. Root node must be a screen dock if parent is NOT a ui object.");
                Clear();
                return;
            }
        }
        // Set active flag
        if (!Active)
            _root.active = false;
    }

    public void Clear() {
        if(_root != null) {
            (_root as Neuron).kill();
        }
    }
    #endregion
}
