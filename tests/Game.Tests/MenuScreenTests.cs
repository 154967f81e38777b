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
}
