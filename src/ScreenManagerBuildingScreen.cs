/*
 * Drives the loading screen that sits between menus and levels. The static sceneToLoad, set by
 * setForLevelLoad or setForMenuLoad, chooses the path: "Loading" or "LoadingIPod" means a return
 * to the menus, any other non-empty name means a level, and an empty name only waits for sign-in.
 * onShow shows the spinner, optionally picks a random hint, and then starts the unload chain:
 * OnEmptyLoaded, OnEmptyLoadedThree, delayUnloadAssets and OnEmptyLoadedFour, which signals
 * sceneLoader to load the scene. OnLevelLoaded runs the second half: it preloads the player,
 * allies and waves for levels, loads the screen resource groups, and then either continues at once
 * or enables the continue button when hints are shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScreenManagerBuildingScreen : ScreenManagerBase
{
	/// <summary>
	/// Static switch for hint mode. OnLevelLoadedFour resets it to false, so it has to be set again
	/// before each load that should show hints.
	/// </summary>
	public static bool DO_SHOW_HINTS = false;
	public SceneLoader sceneLoader;
	
	/// <summary>
	/// Static, so other screens can set it before this screen opens. When it is null or empty,
	/// onShow starts no loading.
	/// </summary>
	private static string sceneToLoad;
	private static string menuToNavigateTo;
	private GUIEd_Object continueButton;
	private GUIEd_Object continueButtonDisabled;
	private GUIEd_Object continueButtonLabel;
	private GUIEd_Object continueButtonDisabledLabel;
	private GUIEd_Object hintBoxGreen;
	private GUIEd_Object hintBoxBlack;
	private GUIEd_Object hintLabel;
	/// <summary>
	/// Cleared and rebuilt on every hint-mode onShow.
	/// </summary>
	private List<int> validHints = new List<int>();
	
	private int frameIndex = 0;
	private int numFrames;
	private bool doTakeOverSpinner = false;
	private GUIEd_Object _loaderAnim;
	
	/// <summary>
	/// Looks up the child objects by path. It runs once, through the base realInit.
	/// </summary>
	protected override void initialise ()
	{
		hintLabel = _screen.GetGUIObject("NumberLabel");
		hintBoxBlack = _screen.GetGUIObject("panelBlack");
		hintBoxGreen = _screen.GetGUIObject("panelGreen");
		continueButton = _screen.GetGUIObject("ContinueButton");
		continueButtonDisabled = _screen.GetGUIObject("ContinueButtonDisabled");
		continueButtonLabel = _screen.GetGUIObject("ContinueButton/Label");
		continueButtonDisabledLabel = _screen.GetGUIObject("ContinueButtonDisabled/Label");
		base.initialise ();
	}
	
	/// <summary>
	/// Hides the SceneLoader spinner and shows the external one instead. Hint mode is then set up
	/// before any loading starts.
	/// </summary>
	protected override void onShow ()
	{
		if(sceneLoader.loadingSpinner != null){
			sceneLoader.loadingSpinner.isActive = false;
		}
		
		ExternalMessageHandler.ShowSpinner();
		doTakeOverSpinner = false;
		string previousScreen = Facades<FlowFacade>.Instance.PreviousLocation;
		
		LocalisationFacade localisationFacade = Facades<LocalisationFacade>.Instance;
		continueButtonLabel.textid = localisationFacade.GetString("Pause/Continue");
		continueButtonDisabledLabel.textid = localisationFacade.GetString("Pause/Continue");
		
		continueButton.isActive = false;
		// In hint mode the disabled button is shown until OnLevelLoadedFour swaps in the active
		// one. Otherwise both buttons stay hidden.
		continueButtonDisabled.isActive = DO_SHOW_HINTS;
		
		continueButton.PollImageProperties();
		
		hintBoxBlack.isActive = DO_SHOW_HINTS;
		hintBoxGreen.isActive = DO_SHOW_HINTS;
		
		// Without hints, the label is blanked and sign-in starts with the base callbacks.
		if(DO_SHOW_HINTS == false){
			hintLabel.textid = " ";
		   	Facades<BrainUserAccountFacade>.Instance.SignIn(NotifySignInSuccess, NotifySignInFail);
			
		}else{
			// Hints 2, 6 to 12, 17 and 18 are always in the pool, and 13 to 16 are added only in
			// the web player or editor. With upgrades on, 1 is added when none of the three
			// pack-one categories is owned, 3 when the level pack is not, and 4 and 5 when the
			// weapon pack is not. For example, owning only the weapon pack adds 3 but not 1, 4 or
			// 5.
			validHints.Clear();
			
			validHints.Add(2);
			validHints.Add(6);
			validHints.Add(7);
			validHints.Add(8);
			validHints.Add(9);
			
			validHints.Add(10);
			validHints.Add(11);
			validHints.Add(12);
			validHints.Add(17);
			validHints.Add(18);
			if(Application.isWebPlayer || Application.isEditor){
				validHints.Add(13);
				validHints.Add(14);
				validHints.Add(15);
				validHints.Add(16);
			}
			if(GameFacade.DO_ENABLE_UPGRADES == true)
			{
				bool needToAddHint1 = true;
				
				bool levelPackOne = false;
				// Each flag becomes true if any listed category matches.
				List<string> levelCategoryStrings	= Facades<PlayerDataFacade>.Instance.getLevelCategories(true);
				foreach( string category in levelCategoryStrings)
				levelPackOne |= (category == "levelPackOne");
				
				bool weaponPackOne = false;
				List<string> weaponCategoryStrings	= Facades<PlayerDataFacade>.Instance.getWeaponCategories(true);
				foreach( string category in weaponCategoryStrings)
				weaponPackOne |= (category == Weapon.WEAPON_CATEGORY_STRINGS[2]);

				bool armourPackOne = false;
				List<string> armourCategoryStrings	= Facades<PlayerDataFacade>.Instance.getArmourCategories(true);
				foreach( string category in armourCategoryStrings)
				armourPackOne |= (category == Armour.ARMOUR_CATEGORY_STRINGS[2]);

				needToAddHint1 = !(levelPackOne || weaponPackOne || armourPackOne);
				
				if(needToAddHint1)
					validHints.Add(1);
				if(!levelPackOne)
					validHints.Add(3);
				if(!weaponPackOne)
				{
					validHints.Add( 4 );
					validHints.Add( 5 );
				}
			}
			
			string actualHint = " ";
			// The integer Random.Range excludes its upper bound, so the index runs from 0 to
			// Count-1. The pool always holds at least the ten base hints.
			int hintToShow = validHints[Random.Range(0, validHints.Count)];
			switch(hintToShow){
			case 1:
				actualHint = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint1");
				break;
			case 2:
				actualHint = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint2");
				break;
			case 3:
				actualHint = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint3");
				// Replaces the placeholders [LEVEL2], [LEVEL3] and [LEVEL4] with the localised
				// names of level settings 2, 3 and 4.
				for(int i = 2; i < 5; i++)
				{
					var nextLevelSetting = Facades<LevelSettingsFacade>.Instance.getLevelSettings(i);
					
					var nextLevelName = Facades<LocalisationFacade>.Instance.GetString("Level/" + nextLevelSetting.levelName);
					
					actualHint = actualHint.Replace( "[LEVEL" + i + "]", nextLevelName);
				}
				break;
			case 4:
				actualHint = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint4");
				actualHint = actualHint.Replace("[X]", Facades<WeaponFacade>.Instance.getNumWeaponsInCategory(Weapon.WEAPON_CATEGORY_STRINGS[2]).ToString());
				break;			
			case 5:
				actualHint = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint5");
				int numWeaponInPackOne = Facades<WeaponFacade>.Instance.getNumWeaponsInCategory(Weapon.WEAPON_CATEGORY_STRINGS[2]);
				// The first "[X]" becomes the pack-one weapon count and any later "[X]" becomes
				// 300. For example, "Get [X] of [X]" with 12 weapons gives "Get 12 of 300". The
				// string has to contain "[X]".
				int firstIndex = actualHint.IndexOf("[X]");
				actualHint = actualHint.Substring(0, firstIndex) + numWeaponInPackOne.ToString() + actualHint.Substring((firstIndex+3), actualHint.Length-(firstIndex+3));
				actualHint = actualHint.Replace("[X]", 300.ToString());
				break;
			case 6:
				actualHint = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint6");
				break;
			case 7:
				actualHint = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint7");
				break;
			case 8:
				actualHint = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint8");
				break;
			case 9:
				actualHint = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint9");
				break;
			case 10:
				actualHint = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint10");
				break;
			case 11:
				actualHint = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint11");
				break;
			case 12:
				actualHint = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint12");
				break;
			case 13:
				actualHint = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint13");
				break;
			case 14:
				actualHint = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint14");
				break;
			case 15:
				actualHint = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint15");
				break;
			case 16:
				actualHint = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint16");
				break;
			case 17:
				actualHint = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint17");
				break;
			case 18:
				actualHint = Facades<LocalisationFacade>.Instance.GetString("Loading/Hint18");
				break;
			}
			hintLabel.textid = actualHint;
		}
		hintLabel.PollTextProperties();
		
		// The unload and load chain starts only when a target scene was set.
		if(sceneToLoad != null && sceneToLoad.Length > 0){
			OnEmptyLoaded();
		}
	}
	
	protected override void onHide ()
	{
		ExternalMessageHandler.HideSpinner();
	}
	
	/// <summary>
	/// A menu target drops the game and tutorial groups, while a level target drops the menu group.
	/// The prefab cache is then emptied, and the chain continues in OnEmptyLoadedThree.
	/// </summary>
	private void OnEmptyLoaded(){
		if(sceneToLoad == "Loading" || sceneToLoad == "LoadingIPod"){
			DeepThoughtBehaviour.Instance.clearResourceGroup("GameScreens");
			DeepThoughtBehaviour.Instance.clearResourceGroup("TutorialScreen");
		}else{
			DeepThoughtBehaviour.Instance.clearResourceGroup("MenuScreens");
		}
		PrefabSpawner.EmptyCache(OnEmptyLoadedThree);
	}
	/// <summary>
	/// Clears the shared singletons and caches. The menu path destroys the EnemyWaveManager and
	/// PlayerController components, and reaches the asset unload only after EnemyManager has
	/// cleared its prefabs. The level path destroys the menu-side game objects and unloads
	/// directly.
	/// </summary>
	private void OnEmptyLoadedThree(){
		PrefabSpawner.DestroyCache();
		GUISounds.ClearInstance();
        CameraFollowScript.ClearInstance();
		Escallator.ClearInstances();
		IceRink.ResetAllIceRinks();
		IceRink.ClearInstances();
		Goal.ClearInstances();
		PickupManager.ClearInstance();
		ScreenManagerSideKickSelect.ClearInstance();
		Facades<ArmourFacade>.Instance.clearPrefabs();
		Facades<WeaponFacade>.Instance.clearPrefabs();
		AllyManager.Instance.clearPrefabs();
		Facades<GameFacade>.Instance.clearReferences();
		
		if(sceneToLoad == "Loading" || sceneToLoad == "LoadingIPod"){
			if(EnemyWaveManager.Instance != null){
				Destroy(EnemyWaveManager.Instance);
			}
			if(PlayerController.Instance != null){
				Destroy(PlayerController.Instance);
			}
			StartCoroutine(EnemyManager.Instance.clearPrefabs(startDelayUnloadAssets));
		}else{
			if(ArmourViewManager.Instance != null){
				Destroy(ArmourViewManager.Instance.gameObject);
			}
			if(TestFireManager.Instance != null){
				Destroy(TestFireManager.Instance.gameObject);
			}
			if(SidekickSelect.Instance != null){
				Destroy(SidekickSelect.Instance.gameObject);
			}
			if(GameMenu.Instance != null){
				Destroy(GameMenu.Instance.gameObject);
			}
			startDelayUnloadAssets();
		}
	}
	
	private void startDelayUnloadAssets(){
		StartCoroutine(delayUnloadAssets(OnEmptyLoadedFour));
	}
	
	private DeepThoughtBehaviour.ReturnFunction onDelayComplete;
	/// <summary>
	/// Unity's Destroy takes effect at the end of the frame, so waiting two frame ends lets
	/// destroyed objects go before UnloadUnusedAssets runs. The callback is kept in a field, so a
	/// second call replaces it.
	/// </summary>
	private IEnumerator delayUnloadAssets(DeepThoughtBehaviour.ReturnFunction onComplete){
		onDelayComplete = onComplete;
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		Resources.UnloadUnusedAssets();
		if(onDelayComplete != null){
			onDelayComplete();
		}
	}
	/// <summary>
	/// Ends the chain when the screen was reached from IntroMenu. Otherwise it hands the scene name
	/// to sceneLoader and sends it one "OnSignal" with a 0.1 delay.
	/// </summary>
	private void OnEmptyLoadedFour(){
		if(Facades<FlowFacade>.Instance.PreviousLocation == "IntroMenu"){
			return;
		}
		
		sceneLoader.levelName = sceneToLoad;
		
		SignalSender newSender = new SignalSender();
		newSender.receivers = new ReceiverItem[1];
		newSender.receivers[0] = new ReceiverItem();
		newSender.receivers[0].action = "OnSignal";
		newSender.receivers[0].receiver = sceneLoader.gameObject;
		newSender.receivers[0].delay = 0.1f;
		newSender.SendSignals(this);
	}
	
	/// <summary>
	/// Menu targets skip the player, ally and wave preloading and go straight to loading resource
	/// groups.
	/// </summary>
	private void OnLevelLoaded(){
		doTakeOverSpinner = true;
		
		if(sceneToLoad == "Loading" || sceneToLoad == "LoadingIPod"){
			//go right to OnLevelLoadedThree cause we're just loading the menu
			OnLevelLoadedThree();
		}else{
			
			StartCoroutine(loadPlayerAndAlly(OnLevelLoadedTwo));
		}
	}
	
	private void OnLevelLoadedTwo(){
		// Converts the wave number to an index by subtracting one, so wave 3 gives index 2, before
		// the manager initialises.
		EnemyWaveManager.Instance.currentWaveIdx = Facades<GameFacade>.Instance.currentWaveNumber - 1;
		EnemyWaveManager.Instance.initialise();
		
		StartCoroutine(EnemyWaveManager.Instance.prePopulateCache(OnLevelLoadedThree));
	}
	
	/// <summary>
	/// Asset loading is unpaused before any group loads. Menu targets load MenuScreens. Levels load
	/// GameScreens, and then TutorialScreen as well if the tutorial has not been done.
	/// </summary>
	private void OnLevelLoadedThree(){
		DeepThoughtBehaviour.DO_PAUSE_ASSET_LOADING = false;
		
		if(sceneToLoad == "Loading" || sceneToLoad == "LoadingIPod"){
			DeepThoughtBehaviour.Instance.loadResourceGroup("MenuScreens", OnLevelLoadedThreePartA);
		}else{
			DeepThoughtBehaviour.Instance.loadResourceGroup("GameScreens", OnLevelLoadedThreePartB);
		}
	}
	private void OnLevelLoadedThreePartA(){
		OnLevelLoadedFour();
	}
	private void OnLevelLoadedThreePartB(){
		if(Facades<PlayerDataFacade>.Instance.hasDoneTutorial){
			OnLevelLoadedFour();
		}else{
			DeepThoughtBehaviour.Instance.loadResourceGroup("TutorialScreen", OnLevelLoadedFour);
		}
	}
	
	/// <summary>
	/// Without hints the screen continues at once. With hints it swaps to the active continue
	/// button and hides the spinner. The hint flag is then reset in either case.
	/// </summary>
	private void OnLevelLoadedFour(){
		if(sceneLoader.loadingSpinner != null && sceneLoader.loadingSpinner._object.active){
			sceneLoader.loadingSpinner._object.active = false;
		}
		if(DO_SHOW_HINTS == false){
			OnCompleteButtonPressed();
		}else{
			continueButton.isActive = true;
			continueButtonDisabled.isActive = false;
			ExternalMessageHandler.HideSpinner();
		}
		DO_SHOW_HINTS = false;
	}
	
	/// <summary>
	/// The Return key acts as the continue button only once that button is active. The SceneLoader
	/// spinner is kept hidden on every frame while the screen is visible.
	/// </summary>
	protected override void updateScreen ()
	{
		if(continueButton.isActive){
			if(Input.GetKeyUp(KeyCode.Return)){
				OnCompleteButtonPressed();
			}
		}
		if(sceneLoader.loadingSpinner != null && sceneLoader.loadingSpinner._object.active){
			sceneLoader.loadingSpinner._object.active = false;
		}
	}
	
	private void OnCompleteButtonPressed(){
		if(sceneToLoad == "Loading" || sceneToLoad == "LoadingIPod"){
			navigateToMenuScreen();
		}else{
			navigateToLevel();
		}
	}
	
	public static void setForLevelLoad(string levelToLoad){
		sceneToLoad = levelToLoad;
	}
	/// <summary>
	/// Low-memory mode picks "LoadingIPod". The menu name is kept for navigateToMenuScreen.
	/// </summary>
	public static void setForMenuLoad(string menuScreenToReturnTo){
		// Leaving the level ends the bonus taken for it.
		Facades<PlayerDataFacade>.Instance.setCurrencyMultiplier(1f);
		Facades<PlayerDataFacade>.Instance.setDamageMultiplier(1f);
		if(GameFacade.IS_LOW_MEMORY_MODE){
			sceneToLoad = "LoadingIPod";
		}else{
			sceneToLoad = "Loading";
		}
		menuToNavigateTo = menuScreenToReturnTo;
	}
	/// <summary>
	/// Destroys only the first GUITexture whose object name starts with "SplashScreen", then
	/// follows the link to the stored menu.
	/// </summary>
	private void navigateToMenuScreen(){
		GUITexture[] splashTexture = FindObjectsOfType(typeof(GUITexture)) as GUITexture[];
		foreach(GUITexture texture in splashTexture){
			if(texture.gameObject.name.StartsWith("SplashScreen")){
				Destroy(texture.gameObject);
				break;
			}
		}
		Facades<FlowFacade>.Instance.FollowLink(menuToNavigateTo);
	}
	private void navigateToLevel(){
		ScreenManagerHUD.DO_MOVE_HUD_IN = true;
		// Uses the static dock that the base showFadeIn cached.
		fadeInScreenDock.active = true;
		ScreenManagerFadeIn.Instance.fadeOut();
		Facades<GameFacade>.Instance.startLevel();
	}
	
	/// <summary>
	/// Runs each nested enumerator inline with MoveNext and yields its Current, so the nested waits
	/// happen inside this coroutine. The order is armour, then allies, then weapon one and weapon
	/// two with their projectiles, then the shared caches. The end-of-frame waits between groups
	/// spread the work over several frames, and onComplete runs last.
	/// </summary>
	public IEnumerator loadPlayerAndAlly(DeepThoughtBehaviour.ReturnFunction onComplete){
		
		IEnumerator e = null;
		
		ArmourDefinition armourDef = Facades<ArmourFacade>.Instance.GetArmour(Facades<PlayerDataFacade>.Instance.currentArmour);
		armourDef.getPrefab();
		e = armourDef.prepopulatePrefab();
		while(e.MoveNext()){
			yield return e.Current;
		}
		
		yield return new WaitForEndOfFrame();
		
		List<string> alliesToLoad = new List<string>();
		// Low-memory mode preloads only the current ally. Otherwise it preloads all season-one
		// allies, plus season-two allies when those are enabled.
		if(GameFacade.IS_LOW_MEMORY_MODE){
			alliesToLoad.Add(Facades<PlayerDataFacade>.Instance.currentAllyName);
		}else{
			alliesToLoad.AddRange(AllyManager.SEASON_ONE_ALLIES);
			if(GameFacade.DO_ENABLE_SEASON_TWO_ALLIES){
				alliesToLoad.AddRange(AllyManager.SEASON_TWO_ALLIES);
			}
		}
		foreach(string namedAlly in alliesToLoad){
			AllyDefinition allyDef = AllyManager.Instance.GetAlly(namedAlly);
			allyDef.getPrefab();
			e = allyDef.prepopulatePrefab();
			while(e.MoveNext()){
				yield return e.Current;
			}
			
			e = RangedAttack.prepopulateProjectiles(allyDef.weapon, 1f, allyDef.weapon.rateOfFire);
			while(e.MoveNext()){
				yield return e.Current;
			}
		}
		
		WeaponDefinition weaponDef = Facades<WeaponFacade>.Instance.GetWeapon(Facades<PlayerDataFacade>.Instance.currentWeaponOne);
		weaponDef.getPrefab();
		e = weaponDef.prepopulatePrefab();
		while(e.MoveNext()){
			yield return e.Current;
		}
		e = RangedAttack.prepopulateProjectiles(weaponDef.rangedAttack, 1f, weaponDef.rangedAttack.rateOfFire);
		while(e.MoveNext()){
			yield return e.Current;
		}
		
		yield return new WaitForEndOfFrame();
		
		weaponDef = Facades<WeaponFacade>.Instance.GetWeapon(Facades<PlayerDataFacade>.Instance.currentWeaponTwo);
		weaponDef.getPrefab();
		e = weaponDef.prepopulatePrefab();
		while(e.MoveNext()){
			yield return e.Current;
		}
		e = RangedAttack.prepopulateProjectiles(weaponDef.rangedAttack, 1f, weaponDef.rangedAttack.rateOfFire);
		while(e.MoveNext()){
			yield return e.Current;
		}
		
		yield return new WaitForEndOfFrame();
		
		// Cache sizes are 5 hero indicators, 10 hit effects, and 13 each of "Shadow" and
		// "ShadowBrain".
		e = PrefabSpawner.PrePopulateCache(ResourceLoader.Instance.heroIndicator, 5);
		while(e.MoveNext()){
			yield return e.Current;
		}
		
		e = PrefabSpawner.PrePopulateCache(ResourceLoader.Instance.hitFxPrefab, 10);
		while(e.MoveNext()){
			yield return e.Current;
		}
		
		e = PrefabSpawner.PrePopulateCache("Shadow", 13);
		while(e.MoveNext()){
			yield return e.Current;
		}
		
		e = PrefabSpawner.PrePopulateCache("ShadowBrain", 13);
		while(e.MoveNext()){
			yield return e.Current;
		}
		
		if(onComplete != null){
			onComplete();
		}
	}
}
