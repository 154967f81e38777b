/*
 * Drives the level-select map screen. initialise builds one LevelSelectArea per level name. onShow
 * loads the map and area textures, reads which packs the player owns and sets the locked-pack
 * overlays. The first updateScreen after that marks every area unlocked, locked or hidden. Level
 * buttons store a level name and follow the WaveSelect link, while locked-pack buttons pass
 * through an internet and product-data check before the upgrade screen. onHide swaps the loaded
 * textures for a black one, and the next onShow loads them again.
 */
using System.Collections.Generic;
using UnityEngine;
#pragma warning disable 0162

public class ScreenManagerLevelSelect : ScreenManagerBase 
{
	/// <summary>
	/// Loaded in onShow as a GameObject whose TexturePack supplies the area and locked-pack
	/// textures.
	/// </summary>
	private const string MAP_BUTTON_RESOURCE_LOCATION = "mapAreasAtlas_3"; 
    private const string MAP_RESOURCES_LOCATION = "makuheroCityMap";
	private const float ICON_WIDTH_AS_PERCENT = 4.325794f;
    /// <summary>
    /// Seconds after onShow before the first city-button flash.
    /// </summary>
    private const float FLASH_DELAY = 0.6f;

	/// <summary>
	/// Overlay images and their titles for packs the player lacks; onShow turns each pair on or off
	/// and fills in the title.
	/// </summary>
	private GUIEd_Object lockedSportsPackImage;
	private GUIEd_Object lockedSportsPackTitle;
    private GUIEd_Object lockedPackImage;
    private GUIEd_Object lockedTitle;    
    private GUIEd_Object lockedPackImageTwo;
    private GUIEd_Object lockedTitleTwo;    

    private LevelSelectArea[] levelAreas;

    private float barwidth;
    private float barheight;
	
	/// <summary>
	/// Recomputed from the purchased level categories on each onShow; the sports pack is the
	/// category named levelPackThree.
	/// </summary>
	private bool hasSportsLevelPack = false;
	private bool hasLevelPackOne = false;
    private bool hasLevelPackTwo = false;
    private bool hasDoneDoubleFlash = false;
    private bool isScreenActive = false;
    /// <summary>
    /// Set by onShow so that the next updateScreen works out every area's state once.
    /// </summary>
    private bool refreshAreas = false;
	private GUIObjectMover barMover;
    private ButtonManager enterCodeButton;
    private ButtonManager enterCodeDisabledButton;
    private GUIEd_Object map;
    private GUIEd_Object cityFlash;
    private GameObject texturePackObject;
    private Texture2D mapTexture;
    private Texture2D texturePackImage;    
    private float flashDelay = FLASH_DELAY;
    private float _originalMusicVolume;
	
    protected override void initialise()
    {
        lockedPackImage = _screen.GetGUIObject("levelPackNotice");
        lockedTitle = _screen.GetGUIObject("levelPackNotice/titleOne");
        lockedPackImageTwo = _screen.GetGUIObject("levelPackNoticeTwo");
        lockedTitleTwo = _screen.GetGUIObject("levelPackNoticeTwo/titleOne");
		
		lockedSportsPackImage = _screen.GetGUIObject("SportsPackNotice");
		lockedSportsPackTitle = _screen.GetGUIObject("SportsPackNotice/title");
        map = _screen.GetGUIObject("mapHolder/map");
        
        enterCodeButton = new ButtonManager(_screen.GetGUIObject("EnterCodeButton"));
		enterCodeDisabledButton = new ButtonManager(_screen.GetGUIObject("EnterCodeDisabledButton"));

        cityFlash = _screen.GetGUIObject("CityButton_FLASH");

        // The returned count fixes the size of levelAreas for the life of the screen.
        List<string> levels = Facades<LevelSettingsFacade>.Instance.getLevelNames(string.Empty);
        levelAreas = new LevelSelectArea[levels.Count];

        this.topBarManager = new TopBarManager(_screen.GetGUIObject("titleBar"));

        for (int i = 0; i < levelAreas.Length; i++)
        {
            // Textures are attached to each area later, in onShow.
            levelAreas[i] = new LevelSelectArea(_screen, levels[i]);
        }

        base.initialise();
    }

