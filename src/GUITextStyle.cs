/*
 * Holds the materials that draw text in one GUIEd_TextStyle and pushes that style's edge, outline
 * and glow values into each of them as shader vectors and colours. Materials are added or replaced
 * by name, and the values only reach the shaders when ConfigureShaders runs, so it is needed again
 * after the style or material list changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUITextStyle
{
    GUIEd_TextStyle _textStyle;

    BetterList<Material> _materials = new BetterList<Material>(16);

    public GUITextStyle(GUIEd_TextStyle textStyle)
    {
        _textStyle = textStyle;
    }

    public string getName()
    {
        return _textStyle.name;
    }

    /// <summary>
    /// Materials are unique by name: an existing one with the same name is removed and the new one
    /// is appended at the end.
    /// </summary>
    public void AddMaterial(Material material)
    {
        int iIndex = 0;

        foreach (Material existingMaterial in _materials)
        {
            if (existingMaterial.name == material.name)
            {
                _materials.RemoveAt(iIndex);
                break;
            }

            iIndex++;
        }

        _materials.Add(material);
    }

    public void RemoveMaterial(Material material)
    {
        _materials.Remove(material);
    }

    private Vector4 Edge
    {
        get
        {
            float edge = _textStyle.edge;
            // Example: edge 0.5 and aascale 0.1 give (0.5, 0.4, 0, 0).
            float smooth = (edge - _textStyle.aascale);
            return new Vector4(edge, smooth, 0, 0);
        }
    }

    private Vector4 Outline
    {
        get
        {
            // Example: outline 2 and outlinesize 5 give thickness 0.2 and sharpness and alpha 1.5,
            // with smooth 1.5 minus aascale.
            float thickness = _textStyle.outline * 0.1f;

            float sharpness = 1.0f + _textStyle.outlinesize * 0.1f;
            float alpha = sharpness;
            float smooth = alpha - _textStyle.aascale;
            return new Vector4(thickness, sharpness, alpha, smooth);
        }
    }

    private Color OutlineColor
    {
        get
        {
            return _textStyle.outlineColor;
        }
    }

    private Vector4 Glow(Texture texture)
    {
        // Glow offsets are divided by the texture size, with y negated; with no texture the raw
        // values pass through, y still negated.
        float cx = _textStyle.glowx / (texture == null ? 1 : texture.width);
        float cy = _textStyle.glowy / (texture == null ? -1 : -texture.height);
        float glowStart = _textStyle.glowstart;
        float glowEnd = _textStyle.glowend;
        return new Vector4(cx, cy, glowStart, glowEnd);
    }

    private Color GlowColor
    {
        get
        {
            return _textStyle.glowColor;
        }
    }

    public void ConfigureShaders()
    {
        if (_materials == null || _materials.Count == 0)
        {
            return;
        }

        int shaderCounter = _materials.Count;

        int iIndex = 0;

        // Counts down from the starting size; a null or destroyed material is removed without
        // advancing the index, so [A, null, B] configures A then B and leaves two entries.
        while (shaderCounter > 0)
        {
            Material material = _materials[iIndex];

            if (material != null)
            {
                ConfigureShader(material);
                ++iIndex;
            }
            else
            {
                _materials.RemoveAt(iIndex);
            }

            --shaderCounter;
        }
    }

    private void ConfigureShader(Material material)
    {
        // _MainTex is read here so the glow offsets match this material's own texture.
        Texture texture = material.GetTexture("_MainTex");

        Vector4 edgeConfig = Edge;
        Vector4 outlineConfig = Outline;
        Vector4 glowConfig = Glow(texture);
        Color outlineColor = OutlineColor;
        Color glowColor = GlowColor;

        material.SetVector("_Edge", edgeConfig);
        material.SetVector("_Outline", outlineConfig);
        material.SetVector("_Glow", glowConfig);
        material.SetColor("_OutlineColor", outlineColor);
        material.SetColor("_GlowColor", glowColor);
    }
}
