/*
 * Walks a first-time player through three hint stages, move, attack and item, on a GUI screen,
 * then calls a completion callback. showTutorial picks the first stage not yet pressed and resets
 * its timers. update, called each frame, fades that stage's objects in; once the matching pressed
 * flag is set, it waits delayTimer, fades them out, and nextStage advances. Stages already pressed
 * are skipped, and finishing hides everything and fires the callback. The pressed methods only set
 * flags, so they may be called before or during any stage.
 */
using UnityEngine;

// This controls displaying the tutorial arrows
public class TutorialManager
{
	private const float TUTORIAL_DELAY_TIME       = 1.0f;
	private const float TUTORIAL_TAB_MOVE_IN_TIME = 1.0f;
	private const float TUTORIAL_TAB_MOVE_OUT_TIME = 0.5f;
	private const float TUTORIAL_ARROW_FADE_IN_TIME  = 1.0f;
	private const float TUTORIAL_ARROW_FADE_OUT_TIME = 0.5f;
	private const float TUTORIAL_ARROW_BOUNCE_TIME   = 0.5f;

	/// <summary>
	/// May be null; onTutorialComplete checks before calling it.
	/// </summary>
	private DeepThoughtBehaviour.ReturnFunction onTutorialCompleteFunction;

	private TutorialStage tutorialStage;

	private GUIEd_Screen tutorialObj;
	private GUIEd_Object tutorialMoveObj;
	private GUIEd_Object tutorialMoveImageObj;
	private GUIEd_Object tutorialAttackObj;
	private GUIEd_Object tutorialAttackImageObj;
	private GUIEd_Object tutorialItemObj;

	/// <summary>
	/// Countdowns in seconds for the current stage's fade in and fade out, reset per stage by
	/// showTutorial and nextStage.
	/// </summary>
	private float moveInTime;
	private float moveOutTime;
	/// <summary>
	/// Pause after a press before the fade out begins, restored to 1 s on each stage change.
	/// </summary>
	private float delayTimer = TUTORIAL_DELAY_TIME;
	private float bounceTimer;

	private bool doShowTutorial;
	private bool hasPressedMoveTutorial   = false;
	private bool hasPressedAttackTutorial = false;
	private bool hasPressedItemTutorial   = false;

	private bool isPing;

	public TutorialManager(GUIEd_Screen tutorialObj, DeepThoughtBehaviour.ReturnFunction onTutorialCompleteFunction)
	{
		this.onTutorialCompleteFunction = onTutorialCompleteFunction;

		this.tutorialObj = tutorialObj;
		// Paths are looked up once under the screen: the move and attack stages each fade a tab
		// plus its image, and the item stage fades a single arrow.
		tutorialMoveObj = tutorialObj.GetGUIObject("LeftPad/LeftTab");
		tutorialMoveImageObj = tutorialObj.GetGUIObject("LeftPad/LeftTab/MoveImage");
		tutorialAttackObj = tutorialObj.GetGUIObject("RightPad/RightTab");
		tutorialAttackImageObj = tutorialObj.GetGUIObject("RightPad/RightTab/ShootImage");
		tutorialItemObj = tutorialObj.GetGUIObject("ItemArrow");
	}

	public GUIScreenDock screenDock
	{
		get { return tutorialObj._object; }
	}

	public bool isShowing
	{
		get { return doShowTutorial; }
	}

