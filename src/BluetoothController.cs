/*
 * Turns the characters typed each frame into button state for a pad whose buttons each send one
 * character on press and another on release. The constructor builds one button per key pair.
 * Update must run once per frame before any query. The getters and named properties then read that
 * frame's pressed and held flags by index.
 */
using UnityEngine;
using DeepThought;

/// <summary>
/// isDown stays set from the press character until the release character arrives, while isPressed
/// is set only for the frame the press arrived.
/// </summary>
class ControllerButton {
	
	public bool isPressed;
	public bool isDown;
	public char upKey;
	public char downKey;
	
	public ControllerButton(){}
	
	public void Update() {
		isPressed = false;
	}
	
}

public class BluetoothController {
	
	private const int PRESS_KEY = 0;
	private const int RELEASE_KEY = 1;
	
	public const int UP_BUTTON_IDX = 0;
	public const int DOWN_BUTTON_IDX = 1;
	public const int RIGHT_BUTTON_IDX = 2;
	public const int LEFT_BUTTON_IDX = 3;
	public const int SELECT_BUTTON_IDX = 4;
	public const int START_BUTTON_IDX = 5;
	public const int A_BUTTON_IDX = 6;
	public const int B_BUTTON_IDX = 7;
	
	private const float INACTIVITY_TIME = 10.0f;
	
	private ControllerButton[] allButtons;
	
	public bool isActive;
	private float inactivityTimer;
	
	/// <summary>
	/// Each string gives the press character at position 0 and the release character at 1, so every
	/// string needs at least two characters, and array order must match the index constants.
	/// </summary>
	public BluetoothController (string[] pressAndReleaseKeys) {
		
		allButtons = new ControllerButton[pressAndReleaseKeys.Length];
		
		for(int i = 0; i < allButtons.Length; ++i) {
			allButtons[i] = new ControllerButton();
			allButtons[i].upKey = pressAndReleaseKeys[i][RELEASE_KEY];
			allButtons[i].downKey = pressAndReleaseKeys[i][PRESS_KEY];
		}
	}
	
	public void Update() {
		// Clearing isPressed first limits a press report to one frame.
		foreach(ControllerButton b in allButtons) b.Update();
		
		// Only presses restart the timer, so isActive drops ten seconds after the last press,
		// counted with AudioFacade.REAL_DELTA_TIME, whatever releases arrive meanwhile.
		if(inactivityTimer > 0) {
			inactivityTimer -= AudioFacade.REAL_DELTA_TIME;
			if(inactivityTimer <= 0) isActive = false;
		}
		
		if(Input.inputString == null || Input.inputString.Length == 0) return;
		
		char c;
		for(int i = 0; i < Input.inputString.Length; ++i) {
			c = Input.inputString[i];
			
			// Characters are handled in order, so a press followed by its release in one frame
			// leaves isDown false but isPressed true for that frame.
			foreach(ControllerButton b in allButtons) {
				
				if(b.isDown) {
					
					if(c == b.upKey) {
						b.isDown = false;
					}
					
				}else {
					
					if(c == b.downKey) {
						b.isDown = true;
						b.isPressed = true;
						isActive = true;
						inactivityTimer = INACTIVITY_TIME;
					}
					
				}
				
			}
		}
	}
	
	public bool getKeyPress(int keyIdx) {
		// Out-of-range indices are clamped: with eight buttons, 9 reads button 7 and -1 reads
		// button 0.
		return allButtons[Mathf.Clamp(keyIdx, 0, allButtons.Length - 1)].isPressed;
	}
	
	public bool getKeyDown(int keyIdx) {
		return allButtons[Mathf.Clamp(keyIdx, 0, allButtons.Length - 1)].isDown;
	}
	
	public bool upKeyPress {
		get { return getKeyPress(UP_BUTTON_IDX); }
	}
	
	public bool downKeyPress {
		get { return getKeyPress(DOWN_BUTTON_IDX); }
	}
	
	public bool leftKeyPress {
		get { return getKeyPress(LEFT_BUTTON_IDX); }
	}
	
	public bool rightKeyPress {
		get { return getKeyPress(RIGHT_BUTTON_IDX); }
	}
	
	public bool selectKeyPress {
		get { return getKeyPress(SELECT_BUTTON_IDX); }
	}
	
	public bool startKeyPress {
		get { return getKeyPress(START_BUTTON_IDX); }
	}
	
	public bool aKeyPress {
		get { return getKeyPress(A_BUTTON_IDX); }
	}
	
	public bool bKeyPress {
		get { return getKeyPress(B_BUTTON_IDX); }
	}
	
	public bool upKeyDown {
		get { return getKeyDown(UP_BUTTON_IDX); }
	}
	
	public bool downKeyDown {
		get { return getKeyDown(DOWN_BUTTON_IDX); }
	}
	
	public bool leftKeyDown {
		get { return getKeyDown(LEFT_BUTTON_IDX); }
	}
	
	public bool rightKeyDown {
		get { return getKeyDown(RIGHT_BUTTON_IDX); }
	}
	
	public bool selectKeyDown {
		get { return getKeyDown(SELECT_BUTTON_IDX); }
	}
	
	public bool startKeyDown {
		get { return getKeyDown(START_BUTTON_IDX); }
	}
	
	public bool aKeyDown {
		get { return getKeyDown(A_BUTTON_IDX); }
	}
	
	public bool bKeyDown {
		get { return getKeyDown(B_BUTTON_IDX); }
	}
} 
