using System;
using System.Linq;
using UnityEngine;

public class ScreenManagerCustomiseHero : ScreenManagerBase
{	
	// The delay between button presses, used to stop users from being able
	// to quickly switch between armours quickly (and create lag).
	private const float BUTTON_PRESS_DELAY = 0.3f;
	private const float BUTTON_PRESS_DELAY_EDITOR = 0.1f;
	
	// Specify the rate at which the players XP bar will fill-up.
	private const float XP_BOX_TIME_TO_COMPLETELY_FILL = 1.5f;
	
	// The global instance of this class
	public static ScreenManagerCustomiseHero Instance = null;	
	
	// Store the RenderTexture that the player camera will
	// render to.
	private static RenderTexture renderTexture = null;
	
	// Store the RenderTexture that the test fire camera will
	// render to.
	private static RenderTexture weaponPreviewRenderTexture;
	
	// Maintain a reference to the customise hero prefab.
	public GameObject customiseHeroPrefab;
	
	// Maintain a reference to the root of the Customise Hero
	// object which we have instantiated.
	private GameObject customiseHeroInstance;	
	
	// Used to display and hide the weapon and armour backgrounds.
	private GUIEd_Object weaponBackgroundVisibilityObj;
	private GUIEd_Object armourBackgroundVisibilityObj;
	
	// Used to display and hide the armour levels icons.
	private GUIEd_Object armourIconVisibilityObj;
	private GUIEd_Object powerIconVisibilityObj;
	private GUIEd_Object speedIconVisibilityObj;
	private GUIEd_Object lvlTextVisibilityObj;
	
	// Used to hide and show some of the icons in the armour
	// text field.
	private GUIEd_Object weaponFiringSpeedStatIcon;
	private GUIEd_Object weaponPowerStatIcon;
	
	// Used to display the player's level in a large text format on the armour view.
	private GUIEd_Object playerLevelTextObj;
	
	// Store a reference to the player level panel. This will specify
	// the relative bounds of the player level text.
	private GUIEd_Object playerLevelVisibilityObj;
	
	// Store a reference to the player level text.
	private GUIEd_Object playerRankTextObj;
	private GUIEd_Object currencyValueTextObj;
	
	// Used to display the armour or weapoon's name.
	private GUIEd_Object itemNameTextObj;
	
	// Used to display the item number, say 3 of 7.
	private GUIEd_Object numberTextObj;
	
	// Maintain both a GUIObject and VisibilityGroup reference of all
	// panels we must show/hide.
	private GUIObject renderPanelObj = null;
		
	// Store the weapon preview panel, which we set it's image as
	// the re-render texture from the weapon display camera.
	private GUIObject weaponPreviewPanel = null;
	
	// The lighting for the lobby
	private Light[] lightSources;
	
	// Have a reference to the camera used to render the test fire preview.
	private Camera testFireCamera = null;
	
	// Get the Camera component found on the customise hero prefab and store
	// a reference.
	private Camera customiseHeroCamera = null;
	
	// Stores a reference to the element which contains the LevelIndicator
	// script that controls the XP.
	private GUIEd_Object xpBarElement;
	
	// Used to hold the reference to the level indicator which displays the on-screen
	// XP bar.
	private LevelIndicator xpBarLevel = null;
		
	//////////////////////////
	// Button Manager's
	//////////////////////////
	
	private ButtonManager leftButton;
	private ButtonManager rightButton;
	private ButtonManager buyButtonManager;
	private ButtonManager equipButtonManager;
	private ButtonManager lockedButtonManager;
	private ButtonManager equippedButtonlikeImageMeanager;
	private ButtonManager tooMuchButtonlikeImageManager;
	private ButtonManager armourButtonManager;
	private ButtonManager weaponOneButtonManager;
	private ButtonManager weaponTwoButtonManager;
	private ButtonManager enterCodeButtonManager;
	private ButtonManager enterCodeDisabledButtonManager;
	private ButtonManager playButton;
	
	//////////////////////////
	// ComparisonManager's
	//////////////////////////
	
	private ComparisonManager weaponPower;
	private ComparisonManager weaponSpeed;
	private ComparisonManager armourArmour;
	private ComparisonManager armourPower;
	private ComparisonManager armourSpeed;
	
	//////////////////////////
	// Panels
	//////////////////////////
		
	// Panel to display weapon-specific information.
	private VisibilityGroup weaponDisplayPanel = null;
		
	// Panel to display armour-specific information.
	private VisibilityGroup charStatsPanel = null;
			
	// The manager responsible for displaying the armour resistances on-screen.
	private ArmourResistanceDisplayManager armourResistanceDisplayManager = null;
	
	// The manager responsible for displaying the weapon effects on-screen.
	private WeaponEffectDisplayManager weaponEffectDisplayManager = null;
		
	// The manager responsible for displaying the rank currently associated
	// with the player on-screen.
	private RankIconManager rankIconManager;
	
	// The manager responsible for displaying the promotional panel. This type
	// figures out which items are new to the player and therefore should be highlighted.
	private PromotionalPanelManager promotionalPanelManager;
	
	private bool doDelayShow = false;
	
	// Store whether we have selected to change the armour (as opposed to the
	// weapon)
	private	bool isArmourSelect;
	
	// Store the XP ratio of the player, that is the horizontal filled-in amount.
	private Vector3 lastDragAngle;
	private float xpBarHeightRatio = 0.0f;				
	private float buttonPressDelay = 0.0f;
	private int displayLevel;
	
	// The audio which plays when we scroll through armour or weapons.
	public AudioAndVolume swipeAudio = null;		
	
	/// XP Variables
	private bool _gainXpOnShow;
	private int _gainXpAmount;
	private float _originalMusicVolume;

	private string _weaponOneOnScreenEntry;
	private string _weaponTwoOnScreenEntry;
	private string _armorOnScreenEntry;
	
	private void OnDestroy()
	{
		Instance = null;
		renderTexture = null;
		weaponPreviewRenderTexture = null;
	}