    protected override void onShow()
    {
        //----- Init all variables -----
        this.refreshAreas = true;
        // Until the pending area refresh has run, the screen counts as inactive.
        this.isScreenActive = false;
        this.topBarManager.updateCurrency();
        this.enterCodeButton.isVisible = GameFacade.DO_ENABLE_SIGN_IN;
		this.enterCodeDisabledButton.isVisible = false;

        // The pack must be initialised before the areas connect to it and before the sports
        // overlay takes its locked image from it further down.
        this.texturePackObject = Resources.Load(MAP_BUTTON_RESOURCE_LOCATION) as GameObject;
        TexturePack texturePackComponent = this.texturePackObject.GetComponent<TexturePack>();
        texturePackComponent.Init();

        foreach (LevelSelectArea lsa in this.levelAreas)
        {
            lsa.connectTextureReferences(texturePackComponent);
        }
        changeGUIObjectTexture(this.map, MAP_RESOURCES_LOCATION);

        //----- Find out if the player has the pack/s -----
        this.hasLevelPackOne = false;
		this.hasSportsLevelPack = false;
        this.hasLevelPackTwo = false;

        // The flags were cleared first so values from an earlier show never carry over; repeated
        // or unknown category strings change nothing.
        List<string> levelCategoiesAlreadyPurchased = Facades<PlayerDataFacade>.Instance.getLevelCategories(true);
        foreach (string category in levelCategoiesAlreadyPurchased)
        {
			if(category == "levelPackThree")
			{
				this.hasSportsLevelPack = true;
			}
            if (category == "levelPackOne")
            {
                this.hasLevelPackOne = true;
            }
            if (category == "levelPackTwo")
            {
                this.hasLevelPackTwo = true;
            }
        }
        
        //----- Set up visual items which need to be updated when we init the screen -----
        if (hasLevelPackOne || !GameFacade.DO_ENABLE_UPGRADES)
        {
            // Hidden when the pack is owned or upgrades are off; otherwise shown with its
            // localised title.
            lockedPackImage.isActive = false;
        }
        else
        {
            lockedPackImage.isActive = true;
            lockedTitle.textid = Facades<LocalisationFacade>.Instance.GetString("Upgrade/Page03Title");
            lockedTitle.PollTextProperties();
        }

        // Pack two also needs season-two levels enabled; when its overlay shows, the Sewers area
        // gets the localised locked text too.
        if (hasLevelPackTwo || !GameFacade.DO_ENABLE_UPGRADES || !GameFacade.DO_ENABLE_SEASON_TWO_LEVELS)
        {
            lockedPackImageTwo.isActive = false;
        }
        else
        {
            lockedPackImageTwo.isActive = true;
            lockedTitleTwo.textid = Facades<LocalisationFacade>.Instance.GetString("Upgrade/Page09Title");
            lockedTitleTwo.PollTextProperties();
            foreach (LevelSelectArea area in levelAreas)
            {
                if (area.levelName == "Sewers")
                {
                    area.setLockedText(Facades<LocalisationFacade>.Instance.GetString("Level/Locked"));
                }
            }
        }
		
		// The locked texture is set from the pack just before activation; onHide blanks it again.
		if(hasSportsLevelPack || !GameFacade.DO_ENABLE_UPGRADES || !GameFacade.DO_ENABLE_SPORTS_PACK_LEVEL)
		{
			lockedSportsPackImage.isActive = false;
		}
		else
		{
            changeGUIObjectTextureFromPack(lockedSportsPackImage, texturePackComponent, "sportsPack_LOCKED");
			lockedSportsPackImage.isActive = true;
			lockedSportsPackTitle.textid = Facades<LocalisationFacade>.Instance.GetString("Upgrade/SportsPack");
			lockedSportsPackTitle.PollTextProperties();
		}

        // Only when season-two levels are shown but not enabled do the Power Plant and Sewers
        // locked buttons get the coming-soon label.
        if (GameFacade.DO_ENABLE_SEASON_TWO_LEVELS == false && GameFacade.DO_SHOW_SEASON_TWO_LEVELS == true)
        {
            // Show a special "Coming Soon" tab
            GUIEd_Object textObj = _screen.GetGUIObject("PowerPlantButton_LOCKED/comingSoon");
            textObj.textid = Facades<LocalisationFacade>.Instance.GetString("QuestionPopUp/ComingSoonTitle");
            textObj.PollTextProperties();
            textObj = _screen.GetGUIObject("SewersButton_LOCKED/comingSoon");
            textObj.textid = Facades<LocalisationFacade>.Instance.GetString("QuestionPopUp/ComingSoonTitle");
            textObj.PollTextProperties();
        }

        // Restarts the double flash on each show, so flashes play about 0.6 and 1.6 seconds after
        // the screen appears.
        this.hasDoneDoubleFlash = false;
        this.flashDelay = ScreenManagerLevelSelect.FLASH_DELAY;
    }

