/*
 * Wraps one wave-select button built in the GUI editor. The constructor finds the unlock-flash
 * child, five difficulty icons and three medal icons by numbered name, and the label. setIcons
 * then shows only the medal matching the wave's stat value and only the difficulty icon for the
 * level's power. flash and stopAnimating drive the unlock animation, and enabling is handed to
 * ButtonManager.
 */
using UnityEngine;

public class WaveButtonManager
{
	private const int DIFFICULTY_ICONS = 5;
	private const int MEDAL_ICONS = 3;

	public GUIEd_Object buttonObject;
	private ButtonManager buttonManager; 
	private GUIEd_Object[] medalVisibilityObjs;
	private GUIEd_Object[] difficultyVisibilityObjs;
	private GUIEd_Object buttonLabel;
	private GUIEd_Object flashObject;
	
	public WaveButtonManager(GUIEd_Object buttonObj)
	{
		buttonObject = buttonObj;
		buttonManager = new ButtonManager(buttonObj);
		flashObject = buttonObj.GetGUIObject("UnlockFlash");

		difficultyVisibilityObjs = new GUIEd_Object[DIFFICULTY_ICONS];
		for (int i = 0; i < DIFFICULTY_ICONS; i++)
		{
			// Names are zero-padded to two digits, so i = 0 finds Difficulty_01 and i = 4 finds
			// Difficulty_05.
			difficultyVisibilityObjs[i] = buttonObj.GetGUIObject("Difficulty_" + string.Format("{0:D2}", (i + 1)));
		}

		medalVisibilityObjs = new GUIEd_Object[MEDAL_ICONS];
		for (int i = 0; i < MEDAL_ICONS; i++)
		{
			medalVisibilityObjs[i] = buttonObj.GetGUIObject("Medal_" + string.Format("{0:D2}", (i + 1)));
		}

		buttonLabel = buttonObj.GetGUIObject("Label");
	}

	public void flash()
	{
		if (flashObject != null)
			flashObject.OnPlayAnimation(1.0f);
	}

	public void stopAnimating()
	{
		if (flashObject != null)
		{
			flashObject.OnRewindAnimation();
			flashObject.OnStopAnimation();
			
			// After stopping, all four corner colours are set to transparent white and
			// PollVertexColors applies them, so no flash stays on screen.
			Color endColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			flashObject.topLeft = endColor;
			flashObject.topRight = endColor;
			flashObject.bottomLeft = endColor;
			flashObject.bottomRight = endColor;
			
			flashObject.PollVertexColors();
		}
	}

	public string buttonNumberLabelText
	{
		get { return buttonLabel.textid; }
	}

	public void enableDisable(bool doEnable)
	{
		buttonManager.enableDisable(doEnable);
	}

	public bool isEnabled
	{
		get { return buttonManager.isActive; }
	}

	public void setIcons(Statistic waveStat, WaveSettings waveSettings, int levelNumber)
	{
		for (int i = 0; i < medalVisibilityObjs.Length; i++)
		{
			// A stat value of 2 shows Medal_02 (index 1); a value of 0 gives index -1, and any
			// value above 3 also hides every medal.
			medalVisibilityObjs[i].isActive = (i == (int)(waveStat.StatValue - 1));
		}

		int difficultyIndex = Facades<PlayerDataFacade>.Instance.difficultyLevel(waveSettings.getPowerLevelForLevel(levelNumber));

		for (int i = 0; i < difficultyVisibilityObjs.Length; i++)
		{
			// At most one difficulty icon is active; an index outside 0 to 4 hides them all.
			difficultyVisibilityObjs[i].isActive = (i == difficultyIndex);
		}
	}
}