	protected override void initialise()
	{
		Instance = this;
						
		weaponBackgroundVisibilityObj = _screen.GetGUIObject("WeaponBackground");
		armourBackgroundVisibilityObj = _screen.GetGUIObject("ArmourBackground");
		
		buyButtonManager = new ButtonManager(_screen.GetGUIObject("BuyButton"));
		equipButtonManager = new ButtonManager(_screen.GetGUIObject("EquipButton"));
		equippedButtonlikeImageMeanager = new ButtonManager(_screen.GetGUIObject("EquippedImage"));
		tooMuchButtonlikeImageManager = new ButtonManager(_screen.GetGUIObject("TooExpensiveImage"));
		armourButtonManager = new ButtonManager(_screen.GetGUIObject("ArmourButton"));
		weaponOneButtonManager= new ButtonManager(_screen.GetGUIObject("WeaponOneButton"));
		weaponTwoButtonManager= new ButtonManager(_screen.GetGUIObject("WeaponTwoButton"));
		enterCodeButtonManager = new ButtonManager(_screen.GetGUIObject("EnterCodeButton"));
		enterCodeDisabledButtonManager = new ButtonManager(_screen.GetGUIObject("EnterCodeDisabledButton"));
		playButton = new ButtonManager(_screen.GetGUIObject("playButton"));
		
		leftButton = new ButtonManager(_screen.GetGUIObject("LeftButton"));
		rightButton = new ButtonManager(_screen.GetGUIObject("RightButton"));
		
		renderPanelObj = this._screen.GetGUIObject("RenderPanel")._object;
		weaponPreviewPanel = this._screen.GetGUIObject("WeaponDisplayPanel")._object;
		lockedButtonManager = new ButtonManager(_screen.GetGUIObject("LockedButton"));
		
		promotionalPanelManager = new PromotionalPanelManager(_screen.GetGUIObject("UpgradePromotionalPanel"));

		weaponFiringSpeedStatIcon = _screen.GetGUIObject("WeaponBackground/bulletStatIcon");
		weaponPowerStatIcon = _screen.GetGUIObject("WeaponBackground/explosionStatIcon");
		armourIconVisibilityObj = _screen.GetGUIObject("ArmourBackground/defenseStatIcon");
		powerIconVisibilityObj= _screen.GetGUIObject("ArmourBackground/attackStatIcon");
		speedIconVisibilityObj= _screen.GetGUIObject("ArmourBackground/speedStatIcon");
		lvlTextVisibilityObj = _screen.GetGUIObject("charStatsPanel/bigHDevice/lvl");
        playerLevelTextObj = _screen.GetGUIObject("charStatsPanel/bigHDevice/LevelLabel");
		playerLevelVisibilityObj = _screen.GetGUIObject("charStatsPanel/bigHDevice/LevelLabel");
		playerRankTextObj = _screen.GetGUIObject("RankLabel");
		currencyValueTextObj = _screen.GetGUIObject("ItemStatsPanel/ArmourCostLabel");
		numberTextObj = _screen.GetGUIObject("NumberLabel");
		itemNameTextObj = _screen.GetGUIObject("ItemStatsPanel/ArmourNameLabel");
				
		charStatsPanel = new VisibilityGroup(_screen.GetGUIObject("charStatsPanel"));
		weaponDisplayPanel = new VisibilityGroup(_screen.GetGUIObject("WeaponDisplayPanel"));
		
		topBarManager = new TopBarManager(_screen.GetGUIObject("titleBar"));
		
		// Get the UI component responsible for displaying the on-screen XP.
		xpBarElement = _screen.GetGUIObject("charStatsPanel/bigHDevice/xpBar");
		xpBarLevel = xpBarElement.gameObject.GetComponent<LevelIndicator>();
		
		if (xpBarLevel == null)
		{
			if (Debug.isDebugBuild)
				Debug.LogError("No LevelIndictor script found on xpBar");		
		}
		
		// Get the web player GUI images from the GUI element panel
		// within the prefab instance
		armourResistanceDisplayManager = new ArmourResistanceDisplayManager(_screen.GetGUIObject("ArmourBackground/ShieldHolder"));
		weaponEffectDisplayManager = new WeaponEffectDisplayManager(_screen.GetGUIObject("ArmourBackground/EffectHolder"));
		rankIconManager = new RankIconManager(_screen.GetGUIObject("playerRankShield"));
		
		if (customiseHeroInstance == null)
		{
			// Get a reference to the instantiated camera.
			customiseHeroInstance = (ArmourViewManager.Instance).gameObject.transform.parent.gameObject;
									
			// We may now initialise the Customise Hero.
			ArmourViewManager.Instance.init();
		}
		
		// Get the camera used to display the 3D models.
		customiseHeroCamera = customiseHeroInstance.transform.Find("CameraTether/Camera").gameObject.GetComponent<Camera>();
		customiseHeroCamera.enabled = false;
		lightSources = customiseHeroInstance.GetComponentsInChildren<Light>();
		foreach (Light light in lightSources)
		{
			light.enabled = false;
		}
				
		weaponPower = new ComparisonManager(
			_screen.GetGUIObject("WeaponBackground/MainPowerLabel"),
			_screen.GetGUIObject("WeaponBackground/DiffPowerLabel"),
			_screen.GetGUIObject("WeaponBackground/ArrowPowerUp"),
			_screen.GetGUIObject("WeaponBackground/ArrowPowerDown"), false);
		
		weaponSpeed = new ComparisonManager(
			_screen.GetGUIObject("WeaponBackground/MainSpeedLabel"),
			_screen.GetGUIObject("WeaponBackground/DiffSpeedLabel"),
			_screen.GetGUIObject("WeaponBackground/ArrowSpeedUp"),
			_screen.GetGUIObject("WeaponBackground/ArrowSpeedDown"), false);
		
		armourArmour = new ComparisonManager(
			_screen.GetGUIObject("ArmourBackground/MainArmourLabel"),
			_screen.GetGUIObject("ArmourBackground/DiffArmourLabel"),
			_screen.GetGUIObject("ArmourBackground/ArrowArmourUp"),
			_screen.GetGUIObject("ArmourBackground/ArrowArmourDown"), false);
		
		armourPower = new ComparisonManager(
			_screen.GetGUIObject("ArmourBackground/MainPowerLabel"),
			_screen.GetGUIObject("ArmourBackground/DiffPowerLabel"),
			_screen.GetGUIObject("ArmourBackground/ArrowPowerUp"),
			_screen.GetGUIObject("ArmourBackground/ArrowPowerDown"), false);
		
		armourSpeed = new ComparisonManager(
			_screen.GetGUIObject("ArmourBackground/MainSpeedLabel"),
			_screen.GetGUIObject("ArmourBackground/DiffSpeedLabel"),
			_screen.GetGUIObject("ArmourBackground/ArrowSpeedUp"),
			_screen.GetGUIObject("ArmourBackground/ArrowSpeedDown"), false);
		
		base.initialise();
	}	
	
