/*
 * Tracks a timed, levelled player reward, the incentive, whose state lives in persisted
 * StatNeurons from PlayerDataFacade. On the INITIALISE message it registers itself, looks up those
 * stats, picks a starting incentive if none is stored, and starts a delayed clock check.
 * getIncentiveName picks the name for each level, and it moves up a level when a level yields no
 * name. upgradeIncentive promotes the next incentive to current, while useIncentive applies the
 * current effect and drops back to level 0. The countdown is kept both in the lastUpgradeTime
 * field and in the persisted timestamp, and saveDataLoaded must run before
 * getSecondsUntilNextUpgrade can return a real count while timing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using DeepThought;  



public class PlayerIncentiveFacade : Neuron 
{
	public PlayerIncentiveFacade( Neuron parent, CreationParameters parameters ) : base( parent, parameters ){}
	/// <summary>
	/// Pool that level 1 draws a random name from; being static, it is replaced in intialise under
	/// low memory mode, which leaves only the three pickup names.
	/// </summary>
	private static string[] LEVEL_ONE_INCENTIVE_NAMES = new string[]{ "HealthPickup",
																	  "SpeedPickup",
																	  "PowerPickup",																
																	  "TurretGun",
																	  "TeamAssemble"
																      };	
	
	public const    float CURRENCY_MULTIPLIER_FOR_INCENTIVE_SIX 	    	= 2.0f;
	public const    float DAMAGE_MULTIPLIER_FOR_INCENTIVE_NINE 				= 2.0f;
	/// <summary>
	/// Countdown length in seconds, i.e. seven minutes; resetTimer and cheat backdate by the
	/// literals 420 and 415 instead of reading this constant.
	/// </summary>
	public const    float SECONDS_BETWEEN_UPGRADES						= 420f; 
	private const 	int   CURRENCY_GAINED_FOR_INCENTIVE_FOUR            	= 25;
	
	/// <summary>
	/// Fixed names for the levels whose name does not depend on owned items; a non-empty name also
	/// stops getIncentiveName from skipping the level.
	/// </summary>
	private const 	string INCENTIVE_ZERO_NAME							= "Nothing";
	private const 	string INCENTIVE_FOUR_NAME							= "GrabSomeCash";
	private const 	string INCENTIVE_SIX_NAME							= "PointsMultiplier";
	private const	string INCENTIVE_NINE_NAME							= "DamageMultiplier";
	
	/// <summary>
	/// In-memory copy of the persisted timestamp used for countdown arithmetic; every method that
	/// writes one also writes the other.
	/// </summary>
	private DateTime lastUpgradeTime;
	/// <summary>
	/// Wall-clock moment the app started, set once the clock check calls back.
	/// </summary>
	private DateTime applicationLaunchedDateTime;
	
	/// <summary>
	/// These stats stay null until intialise runs, so public members used before the INITIALISE
	/// message throw NullReferenceException.
	/// </summary>
	private StatNeuron isTiming						= null;
	private StatNeuron lastUpgradeTimeStamp			= null;
	private StatNeuron currentIncentiveLevel		= null;
	private StatNeuron currentIncentiveName 		= null;
	private StatNeuron nextIncentiveName 			= null;
	private StatNeuron nextIncentiveLevel			= null;
	
	/// <summary>
	/// Backed by the persisted isTiming stat, so whether the countdown is running survives a save
	/// and reload.
	/// </summary>
	private bool hasStartedTimer {get{return isTiming.Boolean;}set{isTiming.Boolean = value;}}
	private bool hasVerifiedCurrentTime				= false;
	private bool validTimestampLoaded				= false;

	public override void onMessage( Neuron messageItem, Neuron resultItem )
	{
		base.onMessage(messageItem, resultItem);
		
		// Only INITIALISE_STRING is acted on here; every message first goes to the base handler.
		string commandString = messageItem.getName();
		
		switch( commandString )
		{	
		case INITIALISE_STRING :	
			intialise();
			break;
		}
	}
	
	private void intialise()
	{
		if( GameFacade.IS_LOW_MEMORY_MODE )
		{
			LEVEL_ONE_INCENTIVE_NAMES = new string[]{ "HealthPickup",
				    								  "SpeedPickup",
													  "PowerPickup" };
		}
		
		Facades<PlayerIncentiveFacade>.Register( this );
			
		lastUpgradeTimeStamp 	= Facades<PlayerDataFacade>.Instance.getNeuron( "persistantData/levels/lastIncentiveUpgradeTimestamp" ) as StatNeuron;
		currentIncentiveLevel	= Facades<PlayerDataFacade>.Instance.getNeuron( "persistantData/levels/currentIncentiveUpgradeLevel" ) as StatNeuron;
		currentIncentiveName	= Facades<PlayerDataFacade>.Instance.getNeuron( "persistantData/settings/currentIncentiveName" ) as StatNeuron;
		nextIncentiveLevel 	   	= Facades<PlayerDataFacade>.Instance.getNeuron( "persistantData/levels/nextIncentiveLevel" ) as StatNeuron;
		nextIncentiveName		= Facades<PlayerDataFacade>.Instance.getNeuron( "persistantData/settings/nextIncentiveName" ) as StatNeuron;
		isTiming				= Facades<PlayerDataFacade>.Instance.getNeuron( "persistantData/settings/isTiming" ) as StatNeuron;
		
		// IncentiveName reads currentIncentiveName, so this check must follow the lookups; an
		// empty stored name means nothing was chosen yet, and resetIncentives(true) picks levels
		// without touching the timer.
		if( IncentiveName == string.Empty )
		{
			resetIncentives(true);
		}
		
		// The callback arrives about two seconds later from a coroutine, not during this call.
		VerifyCurrentDateAndTime.verifyDateAndTime(onCurrentTimeVerificationComplete);
	}	
	
	private void onCurrentTimeVerificationComplete( DateTime currentTime_ )
	{		
		// Splits realtimeSinceStartup into whole seconds and milliseconds, e.g. 12.345 gives 12 s
		// and 345 ms, and subtracting that from the verified time gives the launch moment.
		TimeSpan timeSinceGameLaunched = new TimeSpan(0, 0, 0, Mathf.FloorToInt(Time.realtimeSinceStartup), Mathf.FloorToInt((Time.realtimeSinceStartup % 1) * 1000));
		applicationLaunchedDateTime = currentTime_.Subtract(timeSinceGameLaunched);
			
		hasVerifiedCurrentTime = true;		
	}
	
	/// <summary>
	/// Meant to be called once save data is in the stats; both branches set validTimestampLoaded,
	/// and an Int value of 0 is taken as no stored timestamp, which resets to level 0.
	/// </summary>
	public void saveDataLoaded()
	{
		if( Debug.isDebugBuild ){ Debug.Log( "Raw timestamp is: " + lastUpgradeTimeStamp.Text ); }
		
		if( lastUpgradeTimeStamp.Value.Int == 0 )
		{
			if( Debug.isDebugBuild ){ Debug.Log( "No saved bonus timestamp" ); }
		
			validTimestampLoaded = true;
			resetIncentives(true);
		}
		else
		{
			validTimestampLoaded = true;
		
			lastUpgradeTime = lastUpgradeTimeStamp.GetDateTime();
		
            if( Debug.isDebugBuild ){ Debug.Log( "Saved bonus timestamp is: "+ lastUpgradeTime ); }
		}
	}
	
	/// <summary>
	/// Returns the full 420 while the timer is stopped, -1 when timing but no timestamp was loaded,
	/// and otherwise the remaining seconds clamped at zero, e.g. 100 s since the last upgrade gives
	/// 320 and 500 s gives 0.
	/// </summary>
	public float getSecondsUntilNextUpgrade()
	{
		if( hasStartedTimer == false )
		{			
			return SECONDS_BETWEEN_UPGRADES;	
		}
		
		if( validTimestampLoaded == false )
		{
			if( Debug.isDebugBuild ){ Debug.Log( "No valid timestamp loaded" ); }
		
			return -1.0f;			
		}
		
		TimeSpan difference = currentTime - lastUpgradeTime;
		float secondsSinceLastUpgrade = (float)difference.TotalSeconds;

		return Mathf.Max( 0.0f, SECONDS_BETWEEN_UPGRADES - secondsSinceLastUpgrade);
	}
	
	/// <summary>
	/// Casting truncates the stored Number toward zero.
	/// </summary>
	public int IncentiveLevel{ get{ return (int)currentIncentiveLevel.Number; } }
	public string IncentiveName{ get{ return currentIncentiveName.Text; } } 
	public string LocalisedIncentiveName{ get{ return localisedIncentiveName(IncentiveLevel, IncentiveName); } }
	public string LocalisedIncentiveDescription{ get{ return localisedIncentiveDescription(IncentiveLevel, IncentiveName); } }
	
	public int NextIncentiveLevel{ get{ return (int)nextIncentiveLevel.Number; } }
	public string NextIncentiveName{ get{ return nextIncentiveName.Text; } }
	public string LocalisedNextIncentiveName{ get{ return localisedIncentiveName(NextIncentiveLevel, NextIncentiveName); } }
	public string LocalisedNextIncentiveDescription{ get{ return localisedIncentiveDescription(NextIncentiveLevel, NextIncentiveName); } }
	
	/// <summary>
	/// Level 1 text depends on the chosen item and uses GetStringOrEmpty; levels 2 to 9 ignore the
	/// name and use GetString; level 0 gets a fixed placeholder and any other level an empty
	/// string. The three turret names share one key.
	/// </summary>
	private string localisedIncentiveName( int incentiveLevel, string incentiveName)
	{
		switch( incentiveLevel )
		{
			case 0:
				return "You can never see this!";
			case 1:
				switch( incentiveName )
				{
					case "HealthPickup":
						return Facades<LocalisationFacade>.Instance.GetStringOrEmpty("GameplayBonus/ItemHealth");
					case "SpeedPickup":
						return Facades<LocalisationFacade>.Instance.GetStringOrEmpty("GameplayBonus/ItemSpeed");
					case "PowerPickup":
						return Facades<LocalisationFacade>.Instance.GetStringOrEmpty("GameplayBonus/ItemWeaponBoost");					
					case "Grenade":
						return Facades<LocalisationFacade>.Instance.GetStringOrEmpty("GameplayBonus/ItemGrenade");
					case "TurretGun":
						return Facades<LocalisationFacade>.Instance.GetStringOrEmpty("GameplayBonus/ItemGun");
					case "TurretFire":
						return Facades<LocalisationFacade>.Instance.GetStringOrEmpty("GameplayBonus/ItemGun");
					case "TurretMissile":
						return Facades<LocalisationFacade>.Instance.GetStringOrEmpty("GameplayBonus/ItemGun");
					case "Strike":
						return Facades<LocalisationFacade>.Instance.GetStringOrEmpty("GameplayBonus/ItemAirstrike");
					case "TeamAssemble":
						return Facades<LocalisationFacade>.Instance.GetStringOrEmpty("GameplayBonus/ItemTeam");
					default:
						return string.Empty;
				}
			case 2:
				return Facades<LocalisationFacade>.Instance.GetString("GameplayBonus/LookingGood");
			case 3:
			  	return Facades<LocalisationFacade>.Instance.GetString("GameplayBonus/HavingABlast");
			case 4:
			  	return Facades<LocalisationFacade>.Instance.GetString("GameplayBonus/GrabSomeCash");
			case 5:
			  	return Facades<LocalisationFacade>.Instance.GetString("GameplayBonus/BundleOfFun");
			case 6:
			  	return Facades<LocalisationFacade>.Instance.GetString("GameplayBonus/ItemMulti2");
			case 7:
			  	return Facades<LocalisationFacade>.Instance.GetString("GameplayBonus/AwesomeArmour");
			case 8:
			  	return Facades<LocalisationFacade>.Instance.GetString("GameplayBonus/Bigguns");
			case 9:
				return Facades<LocalisationFacade>.Instance.GetString("GameplayBonus/DoubleHard");
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Same mapping as localisedIncentiveName but with Description_ keys; the case order differs
	/// and has no effect.
	/// </summary>
	private string localisedIncentiveDescription( int incentiveLevel, string incentiveName)
	{
		switch( incentiveLevel )
		{
			case 0:
				return "You can never see this!";
			case 1:
				switch( incentiveName )
				{
					case "HealthPickup":
						return Facades<LocalisationFacade>.Instance.GetStringOrEmpty("GameplayBonus/Description_ItemHealth");
					case "PowerPickup":
						return Facades<LocalisationFacade>.Instance.GetStringOrEmpty("GameplayBonus/Description_ItemWeaponBoost");
					case "SpeedPickup":
						return Facades<LocalisationFacade>.Instance.GetStringOrEmpty("GameplayBonus/Description_ItemSpeed");					
					case "Grenade":
						return Facades<LocalisationFacade>.Instance.GetStringOrEmpty("GameplayBonus/Description_ItemGrenade");
					case "TurretGun":
						return Facades<LocalisationFacade>.Instance.GetStringOrEmpty("GameplayBonus/Description_ItemGun");
					case "TurretFire":
						return Facades<LocalisationFacade>.Instance.GetStringOrEmpty("GameplayBonus/Description_ItemGun");
					case "TurretMissile":
						return Facades<LocalisationFacade>.Instance.GetStringOrEmpty("GameplayBonus/Description_ItemGun");
					case "Strike":
						return Facades<LocalisationFacade>.Instance.GetStringOrEmpty("GameplayBonus/Description_ItemAirstrike");
					case "TeamAssemble":
						return Facades<LocalisationFacade>.Instance.GetStringOrEmpty("GameplayBonus/Description_ItemTeam");
					default:
						return string.Empty;
				}
			case 2:
				return Facades<LocalisationFacade>.Instance.GetString("GameplayBonus/Description_LookingGood");
			case 3:
			  	return Facades<LocalisationFacade>.Instance.GetString("GameplayBonus/Description_HavingABlast");
			case 4:
			  	return Facades<LocalisationFacade>.Instance.GetString("GameplayBonus/Description_GrabSomeCash");
			case 5:
			  	return Facades<LocalisationFacade>.Instance.GetString("GameplayBonus/Description_BundleOfFun");
			case 6:
			  	return Facades<LocalisationFacade>.Instance.GetString("GameplayBonus/Description_ItemMulti2");
			case 7:
			  	return Facades<LocalisationFacade>.Instance.GetString("GameplayBonus/Description_AwesomeArmour");
			case 8:
			  	return Facades<LocalisationFacade>.Instance.GetString("GameplayBonus/Description_Bigguns");
			case 9:
				return Facades<LocalisationFacade>.Instance.GetString("GameplayBonus/Description_DoubleHard");
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Order matters: setNextIncentive reads IncentiveLevel, so the current level must be
	/// overwritten first or the next level would be computed from the old one. The countdown is
	/// stamped now but left stopped until startTimer runs.
	/// </summary>
	public void upgradeIncentive()
	{		
		currentIncentiveName.OverrideStat(NextIncentiveName);
		currentIncentiveLevel.OverrideStat(NextIncentiveLevel);
		
		// The timestamp is written here as DateTime text through OverrideStat, while the other
		// paths use SetDateTime.
		lastUpgradeTimeStamp.OverrideStat(currentTime.ToString());
		lastUpgradeTime = currentTime;

		hasStartedTimer = false;
	
		setNextIncentive();
	}
	
	/// <summary>
	/// Backdates the last upgrade by 415 s and starts timing, so getSecondsUntilNextUpgrade then
	/// returns 420 − 415 = 5.
	/// </summary>
	public void cheat()
	{
		DateTime backdatedTime = currentTime.Subtract(new TimeSpan(0, 0, 415));
		
		lastUpgradeTimeStamp.SetDateTime(backdatedTime);
			
		lastUpgradeTime = backdatedTime;
	
		hasStartedTimer = true;	
	}
	
	/// <summary>
	/// Applies the current level's effect: level 1 sets the default pickup, 2 and 7 override
	/// armour, 3, 5 and 8 override the weapon, 4 adds 25 currency, 6 and 9 set the 2.0 multipliers.
	/// It then drops to level 0 and resets the timer. The log prints the level plus one.
	/// </summary>
	public void useIncentive()
	{
		if( Debug.isDebugBuild ){ Debug.Log( "PlayerIncentiveFacade: Incentive [" + (IncentiveLevel + 1) + "] used."); }
		//incentive level 1 is grouped
		switch( IncentiveLevel )
		{
			case 0:					
				if( Debug.isDebugBuild ){ Debug.LogWarning( "PlayerIncentiveFacade: Incentive zero cannot be used. This should never happen!"); }							
				break;											
			case 1:
				PickupManager.Instance.setDefaultItem(IncentiveName);
				break;
			case 2:
				//single equip armour from toolkit armoury item ( Locked Armour )
				Facades<PlayerDataFacade>.Instance.setArmourOverride(IncentiveName);
				break;
			case 3:
				//single equip weapon from toolkit armoury item ( Locked Weapon )
				Facades<PlayerDataFacade>.Instance.setWeaponOverride(IncentiveName);
				break;
			case 4:
				Facades<PlayerDataFacade>.Instance.changeCurrency( CURRENCY_GAINED_FOR_INCENTIVE_FOUR );
				break;
			case 5:				
				Facades<PlayerDataFacade>.Instance.setWeaponOverride(IncentiveName);
				break;
			case 6:
				Facades<PlayerDataFacade>.Instance.setCurrencyMultiplier(CURRENCY_MULTIPLIER_FOR_INCENTIVE_SIX);
				break;
			case 7:
				Facades<PlayerDataFacade>.Instance.setArmourOverride(IncentiveName);
				break;
			case 8:
				Facades<PlayerDataFacade>.Instance.setWeaponOverride(IncentiveName);
				break;
			case 9:
				Facades<PlayerDataFacade>.Instance.setDamageMultiplier(DAMAGE_MULTIPLIER_FOR_INCENTIVE_NINE);
				break;
			default:
				if( Debug.isDebugBuild ){ Debug.LogWarning( "PlayerIncentiveFacade: Incentive [" + (IncentiveLevel + 1) + "] not implimented yet."); }
				break;
		}
		
		resetIncentives(false);
	}
	
	/// <summary>
	/// Level 0 always yields "Nothing", which is non-empty, so current becomes level 0 and next is
	/// chosen from level 1. Only the non-initialising path resets and saves the timer.
	/// </summary>
	private void resetIncentives(bool initialising)
	{
		int start = 0;
		// start goes in as 0 and is overwritten by the out value, which is the level actually used
		// after any skipping.
		currentIncentiveName.OverrideStat( getIncentiveName(start, out start));
		currentIncentiveLevel.OverrideStat(start);
		
		setNextIncentive();		
		
		if( initialising == false ){  resetTimer(); }
	}
	
	/// <summary>
	/// Backdates the stamp by 420 s and stops timing; since the timer is stopped, the countdown
	/// still reads 420 until startTimer restamps it.
	/// </summary>
	public void resetTimer()
	{
		DateTime backdatedTime = currentTime.Subtract(new TimeSpan(0, 0, 420));
		
		lastUpgradeTimeStamp.SetDateTime(backdatedTime);
		
		lastUpgradeTime = backdatedTime;

		hasStartedTimer = false;
		
		saveIncentiveData();
	}
	
	/// <summary>
	/// Does nothing while already timing, so repeated calls do not restart the countdown.
	/// </summary>
	public void startTimer()
	{
		if( hasStartedTimer == false )
		{		
			hasStartedTimer = true;
			
			lastUpgradeTimeStamp.SetDateTime(currentTime);
			lastUpgradeTime = currentTime;
		}
	}
	
	public void saveIncentiveData()
	{
		// Copies the in-memory time into the stat before saving, then saves the levels and
		// settings groups, which match the persistantData/levels and persistantData/settings paths
		// the stats were read from.
		lastUpgradeTimeStamp.SetDateTime(lastUpgradeTime);
		
		Facades<SaveDataFacade>.Instance.Save("levels");	
		Facades<SaveDataFacade>.Instance.Save("settings");	
	}
	
	private void setNextIncentive()
	{
		// From level 9 this asks for level 10, which hits the default case and wraps to level 1.
		int start = IncentiveLevel + 1;	
		nextIncentiveName.OverrideStat( getIncentiveName(start, out start));
		nextIncentiveLevel.OverrideStat(start);
	}
	
	/// <summary>
	/// Returns the name for the level and, through the out value, the level that actually produced
	/// it. An empty name moves to the next level and wraps from above 9 to 1, never to 0. Recursion
	/// ends because levels 1, 4, 6 and 9 always give a non-empty name, e.g. an empty level 2 lookup
	/// falls through to level 3.
	/// </summary>
	private string getIncentiveName( int incentiveLevel, out int returnNewIncentiveLevel )
	{
		string incentiveName = string.Empty;
		
		switch( incentiveLevel )
		{
			case 0:		
				incentiveName = INCENTIVE_ZERO_NAME;				
				break;
			case 1:
				// The int overload of Random.Range excludes its maximum, so any index from 0 to
				// Length − 1 can come up.
				incentiveName = LEVEL_ONE_INCENTIVE_NAMES[UnityEngine.Random.Range( 0, LEVEL_ONE_INCENTIVE_NAMES.Length )];
				break;
			case 2:
				//single equip armour from toolkit armoury item ( Locked Armour )
				incentiveName = Facades<ArmourFacade>.Instance.getNameOfArmourNotOwned(false);
				break;
			case 3:
				//single equip weapon from toolkit armoury item ( Locked Weapon )
				incentiveName = Facades<WeaponFacade>.Instance.getNameOfWeaponNotOwned(false);
				break;
			case 4:				
				incentiveName = INCENTIVE_FOUR_NAME;
				break;
			case 5:
				incentiveName = Facades<WeaponFacade>.Instance.getNameOfRandomNoveltyWeapon();				
				break;
			case 6:
				incentiveName = INCENTIVE_SIX_NAME;
				break;
			case 7:
				incentiveName = Facades<ArmourFacade>.Instance.getNameOfArmourNotOwned(true);
				break;
			case 8:
				incentiveName = Facades<WeaponFacade>.Instance.getNameOfWeaponNotOwned(true);
				break;
			case 9:
				incentiveName = INCENTIVE_NINE_NAME;
				break;
			default:
				if( Debug.isDebugBuild ){ Debug.LogWarning( "PlayerIncentiveFacade: Incentive [" + incentiveLevel + "] not implimented yet."); }	
				incentiveName = string.Empty;
				break;
		}
		//might get back a string empty, skip to another case if that happens
		if( incentiveName == string.Empty)
		{
			incentiveLevel++;
			if( incentiveLevel > 9)
			{
				incentiveLevel = 1;
			}
			// The recursive call's out value overwrites incentiveLevel, so the caller gets the
			// level that finally produced the name.
			incentiveName = getIncentiveName(incentiveLevel, out incentiveLevel);
		}	
		
		returnNewIncentiveLevel = incentiveLevel;
		return incentiveName;
		
	}
	
	/// <summary>
	/// Local wall-clock time, so changing the device clock shifts every countdown.
	/// </summary>
	private DateTime currentTime{ get{ return DateTime.Now; } }

}

/// <summary>
/// A Unity coroutine needs a MonoBehaviour host, so verifyDateAndTime creates a hidden GameObject
/// that carries the DontDestroyOnLoad component and runs the coroutine on it.
/// </summary>
public class VerifyCurrentDateAndTime
{	
	public delegate void OnCompleteFunction(DateTime currentTime);
	
	public static void verifyDateAndTime(OnCompleteFunction setTimeStringFucntion)
	{
		GameObject    coroutineObject			= new GameObject();
		coroutineObject.hideFlags		= HideFlags.HideInHierarchy;
		
		DontDestroyOnLoad coroutine		= coroutineObject.AddComponent<DontDestroyOnLoad>();
		coroutine.StartCoroutine( verifyDateAndTimeCoroutine(coroutineObject, setTimeStringFucntion) );
	}
	

	static IEnumerator verifyDateAndTimeCoroutine(GameObject coroutineObject, OnCompleteFunction onCompleteFucntion)
	{
		// DateTime.Now is captured before the two-second wait, so the callback receives the time
		// at which the check began; the host object is destroyed after the callback returns.
		DateTime dateTimeToReturn = DateTime.Now;
		
		yield return new WaitForSeconds(2.0f);
		onCompleteFucntion(dateTimeToReturn);
		         
		GameObject.Destroy(coroutineObject);
	}
}
