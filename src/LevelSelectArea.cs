/*
 * Drives one level's button on a level-select map: its locked and unlocked buttons, its title, its
 * completion percentage and the textures of its images. The constructor derives a texture base
 * name, finds GUI objects by formatted names and records texture/object pairs, skipping any object
 * it cannot find. refresh asks LevelSettingsFacade whether the level is locked, shows the matching
 * button and computes the percentage from player statistics. connectTextureReferences applies
 * textures from a pack, and clearTextureReferneces swaps them for a black texture only when
 * hasOverridenTexture is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelSelectTextureAndObject
{
	public string textureName;
	public GUIEd_Object guiObject;
}

public class LevelSelectArea
{
	private const string LOCKED_TEXTURE_NAME = "lockedIcon";
	private const string FLASH_TEXTURE_NAME = "{0}MapArea_FLASH";
	private const string NORMAL_TEXTURE_NAME = "{0}MapArea_OPEN";
	private const string OVER_TEXTURE_NAME = "{0}MapArea_OVER";

	private const string LOCKED_OBJECT_NAME = "{0}Button_LOCKED";
	private const string LOCK_OBJECT_NAME = "{0}Button_LOCKED/lockIcon";
	private const string FLASH_OBJECT_NAME = "{0}Button_FLASH";

	private const string UP_OBJECT_NAME = "{0}Button/location_UP";
	private const string OVER_OBJECT_NAME = "{0}Button/location_OVER";

	public string levelName;
	GUIEd_Object buttonVisiblityObj;
	GUIEd_Object titleTextObj;
	GUIEd_Object progressLabelTextObj;
	List<LevelSelectTextureAndObject> textureNameAndGUIObject;

	ButtonManager lockedButton;
	ButtonManager unlockedButton;

	public LevelSetting levelSetting;
	float lastProgress;

	bool hasOverridenTexture = false;

	public LevelSelectArea(GUIEd_Screen background, string levelName)
	{
		this.levelName = levelName;
		// Lower-cases only the first letter, so "Jungle" becomes "jungle". "City" is the one name
		// extended, to "cityStreets". An empty levelName would throw here.
		string textureBaseName = levelName.ToLower()[0] + levelName.Substring(1);
		if (textureBaseName == "city") {
			textureBaseName += "Streets";
		}

		GUIEd_Object buttonMask = background.GetGUIObject(levelName+"Button");
		progressLabelTextObj = buttonMask.GetGUIObject("percentComplete");
		titleTextObj = buttonMask.GetGUIObject("levelTitle");
		textureNameAndGUIObject = new List<LevelSelectTextureAndObject>();
		// The locked button root takes the level's open texture, while its lock icon child takes
		// the shared lockedIcon texture.
		addtextureAndObject(string.Format(NORMAL_TEXTURE_NAME, textureBaseName), background.GetGUIObject(string.Format(LOCKED_OBJECT_NAME, levelName)));
		addtextureAndObject(LOCKED_TEXTURE_NAME, background.GetGUIObject(string.Format(LOCK_OBJECT_NAME, levelName)));
		addtextureAndObject(string.Format(FLASH_TEXTURE_NAME, textureBaseName), background.GetGUIObject(string.Format(FLASH_OBJECT_NAME, levelName)));
		addtextureAndObject(string.Format(NORMAL_TEXTURE_NAME, textureBaseName), background.GetGUIObject(string.Format(UP_OBJECT_NAME, levelName)));
		addtextureAndObject(string.Format(OVER_TEXTURE_NAME, textureBaseName), background.GetGUIObject(string.Format(OVER_OBJECT_NAME, levelName)));
		unlockedButton = new ButtonManager(buttonMask);

		// A level may have no locked variant, so lockedButton can stay null and is checked
		// wherever it is used.
		GUIEd_Object lockedButtonMask = background.GetGUIObject(levelName+"Button_LOCKED");
		if(lockedButtonMask != null)
		{
			lockedButton = new ButtonManager(lockedButtonMask);
		}

		levelSetting = Facades<LevelSettingsFacade>.Instance.getLevelSettings (levelName);
	}

	public void setLockedText(string lockedText)
	{
		if (lockedButton == null) {
			return;
		}

		// The locked text goes into a "comingSoon" child; if there is no such child, nothing
		// changes.
		GUIEd_Object textObj = lockedButton.buttonGUIObject.monoObject.GetGUIObject("comingSoon");
		if (textObj == null) {
			return;
		}
				
		textObj.textid = lockedText;
		textObj.PollTextProperties();
	}

	private void addtextureAndObject(string textureName, GUIEd_Object edObject)
	{
		// Objects that are not found are logged and left out, so the texture loops never see them.
		if (edObject == null) {
			Debug.Log("LevelSelectArea: Unable to find gui object related to texture ["+textureName+"]");
			return;
		}

		LevelSelectTextureAndObject textureAndObject = new LevelSelectTextureAndObject ();
		textureAndObject.textureName = textureName;
		textureAndObject.guiObject = edObject;
		textureNameAndGUIObject.Add(textureAndObject);
	}

	public void refresh(float gameProgress)
	{
		lastProgress = gameProgress;
		bool isLocked = Facades<LevelSettingsFacade>.Instance.getIsLevelLocked(levelName, gameProgress);
		// The title and label are shown whatever the lock state, but the label text is only
		// rewritten while unlocked, so a locked level keeps its previous text.
		titleTextObj.isActive = true;
		progressLabelTextObj.isActive = true;

		if (lockedButton != null) {
			lockedButton.isVisible = isLocked;
		}
		unlockedButton.isVisible = !isLocked;

		if (!isLocked) {
			float progress = Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer(levelName, "progress").StatValue;
			float wave = Facades<LevelSettingsFacade>.Instance.getWaveByProgress (levelName, progress);
			// The wave number reached is turned into a share of all waves: 3 of 10 waves shows
			// "30%", and 7.9 shows "79%" after flooring. The clamp caps it at 100.
			float percentProgress = Mathf.Clamp01 ((wave / levelSetting.numberOfWaves)) * 100f;
			progressLabelTextObj.textid = Mathf.FloorToInt(percentProgress) + "%";
			progressLabelTextObj.PollTextProperties ();
		}
	}

	public void connectTextureReferences(TexturePack mapButtonTexturePack)
	{
		foreach(LevelSelectTextureAndObject levelSelectObj in textureNameAndGUIObject)
		{
			ScreenManagerBase.changeGUIObjectTextureFromPack(levelSelectObj.guiObject, mapButtonTexturePack, levelSelectObj.textureName);
		}
	}

	public void clearTextureReferneces(Texture2D blackTexture)
	{
		if(!hasOverridenTexture)
		{
			return;
		}

		foreach(LevelSelectTextureAndObject levelSelectObj in textureNameAndGUIObject)
		{
			// Each entry's GUI object is set to the black texture on both the object and its
			// wrapper, and its image data is then rebuilt.
			if(levelSelectObj.guiObject == null) continue;
			levelSelectObj.guiObject._object.SetImageAsset(blackTexture);
			levelSelectObj.guiObject.image = blackTexture;
			levelSelectObj.guiObject._object.CheckForImageData();
			levelSelectObj.guiObject._object.imageData.Initialise(true);
		}
	}

	public bool isVisible
	{
		get
		{
			// Counts as visible if either button's root is active.
			return unlockedButton.buttonGUIObject.monoObject.isActive || (lockedButton != null && lockedButton.buttonGUIObject.monoObject.isActive);
		}

		set
		{
			if(value)
			{
				// Showing calls refresh with the last progress, so the lock state is worked out
				// again and only one of the two buttons appears.
				refresh(lastProgress);
			}
			else
			{
				unlockedButton.buttonGUIObject.monoObject.isActive = value;
				if(lockedButton != null)
				{
					lockedButton.buttonGUIObject.monoObject.isActive = value;
				}

				progressLabelTextObj.isActive = value;
				titleTextObj.isActive = value;
			}
		}
	}

}