    /// <summary>
    /// Reruns all of onShow: it reloads the texture pack, reads purchases again and queues another
    /// area refresh.
    /// </summary>
    private void OnRefresh()
    {
        onShow();
    }

    protected override void updateScreen()
    {
        // Example: the 0.6 delay reaches zero, the flash plays and the delay becomes 1; one second
        // later it plays again, and because hasDoneDoubleFlash is now true the delay stays at or
        // below zero.
        if (this.flashDelay > 0f)
        {
            this.flashDelay -= Time.deltaTime;
            if (this.flashDelay <= 0f)
            {
                this.cityFlash.OnPlayAnimation(1f);
                if (!this.hasDoneDoubleFlash)
                {
                    this.flashDelay = 1f;
                    this.hasDoneDoubleFlash = true;
                }
            }
        }

        if (Input.GetKeyUp(KeyCode.Return))
        {
            this.onCityButtonPressed();
        }

        // Going back returns at once, so any pending area refresh waits for a later frame.
        if (Input.GetKeyUp(KeyCode.LeftArrow))
        {
            Facades<FlowFacade>.Instance.FollowLink("Back");
            return;
        }

        // Runs once per show. In demo mode only default-category areas are refreshed as unlocked
        // (1) and every other area as locked (-1); none are hidden.
        if (this.refreshAreas)
        {
            this.refreshAreas = false;
            for (int i = 0; i < this.levelAreas.Length; i++)
            {
                if (GameFacade.IS_DEMO_MODE)
                {
                    if (this.levelAreas[i].levelSetting.levelCategory == "default")
                    {
                        this.levelAreas[i].refresh(1f);
                    }
                    else
                    {
                        this.levelAreas[i].refresh(-1f);
                    }
                }
                else if ((!GameFacade.DO_SHOW_SEASON_TWO_LEVELS && (this.levelAreas[i].levelSetting.levelCategory == "seasonTwo" || this.levelAreas[i].levelSetting.levelCategory == "levelPackTwo")) || (GameFacade.DO_ENABLE_SPORTS_PACK_LEVEL && !this.hasSportsLevelPack && this.levelAreas[i].levelSetting.levelCategory == "levelPackThree"))
                {
                    // Hidden are season-two and pack-two areas while season two is not shown, and
                    // the sports area while its pack is enabled but not owned.
                    this.levelAreas[i].isVisible = false;
                }
                else if ((GameFacade.DO_ENABLE_SPORTS_PACK_LEVEL && this.hasSportsLevelPack && this.levelAreas[i].levelSetting.levelCategory == "levelPackThree") || (hasLevelPackOne && this.levelAreas[i].levelSetting.levelCategory == "levelPackOne") || (GameFacade.DO_ENABLE_SEASON_TWO_LEVELS && this.levelAreas[i].levelSetting.levelCategory == "seasonTwo") || (GameFacade.DO_ENABLE_PACK_TWO_LEVELS && hasLevelPackTwo && this.levelAreas[i].levelSetting.levelCategory == "levelPackTwo") || this.levelAreas[i].levelSetting.levelCategory == "default")
                {
                    // Unlocked are default areas, an owned pack one, season two while enabled, an
                    // owned pack two while pack-two levels are enabled, and an owned sports pack
                    // while enabled. A levelPackOne area needs only hasLevelPackOne, whatever the
                    // switches.
                    this.levelAreas[i].refresh(1f);
                }
                else
                {
                    this.levelAreas[i].refresh(-1f);
                }
            }

            this.isScreenActive = true;
        }
    }

