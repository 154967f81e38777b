/*
 * Serializable font entries: a font text asset with its named textures.
 */
using UnityEngine;

public class FontPack : MonoBehaviour 
{		
	public FontSet[] fontsets;	
}

[System.Serializable]
public class FontSet
{
    public string name;
    public TextAsset font;
    public string fontTextureName;
    public Texture2D[] textures;
}