	public void update()
	{
		if (!doShowTutorial)
		{
			return;
		}

		float currentAlpha = 0.0f;

		switch(tutorialStage)
		{
			case TutorialStage.MOVE:
				// Once moveInTime reaches zero with no press, neither branch runs and the objects
				// hold full alpha.
				if (!hasPressedMoveTutorial && moveInTime > 0.0f)
				{
					moveInTime -= Time.deltaTime;

					// Alpha rises as moveInTime runs down: with a 1 s fade, 0.25 s left gives
					// 0.75.
					currentAlpha = (1.0f - Mathf.Clamp01(moveInTime / TUTORIAL_TAB_MOVE_IN_TIME));

					tutorialMoveObj._object.alphaInShader = currentAlpha;
					tutorialMoveImageObj._object.alphaInShader = currentAlpha;
				}
				else if (hasPressedMoveTutorial && moveOutTime > 0.0f)
				{
					// During the delay moveOutTime is still full, so the alpha computed below
					// makes the tab fully opaque, even if the press came mid fade in.
					if (delayTimer > 0.0f)
					{
						delayTimer -= Time.deltaTime;
					}
					else
					{
						moveOutTime -= Time.deltaTime;
					}

					// currentAlpha is fade-out progress here, and the objects get its inverse:
					// 0.25 s left of 0.5 gives progress 0.5 and alpha 0.5.
					currentAlpha = (1.0f - Mathf.Clamp01(moveOutTime / TUTORIAL_TAB_MOVE_OUT_TIME));

					tutorialMoveObj._object.alphaInShader = (1.0f - currentAlpha);
					tutorialMoveImageObj._object.alphaInShader = (1.0f - currentAlpha);

					// Reached only when moveOutTime is at or below zero, which clamps progress to
					// exactly 1.
					if (currentAlpha >= 1.0f)
					{
						nextStage();
					}
				}
				break;

			case TutorialStage.ATTACK:
				// Same fade in, delay and fade out as MOVE, applied to the attack tab and its
				// image.
				if (!hasPressedAttackTutorial && moveInTime > 0.0f)
				{
					moveInTime -= Time.deltaTime;

					currentAlpha = (1.0f - Mathf.Clamp01(moveInTime / TUTORIAL_TAB_MOVE_IN_TIME));

					tutorialAttackObj._object.alphaInShader = currentAlpha;
					tutorialAttackImageObj._object.alphaInShader = currentAlpha;
				}
				else if (hasPressedAttackTutorial && moveOutTime > 0.0f)
				{
					if (delayTimer > 0.0f)
					{
						delayTimer -= Time.deltaTime;
					}
					else
					{
						moveOutTime -= Time.deltaTime;
					}

					currentAlpha = (1.0f - Mathf.Clamp01(moveOutTime / TUTORIAL_TAB_MOVE_OUT_TIME));

					tutorialAttackObj._object.alphaInShader = (1.0f - currentAlpha);
					tutorialAttackImageObj._object.alphaInShader = (1.0f - currentAlpha);

					if (currentAlpha >= 1.0f)
					{
						nextStage();
					}
				}
				break;

			case TutorialStage.ITEM:
				if (!hasPressedItemTutorial && moveInTime > 0.0f)
				{
					moveInTime -= Time.deltaTime;

					// The item arrow has its own fade constants rather than the tab ones.
					currentAlpha = (1.0f - Mathf.Clamp01(moveInTime / TUTORIAL_ARROW_FADE_IN_TIME));

					tutorialItemObj._object.alphaInShader = currentAlpha;
				}
				else if (hasPressedItemTutorial && moveOutTime > 0.0f)
				{
					if (delayTimer > 0.0f)
					{
						delayTimer -= Time.deltaTime;
					}
					else
					{
						moveOutTime -= Time.deltaTime;
					}

					currentAlpha = (1.0f - Mathf.Clamp01(moveOutTime / TUTORIAL_ARROW_FADE_OUT_TIME));

					tutorialItemObj._object.alphaInShader = (1.0f - currentAlpha);

					if (currentAlpha >= 1.0f)
					{
						nextStage();
					}
				}
				break;

			case TutorialStage.TUTORIAL_FINISHED:
				onTutorialComplete();
				break;
		}

	}

	/// <summary>
	/// Falls through the stages: each block moves tutorialStage on and returns only when the new
	/// stage still needs showing. A stage already pressed is therefore skipped and the next block
	/// runs in the same call, and passing ITEM ends the tutorial.
	/// </summary>
	private void nextStage()
	{
		delayTimer = TUTORIAL_DELAY_TIME;

		if (tutorialStage == TutorialStage.MOVE)
		{
			tutorialMoveObj.isActive = false;
			tutorialStage = TutorialStage.ATTACK;

			if (!hasPressedAttackTutorial)
			{
				Debug.Log("TutorialManager: Tutorial state has changed to [ATTACK]");
				
				tutorialAttackObj.isActive = true;
				tutorialAttackImageObj.isActive = true;
				tutorialAttackObj.isVisible = true;
				tutorialAttackImageObj.isVisible = true;

				moveInTime = TUTORIAL_TAB_MOVE_IN_TIME;
				moveOutTime = TUTORIAL_TAB_MOVE_OUT_TIME;
				return;
			}
		}

		if (tutorialStage == TutorialStage.ATTACK)
		{
			tutorialAttackObj.isActive = false;
			tutorialAttackImageObj.isActive = false;
			tutorialAttackObj.isVisible = false;
			tutorialAttackImageObj.isVisible = false;
			tutorialStage = TutorialStage.ITEM;

			if (!hasPressedItemTutorial)
			{
				// With no item held, one is stored so the item stage starts with an item, along
				// with the usual collect notification and sound.
				if (PickupManager.Instance.getCurrentItemName() == "noItem")
				{
					PickupManager.Instance.setItemStored(PickupManager.PICKUP_NAMES[3]);
					
					Facades<GameFacade>.Instance.pickupCollected();
					Facades<GameFacade>.Instance.displayItemNotification(PickupManager.PICKUP_NAMES[3]);

					if (GUISounds.Instance != null)
					{
						GUISounds.Instance.PlaySound("hud_pick_up");
					}
				}

				Debug.Log("TutorialManager: Tutorial state has changed to [ITEM]");

				tutorialItemObj.isActive = true;
				tutorialItemObj.isVisible = true;

				moveInTime = TUTORIAL_ARROW_FADE_IN_TIME;
				moveOutTime = TUTORIAL_ARROW_FADE_OUT_TIME;
				return;
			}
		}

		if (tutorialStage == TutorialStage.ITEM)
		{
			tutorialItemObj.isActive = false;
			tutorialItemObj.isVisible = false;

			onTutorialComplete();
		}
	}

