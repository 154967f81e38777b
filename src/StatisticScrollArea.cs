/*
 * Shows a long list of statistics through a fixed set of statBar_NN rows. It scrolls by changing
 * which list entry the first row shows rather than by moving the rows. setStatBars supplies the
 * data and sizes the virtual content. update takes a 0..1 fraction, such as ScrollBar.update
 * returns, and rewrites row text only when the first shown index changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatisticScrollArea {

	private List<string> statNames;
	private List<string> statValues;

	private GUIEd_Object scrollArea;

	private float areaScrollHeight;
	private float currentScrollHeight;
	private float areaViewHeight;
	private float heightDiff;
	private float barGap;
	private float barHeight;
	
	private float decimalScroll;
	private int statStartIdx;

	private int numBars;

	private List<StatBar> statBars = new List<StatBar>();

	public StatisticScrollArea(GUIEd_Object scrollAreaObject) {
		scrollArea = scrollAreaObject;
		GUIEd_Object barObject = null;
		int barNumber = 0;
		// Collects statBar_01, statBar_02 and so on up to the first missing number, so the rows
		// must be numbered without gaps.
		do {
			barNumber++;
			barObject = scrollAreaObject.GetGUIObject(string.Format("statBar_{0}", barNumber.ToString("D2")));
			if(barObject != null) {
				statBars.Add(new StatBar(barObject));
			}
		} while (barObject != null);
		refreshSizes();
	}

	private void refreshSizes() {
		areaViewHeight = scrollArea._object.screenBounds.height;
		if (statBars.Count > 0)
			barHeight = statBars[0].barHeight;
	}

	private void refreshStatText() {
		int statIndex = 0;
		for (int i = 0; i < statBars.Count; i++) {
			statIndex = i + statStartIdx;
			// Rows past the end of either list are hidden.
			if (statIndex > statNames.Count - 1 || statIndex > statValues.Count - 1){
				statBars[i].isActive = false;
				continue;
			}

			statBars[i].isActive = true;
			statBars[i].setText(statNames[statIndex], statValues[statIndex]);
		}
	}

	public void setStatBars(List<string> statNames, List<string> statValues, float barGap) {
		this.statNames = statNames;
		this.statValues = statValues;
		this.barGap = barGap;
		// Example: bars 30 high with a gap of 10 and 5 stats give numBars 6 and a content height
		// of 40 * 6 - 10 = 230. With a 150 view, heightDiff is 80, and a fraction of 0.5 gives 40
		// / 40, so the first index is 1.
		numBars = statNames.Count + 1;
		
		areaScrollHeight = (barHeight + barGap) * numBars - barGap;
		heightDiff = areaScrollHeight - areaViewHeight;

		currentScrollHeight = heightDiff * decimalScroll;

		statStartIdx = Mathf.RoundToInt(currentScrollHeight / (barHeight + barGap));
		refreshStatText();
	}

	public void update(float scrollDecimal) {
		// Until setStatBars runs, or whenever the content fits the view, heightDiff is 0 or less
		// and scrolling does nothing.
		if (decimalScroll == scrollDecimal || heightDiff <= 0)
			return;

		decimalScroll = scrollDecimal;
		currentScrollHeight = heightDiff * decimalScroll;

		int potentialStartIdx = Mathf.RoundToInt(currentScrollHeight / (barHeight + barGap));
		if (potentialStartIdx != statStartIdx){
			statStartIdx = potentialStartIdx;
			refreshStatText();
		}
	}
}