	public void OnRightPressed()
	{		
		if (buttonPressDelay > 0.0f)
			return;
				
		// Prevent the function from being called unless
		// we have completed the initialisation of the Customise Hero.
		if (ArmourViewManager.Instance == null)
			return;

		// Play the armour swipe sfx if it has been specified.
		if (swipeAudio != null && swipeAudio.soundEffect != null)
		{
			if (Facades<AudioFacade>.Instance == null)
			{
				if (Debug.isDebugBuild)
					Debug.LogWarning("ScreenManagerCustomiseHero: Audio Facade was null. Connot play swipe sfx.");
			}
			else
			{
				Facades<AudioFacade>.Instance.playSFX(swipeAudio, null);
			}
		}
		
		if (isArmourSelect)
		{
			ArmourViewManager.Instance.moveArmourRight();
			setArmourTextFields(ArmourViewManager.Instance.CurrentArmourIndex);
		}
		else
		{
			ArmourViewManager.Instance.moveWeaponRight();
			
			if (TestFireManager.Instance != null)
			{
				TestFireManager.Instance.refreshWeapon();
			}
			
			setWeaponTextFields(ArmourViewManager.Instance.CurrentWeaponIndex);
		}
		
		buttonPressDelay = Application.isEditor ? BUTTON_PRESS_DELAY_EDITOR : BUTTON_PRESS_DELAY;
	}
	
	public void OnLeftPressed()
	{
		if (buttonPressDelay > 0.0f)
			return;
		
		// Prevent the function from being called unless
		// we have completed the initialisation of the Customise Hero.
		if (ArmourViewManager.Instance == null)
			return;

		// Play the armour swipe sfx if it has been specified.
		if (swipeAudio != null && swipeAudio.soundEffect != null)
		{
			if (Facades<AudioFacade>.Instance == null)
			{
				if (Debug.isDebugBuild)
					Debug.LogWarning("ScreenManagerCustomiseHero: Audio Facade was null. Connot play swipe sfx.");
			}
			else
			{
				Facades<AudioFacade>.Instance.playSFX(swipeAudio, null);
			}
		}
			
		if (isArmourSelect )
		{
			ArmourViewManager.Instance.moveArmourLeft();
			setArmourTextFields(ArmourViewManager.Instance.CurrentArmourIndex);
		}
		else
		{
			ArmourViewManager.Instance.moveWeaponLeft();
			
			if (TestFireManager.Instance != null)
			{
				TestFireManager.Instance.refreshWeapon();
			}
			
			setWeaponTextFields(ArmourViewManager.Instance.CurrentWeaponIndex);
		}
		
		buttonPressDelay = Application.isEditor ? BUTTON_PRESS_DELAY_EDITOR : BUTTON_PRESS_DELAY;
    }
	
	public void OnBuyPressed()
	{
		if (buttonPressDelay > 0.0f)
			return;
		
		if (isArmourSelect)
		{
			ArmourDefinition newDefinition = Facades<ArmourFacade>.Instance.GetArmour(ArmourViewManager.Instance.CurrentArmourName);
			
			// changeCurrency gets a negative amount and only the success path runs; a failed
			// charge still saves and restarts the delay below.
			if (Facades<PlayerDataFacade>.Instance.changeCurrency(-newDefinition.CurrencyValue))
			{
				Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer ("Global", "currencySpent").modifyStat(newDefinition.CurrencyValue);
				newDefinition.IsOwned = true;
				// The XP is not granted yet; it is stored and applied by RefreshXP once the equip
				// question pop-up is answered either way.
				_gainXpAmount = newDefinition.ExperienceValue;
				_gainXpOnShow = true;
				
				Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer ("Global", "followerOfFashion").modifyStat(1);
				ScreenManagerQuestionPopUp.setNextPopUpType(QuestionPopUpType.DO_YOU_WANT_TO_EQUIP);
				Facades<FlowFacade>.Instance.FollowLink("QuestionPopUp");
			}
		}
		else
		{
			WeaponDefinition newDefinition = Facades<WeaponFacade>.Instance.GetWeapon(ArmourViewManager.Instance.CurrentWeaponName);
			
			if (Facades<PlayerDataFacade>.Instance.changeCurrency(-newDefinition.currencyValue))
			{
				Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer ("Global", "currencySpent").modifyStat(newDefinition.currencyValue);
				newDefinition.IsAvailible = true;
				
				// Refresh current level.
				setWeaponTextFields(ArmourViewManager.Instance.CurrentWeaponIndex);
				
				Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer ("Global", "weaponCollector").modifyStat(1);
				ScreenManagerQuestionPopUp.setNextPopUpType(QuestionPopUpType.DO_YOU_WANT_TO_EQUIP);
				Facades<FlowFacade>.Instance.FollowLink("QuestionPopUp");
			}
		}
		
		// Saves after every buy attempt, whether or not the charge succeeded.
		Facades<SaveDataFacade>.Instance.Save("purchases");
		buttonPressDelay = Application.isEditor ? BUTTON_PRESS_DELAY_EDITOR : BUTTON_PRESS_DELAY;
	}