	public void showTutorial()
	{
		// Ends at once and fires the callback when the tutorial is already finished, this is not
		// the first play, it is recorded as done, or all three presses have happened.
		if (tutorialStage == TutorialStage.TUTORIAL_FINISHED ||
			!Facades<PlayerDataFacade>.Instance.IsFirstTimePlayingGame ||
			Facades<PlayerDataFacade>.Instance.hasDoneTutorial ||
			(hasPressedMoveTutorial && hasPressedAttackTutorial && hasPressedItemTutorial))
		{
			onTutorialComplete();
			return;
		}

		doShowTutorial = true;
		tutorialObj._object.active = true;
		tutorialObj.isActive = true;

		tutorialMoveObj.isActive = !hasPressedMoveTutorial;
		tutorialMoveObj.isVisible = !hasPressedMoveTutorial;
		tutorialMoveObj._object.active = !hasPressedMoveTutorial;
		// Every alpha starts at zero so the chosen stage fades in from transparent.
		tutorialMoveObj._object.alphaInShader = 0.0f;
		tutorialMoveImageObj._object.alphaInShader = 0.0f;

		// Only the first unpressed stage's object ends up active: attack only if move is not, and
		// item only if neither of the others is.
		tutorialAttackObj.isActive = !tutorialMoveObj.isActive && !hasPressedAttackTutorial;
		tutorialAttackObj.isVisible = tutorialAttackObj.isActive;
		tutorialAttackObj._object.alphaInShader = 0.0f;
		tutorialAttackImageObj._object.alphaInShader = 0.0f;

		tutorialItemObj.isActive = !tutorialAttackObj.isActive && !tutorialMoveObj.isActive && !hasPressedItemTutorial;
		tutorialItemObj.isVisible = tutorialItemObj.isActive;
		tutorialItemObj._object.alphaInShader = 0.0f;

		// Uses the same priority as the flags above: move, then attack, then item.
		tutorialStage = (!hasPressedMoveTutorial) ? TutorialStage.MOVE :
						((!hasPressedAttackTutorial) ? TutorialStage.ATTACK : TutorialStage.ITEM);
		switch(tutorialStage)
		{
			case TutorialStage.MOVE:
				moveInTime = TUTORIAL_TAB_MOVE_IN_TIME;
				moveOutTime = TUTORIAL_TAB_MOVE_OUT_TIME;
				break;
			
			case TutorialStage.ATTACK:
				moveInTime = TUTORIAL_TAB_MOVE_IN_TIME;
				moveOutTime = TUTORIAL_TAB_MOVE_OUT_TIME;
				break;

			case TutorialStage.ITEM:
				moveInTime = TUTORIAL_ARROW_FADE_IN_TIME;
				moveOutTime = TUTORIAL_ARROW_FADE_OUT_TIME;
				break;
		}

		Debug.Log("Tutorial: Tutorial was shown in state [" + tutorialStage + "]");
	}

	private void onTutorialComplete()
	{
		// Hides first, then marks the stage finished, so any later showTutorial call goes straight
		// to the callback.
		hideTutorial();
		tutorialStage = TutorialStage.TUTORIAL_FINISHED;

		if (onTutorialCompleteFunction != null)
		{
			onTutorialCompleteFunction();
		}
	}

	/// <summary>
	/// Leaves the stage, timers and press flags untouched, so a later showTutorial resumes from the
	/// first unpressed stage.
	/// </summary>
	public void hideTutorial()
	{
		tutorialMoveObj.isVisible = false;
		tutorialAttackObj.isVisible = false;
		tutorialItemObj.isVisible = false;

		tutorialMoveObj.isActive = false;
		tutorialAttackObj.isActive = false;
		tutorialItemObj.isActive = false;

		tutorialObj.isActive = false;
		tutorialObj._object.active = false;
		tutorialObj.isActive = false;

		doShowTutorial = false;
	}

	/// <summary>
	/// update reads these flags to start the fade out, and showTutorial and nextStage read them to
	/// skip stages.
	/// </summary>
	public void pressedMove()
	{
		hasPressedMoveTutorial = true;
	}

	public void pressedAttack()
	{
		hasPressedAttackTutorial = true;
	}

	public void pressedItem()
	{
		hasPressedItemTutorial = true;
	}

}
