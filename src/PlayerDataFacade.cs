/*
 * Keeps the player's saved state under persistantData as nodes reached through Data: currency,
 * experience, tutorial flag, equipment, purchases and incentives. doPreSaveTasks must run before a
 * save: it records overall progress and stores the statistics as escaped XML text.
 * OnSavedDataLoaded must run after a load: it parses that text back into the statistics facade and
 * re-evaluates achievements. Level and wave locking combine LevelSettingsFacade with each level's
 * "progress" statistic. Armour and weapon overrides and the multipliers live only in memory;
 * getPlayer uses up the overrides.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using DeepThought;
using UnityEngine;

/// <summary>
/// The player's progress and choices. Everything saved lives under "persistantData" in the groups
/// SaveDataFacade saves (levels, settings, purchases, earnings, achievementsAndStatistics); the
/// statistics are kept there as escaped XML in achievementsAndStatistics/statistics. "ranks" lists
/// the rank keys in order, each with the experience it starts at.
/// </summary>
public class PlayerDataFacade : Neuron
{
	/// <summary>
	/// Marks that no override is set.
	/// </summary>
	private const string NO_OVERRIDE = "NoOverride";

	private string _armourOverride = NO_OVERRIDE;
	private string _weaponOverride = NO_OVERRIDE;
	private float _currencyMultiplier = 1f;
	private float _damageMultiplier = 1f;

	public PlayerDataFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Facades<PlayerDataFacade>.Register(this);
	}

	/// <summary>
	/// Every saved value is read and written through this path prefix.
	/// </summary>
	private Neuron Data(string path)
	{
		return getNeuron("persistantData/" + path, true);
	}

	#region Saving
	public void doPreSaveTasks()
	{
		// Stores the mean progress over all levels.
		Data("settings/lastProgress").Number = getGameProgressDecimal();
		// Saved under a plain root, so loading them back builds no second facade.
		XElement statistics = Facades<StatisticsFacade>.Instance.toXml();
		statistics.Name = "node";
		// Escaping lets the XML sit as plain text in one node; DisableFormatting keeps it on one
		// line.
		Data("achievementsAndStatistics/statistics").Text = escapeXMLCharachters(statistics.ToString(SaveOptions.DisableFormatting));
	}

	public void OnSavedDataLoaded()
	{
		string statistics = Data("achievementsAndStatistics/statistics").Text;
		// Statistics are applied only when text was saved, but achievements are re-evaluated
		// either way.
		if (!string.IsNullOrEmpty(statistics))
		{
			SaveDataFacade.Apply(Neuron.generate(unEscapeXMLCharachters(statistics)), Facades<StatisticsFacade>.Instance);
		}
		Facades<AchievementsFacade>.Instance.ReEvaluateAll();
	}

	private static string escapeXMLCharachters(string text)
	{
		// & is replaced first, so the ampersands of the entities added next are not escaped again:
		// "<" becomes "&lt;", not "&amp;lt;".
		return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&apos;");
	}

	public static string unEscapeXMLCharachters(string text)
	{
		// &amp; is replaced last, so a saved "&amp;lt;" comes back as the text "&lt;", not "<".
		return text.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&apos;", "'").Replace("&amp;", "&");
	}
	#endregion

	#region Currency
	public int getCurrency()
	{
		// The stored number is truncated to an int.
		return (int)Data("earnings/currency").Number;
	}

	/// <summary>
	/// Gains are scaled by the currency multiplier. A spend the player cannot afford changes
	/// nothing and returns false.
	/// </summary>
	public bool changeCurrency(int amount)
	{
		if (amount > 0)
		{
			// e.g. 15 with a multiplier of 1.5 gives floor(22.5) = 22; spends are not scaled.
			amount = Mathf.FloorToInt(amount * _currencyMultiplier);
		}
		int currency = getCurrency() + amount;
		// e.g. a balance of 10 with amount -20 gives -10: nothing is written and false is
		// returned. Zero succeeds and rewrites the same balance.
		if (currency < 0)
		{
			return false;
		}
		Data("earnings/currency").Number = currency;
		return true;
	}

	public void setCurrencyMultiplier(float multiplier)
	{
		_currencyMultiplier = multiplier;
	}

	public void setDamageMultiplier(float multiplier)
	{
		_damageMultiplier = multiplier;
	}

	/// <summary>Scales the hero's shots; set by a bonus.</summary>
	public float damageMultiplier
	{
		get { return _damageMultiplier; }
	}
	#endregion

	#region Experience and progress
	private int experience
	{
		get { return (int)Data("levels/experience").Number; }
	}

	/// <summary>
	/// No multiplier applies, and a negative amount lowers the experience.
	/// </summary>
	public void gainExperience(int amount)
	{
		Data("levels/experience").Number = experience + amount;
	}

	/// <summary>
	/// 1-based: the number of ranks whose experience the player has reached.
	/// </summary>
	public int coreLevel
	{
		get
		{
			// Counts every rank whose threshold the experience reaches, and is at least 1 even
			// with no rank reached. With ranks at 0, 100 and 250, experience 120 gives 2.
			int level = 0;
			foreach (Neuron rank in getChild("ranks"))
			{
				if (experience >= rank.Number) level++;
			}
			return Mathf.Max(level, 1);
		}
	}

	public float getProgressToNextExperienceLevelAsDecimal()
	{
		Neuron ranks = getChild("ranks");
		int level = coreLevel;
		// At or past the last rank this reports full progress.
		if (level >= ranks.numChildren) return 1f;
		float from = ranks.getChild(level - 1).Number;
		float to = ranks.getChild(level).Number;
		// With ranks at 0, 100 and 250 and experience 120: from 100, to 250, so 20 / 150, about
		// 0.13.
		return Mathf.Clamp01((experience - from) / (to - from));
	}

	public string getRankKeyForLevel(int level)
	{
		Neuron ranks = getChild("ranks");
		// The level is clamped, so 0 gives the first rank and any level past the end gives the
		// last.
		return ranks.getChild(Mathf.Clamp(level, 1, ranks.numChildren) - 1).getName();
	}

	public int getArmourAtLevel(int level)
	{
		// Armour, speed and power all equal the level.
		return level;
	}

	public int getSpeedAtLevel(int level)
	{
		return level;
	}

	public int getPowerAtLevel(int level)
	{
		return level;
	}

	/// <summary>
	/// How hard a wave of the given power is for the player: 0 (easy) to 4 (hardest), 2 when the
	/// power matches twice the player's level.
	/// </summary>
	public int difficultyLevel(float power)
	{
		// With coreLevel 3: power 6 gives 0 + 2 = 2; power 14 gives 2 + 2 = 4; power 0 gives
		// floor(-1.5) = -2, then 0.
		return Mathf.Clamp(Mathf.FloorToInt((power - coreLevel * 2f) / 4f) + 2, 0, 4);
	}

	/// <summary>
	/// The mean of every level's progress, 0..1.
	/// </summary>
	public float getGameProgressDecimal()
	{
		LevelSettingsFacade levels = Facades<LevelSettingsFacade>.Instance;
		float sum = 0f;
		// string.Empty selects every level; each level's progress statistic is scaled to 0..1
		// first.
		foreach (string level in levels.getLevelNames(string.Empty))
		{
			sum += levels.getLevelProgressDecimal(Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer(level, "progress").StatValue);
		}
		// With no levels the result is 0, not a division by zero.
		return levels.numLevels == 0 ? 0f : sum / levels.numLevels;
	}

	public bool getIsWaveLocked(int waveNumber, string levelName)
	{
		float progress = Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer(levelName, "progress").StatValue;
		// waveNumber counts from 1, while getWaveByProgress counts from 0 with a fraction. At 1.5,
		// wave 3 is locked (1.5 < 2) and wave 2 is open (1.5 >= 1).
		return Facades<LevelSettingsFacade>.Instance.getWaveByProgress(levelName, progress) < waveNumber - 1;
	}

	public float LifetimePlayTime
	{
		get { return Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer("Global", "gamePlayTime").StatValue; }
	}

	public bool IsFirstTimePlayingGame
	{
		// True while no play time has been recorded.
		get { return LifetimePlayTime <= 0f; }
	}

	public bool hasDoneTutorial
	{
		get { return Data("levels/hasDoneTutorial").Boolean; }
	}

	public void completeTutorial()
	{
		Data("levels/hasDoneTutorial").Boolean = true;
	}
	#endregion

	#region Equipment
	public string currentArmour
	{
		get { return Data("settings/currentArmour").Text; }
		set { Data("settings/currentArmour").Text = value; }
	}

	public string currentWeaponOne
	{
		get { return getWeapon(0); }
	}

	public string currentWeaponTwo
	{
		get { return getWeapon(1); }
	}

	public string getWeapon(int slot)
	{
		// Any slot other than 0 reads weapon two; setWeapon maps slots the same way.
		return Data(slot == 0 ? "settings/currentWeaponOne" : "settings/currentWeaponTwo").Text;
	}

	public void setWeapon(int slot, string weaponName)
	{
		Data(slot == 0 ? "settings/currentWeaponOne" : "settings/currentWeaponTwo").Text = weaponName;
	}

	public string currentAllyName
	{
		get { return Data("settings/currentAllyName").Text; }
		set { Data("settings/currentAllyName").Text = value; }
	}

	/// <summary>
	/// An override replaces the equipped armour or weapon for the next hero spawned only.
	/// </summary>
	public void setArmourOverride(string armourName)
	{
		_armourOverride = armourName;
	}

	public void setWeaponOverride(string weaponName)
	{
		_weaponOverride = weaponName;
	}

	public string getArmourOverride()
	{
		return _armourOverride;
	}

	public string getWeaponOverride()
	{
		return _weaponOverride;
	}
	#endregion

	#region Purchases
	public List<string> getLevelCategories(bool purchased)
	{
		List<string> all = new List<string>();
		foreach (string level in Facades<LevelSettingsFacade>.Instance.getLevelNames(string.Empty))
		{
			string category = Facades<LevelSettingsFacade>.Instance.getLevelSettings(level).levelCategory;
			// Categories keep the order they are first met in the level list, without duplicates.
			if (!all.Contains(category)) all.Add(category);
		}
		return getCategories("levelCategories", all, purchased);
	}

	public List<string> getWeaponCategories(bool purchased)
	{
		return getCategories("weaponCategories", new List<string>(Weapon.WEAPON_CATEGORY_STRINGS), purchased);
	}

	public List<string> getArmourCategories(bool purchased)
	{
		return getCategories("armourCategories", new List<string>(Armour.ARMOUR_CATEGORY_STRINGS), purchased);
	}

	private List<string> getCategories(string group, List<string> all, bool purchased)
	{
		// purchased true returns the bought categories; false returns those not bought.
		return all.FindAll(category => Data("purchases/" + group + "/" + category).Boolean == purchased);
	}

	public void unlockLevelCategory(string category)
	{
		Data("purchases/levelCategories/" + category).Boolean = true;
	}

	public void unlockWeaponCategory(string category)
	{
		Data("purchases/weaponCategories/" + category).Boolean = true;
	}

	public void unlockArmourCategory(string category)
	{
		Data("purchases/armourCategories/" + category).Boolean = true;
	}

	public bool hasClickedIncentive(string incentive)
	{
		return Data("settings/clickedIncentives/" + incentive).Boolean;
	}

	public void clickedIncentive(string incentive)
	{
		Data("settings/clickedIncentives/" + incentive).Boolean = true;
	}
	#endregion

	#region Player and ally
	public GameObject getPlayer(Transform start)
	{
		return getPlayer(start.position, start.rotation);
	}

	/// <summary>
	/// Spawns the hero in the equipped (or overriding) armour with weapon one, and uses up the
	/// overrides.
	/// </summary>
	public GameObject getPlayer(Vector3 position, Quaternion rotation)
	{
		string armour = _armourOverride == NO_OVERRIDE ? currentArmour : _armourOverride;
		string weapon = _weaponOverride == NO_OVERRIDE ? currentWeaponOne : _weaponOverride;
		// Both overrides are reset before spawning, so a later spawn uses the equipped gear.
		_armourOverride = NO_OVERRIDE;
		_weaponOverride = NO_OVERRIDE;

		GameObject player = Facades<ArmourFacade>.Instance.GetArmour(armour).getHDInstance(position, rotation, false);
		ObjectPositionManager.setNewWeapon(Facades<WeaponFacade>.Instance.GetWeapon(weapon), player, true);
		ArmourDefinition.addHeroIndicator(player);
		// init runs last, once armour, weapon and hero indicator are on the object.
		player.GetComponent<PlayerController>().init();
		return player;
	}

	public void spawnPlayerAlly()
	{
		AllyDefinition ally = AllyManager.Instance.GetAlly(currentAllyName);
		// Does nothing when the named ally is unknown or no hero exists; the ally spawns at the
		// hero's position and rotation.
		if (ally == null || PlayerController.Instance == null) return;
		Transform hero = PlayerController.Instance.transform;
		GameObject allyInstance = ally.InstantiateHDPrefab(hero.position, hero.rotation, true);
		ObjectPositionManager.addHeroIndicator(allyInstance);
		allyInstance.GetComponent<PlayerAlly>().init();
	}

	public void destroyPlayerAndAlly()
	{
		if (PlayerController.Instance != null)
		{
			GameObject.Destroy(PlayerController.Instance.gameObject);
		}
		// The ally is looked up even when there is no hero, so either one can be removed alone.
		GameObject ally = AllyManager.Instance.getAllyInstance();
		if (ally != null)
		{
			PrefabSpawner.Destroy(ally);
		}
	}
	#endregion
}