	public void OnCancelEquipPressed()
	{
		RefreshXP();
	}
	
	public void OnEquipPressed()
	{
		// XP from a purchase is granted here, before the delay check, so it is applied even when
		// the press itself is then ignored.
		RefreshXP();

		if (buttonPressDelay > 0.0f)
			return;
		
		if (isArmourSelect)
		{
			Facades<PlayerDataFacade>.Instance.currentArmour = ArmourViewManager.Instance.CurrentArmourName;
			setArmourTextFields(ArmourViewManager.Instance.CurrentArmourIndex);
		}
		else
		{
			if (Debug.isDebugBuild)
				Debug.Log("CustomizeHeroScreen: Equipping weapon [" + ArmourViewManager.Instance.CurrentWeaponName + "]");			
			
			Facades<PlayerDataFacade>.Instance.setWeapon(ArmourViewManager.Instance.CurrentWeaponSlot, ArmourViewManager.Instance.CurrentWeaponName);
			
			if (Debug.isDebugBuild)
				Debug.Log("CustomizeHeroScreen: Setting text for weapon [" + ArmourViewManager.Instance.CurrentWeaponName + "]");
					
			setWeaponTextFields(ArmourViewManager.Instance.CurrentWeaponIndex);
		}
		
		buttonPressDelay = Application.isEditor ? BUTTON_PRESS_DELAY_EDITOR : BUTTON_PRESS_DELAY;
	}
	
	private void setWeaponTextFields(int currentWeaponIndex)
	{
		// Get the equipped weapon constants which have been retrieved from the XML.
		WeaponDefinition currentWeapon = Facades<WeaponFacade>.Instance.GetWeapon(ArmourViewManager.Instance.CurrentWeaponName);
		
		// Setup the image and text indexes.
		numberTextObj.textid = string.Format("[{0:D2}/{1:D2}]", currentWeaponIndex, ArmourViewManager.Instance.NumDisplayWeapons);
		numberTextObj.PollTextProperties();
		
		string weaponKey = "Weapons/" + currentWeapon.weaponName;
		itemNameTextObj.textid = Facades<LocalisationFacade>.Instance.GetString(weaponKey);
		itemNameTextObj.PollTextProperties();
		
		// Setup the display for the weapon cost. Note that since an image will
		// replace the display, we will need to refresh these values. Also the
		// player's model hides part of the cost tab, so we need them to be set up
		// here.
		currencyValueTextObj.textid = currentWeapon.currencyValue.ToString();
		currencyValueTextObj.PollTextProperties();
		
		// Display the rank icon for the player's current level.
		displayLevel = Facades<PlayerDataFacade>.Instance.coreLevel;
		rankIconManager.displayRankIconForLevel(displayLevel);
		
		// Setup the player rank and rank text.
		string playerRank = Facades<LocalisationFacade>.Instance.GetString(string.Format("Rank/{0}", Facades<PlayerDataFacade>.Instance.getRankKeyForLevel(displayLevel)));
		
		playerRankTextObj.textid = playerRank;
		playerRankTextObj.PollTextProperties();	
				
		// Get the equipped weapon constants which have been retrieved from the XML.
		WeaponDefinition equippedWeapon = Facades<WeaponFacade>.Instance.GetWeapon(Facades<PlayerDataFacade>.Instance.getWeapon(ArmourViewManager.Instance.CurrentWeaponSlot));
		
		// A rate of fire of zero is shown as 200 instead of dividing by zero; otherwise speed is
		// 10 / rateOfFire, e.g. 0.5 gives 20, and the int cast then truncates it.
		float  displayedWeaponSpeed = equippedWeapon.rateOfFire == 0 ? 200 : (10.0f / equippedWeapon.rateOfFire);
		float displayedCurrentSpeed = currentWeapon.rateOfFire == 0 ? 200 : (10.0f / currentWeapon.rateOfFire);
		
		weaponPower.setValues((int)equippedWeapon.primaryDamage, (int)currentWeapon.primaryDamage, false);
		weaponSpeed.setValues((int)displayedWeaponSpeed, (int)displayedCurrentSpeed, false);
		
		weaponEffectDisplayManager.displayWeaponEffects(currentWeapon.rangedAttack);
		
		// Show the blob to indicate the currency to the user.
		topBarManager.updateCurrency();
		
		int availibleCurrency = Facades<PlayerDataFacade>.Instance.getCurrency();
		bool free = currentWeapon.currencyValue == 0;
		bool avalible = ArmourViewManager.Instance.IsCurrentWeaponAvalible;
		// A weapon that costs nothing is treated as available, affordable and owned, so it never
		// shows the locked, buy or too-expensive states.
		setButtons(
			free ? true : ArmourViewManager.Instance.IsCurrentWeaponAvalible,
			free ? true : availibleCurrency >= currentWeapon.currencyValue,
			currentWeapon.weaponName == equippedWeapon.weaponName,
			free ? true : currentWeapon.IsAvailible);
		
		
		promotionalPanelManager.setProperties(avalible, currentWeapon.weaponCategoryName);
		
		// Left is disabled on the first item and right on the last; the list does not wrap.
		leftButton.enableDisable(currentWeaponIndex > 1);
		rightButton.enableDisable(currentWeaponIndex < ArmourViewManager.Instance.NumDisplayWeapons);
	}
	
