/*
 * Loads a packed texture and reads a text map of named sub-rectangles, scaled from the size the
 * map was authored for to the size of the texture actually loaded. Init must succeed before the
 * lookup methods are used, since they read the state it builds.
 */
using System.Collections.Generic;
using UnityEngine;

public class TexturePack : MonoBehaviour
{
    [System.NonSerialized]
    private Texture _texture;
    public Texture explicitTexture;
    public TextAsset map;
    public Vector2 originalSize;
    public string resourceLocation;
    public string resourceLocationLowMemory;
    private Dictionary<string, Rect> _rects;
    private string[] _names;
    [System.NonSerialized]
    private bool isInitialised;

    public Texture texture
    {
        get
        {
            return _texture;
        }
    }

    public bool Init()
    {
        if (isInitialised)
        {
            return true;
        }

        // Texture sources in priority order: one already loaded, explicitTexture, the low-memory
        // resource in low-memory mode, then the normal resource.
        if (_texture == null)
        {
            if (explicitTexture != null)
            {
                _texture = explicitTexture;
            }

            if (_texture == null && GameFacade.IS_LOW_MEMORY_MODE && resourceLocationLowMemory != null && resourceLocationLowMemory.Length > 0 )
            {
                _texture = Resources.Load(resourceLocationLowMemory) as Texture2D;
            }

            if (_texture == null && resourceLocation != null && resourceLocation.Length > 0)
            {
                _texture = Resources.Load(resourceLocation) as Texture2D;
            }
        }

        // Returns before isInitialised is set, so a later Init call tries again.
        if (_texture == null || map == null)
        {
            // this isn't the same as having failed to init
            return false;
        }

        if (originalSize.x == 0 || originalSize.y == 0)
        {
            Debug.LogWarning(name + " doesn't have original size set");
            return false;
        }

        isInitialised = CalculateRects() > 0;
        return isInitialised;
    }

    private int CalculateRects()
    {
        // Splitting on both newline characters leaves empty pieces between CR and LF; these are
        // skipped below but stay in the returned count.
        string[] lines = map.text.Split(new[] { '\n', '\r' });
        int lineCount = lines.Length;

        if (lineCount == 0)
        {
            return 0;
        }

        _rects = new Dictionary<string, Rect>(lineCount);
        // Example: originalSize 2048 by 2048 and a loaded texture of 1024 by 1024 give ratios of
        // 0.5, so "icon = 100 200 64 32" becomes Rect(50, 100, 32, 16).
        float widthRatio = _texture.width / originalSize.x;
        float heightRatio = _texture.height / originalSize.y;

        foreach (string line in lines)
        {
            if (line.Length == 0)
            {
                continue;
            }

            // Each line must have exactly one '=' separating the name from its coordinates.
            string[] subs = line.Split(new[] { '=' });

            if (subs.Length != 2)
            {
                Debug.LogError("Texture Pack Parse Error: " + _texture.name);
                lineCount --;
                continue;
            }

            string key = subs[0].Trim();
            string sub = subs[1].Trim();

            // Coordinates are split on single spaces. Fewer than four parts reject the line, and a
            // repeated key makes Add throw.
            string[] coords = sub.Split(new[] { ' ' });
            float x;
            float y;
            float w;
            float h;
            // float.TryParse uses the current culture, so decimal separators follow it.
            if (
                coords.Length < 4 ||
                !float.TryParse(coords[0], out x) ||
                !float.TryParse(coords[1], out y) ||
                !float.TryParse(coords[2], out w) ||
                !float.TryParse(coords[3], out h)
            )
            {
                lineCount --;
                continue;
            }

            Rect rect = new Rect(widthRatio * x, heightRatio * y, widthRatio * w, heightRatio * h);
            _rects.Add(key, rect);
        }

        // Names are copied in the dictionary's enumeration order.
        _names = new string[_rects.Count];
        int ind = 0;
        foreach (KeyValuePair<string, Rect> entry in _rects)
        {
            _names[ind++] = entry.Key;
        }

        // Starts from the number of split pieces, less one per rejected line; Init treats any
        // positive value as success.
        return lineCount;
    }

    public string[] GetNames()
    {
        return _names;
    }

    public bool HasRect(string name)
    {
        return _rects.ContainsKey(name);
    }

    /// <summary>
    /// Throws for an unknown name; check HasRect first.
    /// </summary>
    public Rect GetRect(string name)
    {
        return _rects[name];
    }
}