    /// <summary>
    /// Activates edObject only when unlockedAtProgress is greater than gameProgress, then sets its
    /// x. Example: barWidth 400 and unlockedAtProgress 0.5 give 400 × (0.5 − 0.02162897) ≈ 191.35.
    /// </summary>
    private void setLevel(string levelName, GUIEd_Object edObject, float gameProgress, float barWidth)
    {
        LevelSetting levelSetting = Facades<LevelSettingsFacade>.Instance.getLevelSettings(levelName);
        bool isUnlocked = levelSetting.unlockedAtProgress > gameProgress;
        edObject.isActive = isUnlocked;
        if (isUnlocked)
        {
            Vector3 position = edObject._object.gameObject.transform.position;
            position.x = barWidth * (levelSetting.unlockedAtProgress - 0.02162897f);
            edObject._object.gameObject.transform.position = position;
        }
    }

    /// <summary>
    /// Both checks must pass; otherwise the texture cleanup and base.onHide are skipped.
    /// </summary>
    protected override void onHide()
    {
        if (this.isInitialised != true)
        {
            return;
        }
        else if (this.isVisible != true)
        {
            return;
        }
        else
        {
            // The map, the sports overlay and every area point at the black texture and the pack
            // references are dropped; onShow reloads them all, so show and hide must stay paired.
            Texture2D blackTexture = Resources.Load(BLACK_TEXTURE_RESOURCES_LOCATION) as Texture2D;

            changeGUIObjectTexture(this.map, blackTexture);
            changeGUIObjectTexture(this.lockedSportsPackImage, blackTexture);
            foreach (LevelSelectArea lsa in this.levelAreas)
            {
                lsa.clearTextureReferneces(blackTexture);
            }
            this.texturePackImage = null;
            this.texturePackObject = null;

            this.cityFlash.OnStopAnimation();

            base.onHide();


            return;
        }
    }

    public void OnBackButtonPressed()
    {
        OnNavigateButtonRelease();
        Facades<FlowFacade>.Instance.FollowLink("Back");
    }

    public void OnSidekickButtonPressed()
    {
        OnNavigateButtonRelease();
        Facades<FlowFacade>.Instance.FollowLink("Sidekick");
    }

    public void OnShopButtonPressed()
    {
        OnNavigateButtonRelease();
        Facades<FlowFacade>.Instance.FollowLink("Shop");
    }

    public void onLockedEnterCodeButtonPressed()
    {
        OnLoginPressed();
    }
	// Sports Pack
	public void onLockedStadiumButtonPressed()
    {
		// Sets the upgrade page first, then opens the upgrade screen if product data is loaded, or
		// else requests a connection whose answer arrives in OnUpgradePressed_online; with
		// upgrades off it shows the coming-soon popup.
		if(GameFacade.DO_ENABLE_UPGRADES)
        {
			ScreenManagerUpgradeScreen.SetCurrentPage(UpgradePages.P_SPORTS_PACK);
			if(!Facades<PurchaseFacade>.Instance.HasGotProductData)
			{
				ExternalMessageHandler.Instance.RequestInternetConnection(new OnInternetRequest(this.OnUpgradePressed_online));
			}
			else
			{
				this.OnPostUpgradePressed();
			}
		}
        else
        {
			ScreenManagerQuestionPopUp.setNextPopUpType(QuestionPopUpType.COMING_SOON);
			Facades<FlowFacade>.Instance.FollowLink("QuestionPopUp");
		}
    }

