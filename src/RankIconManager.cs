/*
 * Shows the rank icon for a player level on a shield. The level is turned into a rank key by
 * PlayerDataFacade, the key into one of 14 icon slots, and only that icon is made visible.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankIconManager
{
	
	private static string[] ICON_NAMES = 
	{
		"rank_01", 
		"rank_02", 
		"rank_03", 
		"rank_04", 
		"rank_05", 
		"rank_06", 
		"rank_07", 
		"rank_08",
		"rank_09",
		"rank_10",
		"rank_11",
		"rank_12",
		"rank_13",
		"rank_14"
	};
	
	
	private Dictionary<string, int> rankKeyToIconIdx;
	private GUIEd_Object[] iconVisibilityObjs;
	
	private GUIEd_Object shieldVisibilityObj;
	
	private int displayLevel;
	

	public RankIconManager (GUIEd_Object shieldObj)
	{
		// 15 keys map onto 14 icons, with the last two keys sharing slot 13.
		rankKeyToIconIdx = new Dictionary<string, int>{
			{"AluminumRookie", 	0}
			, {"SiliconRookie",    1}
			, {"ZirconiumRookie",  2}
			, {"ChromiumHero",  	3}
			, {"ZincHero",			4}
			, {"MercuryHero",    	5}
			, {"CopperValiantHero", 	6}
			, {"SilverValiantHero",   	7}
			, {"GoldValiantHero",  	8}
			, {"TitaniumLegendaryHero", 	9}
			, {"PlatinumLegendaryHero",   	10}
			, {"IridiumLegendaryHero",   	11}
			, {"MolybdenumEpicHero",   	12}
			, {"VanadiumEpicHero",   	13}
			, {"YttriumEpicHero",   	13}
		};
		
		shieldVisibilityObj = shieldObj;
		iconVisibilityObjs = new GUIEd_Object[ICON_NAMES.Length];
		
		for (int i = 0; i < ICON_NAMES.Length; i++)
		{
			iconVisibilityObjs[i] = shieldObj.GetGUIObject(ICON_NAMES[i]);
		}
	}

	public void displayRankIconForLevel (int levelToDisplay)
	{
		// A rank key missing from the dictionary makes the indexer throw KeyNotFoundException.
		displayLevel = rankKeyToIconIdx[Facades<PlayerDataFacade>.Instance.getRankKeyForLevel(levelToDisplay)];
		
		shieldVisibilityObj.isVisible = true;
		
		for (int i = 0; i < ICON_NAMES.Length; i++)
		{
			iconVisibilityObjs[i].isVisible = (displayLevel == i);
		}
	}
	
	public bool isVisible
	{
		get
		{
			return shieldVisibilityObj.isVisible;
		}
		// Before any displayRankIconForLevel call, displayLevel is 0, so showing the shield shows
		// the first icon.
		set
		{
			shieldVisibilityObj.isVisible = value;
			
			for (int i = 0; i < ICON_NAMES.Length; i++)
			{
				iconVisibilityObjs[i].isVisible = value && (displayLevel == i);
			}
		}
	}
}
