using System.Linq;
using DeepThought;
using UnityEngine;
using Xunit;

public class MenuScreenTests
{
	[Fact]
	public void IntroMenuPlayFollowsItsLink()
	{
		ScreenTestKit.Boot();
		ScreenManagerIntroMenu menu = ScreenTestKit.MakeScreen<ScreenManagerIntroMenu>("IntroMenu", "EnterCodeButton", "EnterCodeDisabledButton", "LegoLoginButton",
			"LegoLoginDisabledButton", "MyAccountButton", "UpgradeButton/Label", "UpgradeDisabledButton", "titleBar/PointsLabel", "titleBar/TitleLabel", "BrainAttack", "HeroFactory");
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
		camera.transform.parent = rig.transform;
		ScreenManagerGameMenu menu = ScreenTestKit.MakeScreen<ScreenManagerGameMenu>("GameMenu", "backgroundPanel/innerPolyShape/playerRankShield",
			"backgroundPanel/innerPolyShape/wingmanRankShield", "backgroundPanel/innerPolyShape/wingmanNameLbl", "backgroundPanel/innerPolyShape/playerNameLbl",
			"BackButton", "titleBar/PointsLabel", "titleBar/TitleLabel");
		ScreenTestKit.Show("GameMenu");
		Assert.True(ScreenManagerIncentivePopUp.DO_SHOW_INCENTIVES[2]);

		ScreenTestKit.Press(menu, "OnShopButtonPressed");
		Assert.Equal("CustomiseHero", Facades<FlowFacade>.Instance.CurrentLocation);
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
	public void WebUpgradePromoShowsItsLocalisedText()
	{
		ScreenTestKit.Boot();
		ScreenManagerWebUpgradePromo screen = ScreenTestKit.MakeScreen<ScreenManagerWebUpgradePromo>("WebUpgradePromo", "backgroundPanel/playMoreLbl",
			"backgroundPanel/innerImagePanel", "titleBar/PointsLabel", "titleBar/TitleLabel");
		ScreenTestKit.Show("WebUpgradePromo");
		ScreenTestKit.Press(screen, "OnRefresh");
		Assert.Equal("Play more levels with the full game.", screen.transform.Find("backgroundPanel/playMoreLbl").GetComponent<GUIEd_Object>().textid);
		Assert.Equal("Upgrade", screen.transform.Find("titleBar/TitleLabel").GetComponent<GUIEd_Object>().textid);
	}

	[Fact]
	public void WaveSelectUnlocksWavesByProgressAndStartsThePressedOne()
	{
		ScreenTestKit.Boot();
		Facades<GameFacade>.Instance.setLevelName("City");
		Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer("City", "progress").modifyStat(3);
		string[] paths = Enumerable.Range(1, 20).Select(i => "Background/Button" + i.ToString("D2") + "/Label")
			.Concat(new[] { "Background/ButtonProgress/Fade", "Background/ButtonProgress/Label", "titleBar/PointsLabel", "titleBar/TitleLabel" }).ToArray();
		ScreenManagerWaveSelect screen = ScreenTestKit.MakeScreen<ScreenManagerWaveSelect>("WaveSelect", paths);
		ScreenTestKit.Show("WaveSelect");
		Assert.False(screen.transform.Find("Background/Button04").GetComponent<GUIEd_Object>().isActive);

		screen.OnButtonPress(screen.transform.Find("Background/Button03").gameObject);
		Assert.Equal(3, Facades<GameFacade>.Instance.getCurrentWaveNumber());
		Assert.Equal("GameplayBonusScreen", Facades<FlowFacade>.Instance.CurrentLocation);
	}
}
