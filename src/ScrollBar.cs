/*
 * Turns a touch dragged inside a vertical track into a scroll fraction from 0 to 1 and moves the
 * button to match. update follows one finger at a time by its fingerId and returns the last
 * fraction when no finger is in the track. resetSizes has to run again whenever the track or
 * button bounds change.
 */
using UnityEngine;

public class ScrollBar {

	private GUIEd_Object scrollButton;
	private GUIEd_Object scrollBackground;

	private Rect scrollAreaRect;

	private Vector2 interactionPosition;

	private float currentScrollDecimal;

	private float scrollBarHeight;
	private float scrollButtonHeight;

	private int interactionTracked = -1;

	public ScrollBar(GUIEd_Object scrollButton, GUIEd_Object scrollBackground) {
		this.scrollButton = scrollButton;
		this.scrollBackground = scrollBackground;
		resetSizes();
	}

	public void resetSizes() {
		scrollAreaRect = scrollBackground._object.screenBounds;
		Rect scrollButtonRect = scrollButton._object.screenBounds;;

		scrollBarHeight = scrollAreaRect.height;
		scrollButtonHeight = scrollButtonRect.height;;

		// Narrows the hit rect to the button's width, centred on the track, so only touches over
		// the button's column count.
		scrollAreaRect.x = scrollAreaRect.x + scrollAreaRect.width * .5f - scrollButtonRect.width * .5f;
		scrollAreaRect.width = scrollButtonRect.width;
	}

	public float update() {

		if (interactionTracked != -1) {
			bool tracking = false;
			for(int i = 0; i < Input.touchCount; ++i) {
				if (Input.touches[i].fingerId != interactionTracked)
					continue;
				
				// Touch y counts up from the bottom of the screen, so it is flipped to match
				// screenBounds. The tracked finger is dropped once it leaves the rect or lifts.
				if (!scrollAreaRect.Contains(new Vector2(Input.touches[i].position.x, Screen.height - Input.touches[i].position.y)))
					interactionTracked = -1;
				else
					tracking = true;
				break;
			}
			if (!tracking)
				interactionTracked = -1;
		}

		if (interactionTracked == -1) {
			for(int i = 0; i < Input.touchCount; ++i) {
				if (scrollAreaRect.Contains(new Vector2(Input.touches[i].position.x, Screen.height - Input.touches[i].position.y))) {
					interactionTracked = Input.touches[i].fingerId;
					break;
				}
			}
		}

		if (interactionTracked == -1) {
			return currentScrollDecimal;
		}

		for(int i = 0; i < Input.touchCount; ++i) {
			if (Input.touches[i].fingerId != interactionTracked)
				continue;
			interactionPosition = new Vector2(Input.touches[i].position.x, Screen.height - Input.touches[i].position.y);
		}

		float heightDiff = scrollBarHeight - scrollButtonHeight;
		// Example: a 200 px track and a 40 px button give heightDiff 160. A touch 100 px below the
		// track top gives (100 - 20) / 160 = 0.5, and the button's offset becomes top + 80.
		currentScrollDecimal = Mathf.Clamp01((interactionPosition.y - scrollAreaRect.y - scrollButtonHeight * .5f) / heightDiff);

		scrollButton.absoluteYOffsetAsPixels = (scrollAreaRect.y + heightDiff * currentScrollDecimal);
		scrollButton.PollBounds();
		return currentScrollDecimal;
	}
}