	private void setArmourTextFields(int currentArmourIndex)
	{
		ArmourDefinition currentArmour =  Facades<ArmourFacade>.Instance.GetArmour(ArmourViewManager.Instance.CurrentArmourName);
		
		// Setup the image and text indexes.
		numberTextObj.textid = "[" + currentArmourIndex.ToString("D2") + "/" + ArmourViewManager.Instance.NumDisplayArmours + "]";
		numberTextObj.PollTextProperties();
		
		string armourKey = "Armours/" + currentArmour.armourName;
		itemNameTextObj.textid = Facades<LocalisationFacade>.Instance.GetString(armourKey);
		itemNameTextObj.PollTextProperties();		
		
		// Setup the display for the armour cost. Note that since an image will
		// replace the display, we will need to refresh these values. Also the
		// player's model hides part of the cost tab, so we need them to be set up
		// here.
		currencyValueTextObj.textid = currentArmour.CurrencyValue.ToString();
		currencyValueTextObj.PollTextProperties();		
		
		// Show the blob to indicate the currency to the user.
		topBarManager.updateCurrency();	
		
		// Setup the player level and rank text.
		playerLevelTextObj.textid = displayLevel.ToString("D2");
		playerLevelTextObj.PollTextProperties();	
		
		string playerRank = Facades<LocalisationFacade>.Instance.GetString("Rank/" + Facades<PlayerDataFacade>.Instance.getRankKeyForLevel(displayLevel));
		
		playerRankTextObj.textid = playerRank;
		playerRankTextObj.PollTextProperties();	
		
		ArmourDefinition equippedArmour = Facades<ArmourFacade>.Instance.GetArmour(Facades<PlayerDataFacade>.Instance.currentArmour);
		
		int currentArmourValue = Facades<PlayerDataFacade>.Instance.getArmourAtLevel(displayLevel);
		int currentSpeedValue = Facades<PlayerDataFacade>.Instance.getSpeedAtLevel(displayLevel);
		int currentPowerValue = Facades<PlayerDataFacade>.Instance.getPowerAtLevel(displayLevel);
		
		// Both sides add the same level base value, so the difference shown comes only from the
		// equipped and previewed armour.
		armourArmour.setValues(currentArmourValue + equippedArmour.armourValue, currentArmourValue + currentArmour.armourValue, false);
		armourPower.setValues(currentPowerValue + equippedArmour.powerValue, currentPowerValue + currentArmour.powerValue, true);
		armourSpeed.setValues(currentSpeedValue + equippedArmour.speedValue, currentSpeedValue + currentArmour.speedValue, false);
		
		armourResistanceDisplayManager.displayArmourResistances(currentArmour.defenseProperties.specialResistances);
			
		bool avalible = ArmourViewManager.Instance.IsCurrentArmourAvalible;
		
		setButtons(avalible,  Facades<PlayerDataFacade>.Instance.getCurrency() >= currentArmour.CurrencyValue, currentArmour.armourName == equippedArmour.armourName, currentArmour.IsOwned);

		promotionalPanelManager.setProperties(avalible, currentArmour.armourCategory);
		
		leftButton.enableDisable(currentArmourIndex > 1);
		rightButton.enableDisable(currentArmourIndex < ArmourViewManager.Instance.NumDisplayArmours);
	}
	
	private void setButtons(bool isAvalible, bool isAffordable, bool isEquipped, bool isOwned)
	{	
		// Initialise all buttons to disabled and they correct one to enabled.
		buyButtonManager.enableDisable(false);
		equipButtonManager.enableDisable(false);
		lockedButtonManager.enableDisable(false);
		equippedButtonlikeImageMeanager.enableDisable(false);
		tooMuchButtonlikeImageManager.enableDisable(false);

		if (isEquipped)
		{
			equippedButtonlikeImageMeanager.enableDisable(true);
		}
		else if (!isAvalible)
		{
			lockedButtonManager.enableDisable(true);
		}
		else if (isOwned)
		{
			equipButtonManager.enableDisable(true);
		}
		else if (!isAffordable)
		{
			tooMuchButtonlikeImageManager.enableDisable(true);
		}
		else
		{
			buyButtonManager.enableDisable(true);
		}
	}

	private void OnRefresh()
	{
		// Update the render texture in case the size of the UI element
		// has been changed.
		Rect renderRect = renderPanelObj.screenBounds;
		if (renderTexture != null)
		{
			renderTexture.Release();
			renderTexture.width = (int)renderRect.width;
			renderTexture.height = (int)renderRect.height;
			renderTexture.Create();
							
			if (customiseHeroCamera != null)
			{
				customiseHeroCamera.ResetAspect();
			}
		}
		
		renderRect = weaponPreviewPanel.screenBounds;
		if (weaponPreviewRenderTexture != null)
		{
			weaponPreviewRenderTexture.Release();
			weaponPreviewRenderTexture.width = (int)renderRect.width;
			weaponPreviewRenderTexture.height = (int)renderRect.height;
			weaponPreviewRenderTexture.Create();
			
			if (TestFireManager.Instance != null && TestFireManager.Instance.testFireCamera)
			{
				TestFireManager.Instance.testFireCamera.ResetAspect();
			}
		}
	}
	