    // Season 2
    public void onLockedSeasonTwoLevelButtonPressed()
    {
        // Season two needs both upgrades and season-two levels; if either is off, the coming-soon
        // popup shows.
        if(GameFacade.DO_ENABLE_UPGRADES && GameFacade.DO_ENABLE_SEASON_TWO_LEVELS)
        {
            ScreenManagerUpgradeScreen.SetCurrentPage(UpgradePages.P_COMBO_PACK_ONE);
            if(!Facades<PurchaseFacade>.Instance.HasGotProductData)
            {
				ExternalMessageHandler.Instance.RequestInternetConnection(new OnInternetRequest(this.OnUpgradePressed_online));
            }
            else
            {
                this.OnPostUpgradePressed();
            }
        }
        else
        {
			ScreenManagerQuestionPopUp.setNextPopUpType(QuestionPopUpType.COMING_SOON);
			Facades<FlowFacade>.Instance.FollowLink("QuestionPopUp");
        }        
    }

    public void onLockedLevelButtonPressed()
    {
        if (GameFacade.DO_ENABLE_UPGRADES)
        {
            // With upgrades disabled the popup appears only in demo mode, the web player or the
            // editor; elsewhere nothing happens here.
            ScreenManagerUpgradeScreen.SetCurrentPage(UpgradePages.P_LEVEL_PACK_ONE);
            if (!Facades<PurchaseFacade>.Instance.HasGotProductData)
            {
				ExternalMessageHandler.Instance.RequestInternetConnection(new OnInternetRequest(this.OnUpgradePressed_online));
            }
            else
            {
                this.OnPostUpgradePressed();
            }
        }
        else
        {
            // Only show the popup if we are building for demo, otherwise there will already be a popup
            if (GameFacade.IS_DEMO_MODE == true || Application.isWebPlayer || Application.isEditor)
            {
                ScreenManagerQuestionPopUp.setNextPopUpType(QuestionPopUpType.COMING_SOON);
                Facades<FlowFacade>.Instance.FollowLink("QuestionPopUp");
            }
        }
    }

    /// <summary>
    /// When online, continues to OnPostUpgradePressed; when offline, shows an alert whose only
    /// named button is OK, wired to OnConnectRequestMessage.
    /// </summary>
    private void OnUpgradePressed_online(bool isOnline)
    {
        if(isOnline == true)
        {
            this.OnPostUpgradePressed();
        }
        else
        {
            LocalisationFacade localisationFacade = Facades<LocalisationFacade>.Instance;
            string title = localisationFacade.GetStringOrEmpty("QuestionPopUp/UnableToConnectTitle");
            string body = localisationFacade.GetStringOrEmpty("QuestionPopUp/UnableToConnectBody");
            ExternalMessageHandler.Instance.userNotificationCallback_accept.callback = new UserNotificationCallback(ExternalMessageHandler.OnConnectRequestMessage);
            ExternalMessageHandler.Instance.userNotificationCallback_accept.name = 
                localisationFacade.GetStringOrEmpty("Lure.OK");
			ExternalMessageHandler.Instance.userNotificationCallback_refuse.name = null;
            ExternalMessageHandler.Instance.ShowAlert(title, body);
        }
    }

