/*
 * Drives the upgrade store screen, whose state is static and outlives any one screen object: owned
 * upgrades, fetched product data, the page index and the purchase-in-progress flag. The first
 * initialise sets Instance, subscribes to GoogleIABManager events and, if the internet was flagged
 * ready, calls GoogleIAB.init with a key read from player-data config. billingSupportedEvent then
 * queries the inventory, and purchaseAndProductQueryComplete sorts the products, builds one page
 * per product through setScreen and unlocks purchases already owned. onShow rebuilds the pages
 * from the stored products, the arrow handlers move between them, and a purchase runs from an
 * internet check to GoogleIAB.purchaseProduct and ends in completedPurchase or onPurchaseFail.
 */
using DeepThought;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScreenManagerUpgradeScreen : ScreenManagerBase
{	 
	private const float CONNECTION_TIMEOUT = 7f;
	/// <summary>
	/// Bonus currency granted by completedPurchase and shown as "+N" on each page by setScreen: 300
	/// for single packs, while the combo and sports packs use the two multi-pack values.
	/// </summary>
	public const int POINTS_FOR_INDIVIDUAL_PACKS = 300;
	public const int POINTS_FOR_MULTI_PACK = 1000;
	public const int POINTS_FOR_MULTI_PACK_TWO = 1000;

	/// <summary>
	/// Set only by purchaseAndProductQueryComplete; while false, staticInitialise may start the
	/// product fetch.
	/// </summary>
	private static bool _hasGotProductData;
	public static bool HasGotProductData
	{
		get { return _hasGotProductData; }
	}

	private static ScreenManagerUpgradeScreen _instance;
	public static ScreenManagerUpgradeScreen Instance
	{
		get { return _instance; }
	}

	/// <summary>
	/// Texture resources for PanelSwapper on each single-image pack; a pack missing from this map
	/// gets an empty resource location in setScreen.
	/// </summary>
	private static Dictionary<UpgradePages, string> panelResourceLoactions= new Dictionary<UpgradePages, string> {
			{UpgradePages.P_ARMOUR_PACK_ONE, "armourPackImg"},
			{UpgradePages.P_WEAPON_PACK_ONE, "weaponsPackImg"},
			{UpgradePages.P_COMBO_PACK_ONE, "allInOnePackImg"},
			{UpgradePages.P_SPORTS_PACK, "sportsPackImg"}
	};
	/// <summary>
	/// Slideshow frames for the level pack, which uses two looping panels instead of one image.
	/// </summary>
	private static string[] levelPackImages= new string[] {"levelPack_02", "levelPack_03"};

	/// <summary>
	/// Position of the visible page in pageObjs, also cast to UpgradePages by setButtons,
	/// updatePages and the purchase code; being static, it keeps its value between shows.
	/// </summary>
	private static int currentPageIdx= 0;
	private static bool hasDoneStaticInitialise= false;
	/// <summary>
	/// Blocks a second purchase request until onPurchaseSuccessful, onPurchaseFail, onShow or a
	/// page change clears it.
	/// </summary>
	private static bool hasPressedPurchaseButton= false;
	/// <summary>
	/// Filled only by unlockContent, which never adds the same upgrade twice.
	/// </summary>
	private static List<UpgradePages> upgradesOwned= new List<UpgradePages>();
	private static List<PanelSwapper> panelsToSwap= new List<PanelSwapper>();
	private static GUIEd_Object purchaseButton;
	private static GUIEd_Object disabledPurchaseButton;
	private static GUIEd_Object disabledPurchaseButtonLabel;
	private static GUIEd_Object restoreButton;
	/// <summary>
	/// Product pages in carousel order; updatePages shows only the one at currentPageIdx.
	/// </summary>
	private static List<GUIEd_Object> pageObjs= new List<GUIEd_Object>();

    /// <summary>
    /// Invoked after each successful inventory query, once _products and the pages are set.
    /// </summary>
    public static Action onGotProductData = null;
 
    public static bool GooglePurchaseEnabled = true;
 
    private static List<GooglePurchase> _puchases;
    private static List<GoogleSkuInfo> _products;
 
    private static List<string> _productIDs= new List<string>();
    private static bool _purchaseCallbacksSet = false;
    private static bool _purchaseProductInfoRequested = false;
    private static bool _internetReady = false;

 
    /// <summary>
    /// Drops the screen-bound references but leaves the static owned, product and page-index state,
    /// so a later screen can rebuild its pages in onShow from _products.
    /// </summary>
    private void OnDestroy()
    {
        _instance = null;
		panelsToSwap.Clear();
		panelsToSwap= new List<PanelSwapper>();
		pageObjs.Clear();
		pageObjs= new List<GUIEd_Object>();
    }
	
	/// <summary>
	/// Sets Instance before staticInitialise, because SetGoogleIABCallbacks subscribes methods of
	/// Instance.
	/// </summary>
	protected override void initialise() {
		_instance = this;
		purchaseButton= _screen.GetGUIObject("PurchaseButton");
		disabledPurchaseButton= _screen.GetGUIObject("PurchaseButtonDisabled");
		disabledPurchaseButtonLabel= _screen.GetGUIObject("PurchaseButtonDisabled/btnLbl");
		restoreButton= _screen.GetGUIObject("RestoreButton");

		if (GameFacade.DO_ENABLE_ALL_UPGRADES_BY_DEFAULT) {
			unlockAllContent();
		}
		
		if (hasDoneStaticInitialise == false) {
			staticInitialise();
		}
	}

	public static void staticInitialise() {
	    SetGoogleIABCallbacks();
	        // _internetReady is set only by populateProductInfo, so the fetch starts here only if
	        // that was called earlier; otherwise the warning is logged.
	        if (_internetReady && !HasGotProductData)
	        {
	            populateProductInfo();
	        }
	        else
	        {
	            Debug.LogWarning("Android Purchasing: Internet Not Ready");
	        }
		hasDoneStaticInitialise= true;
	}

    public static void populateProductInfo()
    {
        Debug.Log("Android Purchasing: populate product info");
        // Marks the internet ready before the impl runs, so its first guard passes on every call
        // made through here.
        _internetReady = true;
        populateProductInfoImpl();
    }

	private static string[] GetProductIdentifiers()
	{
		// Product ids are the enum names in lower case, for example P_SPORTS_PACK becomes
		// p_sports_pack; billingSupportedEvent queries these and sortProducts orders by them.
		string[] productIdentifiers = Enum.GetNames(typeof(UpgradePages));
		for(int i = 0, len = productIdentifiers.Length; i < len; i++) {
			productIdentifiers[i]= productIdentifiers[i].ToLower();
		}
		return productIdentifiers;
	}
 
    private static void populateProductInfoImpl()
    {
        if (!_internetReady)
        {
            Debug.Log("Android Purchasing: internet not ready or instance is null, skipping");
            return;
        }
 
        // Returns unless the callbacks are subscribed, and returns once billingSupportedEvent has
        // already requested product info.
        if (!_purchaseCallbacksSet || _purchaseProductInfoRequested)
        {
            //internet may not be ready, come back later
            return;
        }
 
        if (!GooglePurchaseEnabled)
        {
            return;
        }
 
        if (Instance.screenDock == null)
        {
            Debug.Log("Android Purchasing: screenDock was null, skipping");
            return;
        }

		Neuron rootNeuron= Facades<PlayerDataFacade>.Instance.getRoot();
        if (rootNeuron == null)
        {
			Debug.Log("UpgradeScreen: root Neuron was null.");
            return;
        }

        // The config node is optional; without it GoogleIAB.init is not called from here.
        Neuron googleIABneuron = rootNeuron.tryGetNeuron("config/googleIAB");
        if (googleIABneuron != null)
        {
            string key = googleIABneuron.getNeuron("API_Key").Value.String; 
            string currencyCode = googleIABneuron.getNeuron("currencyCode").Value.String;  

            GoogleIAB.init(key);
        }
    }
 
    private static bool GetProductIdFromString(string productId_in, out UpgradePages productId_out)
    {
        // Enum.Parse here is case-sensitive, so store ids such as p_armour_pack_one are raised to
        // P_ARMOUR_PACK_ONE before parsing.
        productId_in= productId_in.ToUpper();

		if (Debug.isDebugBuild) {
        	Debug.Log("UpgradeScreen: looking up product ID [" + productId_in + "]");
		}

		bool result= false;
		// On a failed parse the out value stays P_LEVEL_PACK_ONE, so callers must check the
		// returned bool rather than the value.
		productId_out= UpgradePages.P_LEVEL_PACK_ONE;
		try {
			productId_out= (UpgradePages)Enum.Parse(typeof(UpgradePages), productId_in);
			result= true;
		}
		catch (Exception ex) {
			Debug.LogWarning("Failed attempt to find unknown product id : " + productId_in + " -> " + ex.Message);
			Debug.LogWarning(ex.StackTrace);
		}
		return result;
    }

    /// <summary>
    /// Builds one product page: the GUI object is looked up by the upper-cased product id, so page
    /// objects are named after the enum constants. Each successful call appends one PanelSwapper
    /// and one page, which is why onShow clears both lists first.
    /// </summary>
    private void setScreen(string productIdentifier, string title, string description, string price, string currencyCode="")
    {           
		GUIEd_Object productObject= _screen.GetGUIObject(productIdentifier);
		if (productObject == null) {
			return;
		}

		// record the product in the final list
		if (_productIDs.Contains(productIdentifier) == false) {
			_productIDs.Add(productIdentifier);
		}

        Debug.Log("UpgradeScreen: Product found! ID [" + productIdentifier + "], Title [" + title + "], Description [" + description + "], Currency Code [" + currencyCode + "], Price [" + price + "]");
 
        //setup the objects for the given 
        bool currencyCodeIsProvided = (!String.IsNullOrEmpty(currencyCode));

        if (_screen == null)
        {
            Debug.LogError("UpgradeScreen -> setScreen: _screen is null!");
            return;
        }
		
        //fetch objects from GUI
        GUIEd_Object packBonus = productObject.GetGUIObject("backdrop/mainPanel/bonusPointsCircle/pointLbl");
        GUIEd_Object packPrice = productObject.GetGUIObject("backdrop/panelTitle/priceLbl");
        GUIEd_Object packTitle = null;

		Debug.Log("Getting Enum Value from Product Identifier -> [" + productIdentifier + "]");
		UpgradePages productId;
		if (GetProductIdFromString(productIdentifier, out productId) == false) {
			return;
		}

		PanelSwapper panelSwapper= new PanelSwapper();
		// The swapper is keyed by the enum's numeric value.
		panelSwapper.panelSwapperId= (int)productId;
		panelSwapper.blankResourceLocation= BLACK_TEXTURE_RESOURCES_LOCATION;
		// The level pack cycles levelPackImages across two looper panels; every other pack swaps a
		// single image from panelResourceLoactions.
		if (productId != UpgradePages.P_LEVEL_PACK_ONE) {
			panelSwapper.panel= productObject.GetGUIObject("backdrop/mainPanel/packImg");
			panelSwapper.resourceLocation= panelResourceLoactions.ContainsKey(productId) ? panelResourceLoactions[productId] : string.Empty;
		}
		else {
			panelSwapper.panel= productObject.GetGUIObject("backdrop/mainPanel/packImg/imageLooperOne");
			panelSwapper.secondaryPanel= productObject.GetGUIObject("backdrop/mainPanel/packImg/imageLooperTwo");
			panelSwapper.slideshowResourceLocations= levelPackImages;
		}
		panelsToSwap.Add(panelSwapper);

        switch (productId)
        {
        case UpgradePages.P_COMBO_PACK_ONE:
            packTitle = productObject.GetGUIObject("backdrop/panelTitle/titleLbl");
			packTitle.textid= Facades<LocalisationFacade>.Instance.GetString("Upgrade/ComboPack");
			packTitle.PollTextProperties();

			// The localised template's "[X]" takes the price, prefixed by the currency code when
			// one is given: code "EUR" and price "1.99" give "EUR 1.99".
			packPrice.textid= Facades<LocalisationFacade>.Instance.GetString("Upgrade/Page04Title").Replace("[X]", currencyCodeIsProvided ? currencyCode + " " + price : price);
            packBonus.textid = "+" + POINTS_FOR_MULTI_PACK.ToString();
            break;
        case UpgradePages.P_SPORTS_PACK:
            packTitle = productObject.GetGUIObject("backdrop/panelTitle/titleLbl");
			packTitle.textid= Facades<LocalisationFacade>.Instance.GetString("Upgrade/SportsPack");
			packTitle.PollTextProperties();

			packPrice.textid= Facades<LocalisationFacade>.Instance.GetString("Upgrade/Page04Title").Replace("[X]", currencyCodeIsProvided ? currencyCode + " " + price : price);
            packBonus.textid = "+" + POINTS_FOR_MULTI_PACK_TWO.ToString();
            break;
        default:
            // Single packs show the bare price, or "code price", without a template.
            packPrice.textid= (currencyCodeIsProvided ? currencyCode + " " + price : price);
            packBonus.textid = "+" + ScreenManagerUpgradeScreen.POINTS_FOR_INDIVIDUAL_PACKS.ToString();
            break;
        }
		
        // Each label's textid is set before PollTextProperties is called on it.
        packBonus.PollTextProperties();
        packPrice.PollTextProperties();
        pageObjs.Add(productObject);
    }

    protected override void updateScreen()
    {	
    	// Ticks every swapper once per frame while pages exist.
    	if (panelsToSwap == null || panelsToSwap.Count == 0) {
    		return;
    	}

    	foreach (PanelSwapper panelSwapper in panelsToSwap) {
    		panelSwapper.update();
    	}
    }

    protected override void onShow()
    {
        // Starts from empty lists so that rebuilding from _products does not duplicate pages or
        // swappers; no currency code is passed, so prices are shown as the store formats them.
        hasPressedPurchaseButton = false;
        pageObjs.Clear();
        panelsToSwap.Clear();
		if (_products != null) {
			foreach(GoogleSkuInfo productInfo in _products) {
				setScreen(productInfo.productId.ToUpper(), productInfo.title, string.Empty, productInfo.price);
			}
		}
 
		// disable inactive pages, except the sports pack
		string sportsPackKey= UpgradePages.P_SPORTS_PACK.ToString();
        string[] pageNames= Enum.GetNames(typeof(UpgradePages));
        // Each enum page with no built product page is deactivated, except the sports pack, which
        // keeps its state.
        foreach (string pageName in pageNames) {

        	bool didFind= false;
        	// Matches by object name, which setScreen ties to the enum constant name.
        	for (int i= pageObjs.Count - 1; i >= 0; i--) {
	            if (pageObjs[i].name == pageName) {
	                didFind= true;
	                break;
	            }
	        }
	        if (! didFind) {

	            GUIEd_Object guiObject= _screen.GetGUIObject(pageName);
	            if (guiObject != null) {

					// This parse always succeeds because pageName comes from Enum.GetNames.
					UpgradePages p= (UpgradePages)Enum.Parse(typeof(UpgradePages), pageName);
					switch(p) {
					case UpgradePages.P_SPORTS_PACK:
						break;

					default:
						guiObject.isActive= false;
						break;
					}
	            }
	        }

        }
        updatePages();
    }
    private void setButtons()
    {
        // The restore button is always hidden here; only the purchase buttons change state.
        restoreButton.isActive = false;
        UpgradePages currentItem = (UpgradePages)currentPageIdx;
 
        bool isUnlocked = upgradesOwned.Contains(currentItem);
 
        // Owning the combo pack marks the armour, level and weapon pages as owned.
        if ((currentItem == UpgradePages.P_ARMOUR_PACK_ONE || currentItem == UpgradePages.P_LEVEL_PACK_ONE || currentItem == UpgradePages.P_WEAPON_PACK_ONE) &&
                upgradesOwned.Contains(UpgradePages.P_COMBO_PACK_ONE))
        {
            //if the player has purchased the combo pack then set individual packs as purchased
            isUnlocked = true;
        }
 
        //now check IF the player has all 3 specific packs, if so then set the combo to green
        if (currentItem == UpgradePages.P_COMBO_PACK_ONE && upgradesOwned.Contains(UpgradePages.P_ARMOUR_PACK_ONE) &&
                upgradesOwned.Contains(UpgradePages.P_LEVEL_PACK_ONE) && upgradesOwned.Contains(UpgradePages.P_WEAPON_PACK_ONE))
        {
            isUnlocked = true;
        }
 
        // Exactly one of the two purchase buttons is active: the live one for unowned items, the
        // disabled "completed" one otherwise.
        purchaseButton.isActive = !isUnlocked;
        disabledPurchaseButton.isActive = isUnlocked;
        disabledPurchaseButtonLabel.textid = Facades<LocalisationFacade>.Instance.GetString("Achievement/Completed");
        disabledPurchaseButtonLabel.PollTextProperties();
    }
 
 private void OnRefresh()
    {
        onShow();
    }
 
    //added so external calls can avoid a static method
    public void setCurrentPage(UpgradePages upgradePage)
    {
        // These setters only store the index; it takes effect, clamped, on the next updatePages.
        currentPageIdx = (int)upgradePage;
    }

    public void setCurrentPage(int currentPageNum)
    {
        currentPageIdx = currentPageNum;
    }
 
    //added to allow external calls to jump to a specific page on the upgrade screen
    public static void SetCurrentPage(UpgradePages upgradePage)
    {
        currentPageIdx = (int)upgradePage;
    }

    public static void SetCurrentPage(int currentPageNum)
    {
        currentPageIdx = currentPageNum;
    }

 public void OnRightPressed()
    {
        if (pageObjs.Count == 0)
        {
            return;
        }
        // Wraps forward: with 4 pages, index 3 becomes 0.
        currentPageIdx = (currentPageIdx + 1) % pageObjs.Count;
        updatePages();
 
        hasPressedPurchaseButton = false;
    }
 
 public void OnLeftPressed()
    {
        // Wraps backward: index 0 becomes the last page.
        currentPageIdx = currentPageIdx == 0 ? pageObjs.Count - 1 : currentPageIdx - 1;
        updatePages();
 
        hasPressedPurchaseButton = false;
    }
 
 private void updatePages()
    {
		if (pageObjs.Count == 0) {
			return;
		}
		// Keeps an out-of-range index from setCurrentPage valid: index 7 with 3 pages becomes 2.
		currentPageIdx= Mathf.Clamp(currentPageIdx, 0, pageObjs.Count - 1);

        for (int i = 0; i < pageObjs.Count; i++)
        {
            pageObjs[i].isActive = (i == currentPageIdx);
        }


		foreach (PanelSwapper panelSwapper in panelsToSwap) {
			// Swappers receive the current index so they can load the visible page's textures and
			// blank the others.
			panelSwapper.refresh(currentPageIdx);
     	}
 
        // Enum.GetName returns null for an index with no matching constant, and the metric is then
        // just "Screen_".
        Facades<TrackingFacade>.Instance.LogMetric("Screen_" + Enum.GetName(typeof(UpgradePages), currentPageIdx));

        //check if the buttons should be green or red when changing pages
        setButtons();
    }
 
    public void OnBackPressed()
    {
        // Leaving by the "Back" link when the screen was opened from BuildingScreen; otherwise the
        // flow returns to where it came from.
        if (Facades<FlowFacade>.Instance.PreviousLocation == "BuildingScreen")
        {
            Facades<FlowFacade>.Instance.FollowLink("Back");
        }
        else
        {
            Facades<FlowFacade>.Instance.GoBack(string.Empty);
        }
    }

	public void OnPerchasePressed() {
		// Ignores the press while the live button is hidden, a request is pending, or the current
		// item is already owned.
		if (!purchaseButton.isActive || hasPressedPurchaseButton || upgradesOwned.Contains((UpgradePages)currentPageIdx)) {
			return;
		}
		ExternalMessageHandler.Instance.RequestInternetConnection(OnPurchasePressed_online);
	}
	
	private void OnPurchasePressed_online(bool online) {

		if (!online) {
			LocalisationFacade locFacade= Facades<LocalisationFacade>.Instance;
			// With no connection, an alert offers only an OK button that runs the connect-request
			// handler; no purchase is started.
			ExternalMessageHandler.Instance.userNotificationCallback_accept.callback= ExternalMessageHandler.OnConnectRequestMessage;
			ExternalMessageHandler.Instance.userNotificationCallback_accept.name= locFacade.GetStringOrEmpty("Lure.OK");
			ExternalMessageHandler.Instance.userNotificationCallback_refuse.name= null; // no cancel button
			ExternalMessageHandler.Instance.ShowAlert(locFacade.GetStringOrEmpty("Upgrade.Purchase"), locFacade.GetStringOrEmpty("SaveFlow.FeatureNeedsInternet"));
		}
		else {
			PostPurchasePressed();
		}
	}
	
	private void PostPurchasePressed()
    {
        // Set before the request so repeated presses do nothing until the purchase callbacks clear
        // it.
        hasPressedPurchaseButton = true;

		UpgradePages currentItem = (UpgradePages)currentPageIdx;
		string productCode= currentItem.ToString();

		// The waiting pop-up type is set before following the link, so the pop-up opens in that
		// mode.
		ScreenManagerQuestionPopUp.setNextPopUpType(QuestionPopUpType.WAITING);
		Facades<FlowFacade>.Instance.FollowLink("QuestionPopUp");

        Facades<TrackingFacade>.Instance.setMetricData("upgrade", Enum.GetName(typeof(UpgradePages), currentPageIdx));
        Facades<TrackingFacade>.Instance.LogCustomMetric("PurchaseRequest");
		// Lower-casing gives the same product id format as the inventory query.
		GoogleIAB.purchaseProduct(currentItem.ToString().ToLower());
    }
 
 public void OnRestorePressed()
 {
 }
 
 private static void completedPurchase(string productIdentifier)
    {
		UpgradePages productId;
		// Unknown ids and upgrades already owned return early, so a repeated success callback
		// grants no second reward.
		if (GetProductIdFromString(productIdentifier, out productId) == false) {
			return;
		}

        if (upgradesOwned.Contains(productId))
        {
			Debug.Log("UpgradeScreen: Upgrade [" + productId + "] already purchased.");
            return;
        }

        // The pop-up type is switched before unlocking, so the pop-up shows success once the
        // purchase completes.
        ScreenManagerQuestionPopUp.setNextPopUpType(QuestionPopUpType.PURCHASE_SUCCESSFUL);
 
        unlockContent(productIdentifier);
 
        Facades<TrackingFacade>.Instance.setMetricData("upgrade", productIdentifier);
        Facades<TrackingFacade>.Instance.setMetricData("level", Facades<PlayerDataFacade>.Instance.getRankKeyForLevel(Facades<PlayerDataFacade>.Instance.coreLevel));
        Facades<TrackingFacade>.Instance.setMetricData("timeTier", Facades<TrackingFacade>.Instance.getTimerTier(Facades<PlayerDataFacade>.Instance.LifetimePlayTime));
        Facades<TrackingFacade>.Instance.setMetricData("LEGOID", Facades<BrainUserAccountFacade>.Instance.isSignedIn.ToString());

        Facades<TrackingFacade>.Instance.LogCustomMetric("Purchase");
        
		// unlockContent has just added this upgrade, so a count of 1 means it is the only owned
		// upgrade.
		if (upgradesOwned.Count == 1) {
            Facades<TrackingFacade>.Instance.LogCustomMetric("PurchaseFirst");
		}
 
        // Combo and sports packs grant the multi-pack amounts, and every other pack grants 300
        // points.
        switch (productId) {
        case UpgradePages.P_COMBO_PACK_ONE:
			if (Debug.isDebugBuild) {
        		Debug.Log("UpgradeScreen: Gifting player [" + (POINTS_FOR_MULTI_PACK) + "] points.");
			}
            Facades<PlayerDataFacade>.Instance.changeCurrency(POINTS_FOR_MULTI_PACK);
            break;
			
        case UpgradePages.P_SPORTS_PACK:
			if (Debug.isDebugBuild) {
        		Debug.Log("UpgradeScreen: Gifting player [" + (POINTS_FOR_MULTI_PACK_TWO) + "] points.");
			}
            Facades<PlayerDataFacade>.Instance.changeCurrency(POINTS_FOR_MULTI_PACK_TWO);
            break;
			
        default:
			if (Debug.isDebugBuild) {
        		Debug.Log("UpgradeScreen: Gifting player [" + (POINTS_FOR_INDIVIDUAL_PACKS) + "] points.");
			}
            Facades<PlayerDataFacade>.Instance.changeCurrency(POINTS_FOR_INDIVIDUAL_PACKS);
            break;
        }
		if (Debug.isDebugBuild) {
        	Debug.Log("UpgradeScreen: Purchase complete.");
		}
		// Static purchase callbacks can run with no screen alive, so the fade-in only runs when
		// Instance exists.
		if (Instance != null) {
			Instance.showFadeIn();
		}
    }

    public static void unlockAllContent()
    {
        foreach (UpgradePages guiPageProductId in System.Enum.GetValues(typeof(UpgradePages))) {
        	switch(guiPageProductId) {
        	case UpgradePages.P_SPORTS_PACK:
        		// The sports pack unlocks only when both sports flags are on; every other upgrade
        		// always unlocks.
        		if (GameFacade.DO_ENABLE_SPORTS_PACK_WEAPONS && GameFacade.DO_ENABLE_SPORTS_PACK_LEVEL) {
        			unlockContent(guiPageProductId.ToString());
        		}
        		break;

        	default:
        		unlockContent(guiPageProductId.ToString());
        		break;
        	}
        }
    }

    public static void unlockContent(string[] productIds)
    {	
        foreach (string productId in productIds) {
			unlockContent(productId);
        }
    }

    public static void unlockContent(string productId)
    {	
		UpgradePages productIdEnum;
		// Ids that do not parse to UpgradePages unlock nothing and change no state.
		if (GetProductIdFromString(productId, out productIdEnum) == false) {
			return;
		}
		if (Debug.isDebugBuild) {
	        Debug.Log("UpgradeScreen: Unlocking content for product ID [" + productIdEnum.ToString() + "]");
		}
        switch (productIdEnum)
        {
        case UpgradePages.P_COMBO_PACK_ONE:
            // The combo pack grants the same three categories as the armour, weapon and level
            // packs together.
            Facades<PlayerDataFacade>.Instance.unlockArmourCategory(Armour.ARMOUR_CATEGORY_STRINGS[2]);
            Facades<PlayerDataFacade>.Instance.unlockWeaponCategory(Weapon.WEAPON_CATEGORY_STRINGS[2]);
            Facades<PlayerDataFacade>.Instance.unlockLevelCategory("levelPackOne");
            break;
			
        case UpgradePages.P_ARMOUR_PACK_ONE:
            Facades<PlayerDataFacade>.Instance.unlockArmourCategory(Armour.ARMOUR_CATEGORY_STRINGS[2]);
            break;
			
        case UpgradePages.P_WEAPON_PACK_ONE:
            Facades<PlayerDataFacade>.Instance.unlockWeaponCategory(Weapon.WEAPON_CATEGORY_STRINGS[2]);
            break;
			
        case UpgradePages.P_LEVEL_PACK_ONE:
            Facades<PlayerDataFacade>.Instance.unlockLevelCategory("levelPackOne");
            break;

        case UpgradePages.P_SPORTS_PACK:
            Facades<PlayerDataFacade>.Instance.unlockWeaponCategory(Weapon.WEAPON_CATEGORY_STRINGS[4]);
            Facades<PlayerDataFacade>.Instance.unlockLevelCategory("levelPackThree");
            break;
        }
        
        // The owned list takes each upgrade once, and the buttons are refreshed only when
        // ownership changes and a screen exists.
        if (upgradesOwned.Contains(productIdEnum) == false)
        {
            upgradesOwned.Add(productIdEnum);
            if (Instance != null) {
	            Instance.setButtons();
			}
        }
    }

    private static void SetGoogleIABCallbacks()
    {

        // Instance must be set before this runs; initialise calls it through staticInitialise only
        // while hasDoneStaticInitialise is false, so handlers are added once.
        GoogleIABManager.billingSupportedEvent += Instance.billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += Instance.billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += Instance.purchaseAndProductQueryComplete;
        GoogleIABManager.queryInventoryFailedEvent += Instance.purchaseAndProductQueryFail;
        GoogleIABManager.purchaseSucceededEvent += onPurchaseSuccessful;
        GoogleIABManager.purchaseFailedEvent += onPurchaseFail;
 
        // populateProductInfoImpl does nothing until this flag is set.
        _purchaseCallbacksSet = true;
    }

    //called from google IAB Class (on android)
    public void billingSupportedEvent()
    {
        //flag that we will request product info
        //we do this because without this, the internet
        //has not been declared to be OK and we skip
        //the request
        if (!GooglePurchaseEnabled)
        {
            return;
        }
 
        // From now on populateProductInfoImpl returns early, so GoogleIAB.init is not repeated.
        _purchaseProductInfoRequested = true;

		string[] productIdentifiers= GetProductIdentifiers();
        GoogleIAB.queryInventory(productIdentifiers);
    }
 
 public void billingNotSupportedEvent(string error)
    {
        // Disabling purchases makes billingSupportedEvent and populateProductInfoImpl return early
        // from now on.
        GooglePurchaseEnabled = false;
    }
 
    public void purchaseAndProductQueryComplete(List<GooglePurchase> purchaseList, List<GoogleSkuInfo> allProducts)
    {
		Debug.Log("UpgradeScreen: Received total products [" + allProducts.Count + "]");
        _products = allProducts;
		// Sorted by sortProducts before the pages are built, so the carousel follows enum order.
		_products.Sort(sortProducts);
        foreach (GoogleSkuInfo productInfo in _products)
        {
			Debug.Log("Processing product: " + productInfo.ToString());
            setScreen(productInfo.productId.ToUpper(), productInfo.title, string.Empty, productInfo.price, string.Empty);
        }

        // Purchases already on the account are unlocked directly, without points or the success
        // pop-up that completedPurchase gives.
        if (purchaseList.Count > 0)
        {
            foreach (GooglePurchase purchase in purchaseList)
            {
                unlockContent(purchase.productId);
            }
        }

        _hasGotProductData = true;
        if (onGotProductData != null)
        {
            onGotProductData();
        }
    }
 
 public void purchaseAndProductQueryFail(string failMessage)
 {
	 Debug.Log("UpgradeScreen: Retreive products failed. Message [" + failMessage + "]");
 }

    private static void onPurchaseSuccessful(GooglePurchase purchase)
    {
		Debug.Log("UpgradeScreen: Purchase complete. Item purchased [" + purchase.productId + "]");
        hasPressedPurchaseButton = false;
        completedPurchase(purchase.productId);
    }

    public static void onPurchaseFail(string failMessage)
    {
		Debug.Log("UpgradeScreen: Purchase Failed. Message [" + failMessage + "]");
        // Clears the pending flag and steps the flow back after PostPurchasePressed had followed
        // the QuestionPopUp link.
        hasPressedPurchaseButton = false;
        Facades<FlowFacade>.Instance.GoBack(string.Empty);
    }
	
	/// <summary>
	/// Comparison for List.Sort: a product with a null id goes after one with an id. Otherwise the
	/// first enum name, in declaration order, equal to either id decides: if it equals x's id the
	/// result is -1, putting x first. Ids matching no name, or two null ids, compare equal.
	/// </summary>
	private static int sortProducts(GoogleSkuInfo x, GoogleSkuInfo y) {
		string s1= x.productId;
		string s2= y.productId;
		if((s1 == null && s2 != null) || (s1 != null && s2 == null))
			return (s1 == null)? 1 : -1;
	
		bool s1nameIsOK = false;
		bool s2nameIsOK = false;
		string[] productIdentifiers= GetProductIdentifiers();
		foreach(string name in productIdentifiers) {
			s1nameIsOK= s2 == name;
			s2nameIsOK= s1 == name;
			if(s1nameIsOK && s2nameIsOK)
				return 0;
			else if(s1nameIsOK || s2nameIsOK)
				return s2nameIsOK? -1 : 1;
		}
		return 0;
	}
}