	protected override void onShow()
	{
		if (customiseHeroInstance == null)
		{
			if (ArmourViewManager.Instance == null)
			{
				doDelayShow = true;
				return;
			}
			
			// Get a reference to the instantiated camera.
			customiseHeroInstance = (ArmourViewManager.Instance).gameObject.transform.parent.gameObject;
			
			// We may now initialise the Customise Hero.
			ArmourViewManager.Instance.init();
		}
		// Loadout on entry, compared on leaving to decide whether a save is needed.
		_weaponOneOnScreenEntry = Facades<PlayerDataFacade>.Instance.currentWeaponOne;
		_weaponTwoOnScreenEntry = Facades<PlayerDataFacade>.Instance.currentWeaponTwo;
		_armorOnScreenEntry = Facades<PlayerDataFacade>.Instance.currentArmour;
		
		doDelayShow = false;
		customiseHeroInstance.SetActiveRecursively(true);
		
		// Create the render texture that the player character camera
		// will use.
		Rect renderRect = renderPanelObj.screenBounds;
		if (renderTexture == null)
		{
			// The random suffix makes each new texture's name differ from earlier ones.
			renderTexture = new RenderTexture((int)renderRect.width, (int)renderRect.height, 1);
			renderTexture.name = "CustomiseHeroRenderTexture" + UnityEngine.Random.Range(0, 1000000).ToString();
		}
		else
		{
			// A kept texture is released and recreated at the panel's current size, since the size
			// cannot change while it is allocated.
			renderTexture.Release();
			renderTexture.width = (int)renderRect.width;
			renderTexture.height = (int)renderRect.height;
			renderTexture.Create();
		}
		
		// Attempt to get a reference to the customise hero instance
		// camera component, if one exists.
		if (customiseHeroCamera == null)
		{
			customiseHeroCamera = customiseHeroInstance.transform.Find("CameraTether/Camera").gameObject.GetComponent<Camera>();
		}
		customiseHeroCamera.enabled = true;
		
		customiseHeroCamera.targetTexture = renderTexture;
		customiseHeroCamera.ResetAspect();
		lightSources = customiseHeroInstance.GetComponentsInChildren<Light>();
		foreach (Light light in lightSources)
		{
			light.enabled = true;
			
		}		
		// Change the player character screen texture
		// to render to the new texture.
		ScreenManagerBase.changeGUIObjectTexture(renderPanelObj, renderTexture);
		
		// Repeat for the test-fire camera.
		if (TestFireManager.Instance != null)
		{
			renderRect = weaponPreviewPanel.screenBounds;
			
			if (weaponPreviewRenderTexture == null)
			{
				weaponPreviewRenderTexture = new RenderTexture((int)renderRect.width, (int)renderRect.height, 1);
				weaponPreviewRenderTexture.name = "WeaponPreviewRenderTexture" + UnityEngine.Random.Range(0, 1000000).ToString();
			}
			else
			{
				weaponPreviewRenderTexture.Release();
				weaponPreviewRenderTexture.width = (int)renderRect.width;
				weaponPreviewRenderTexture.height = (int)renderRect.height;
				weaponPreviewRenderTexture.Create();
				TestFireManager.Instance.testFireCamera.ResetAspect();
			}

			testFireCamera = TestFireManager.Instance.testFireCamera;
			testFireCamera.targetTexture = weaponPreviewRenderTexture;
			testFireCamera.ResetAspect();
			weaponPreviewPanel.SetImageAsset(weaponPreviewRenderTexture);
			weaponPreviewPanel.monoObject.image = weaponPreviewRenderTexture;
			weaponPreviewPanel.CheckForImageData();
		}
		
		// Shows armour first on every entry, which also sets displayLevel and the XP bar.
		OnArmourPressed();
		
		rankIconManager.displayRankIconForLevel(Facades<PlayerDataFacade>.Instance.coreLevel);
		enterCodeButtonManager.enableDisable(GameFacade.DO_ENABLE_SIGN_IN && !GameFacade.IS_DEMO_MODE);
		enterCodeDisabledButtonManager.enableDisable(false);
		playButton.enableDisable(true);
		
		buttonPressDelay = Application.isEditor ? BUTTON_PRESS_DELAY_EDITOR : BUTTON_PRESS_DELAY;
    }
	
	private void RefreshXP()
	{
		if (_gainXpOnShow)
		{
			Facades<PlayerDataFacade>.Instance.gainExperience(_gainXpAmount);
			_gainXpOnShow = false;
		}
	}
	
	protected override void onHide()
	{
		if (!isInitialised || !isVisible)
			return;
		
		if (TestFireManager.Instance != null)
		{
			TestFireManager.Instance.IsBeingViewed = false;
		}
		
		if (customiseHeroInstance != null)
		{
			
			//destroy armor console instances
			ArmourViewManager.Instance.clearAllArmours();
			lightSources = customiseHeroInstance.GetComponentsInChildren<Light>();
			foreach (Light light in lightSources)
			{
				light.enabled = false;
			}
		}
		
		// In low-memory mode the textures are destroyed; the static fields keep the references, so
		// onShow does not know they are gone.
		if (GameFacade.IS_LOW_MEMORY_MODE && renderTexture != null)
		{
			Destroy(renderTexture);
		}
		if (GameFacade.IS_LOW_MEMORY_MODE && weaponPreviewRenderTexture != null)
		{
			Destroy(weaponPreviewRenderTexture);
		}
			
		
		if (customiseHeroCamera != null)
		{
			customiseHeroCamera.enabled = false;		
		}
	}
	
	public void OnWeaponOnePressed()
	{
		if (buttonPressDelay > 0.0f)
			return;
		
		if (Debug.isDebugBuild)
			Debug.Log("Weapon One Pressed");
		
		armourButtonManager.enableDisable(true);
		weaponOneButtonManager.enableDisable(false);
		weaponTwoButtonManager.enableDisable(true);
		weaponPressed();
		
		if (ArmourViewManager.Instance != null)
		{
			// Slot 0 uses display row 1 and slot 1 uses row 2; row 0 is used for armour.
			ArmourViewManager.Instance.changeSlot(0);
			ArmourViewManager.Instance.setDisplayRow(1);
		}
		
		if (TestFireManager.Instance != null)
		{
			TestFireManager.Instance.refreshWeapon();		
		}
		
		setWeaponTextFields(ArmourViewManager.Instance.CurrentWeaponIndex);

		buttonPressDelay = Application.isEditor ? BUTTON_PRESS_DELAY_EDITOR : BUTTON_PRESS_DELAY;
    }
	
	public void OnEnterCodePressed()
	{
		if (GameFacade.IS_DEMO_MODE)
			return;
		
		if (!Facades<BrainUserAccountFacade>.Instance.isSignedIn)
		{
			OnLoginPressed();
			return;
		}
		
		ExternalMessageHandler.Instance.RequestInternetConnection(OnEnterCodePressed_online);
	}

