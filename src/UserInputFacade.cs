/*
 * Maps named actions to keyboard keys read from the KeyBindings localisation node once
 * localisation has loaded, then answers held and just-pressed queries through Unity's Input. Each
 * action has an override flag, set through its property, that forces its getters true. The facade
 * registers itself only at the end of initialise, so its Instance and every action getter are
 * unusable before the load message. movementVector builds a normalised direction from the four
 * direction keys plus a settable offset. aimVector stores a remapped vector.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DeepThought;

public class UserInputFacade : Neuron
{
    //##############################//
    // Member Fields
    //##############################//

    private Dictionary<string, string[]> _keys = new Dictionary<string, string[]>();
    /// <summary>
    /// One flag per action shared by the held and pressed getters. While it is true, both report
    /// true every frame until it is set false.
    /// </summary>
    private Dictionary<string, bool> _keyOverrides = new Dictionary<string, bool>();
    private LocalisationNode _keybindings;
    /// <summary>
    /// Added after normalising, so the movement result can exceed length one.
    /// </summary>
    private Vector3 _movementOverride = new Vector3();
    private Vector3 _aimOverride = new Vector3();

    //##############################//
    // Constructors
    //##############################//

    public UserInputFacade(Neuron parent, CreationParameters parameters)
        : base(parent, parameters)
    {
    }

    //##############################//
    // messages
    //##############################//

    public override void onMessage(Neuron messageItem, Neuron resultItem)
    {

        switch (messageItem.getName())
        {
            case "onLocalisationLoaded":
            initialise();
            break;
            case TICK_STRING:
            update();
            break;
        }

    }

    //##############################//
    // Private Methods
    //##############################//

    private void initialise()
    {
        // AddKey uses Dictionary.Add, which throws on a repeated action, so this must run once.
        _keybindings = Facades<LocalisationFacade>.Instance.GetNode("KeyBindings");
        AddKey("left");
        AddKey("right");
        AddKey(UP_STRING);
        AddKey(DOWN_STRING);
        AddKey("fire");
        AddKey("autoFire");
        AddKey("melee");
        AddKey("toggleWeapon");
        AddKey("itemMenu");
        AddKey("select");
        AddKey("back");
        Facades<UserInputFacade>.Register(this);
    }

    private void update()
    {
    }

    private void AddKey(string key)
    {
        string unitedStatesKey = _keybindings.GetStringOrEmpty(key);
        string unitedKingdomKey = _keybindings.GetStringOrEmpty(key, "EN_UK");

        // The unnamed-locale binding wins unless it is null or empty, in which case EN_UK is used.
        // Entries are split on '|', so "a|b" gives two keys.
        List<string> keys = new List<string>((unitedStatesKey == null || unitedStatesKey.Length == 0 ? unitedKingdomKey : unitedStatesKey).Split('|'));
        // ignore any key combo that uses the mouse
        if (keys.Count > 0)
        {
            // The loop walks backwards so removals do not shift the unvisited indices. Any entry
            // containing "mouse" is dropped; if all are dropped, only the override can trigger the
            // action.
            for (int i = keys.Count - 1; i >= 0; i--)
            {
                if (keys[i].IndexOf("mouse") != -1)
                {
                    keys.RemoveAt(i);
                }
            }
        }
        _keys.Add(key, keys.ToArray());
        _keyOverrides.Add(key, false);
    }

    /// <summary>
    /// True if any bound key is currently held. An action not added in initialise throws
    /// KeyNotFoundException.
    /// </summary>
    private bool KeyHeld(string key)
    {
        // the 'manual input' tested in automation clients must be exposed because
        // of threading / timing issues where the fire key press needs to be 'queued'
        // until the next update. Return here before checking the actual keyboard
        // state so that systems requiring a staggered update (such as weapon reloading)
        // do not prematurely time out.
        if (_keyOverrides[key]) return true;

        foreach (string keyText in _keys[key])
        {
            if (Input.GetKey(keyText))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// GetKeyDown is true only in the frame a key went down, but an override keeps this true every
    /// frame.
    /// </summary>
    private bool KeyPressed(string key)
    {
        if (_keyOverrides[key]) return true;
        foreach (string keyText in _keys[key])
        {
            if (Input.GetKeyDown(keyText))
            {
                return true;
            }
        }
        return false;
    }

    public bool left
    {
        get { return KeyHeld("left");  }
        set { _keyOverrides["left"] = value; }
    }
    /// <summary>
    /// Shares the "left" override with left, so setting either one affects both getters.
    /// </summary>
    public bool leftPressed
    {
        get { return KeyPressed("left"); }
        set { _keyOverrides["left"] = value; }
    }
    public bool right
    {
        get { return KeyHeld("right"); }
        set { _keyOverrides["right"] = value; }
    }
    public bool rightPressed
    {
        get { return KeyPressed("right"); }
        set { _keyOverrides["right"] = value; }
    }
    public bool up
    {
        get { return KeyHeld(UP_STRING); }
        set { _keyOverrides[UP_STRING] = value; }
    }
    public bool down
    {
        get { return KeyHeld(DOWN_STRING); }
        set { _keyOverrides[DOWN_STRING] = value; }
    }
    public bool fire
    {
        get { return KeyHeld("fire"); }
        set { _keyOverrides["fire"] = value; }
    }
    public bool autoFire
    {
        get { return KeyPressed("autoFire"); }
        set { _keyOverrides["autoFire"] = value; }
    }
    public bool melee
    {
        get { return KeyHeld("melee"); }
        set { _keyOverrides["melee"] = value; }
    }
    public bool toggleWeapon
    {
        get { return KeyPressed("toggleWeapon"); }
        set { _keyOverrides["toggleWeapon"] = value; }
    }
    public bool itemMenu
    {
        get { return KeyPressed("itemMenu"); }
        set { _keyOverrides["itemMenu"] = value; }
    }
    public bool select
    {
        get { return KeyPressed("select"); }
        set { _keyOverrides["select"] = value; }
    }
    public bool back
    {
        get { return KeyPressed("back"); }
        set { _keyOverrides["back"] = value; }
    }

    public Vector3 movementVector
    {
        get {
            Vector3 horizontal = Vector3.zero;
            Vector3 vertical = Vector3.zero;
            // Right beats left and up beats down. Forward is +z. Right plus up normalises to about
            // (0.707, 0, 0.707) before the override is added.
            if (right)
            {
                horizontal = Vector3.right;
            }
            else if (left)
            {
                horizontal = -Vector3.right;
            }

            if (up)
            {
                vertical = Vector3.forward;
            }
            else if (down)
            {
                vertical = -Vector3.forward;
            }

            return (vertical + horizontal).normalized + _movementOverride;
        }

        set
        {
            _movementOverride = value;
        }
    }

    public Vector3 aimVector
    {
        get
        {
            return _aimOverride;
        }
        // Stores (z, 0, -x) and drops y, so setting (1, 5, 2) makes the getter return (2, 0, -1).
        set
        {
            _aimOverride = new Vector3(value.z, 0, -value.x);
        }
    }
}
