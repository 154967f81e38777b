/*
 * Runs the main game menu, which shows 3D models of the player's hero and ally inside the separate
 * GameMenu scene object. initialise and onHide switch that object's camera and lights off, and
 * onShow switches them on and starts ShowHeroes, which rebuilds the models over several frames. If
 * GameMenu.Instance does not exist yet, onShow sets doDelayShow and updateScreen retries each
 * frame. The Sidekick and Shop handlers record the incentive click before following their flow
 * link, Play and Back follow theirs directly, and the right, up and left arrow keys call Play,
 * Shop and Sidekick.
 */
using System.Collections;
using UnityEngine;

public class ScreenManagerGameMenu : ScreenManagerBase
{
	/// <summary>
	/// Keys stored in player data once the matching button is pressed. Until then the incentive
	/// indicator stays shown.
	/// </summary>
	private static string CLICK_INCENTIVE_SIDEKICK = "GameMenuSidekickeButton";
	private static string CLICK_INCENTIVE_SHOP = "GameMenuShopButton";
	
	public GameObject shadowPrefab;
	public GameObject gameMenuPrefab;
	
	private Camera gameMenuCamera;
	// Heavy lifters.
	private Light[] lightSources;
	
	private GameObject playerShadowInstance;
	private GameObject allyShadowInstance;
	
	private GameObject playerHDInstance;
	private GameObject playerAllyHDInstance;
	
	private GameObject gameMenuInstance;
	
	private RankIconManager playerRankIcon;
	private RankIconManager sidekickRankIcon;
	
	private GUIEd_Object backBtnObj;
	
	private GUIEd_Object playerNameTextObj;
	private GUIEd_Object allyNameTextObj;
	
	/// <summary>
	/// Set when onShow ran before GameMenu.Instance existed.
	/// </summary>
	private bool doDelayShow = false;
	
	protected override void initialise()
	{
		if(Debug.isDebugBuild)
			Debug.Log("GameMenu: Initialised.");
		
		playerRankIcon = new RankIconManager( _screen.GetGUIObject("backgroundPanel/innerPolyShape/playerRankShield") );
		sidekickRankIcon = new RankIconManager( _screen.GetGUIObject("backgroundPanel/innerPolyShape/wingmanRankShield") );
		
		allyNameTextObj = _screen.GetGUIObject("backgroundPanel/innerPolyShape/wingmanNameLbl");
		playerNameTextObj = _screen.GetGUIObject("backgroundPanel/innerPolyShape/playerNameLbl");
		
		backBtnObj = _screen.GetGUIObject("BackButton");
		
		// topBarManager holds the top bar, whose currency is refreshed on each show.
		topBarManager = new TopBarManager( _screen.GetGUIObject("titleBar") );
		
		// Disable the GameMenu camera for cost saving.
		
		gameMenuInstance = GameMenu.Instance.gameObject;
		
		// The camera is a child named "Camera" of the GameMenu object.
		gameMenuCamera = gameMenuInstance.transform.Find("Camera").gameObject.camera;
		
		// Disable by default, enabled when screen is visible.
		gameMenuCamera.enabled = false;
		
		lightSources = GameMenu.Instance.gameObject.GetComponentsInChildren<Light>();
		
		foreach(Light light in lightSources)
		{
			light.enabled = false;
		}
		
		base.initialise();
	}

	protected override void onShow()
	{
		if(GameMenu.Instance == null)
		{
			doDelayShow = true;
			return;
		}
		
		doDelayShow = false;
		
		if(Debug.isDebugBuild)
			Debug.Log("GameMenu: Shown.");
		
		// The back button works outside demo mode, or in demo mode when sign-in is enabled.
		backBtnObj.isActive = (!GameFacade.IS_DEMO_MODE) || GameFacade.DO_ENABLE_SIGN_IN;
		
		// Camera ref can be null.
		if(gameMenuCamera == null)
		{
			// Unity reports a destroyed camera as null, so it is fetched again from the current
			// GameMenu.
			gameMenuInstance = GameMenu.Instance.gameObject;
			gameMenuCamera = gameMenuInstance.transform.Find("Camera").gameObject.camera;
			// Disable by default, enabled when screen is visible.
			gameMenuCamera.enabled = false;
		}
		
		topBarManager.updateCurrency();
		
		gameMenuCamera.enabled = true;
		
		// Slot 2 is the shop indicator and slot 1 the sidekick indicator, and each shows until its
		// button has been pressed.
		ScreenManagerIncentivePopUp.DO_SHOW_INCENTIVES[2] = !Facades<PlayerDataFacade>.Instance.hasClickedIncentive(CLICK_INCENTIVE_SHOP);
		ScreenManagerIncentivePopUp.DO_SHOW_INCENTIVES[1] = !Facades<PlayerDataFacade>.Instance.hasClickedIncentive(CLICK_INCENTIVE_SIDEKICK);
		
		ScreenManagerIncentivePopUp.RefreshDisplay();
		
		StartCoroutine(ShowHeroes());
	}
	