	private void OnEnterCodePressed_online(bool isOnline)
	{
		if (!isOnline)
		{
			LocalisationFacade localisationFacade = Facades<LocalisationFacade>.Instance;
			ExternalMessageHandler.Instance.userNotificationCallback_accept.callback = ExternalMessageHandler.OnConnectRequestMessage;
			ExternalMessageHandler.Instance.userNotificationCallback_accept.name = localisationFacade.GetStringOrEmpty("Lure.OK");
			ExternalMessageHandler.Instance.userNotificationCallback_refuse.name = null;
			ExternalMessageHandler.Instance.ShowAlert(localisationFacade.GetStringOrEmpty("Shop.CodeEntry"), localisationFacade.GetStringOrEmpty("SaveFlow.FeatureNeedsInternet"));
			return;
		}
		OnPostEnterCodePressed();
	}

	private void OnPostEnterCodePressed()
	{
		OnNavigateViaSaveGame("Enter Code");
	}
	
	public void OnEnterCodeDisabledPressed()
	{
		if (buttonPressDelay > 0.0f)
			return;
		
		if (GameFacade.IS_DEMO_MODE)
		{
			ScreenManagerQuestionPopUp.setNextPopUpType(QuestionPopUpType.COMING_SOON);
			Facades<FlowFacade>.Instance.FollowLink("QuestionPopUp");
			return;
		}
		
		buttonPressDelay = Application.isEditor ? BUTTON_PRESS_DELAY_EDITOR : BUTTON_PRESS_DELAY;
		
		OnLoginPressed();
	}
	
	private void OnNavigateViaSaveGame(string link)
	{
		if (_weaponOneOnScreenEntry != Facades<PlayerDataFacade>.Instance.currentWeaponOne
		 || _weaponTwoOnScreenEntry != Facades<PlayerDataFacade>.Instance.currentWeaponTwo
		 || _armorOnScreenEntry != Facades<PlayerDataFacade>.Instance.currentArmour)
		{
			ScreenManagerSavingScreen.PostSaveLink = link;
			Facades<FlowFacade>.Instance.FollowLink("SaveGame");
		}
		else
		{
			Facades<FlowFacade>.Instance.FollowLink(link);
		}		
	}
	
	public void OnWeaponTwoPressed()
	{
		if (buttonPressDelay > 0.0f)
			return;
		
		if (Debug.isDebugBuild)
			Debug.Log("Weapon Two Pressed");	

		armourButtonManager.enableDisable(true);
		weaponOneButtonManager.enableDisable(true);
		weaponTwoButtonManager.enableDisable(false);
		weaponPressed();

		if (ArmourViewManager.Instance != null)
		{
			ArmourViewManager.Instance.changeSlot(1);
			ArmourViewManager.Instance.setDisplayRow(2);
		}

		
		if (TestFireManager.Instance != null)
		{
			TestFireManager.Instance.refreshWeapon();
		}		
		
		setWeaponTextFields(ArmourViewManager.Instance.CurrentWeaponIndex);

		buttonPressDelay = Application.isEditor ? BUTTON_PRESS_DELAY_EDITOR : BUTTON_PRESS_DELAY;
	}
	
	private void weaponPressed()
	{
		isArmourSelect = false;
		
		armourBackgroundVisibilityObj.isVisible = false;
		
		armourArmour.enableDisable(false);
		armourPower.enableDisable(false);
		armourSpeed.enableDisable(false);
		
		playerLevelVisibilityObj.isVisible = false;
		
		charStatsPanel.isVisible = false;
		weaponDisplayPanel.isVisible = true;
		
		weaponFiringSpeedStatIcon.isVisible = true;
		weaponPowerStatIcon.isVisible = true;
		
		armourIconVisibilityObj.isVisible = false;
		powerIconVisibilityObj.isVisible = false;
		speedIconVisibilityObj.isVisible = false;
		lvlTextVisibilityObj.isVisible = false;
		
		armourResistanceDisplayManager.hide();
		
		armourButtonManager.enableDisable(true);
		
		weaponBackgroundVisibilityObj.isVisible = true;
		
		weaponPower.enableDisable(true);
		weaponSpeed.enableDisable(true);
		
		if (ArmourViewManager.Instance != null)
		{
			ArmourViewManager.Instance.refreshArmours();
		}
		
		if (TestFireManager.Instance != null)
		{
			TestFireManager.Instance.IsBeingViewed = true;
		}
	}
	
	public void OnArmourPressed()
	{
		if (Debug.isDebugBuild)
			Debug.Log("Armour Pressed");		
		
		isArmourSelect = true;
				
		armourButtonManager.enableDisable(false);
		
		weaponBackgroundVisibilityObj.isVisible = false;
		
		weaponFiringSpeedStatIcon.isVisible = false;
		weaponPowerStatIcon.isVisible = false;
		
		weaponPower.enableDisable(false);
		weaponSpeed.enableDisable(false);
		playerLevelVisibilityObj.isVisible = true;
		
		charStatsPanel.isVisible = true;
		weaponEffectDisplayManager.hide();
		
		weaponDisplayPanel.isVisible = false;
		
				
		armourIconVisibilityObj.isVisible = true;
		powerIconVisibilityObj.isVisible = true;
		speedIconVisibilityObj.isVisible = true;
		lvlTextVisibilityObj.isVisible = true;
		
		armourButtonManager.enableDisable(false);
		weaponOneButtonManager.enableDisable(true);
		weaponTwoButtonManager.enableDisable(true);
		
		armourBackgroundVisibilityObj.isVisible = true;
		
		armourArmour.enableDisable(true);
		armourPower.enableDisable(true);
		armourSpeed.enableDisable(true);
		
		displayLevel = Facades<PlayerDataFacade>.Instance.coreLevel;
		rankIconManager.displayRankIconForLevel(displayLevel);
		
		if (TestFireManager.Instance != null)
		{
			TestFireManager.Instance.IsBeingViewed = false;
		}
		
		ArmourViewManager.Instance.refreshArmours();
		
		ArmourViewManager.Instance.setDisplayRow(0);
		
		setArmourTextFields(ArmourViewManager.Instance.CurrentArmourIndex);
					
		// Jumps the bar straight to the current progress, without animation, whenever the armour
		// view is opened.
		xpBarHeightRatio = Facades<PlayerDataFacade>.Instance.getProgressToNextExperienceLevelAsDecimal();
		xpBarLevel.SetPercentage(xpBarHeightRatio);

		buttonPressDelay = Application.isEditor ? BUTTON_PRESS_DELAY_EDITOR : BUTTON_PRESS_DELAY;

		
	}
	
