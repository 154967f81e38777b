/*
 * Drives the front-end menus through ScreenTestKit: screens are built from their child paths,
 * shown, pressed, and checked through the flow facade's location and the player data they change.
 * Tests that need network answers run a local StateServer on a port it picks and point the
 * connection check or sign-in URL at it. RunUntil steps frames until a condition holds. Static
 * switches set in Boot's action or in a test carry across tests, so some are set back by hand at
 * the end.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DeepThought;
using StateServiceStandIn;
using UnityEngine;
using Xunit;

public class MenuScreenTests
{
	private static ScreenManagerIntroMenu MakeIntroMenu()
	{
		// The intro menu's buttons and labels that its manager looks up by path.
		return ScreenTestKit.MakeScreen<ScreenManagerIntroMenu>("IntroMenu", "EnterCodeButton", "EnterCodeDisabledButton", "LegoLoginButton",
			"LegoLoginDisabledButton", "MyAccountButton", "UpgradeButton/Label", "UpgradeDisabledButton", "titleBar/PointsLabel", "titleBar/TitleLabel", "BrainAttack", "HeroFactory");
	}

	/// <summary>The upgrade screen, with a page for each product or none.</summary>
	private static ScreenManagerUpgradeScreen MakeUpgradeScreen(bool withPages)
	{
		string[] parts = { "backdrop/mainPanel/bonusPointsCircle/pointLbl", "backdrop/panelTitle/priceLbl", "backdrop/panelTitle/titleLbl", "backdrop/mainPanel/packImg" };
		string[] pages = withPages ? System.Enum.GetNames(typeof(UpgradePages)) : new string[0];
		// Each page is an enum name holding four parts, e.g.
		// "P_COMBO_PACK_ONE/backdrop/panelTitle/priceLbl". With withPages false only the three
		// buttons exist.
		return ScreenTestKit.MakeScreen<ScreenManagerUpgradeScreen>("UpgradeScreen", pages.SelectMany(page => parts.Select(part => page + "/" + part))
			.Concat(new[] { "PurchaseButton", "PurchaseButtonDisabled/btnLbl", "RestoreButton" }).ToArray());
	}

	[Fact]
	public void IntroMenuPlayFollowsItsLink()
	{
		ScreenTestKit.Boot();
		ScreenManagerIntroMenu menu = MakeIntroMenu();
		ScreenTestKit.Show("IntroMenu");
		ScreenTestKit.Press(menu, "OnPlayPressed");
		Assert.Equal("GameMenu", Facades<FlowFacade>.Instance.CurrentLocation);
	}

	[Fact]
	public void GameMenuShopMarksItsIncentiveClickedAndOpensTheShop()
	{
		ScreenTestKit.Boot();
		GameObject rig = new GameObject("GameMenu");
		rig.AddComponent<GameMenu>();
		GameObject camera = new GameObject("Camera");
		camera.AddComponent<Camera>();
		// The menu rig carries a camera as a child of the object named "GameMenu".
		camera.transform.parent = rig.transform;
		ScreenManagerGameMenu menu = ScreenTestKit.MakeScreen<ScreenManagerGameMenu>("GameMenu", "backgroundPanel/innerPolyShape/playerRankShield",
			"backgroundPanel/innerPolyShape/wingmanRankShield", "backgroundPanel/innerPolyShape/wingmanNameLbl", "backgroundPanel/innerPolyShape/playerNameLbl",
			"BackButton", "titleBar/PointsLabel", "titleBar/TitleLabel");
		ScreenTestKit.Show("GameMenu");
		// Showing the game menu turns on the shop incentive at index 2.
		Assert.True(ScreenManagerIncentivePopUp.DO_SHOW_INCENTIVES[2]);

		ScreenTestKit.Press(menu, "OnShopButtonPressed");
		Assert.Equal("CustomiseHero", Facades<FlowFacade>.Instance.CurrentLocation);
		// Pressing the shop records the incentive as clicked, so it is not offered again.
		Assert.True(Facades<PlayerDataFacade>.Instance.hasClickedIncentive("GameMenuShopButton"));
	}

	[Fact]
	public void SideKickSelectBackReturnsToTheGameMenu()
	{
		ScreenTestKit.Boot();
		ScreenManagerSideKickSelect screen = ScreenTestKit.MakeScreen<ScreenManagerSideKickSelect>("SideKickSelect");
		ScreenTestKit.Show("SideKickSelect");
		ScreenTestKit.Press(screen, "OnBackButtonPressed");
		Assert.Equal("GameMenu", Facades<FlowFacade>.Instance.CurrentLocation);
	}

	[Fact]
	public void FullScreenButtonTogglesTheDisplayMode()
	{
		ScreenTestKit.Boot();
		ScreenManagerSideKickSelect screen = ScreenTestKit.MakeScreen<ScreenManagerSideKickSelect>("SideKickSelect");
		ScreenTestKit.Show("SideKickSelect");
		ScreenTestKit.Press(screen, "OnFullScreenPressed");
		// Each press flips the display mode, and the layout width follows it: 1920 in full screen,
		// 1280 windowed.
		Assert.True(Screen.fullScreen);
		Assert.Equal(1920f, Facades<GUILayoutFacade>.Instance.ScreenWidth);
		ScreenTestKit.Press(screen, "OnFullScreenPressed");
		Assert.False(Screen.fullScreen);
		Assert.Equal(1280f, Facades<GUILayoutFacade>.Instance.ScreenWidth);
	}

	[Fact]
	public void WebUpgradePromoShowsItsLocalisedText()
	{
		ScreenTestKit.Boot();
		ScreenManagerWebUpgradePromo screen = ScreenTestKit.MakeScreen<ScreenManagerWebUpgradePromo>("WebUpgradePromo", "backgroundPanel/playMoreLbl",
			"backgroundPanel/innerImagePanel", "titleBar/PointsLabel", "titleBar/TitleLabel");
		ScreenTestKit.Show("WebUpgradePromo");
		// textid holds the localised string here, not the key.
		Assert.Equal("Play more levels with the full game.", screen.transform.Find("backgroundPanel/playMoreLbl").GetComponent<GUIEd_Object>().textid);
		Assert.Equal("Upgrade", screen.transform.Find("titleBar/TitleLabel").GetComponent<GUIEd_Object>().textid);
	}

	[Fact]
	public void WaveSelectUnlocksWavesByProgressAndStartsThePressedOne()
	{
		ScreenTestKit.Boot();
		Facades<GameFacade>.Instance.setLevelName("City");
		// With progress 3, button 04 stays hidden while button 03 starts wave 3.
		Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer("City", "progress").modifyStat(3);
		string[] icons = { "Label", "Medal_01", "Medal_02", "Medal_03", "Difficulty_01", "Difficulty_02", "Difficulty_03", "Difficulty_04", "Difficulty_05" };
		// Twenty buttons with nine icons each, e.g. "Background/Button03/Medal_01".
		string[] paths = Enumerable.Range(1, 20).SelectMany(i => icons.Select(icon => "Background/Button" + i.ToString("D2") + "/" + icon))
			.Concat(new[] { "Background/ButtonProgress/Fade", "Background/ButtonProgress/Label", "titleBar/PointsLabel", "titleBar/TitleLabel" }).ToArray();
		ScreenManagerWaveSelect screen = ScreenTestKit.MakeScreen<ScreenManagerWaveSelect>("WaveSelect", paths);
		ScreenTestKit.Show("WaveSelect");
		Assert.False(screen.transform.Find("Background/Button04").GetComponent<GUIEd_Object>().isActive);

		// Called directly with the button's object, as the wave buttons pass themselves.
		screen.OnButtonPress(screen.transform.Find("Background/Button03").gameObject);
		Assert.Equal(3, Facades<GameFacade>.Instance.getCurrentWaveNumber());
		Assert.Equal("GameplayBonusScreen", Facades<FlowFacade>.Instance.CurrentLocation);
	}

	[Fact]
	public void LevelSelectAreaChoosesItsLevelAndOpensWaveSelect()
	{
		ScreenTestKit.Boot();
		string[] parts = { "Button/percentComplete", "Button/levelTitle", "Button/location_UP", "Button/location_OVER", "Button_LOCKED/lockIcon", "Button_FLASH" };
		// Parts join the level name with no separator, so "City" gives
		// "CityButton/percentComplete".
		string[] paths = Facades<LevelSettingsFacade>.Instance.getLevelNames(string.Empty).SelectMany(level => parts.Select(part => level + part))
			.Concat(new[] { "levelPackNotice/titleOne", "levelPackNoticeTwo/titleOne", "SportsPackNotice/title", "mapHolder/map", "EnterCodeButton",
				"EnterCodeDisabledButton", "titleBar/PointsLabel", "titleBar/TitleLabel" }).ToArray();
		ScreenManagerLevelSelect screen = ScreenTestKit.MakeScreen<ScreenManagerLevelSelect>("LevelSelect", paths);
		ScreenTestKit.Show("LevelSelect");
		// The stadium area picks its level and opens wave select.
		ScreenTestKit.Press(screen, "onStadiumButtonPressed");
		Assert.Equal("Stadium", Facades<GameFacade>.Instance.getCurrentLevelName());
		Assert.Equal("WaveSelect", Facades<FlowFacade>.Instance.CurrentLocation);
	}

	[Fact]
	public void LevelSelectAreaShownAgainShowsItsTitleAndPercentage()
	{
		ScreenTestKit.Boot();
		GUIEd_Screen map = ScreenTestKit.MakeScreen<GUIEd_Screen>("LevelSelect", "CityButton/percentComplete", "CityButton/levelTitle");
		LevelSelectArea city = new LevelSelectArea(map, "City");
		// After a refresh, hiding and then showing the area again must bring back its title and
		// percentage.
		city.refresh(1f);
		city.isVisible = false;
		city.isVisible = true;
		Assert.True(map.GetGUIObject("CityButton/levelTitle").isActive);
		Assert.True(map.GetGUIObject("CityButton/percentComplete").isActive);
	}

	[Fact]
	public void ListsWithNoPageShowNothingAndPageWithoutFailing()
	{
		ScreenTestKit.Boot();
		// With the lookup emptied, the achievements list has nothing to page.
		Facades<AchievementsFacade>.Instance.AchievementLookup.Clear();
		string[] bars = Enumerable.Range(1, 4).Select(i => "mainPanel/AchievementBar" + i.ToString("D2")).ToArray();
		ScreenManagerAchievements achievements = ScreenTestKit.MakeScreen<ScreenManagerAchievements>("AchievementsScreen", bars.Concat(new[] { "HiScoresButton/Label",
			"HiScoresButtonDisabled/Label", "mainPanel/paginationBG/pageLbl", "mainPanel/paginationBG/paginationPage01/currentPageIndicator",
			"mainPanel/backdrop/panelTitle/achieveCountLbl", "titleBar/PointsLabel", "titleBar/TitleLabel" }).ToArray());
		ScreenTestKit.Show("AchievementsScreen");
		Assert.All(bars, bar => Assert.False(achievements.transform.Find(bar).GetComponent<GUIEd_Object>().isActive));
		// No achievements gives a count of zero out of zero.
		Assert.Equal("[0/0]", achievements.transform.Find("mainPanel/backdrop/panelTitle/achieveCountLbl").GetComponent<GUIEd_Object>().textid);

		ScreenManagerUpgradeScreen shop = MakeUpgradeScreen(false);
		ScreenTestKit.Show("UpgradeScreen");
		// The upgrade screen has no pages here; the test passes if paging right does not throw.
		shop.OnRightPressed();
	}

	private static ArmourDefinition MakeArmour(string name, int cost)
	{
		ArmourDefinition armour = new ArmourDefinition();
		armour.armourName = name;
		// Every armour is given the first category, and its name doubles as its prefab location.
		armour.armourCategory = Armour.ARMOUR_CATEGORY_STRINGS[0];
		armour.prefabLocation = name;
		armour.CurrencyValue = cost;
		return armour;
	}

	[Fact]
	public void CustomiseHeroBuysTheBrowsedArmourAndAsksToEquipIt()
	{
		ScreenTestKit.Boot();
		// Two armours: a free one and one costing 100.
		ResourceLoader.Instance.armourDefinitions = new[] { MakeArmour("Armour_05", 0), MakeArmour("Armour_07", 100) };
		GameObject rig = new GameObject("CustomiseHero");
		new GameObject("ArmourView").AddComponent<ArmourViewManager>().transform.parent = rig.transform;
		GameObject camera = new GameObject("Camera");
		camera.AddComponent<Camera>();
		camera.transform.parent = new GameObject("CameraTether").transform;
		camera.transform.parent.parent = rig.transform;
		List<string> paths = new List<string> { "BuyButton", "EquipButton", "EquippedImage", "TooExpensiveImage", "ArmourButton", "WeaponOneButton", "WeaponTwoButton",
			"EnterCodeButton", "EnterCodeDisabledButton", "playButton", "LeftButton", "RightButton", "RenderPanel", "WeaponDisplayPanel", "LockedButton", "RankLabel",
			"NumberLabel", "ItemStatsPanel/ArmourCostLabel", "ItemStatsPanel/ArmourNameLabel", "titleBar/PointsLabel", "titleBar/TitleLabel",
			"WeaponBackground/bulletStatIcon", "WeaponBackground/explosionStatIcon", "ArmourBackground/defenseStatIcon", "ArmourBackground/attackStatIcon",
			"ArmourBackground/speedStatIcon", "ArmourBackground/ShieldHolder", "charStatsPanel/bigHDevice/lvl", "charStatsPanel/bigHDevice/LevelLabel", "charStatsPanel/bigHDevice/xpBar" };
		paths.AddRange(new[] { "RedStarPriceTag", "BlueStarPriceTag", "PurpleStarPriceTag", "RedStarLabel", "GreenCircleLabel" }.Select(tag => "UpgradePromotionalPanel/" + tag));
		paths.AddRange(new[] { "acidIcon", "fireIcon", "virusIcon", "freezeIcon", "knockbackIcon" }.Select(icon => "ArmourBackground/EffectHolder/EffectIcon01/" + icon));
		paths.AddRange(Enumerable.Range(1, 14).Select(i => "playerRankShield/rank_" + i.ToString("D2")));
		foreach (string stat in new[] { "WeaponBackground/Power", "WeaponBackground/Speed", "ArmourBackground/Armour", "ArmourBackground/Power", "ArmourBackground/Speed" })
		{
			// Splits e.g. "WeaponBackground/Power" into "WeaponBackground/" and "Power", giving
			// MainPowerLabel, DiffPowerLabel, ArrowPowerUp and ArrowPowerDown under that panel.
			string panel = stat.Split('/')[0] + "/", name = stat.Split('/')[1];
			paths.AddRange(new[] { panel + "Main" + name + "Label", panel + "Diff" + name + "Label", panel + "Arrow" + name + "Up", panel + "Arrow" + name + "Down" });
		}
		ScreenManagerCustomiseHero shop = ScreenTestKit.MakeScreen<ScreenManagerCustomiseHero>("CustomiseHero",
			screen => screen.transform.Find("charStatsPanel/bigHDevice/xpBar").gameObject.AddComponent<LevelIndicator>(), paths.ToArray());
		PlayerDataFacade player = Facades<PlayerDataFacade>.Instance;
		// 150 points cover the 100-point armour and leave 50.
		player.changeCurrency(150);
		ScreenTestKit.Show("CustomiseHero");
		// Browses from the first armour to Armour_07.
		ScreenTestKit.Press(shop, "OnRightPressed");
		FrameDriver.Step(0.5f); // the shop's delay between presses

		ScreenTestKit.Press(shop, "OnBuyPressed");
		Assert.Equal(50, player.getCurrency());
		Assert.True(Facades<ArmourFacade>.Instance.GetArmour("Armour_07").IsOwned);
		// After buying, a question pop-up offers to equip the new armour.
		Assert.Equal("QuestionPopUp", Facades<FlowFacade>.Instance.CurrentLocation);
	}

	[Fact]
	public void ShopPromoNamesTheSportsPackForTheWeaponsItUnlocks()
	{
		ScreenTestKit.Boot();
		string[] parts = { "RedStarPriceTag", "BlueStarPriceTag", "PurpleStarPriceTag", "RedStarLabel", "GreenCircleLabel" };
		ScreenManagerSideKickSelect screen = ScreenTestKit.MakeScreen<ScreenManagerSideKickSelect>("SideKickSelect", parts.Select(part => "Promo/" + part).ToArray());
		GUIEd_Screen dock = screen.GetComponent<GUIEd_Screen>();
		// Weapon category index 4 makes the panel show the blue-star price tag and label it as the
		// sports pack.
		new PromotionalPanelManager(dock.GetGUIObject("Promo")).setProperties(false, Weapon.WEAPON_CATEGORY_STRINGS[4]);
		Assert.True(dock.GetGUIObject("Promo/BlueStarPriceTag").isActive);
		Assert.Equal("Sports pack", dock.GetGUIObject("Promo/RedStarLabel").textid);
	}

	[Fact]
	public void UpgradeScreenPurchaseTheStoreLetsThroughUnlocksThePack()
	{
		// Upgrades stay locked by default, so a purchase has something to unlock.
		ScreenTestKit.Boot(() => GameFacade.DO_ENABLE_ALL_UPGRADES_BY_DEFAULT = false);
		ScreenManagerUpgradeScreen screen = MakeUpgradeScreen(true);
		using (StateServer server = new StateServer())
		{
			// Port 0 lets the server choose a free port; Start returns it for the URL.
			ExternalMessageHandler.Instance.connectionCheckUrl = "http://127.0.0.1:" + server.Start(0) + "/";
			// The connection check the start makes, now answered by a server on this machine.
			ExternalMessageHandler.Instance.RequestInternetConnection(delegate { });
			RunUntil(() => ScreenManagerUpgradeScreen.HasGotProductData);
			ScreenManagerUpgradeScreen.SetCurrentPage(UpgradePages.P_COMBO_PACK_ONE);
			ScreenTestKit.Show("UpgradeScreen");
			Assert.True(screen.transform.Find("P_COMBO_PACK_ONE").GetComponent<GUIEd_Object>().isActive);

			int points = Facades<PlayerDataFacade>.Instance.getCurrency();
			ScreenTestKit.Press(screen, "OnPerchasePressed");
			// The store refuses the first purchase. The pop-up it raises is left at once, and
			// nothing is unlocked or paid.
			RunUntil(() => Facades<FlowFacade>.Instance.PreviousLocation == "QuestionPopUp");
			Assert.DoesNotContain("levelPackOne", Facades<PlayerDataFacade>.Instance.getLevelCategories(true));
			Assert.Equal(points, Facades<PlayerDataFacade>.Instance.getCurrency());

			// Only the next purchase of this product is let through.
			GoogleIAB.letNextPurchaseSucceed("p_combo_pack_one");
			ScreenTestKit.Press(screen, "OnPerchasePressed");
			RunUntil(() => screen.transform.Find("PurchaseButtonDisabled").GetComponent<GUIEd_Object>().isActive);
			Assert.False(screen.transform.Find("PurchaseButton").GetComponent<GUIEd_Object>().isActive);
			Assert.Contains("levelPackOne", Facades<PlayerDataFacade>.Instance.getLevelCategories(true));
			Assert.Contains(Armour.ARMOUR_CATEGORY_STRINGS[2], Facades<PlayerDataFacade>.Instance.getArmourCategories(true));
			Assert.Contains(Weapon.WEAPON_CATEGORY_STRINGS[2], Facades<PlayerDataFacade>.Instance.getWeaponCategories(true));
			// The combo pack unlocks levels, armour and weapons together, and also adds the
			// multi-pack points.
			Assert.Equal(points + ScreenManagerUpgradeScreen.POINTS_FOR_MULTI_PACK, Facades<PlayerDataFacade>.Instance.getCurrency());
		}
	}

	[Fact]
	public void IntroMenuUpgradeOpensTheShopWhenTheConnectionAnswersAtOnce()
	{
		ScreenTestKit.Boot(() => GameFacade.DO_ENABLE_ALL_UPGRADES_BY_DEFAULT = false);
		ScreenManagerIntroMenu menu = MakeIntroMenu();
		MakeUpgradeScreen(true);
		using (StateServer server = new StateServer())
		{
			ExternalMessageHandler.Instance.connectionCheckUrl = "http://127.0.0.1:" + server.Start(0) + "/";
			ExternalMessageHandler.Instance.RequestInternetConnection(delegate { });
			RunUntil(() => ScreenManagerUpgradeScreen.HasGotProductData);
			ScreenTestKit.Show("IntroMenu");
			ScreenTestKit.Press(menu, "OnUpgradePressed");
			// The connection answers, so the press goes straight on to the shop.
			RunUntil(() => Facades<FlowFacade>.Instance.CurrentLocation == "UpgradeScreen");
		}
	}

	[Fact]
	public void IntroMenuPressesAreFollowedOnlyOnlineAndOnTheMenu()
	{
		ScreenTestKit.Boot(() => { GameFacade.DO_ENABLE_ALL_UPGRADES_BY_DEFAULT = false; GameFacade.DO_ENABLE_SIGN_IN = true; });
		// A new start: the shop's product data, kept in a static, has not arrived yet.
		typeof(ScreenManagerUpgradeScreen).GetField("_hasGotProductData", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		ScreenManagerIntroMenu menu = MakeIntroMenu();
		MakeUpgradeScreen(true);
		ExternalMessageHandler.Instance.connectionCheckUrl = "http://127.0.0.1:1/";
		ScreenTestKit.Show("IntroMenu");
		ScreenTestKit.Press(menu, "OnUpgradePressed");
		// The press waits for the offline alert, which is ready once its accept callback is set.
		RunUntil(() => ExternalMessageHandler.Instance.userNotificationCallback_accept.callback != null);
		// The store's product list arrives after the offline answer.
		GoogleIAB.queryInventory(System.Enum.GetNames(typeof(UpgradePages)).Select(page => page.ToLower()).ToArray());
		// Product data arriving after the offline answer must not open the shop by itself.
		Assert.Equal("IntroMenu", Facades<FlowFacade>.Instance.CurrentLocation);

		using (StateServer server = new StateServer())
		{
			int port = server.Start(0);
			ExternalMessageHandler.Instance.connectionCheckUrl = "http://127.0.0.1:" + port + "/";
			LUFConfig config = Facades<LEGOIDFacade>.Instance.GetConfigFromNeuron(Facades<UserAccountFacade>.Instance.checkSignInCallback);
			// Only the port of the sign-in URL is replaced, pointing it at this server.
			config.url = new System.UriBuilder(config.url) { Port = port }.Uri.AbsoluteUri;
			bool signedIn = false;
			Facades<BrainUserAccountFacade>.Instance.SignIn(() => signedIn = true, null);
			RunUntil(() => signedIn);
			FrameDriver.Step(0.5f); // the menu's delay between presses
			ScreenTestKit.Press(menu, "OnEnterCodePressed");
			RunUntil(() => Facades<FlowFacade>.Instance.CurrentLocation == "EnterCodeScreen");
			foreach (string press in new[] { "OnUpgradePressed", "OnEnterCodePressed" })
			{
				// Answered once the player has gone on to the level map.
				ScreenTestKit.Show("IntroMenu");
				menu.gameObject.SendMessage(press);
				ScreenTestKit.Show("LevelSelect");
				// Waits half a second so the answer arrives after the move to the level map; it
				// must not pull the player back.
				System.Threading.Thread.Sleep(500);
				FrameDriver.Step(0.05f);
				Assert.Equal("LevelSelect", Facades<FlowFacade>.Instance.CurrentLocation);
			}
		}
		// Cleared by hand because the flag is static.
		GameFacade.DO_ENABLE_SIGN_IN = false;
	}

	[Fact]
	public void EnterCodeRedeemsTheTypedCodeAndShowsTheNewPoints()
	{
		ScreenTestKit.Boot(() => GameFacade.DO_ENABLE_SIGN_IN = true);
		using (StateServer server = new StateServer())
		{
			LUFConfig config = Facades<LEGOIDFacade>.Instance.GetConfigFromNeuron(Facades<UserAccountFacade>.Instance.checkSignInCallback);
			config.url = new System.UriBuilder(config.url) { Port = server.Start(0) }.Uri.AbsoluteUri;
			bool signedIn = false;
			Facades<BrainUserAccountFacade>.Instance.SignIn(() => signedIn = true, null);
			RunUntil(() => signedIn);
			GUIEd_Object popUpText = ScreenTestKit.MakeQuestionPopUp().GetComponent<GUIEd_Screen>().GetGUIObject("contentPanel/labelOnly/Label");
			ScreenManagerEnterCodeScreen screen = ScreenTestKit.MakeScreen<ScreenManagerEnterCodeScreen>("EnterCodeScreen",
				"contentPanel/codePanelBG/codeEntryBG/inputTextArea/InputTextField/Text", "titleBar/PointsLabel", "titleBar/TitleLabel");
			ScreenTestKit.Show("EnterCodeScreen");
			// Types "nosuchcode", which the server must refuse with the failure text in the
			// pop-up.
			FrameDriver.Step(0.05f, new FrameInput { inputString = "nosuchcode" });
			ScreenTestKit.Press(screen, "OnSubmit");
			RunUntil(() => popUpText.textid == Facades<LocalisationFacade>.Instance.GetStringOrEmpty("QuestionPopUp/RedeemCodeFailBody"));
			Assert.Equal(0, Facades<PlayerDataFacade>.Instance.getCurrency());

			ScreenTestKit.Show("EnterCodeScreen");
			// Ten backspaces erase the ten letters of "nosuchcode" before the new code is typed.
			FrameDriver.Step(0.05f, new FrameInput { inputString = new string('\b', 10) + "heropoints 500" });
			ScreenTestKit.Press(screen, "OnSubmit");
			RunUntil(() => Facades<PlayerDataFacade>.Instance.getCurrency() == 500);
			// The title-bar points label shows the new total.
			Assert.Equal("500", screen.transform.Find("titleBar/PointsLabel").GetComponent<GUIEd_Object>().textid);
		}
		GameFacade.DO_ENABLE_SIGN_IN = false;
	}

	/// <summary>
	/// Up to 300 frames of 0.05 s, 15 s of game time, each followed by a 10 ms sleep so background
	/// network work can finish. The final assert fails the test if the condition never held.
	/// </summary>
	private static void RunUntil(System.Func<bool> done)
	{
		for (int frame = 0; frame < 300 && !done(); frame++)
		{
			FrameDriver.Step(0.05f);
			System.Threading.Thread.Sleep(10);
		}
		Assert.True(done());
	}
}