	// If they have been 'clicked' then hide the indicator.
	private void OnRefresh()
	{
		ScreenManagerIncentivePopUp.RefreshDisplay();
	}
	
	protected override void updateScreen()
	{
		// Retries a deferred onShow once GameMenu.Instance appears. Key shortcuts are read either
		// way.
		if(doDelayShow)
		{
			if(GameMenu.Instance != null)
			{
				doDelayShow = false;
				onShow();
			}
		}
		
		if(Input.GetKeyUp(KeyCode.RightArrow))
		{
			OnPlayButtonPressed();
		}
		if(Input.GetKeyUp(KeyCode.UpArrow))
		{
			OnShopButtonPressed();
		}
		if(Input.GetKeyUp(KeyCode.LeftArrow))
		{
			OnSidekickButtonPressed();
		}
		
	}
	
	/// <summary>
	/// Waits for the end of the frame, activates the GameMenu object and its lights, and replaces
	/// any earlier models. The player model comes first, and after another end-of-frame wait the
	/// name labels are set and the ally model, if any, is added.
	/// </summary>
	private IEnumerator ShowHeroes()
	{
		yield return new WaitForEndOfFrame();
		
		// The enabling/disabling checks are BAD, but they are necessary to prevent
		// exceptions when going from game to game menu.
		
		if(gameMenuInstance == null)
		{
			gameMenuInstance = GameMenu.Instance.gameObject;		
		}
		
		gameMenuInstance.SetActiveRecursively(true);
		
		lightSources = GameMenu.Instance.gameObject.GetComponentsInChildren<Light>();
		
		foreach(Light light in lightSources)
		{
			light.enabled = true;
		}
		
		//Where the player is standing
	
		//First of all, get rid of the stuff that was there before:
		clearPlayer();
		
		//If changing armour off this screen
		string armourOverride = Facades<PlayerDataFacade>.Instance.getArmourOverride();
		// "NoOverride" means no override is set, so the stored current armour is used. The weapon
		// below follows the same rule.
		string armour = armourOverride == "NoOverride"? Facades<PlayerDataFacade>.Instance.currentArmour : 
			armourOverride;
		
		ArmourDefinition armourDefinition = Facades<ArmourFacade>.Instance.GetArmour(armour);

		// Placed at the GameMenu object's position and rotation, then shifted by an
		// ObjectPositionOffset if the prefab has one.
		playerHDInstance = 
			armourDefinition.getHDInstance(
				gameMenuInstance.transform.position,
				gameMenuInstance.transform.rotation, 
				true);
		
		ObjectPositionOffset opo = playerHDInstance.GetComponent<ObjectPositionOffset>();
		if(opo != null)
		{
			playerHDInstance.transform.position += opo.offset;
		}
	
		ObjectPositionManager.addShadow(playerHDInstance);
		
		//set the weapon
		string weaponOverride = Facades<PlayerDataFacade>.Instance.getWeaponOverride();
		string weapon = weaponOverride == "NoOverride"? Facades<PlayerDataFacade>.Instance.currentWeaponOne : 
			weaponOverride;
		setWeapon(weapon, playerHDInstance);
		
		yield return new WaitForEndOfFrame();
		
		clearAlly();
		
		playerRankIcon.displayRankIconForLevel(Facades<PlayerDataFacade>.Instance.coreLevel);
		if(Facades<BrainUserAccountFacade>.Instance.isSignedIn){
			playerNameTextObj.textid = Facades<BrainUserAccountFacade>.Instance.playerName;
		}else{
			playerNameTextObj.textid = "Player";
		}
		playerNameTextObj.PollTextProperties();
		
		//the other heroes learnedabout here
		string allyName = Facades<PlayerDataFacade>.Instance.currentAllyName;
		// With "NoAlly" the coroutine stops here, leaving the ally rank icon and name label as
		// they were.
		if(allyName == "NoAlly")
		{
			yield break;
		}
		
		AllyDefinition playerAlly = AllyManager.Instance.GetAlly(allyName);
		
		sidekickRankIcon.displayRankIconForLevel(playerAlly.allyLevel);
		allyNameTextObj.textid = playerAlly.allyName;
		allyNameTextObj.PollTextProperties();
		
		
		// Find the 'secondPoint' within the game menu.
		
		Transform secondPoint = null;
		// The ally stands at the first direct child named "PositionTwo".
		for(int i = 0; i < gameMenuInstance.transform.childCount; i++)
		{
			Transform gm = gameMenuInstance.transform.GetChild(i);
			
			if(gm.gameObject.name != "PositionTwo") continue;
			
			secondPoint = gm;
			break;
		}
		
		playerAllyHDInstance = playerAlly.InstantiateHDPrefab(secondPoint.position,secondPoint.rotation, true);
		
		opo = playerAllyHDInstance.GetComponent<ObjectPositionOffset>();
		if(opo != null)
		{
			playerAllyHDInstance.transform.position += opo.offset;
		}
		
		// Not going to do vanishing act on shadow. Why? It would look like super glitched fade out.
		ObjectPositionManager.addShadow(playerAllyHDInstance);
		
		// Randomise the ally very slightly.
		AnimationState animState = playerAllyHDInstance.animation["shop_idle"];
		// The start point is random in 0.25 to 0.75 of the clip. The speed is scaled randomly, so
		// a speed of 1 becomes a value between 0.9 and 1.1.
		animState.normalizedTime = 0.25f + UnityEngine.Random.value * 0.5f;
		animState.normalizedSpeed = animState.normalizedSpeed * 0.9f + UnityEngine.Random.value * (animState.normalizedSpeed * 0.2f);
		
		yield return null;
	}
	