	public void OnLockedPressed()
	{
		if (buttonPressDelay > 0.0f)
			return;
		
		// With no product data, an internet check runs first.
		if (!Facades<PurchaseFacade>.Instance.HasGotProductData)
		{
			ExternalMessageHandler.Instance.RequestInternetConnection(OnUpgradePressed_online);
			return;
		}
		
		buttonPressDelay = Application.isEditor ? BUTTON_PRESS_DELAY_EDITOR : BUTTON_PRESS_DELAY;
		OnPostUpgradePressed();
	}
	
	private void OnUpgradePressed_online(bool isOnline)
	{
		if (isOnline)
		{
			OnPostUpgradePressed();
			return;
		}
		
		LocalisationFacade localisationFacade = Facades<LocalisationFacade>.Instance;
		string title = localisationFacade.GetStringOrEmpty("QuestionPopUp/UnableToConnectTitle");
		string body = localisationFacade.GetStringOrEmpty("QuestionPopUp/UnableToConnectBody");
		ExternalMessageHandler.Instance.userNotificationCallback_accept.callback = ExternalMessageHandler.OnConnectRequestMessage;
		ExternalMessageHandler.Instance.userNotificationCallback_accept.name = localisationFacade.GetStringOrEmpty("Lure.OK");
		ExternalMessageHandler.Instance.userNotificationCallback_refuse.name = null;
		ExternalMessageHandler.Instance.ShowAlert(title, body);
	}
	
	private void OnPostUpgradePressed()
	{
		if (!Facades<PurchaseFacade>.Instance.HasGotProductData)
		{
			ScreenManagerQuestionPopUp.setNextPopUpType(QuestionPopUpType.UNABLE_TO_CONNECT_TO_SHOP);
			Facades<FlowFacade>.Instance.FollowLink("QuestionPopUp");
			return;
		}
		Facades<FlowFacade>.Instance.FollowLink("Locked");
	}
	
	public void OnBackPressed()
	{
		OnBackButtonRelease();
		OnNavigateViaSaveGame("Back");
    }
	
	public void OnPlayPressed()
	{
		OnNavigateButtonRelease();
		OnNavigateViaSaveGame("LevelSelect");
	}

    protected override void updateScreen()
    {
		// onShow defers itself by setting doDelayShow when ArmourViewManager.Instance is missing;
		// this polls for it each frame and skips all other update work until it appears.
		if (doDelayShow)
		{
			// Wait for ArmourViewManager.Instance to get instantiated. All
			// repeated calls after this need to return, since isVisible is
			// technically still false which means everything will be executed
			// on every update as well. If we do not return, then webplayer
			// performance takes a big hit on every screen refresh.
			{
				if (ArmourViewManager.Instance != null)
				{
					doDelayShow = false;
					this.onShow();
				}
				return;
			}
		}
		
		// All buttons refuse input while this is above zero; every handled press resets it, so
		// presses are limited to about one per 0.3 s (0.1 s in the editor).
		if (buttonPressDelay > 0.0f)
		{
			buttonPressDelay -= Time.deltaTime;
		}
		
		if (Facades<UserInputFacade>.Instance != null)
		{
			// Held arrow keys call the same handlers as the on-screen buttons, so they are
			// rate-limited by buttonPressDelay too.
			bool leftArrowKey = Facades<UserInputFacade>.Instance.leftPressed;
			bool rightArrowKey = Facades<UserInputFacade>.Instance.rightPressed;
			
			if(leftArrowKey)
			{
				OnLeftPressed();
			}
			
			if(rightArrowKey)
			{
				OnRightPressed();
			}
		}
		
		if (isArmourSelect)
		{
			// The bar animates only once displayLevel has caught up with the real level; until
			// then it fills fully and rolls over one level at a time, so a gain of several levels
			// shows several full sweeps.
			if (displayLevel >= Facades<PlayerDataFacade>.Instance.coreLevel)
			{
				if (xpBarHeightRatio < Facades<PlayerDataFacade>.Instance.getProgressToNextExperienceLevelAsDecimal())
				{
					// The constant is a fill rate per second, not a duration: at 1.5 per second an
					// empty bar fills in about 0.67 s.
					xpBarHeightRatio += Time.deltaTime * XP_BOX_TIME_TO_COMPLETELY_FILL;
	                // Clamped so the ratio never leaves 0..1, which the level indicator takes as a
	                // percentage.
	                xpBarHeightRatio = Mathf.Clamp01(xpBarHeightRatio);
					xpBarLevel.SetPercentage(xpBarHeightRatio);								
				}
			}
			else
			{
				// displayLevel trails coreLevel while a level-up animates; each full bar adds one
				// level, resets to zero and redraws the level, rank and stat text for that level.
				xpBarHeightRatio += Time.deltaTime * XP_BOX_TIME_TO_COMPLETELY_FILL;
                xpBarHeightRatio = Mathf.Clamp01(xpBarHeightRatio);
				if (xpBarHeightRatio >=1.0f)
				{
					displayLevel ++;
					xpBarHeightRatio = 0.0f;
					rankIconManager.displayRankIconForLevel(displayLevel);
					setArmourTextFields(ArmourViewManager.Instance.CurrentArmourIndex);
				}
				
				xpBarLevel.SetPercentage(xpBarHeightRatio);	
			}
		}

		

		// Test code:
		if (Input.GetKeyUp(KeyCode.UpArrow))
		{
			if (isArmourSelect)
				OnWeaponOnePressed();
			else
				OnArmourPressed();
		}

		// Test code:
		if (Input.GetKeyUp(KeyCode.DownArrow))
		{
			OnNavigateViaSaveGame("Back");
		}
		
		
    }
}