    /// <summary>
    /// Product data can still be missing after a good connection, in which case the
    /// unable-to-connect popup shows instead of the upgrade screen.
    /// </summary>
    private void OnPostUpgradePressed()
    {
        if (!Facades<PurchaseFacade>.Instance.HasGotProductData)
        {
            ScreenManagerQuestionPopUp.setNextPopUpType(
                QuestionPopUpType.UNABLE_TO_CONNECT_TO_SHOP);
            Facades<FlowFacade>.Instance.FollowLink("QuestionPopUp");
        }
        else
        {
            Facades<FlowFacade>.Instance.FollowLink("Upgrade");
        }
    }

    /// <summary>
    /// Signed-out players go to login; signed-in players need a connection before the Enter Code
    /// link is followed.
    /// </summary>
    public void onEnterCodeButtonPressed()
    {
        if(Facades<BrainUserAccountFacade>.Instance.isSignedIn == false)
        {
            this.OnLoginPressed();
        }
        else
        {
            ExternalMessageHandler.Instance.RequestInternetConnection(
                new OnInternetRequest(this.OnEnterCodePressed_online));
        }
    }

    private void OnEnterCodePressed_online(bool isOnline)
    {
         if(isOnline == false)
        {
            LocalisationFacade localisationFacade = Facades<LocalisationFacade>.Instance;
            ExternalMessageHandler.Instance.userNotificationCallback_accept.callback = new UserNotificationCallback(ExternalMessageHandler.OnConnectRequestMessage);
            ExternalMessageHandler.Instance.userNotificationCallback_accept.name = 
                localisationFacade.GetStringOrEmpty("Lure.OK");
			ExternalMessageHandler.Instance.userNotificationCallback_refuse.name = null;
            ExternalMessageHandler.Instance.ShowAlert(
                localisationFacade.GetStringOrEmpty("Shop.CodeEntry"), 
                localisationFacade.GetStringOrEmpty("SaveFlow.FeatureNeedsInternet"));
        }
        else
        {
            this.OnPostEnterCodePressed();
        }
    }

    private void OnPostEnterCodePressed()
    {
        Facades<FlowFacade>.Instance.FollowLink("Enter Code");
    }

    public void onCityButtonPressed()
    {
        this.onLevelButtonPressed("City");
    }

    /// <summary>
    /// In demo mode every level button except City and ShoppingMall returns without doing anything.
    /// </summary>
    public void onSewersButtonPressed()
    {
        if (GameFacade.IS_DEMO_MODE == true)
        {
            return;
        }
        onLevelButtonPressed("Sewers");
    }

    public void onPowerPlantPressed()
    {
        if (GameFacade.IS_DEMO_MODE == true)
        {
            return;
        }
        onLevelButtonPressed("PowerPlant");
    }

    public void onScrapyardButtonPressed()
    {
        if (GameFacade.IS_DEMO_MODE == true)
        {
            return;
        }
        onLevelButtonPressed("Scrapyard");
    }

    public void onStadiumButtonPressed()
    {
        if (GameFacade.IS_DEMO_MODE == true)
        {
            return;
        }
        onLevelButtonPressed("Stadium");
    }

    public void onSpaceportPressed()
    {
        if (GameFacade.IS_DEMO_MODE == true)
        {
            return;
        }
        onLevelButtonPressed("Spaceport");
    }

    public void onShoppingMallButtonPressed()
    {
        onLevelButtonPressed("ShoppingMall");
    }
	
	/// <summary>
	/// The level name is stored on GameFacade and logged to tracking before WaveSelect is followed;
	/// the select sound plays only if a GUISounds instance exists.
	/// </summary>
	private void onLevelButtonPressed(string levelName)
	{
        if (Debug.isDebugBuild == true)
        {
            Debug.Log("Pressed Level Select Button: " + levelName);
        }

		Facades<GameFacade>.Instance.setLevelName(levelName);
		Facades<TrackingFacade>.Instance.setMetricData("map", levelName);
		Facades<TrackingFacade>.Instance.LogCustomMetric(levelName);
        Facades<FlowFacade>.Instance.FollowLink("WaveSelect");
        if (GUISounds.Instance != null)
            GUISounds.Instance.PlaySound("gui_select");
	}
}