	/// <summary>
	/// Any weapon already on the model is removed before the new one is attached.
	/// </summary>
	private void setWeapon(string weaponName, GameObject armour)
	{
		ObjectPositionManager.removeCurrentWeapon(armour);
		
		WeaponDefinition weaponDefinition = Facades<WeaponFacade>.Instance.GetWeapon(weaponName);
		
		ObjectPositionManager.setNewWeapon(weaponDefinition, armour, true);
	}
	
	/// <summary>
	/// Reverses onShow: camera and lights off, both models removed, and the GameMenu object
	/// deactivated.
	/// </summary>
	protected override void onHide()
	{
		if(gameMenuCamera != null)
		{
		 	gameMenuCamera.enabled = false;
		}
		
		if(GameMenu.Instance)
		{
			lightSources = GameMenu.Instance.gameObject.GetComponentsInChildren<Light>();
			if(lightSources != null)
			{
				foreach(Light light in lightSources)
				{
					light.enabled = false;
				}
			}
		}
		
		// Clear our game data.
		clearPlayer();
		clearAlly();
		
		if(gameMenuInstance != null)
		{
			gameMenuInstance.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Does nothing when no model is held, so both ShowHeroes and onHide can call it. The weapon
	/// and shadow are detached before the model is destroyed, and the field is cleared.
	/// </summary>
	private void clearPlayer()
	{
		if(playerHDInstance == null)
		{
			return;
		}
		
		
		ObjectPositionManager.removeCurrentWeapon(playerHDInstance);
		
		ObjectPositionManager.removeShadow(playerHDInstance);
		
		PrefabSpawner.Destroy(playerHDInstance);
		
		playerHDInstance = null;
	}
	
	private void clearAlly()
	{
		if(playerAllyHDInstance == null)
		{
			return;
		}
		
		ObjectPositionManager.removeCurrentWeapon(playerAllyHDInstance);
		
		ObjectPositionManager.removeShadow(playerAllyHDInstance);
		
		PrefabSpawner.Destroy(playerAllyHDInstance);
		
		playerAllyHDInstance = null;
	}
	
	public void OnSidekickButtonPressed()
	{
		OnNavigateButtonRelease();
		// Recorded before following the link, so the next show hides this indicator.
		Facades<PlayerDataFacade>.Instance.clickedIncentive(CLICK_INCENTIVE_SIDEKICK);
		Facades<FlowFacade>.Instance.FollowLink("Sidekick");
	}
	
	public void OnShopButtonPressed()
	{
		OnNavigateButtonRelease();
		Facades<PlayerDataFacade>.Instance.clickedIncentive(CLICK_INCENTIVE_SHOP);
		Facades<FlowFacade>.Instance.FollowLink("Shop");
	}
	
	public void OnBackButtonPressed()
	{
		OnBackButtonRelease();
		Facades<FlowFacade>.Instance.FollowLink("Back");
	}
	
	public void OnPlayButtonPressed()
	{
		OnNavigateButtonRelease();
		Facades<FlowFacade>.Instance.FollowLink("Play");
	}
}
