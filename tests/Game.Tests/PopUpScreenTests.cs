/*
 * Tests pop-up and menu screens by building each screen's GameObject with ScreenTestKit, showing a
 * location through the flow, pressing handlers by message and then reading label text ids, facade
 * state or the flow's current location. Paths and Numbered assemble the object-path lists that
 * MakeScreen turns into GUIEd_Objects, Images fills image fields before the manager is added, and
 * Run steps frames so timed transitions can finish. Each test boots first, then makes the screens
 * its flow will reach, and only then shows or links, because a screen's dock registers on the
 * frame after it is made.
 */
using System.Collections.Generic;
using System.Reflection;
using DeepThought;
using UnityEngine;
using Xunit;

public class PopUpScreenTests
{
	/// <summary>
	/// The two title-bar labels in the path lists of the options, achievements and high-score
	/// screens.
	/// </summary>
	private static readonly string[] TitleBar = { "titleBar/PointsLabel", "titleBar/TitleLabel" };

	/// <summary>
	/// Joins the groups in order into one array so fixed lists and Numbered sequences can be passed
	/// together as MakeScreen's params; a repeated path is kept, and MakeScreen then reuses the
	/// child it already made.
	/// </summary>
	private static string[] Paths(params IEnumerable<string>[] groups)
	{
		List<string> paths = new List<string>();
		foreach (IEnumerable<string> group in groups)
		{
			paths.AddRange(group);
		}
		return paths.ToArray();
	}

	/// <summary>
	/// Lazily yields each formatted name followed by name/child for every child; for example
	/// ("Bar{0:D2}", 2, "A") gives Bar01, Bar01/A, Bar02, Bar02/A, and a count of 0 yields nothing.
	/// </summary>
	private static IEnumerable<string> Numbered(string format, int count, params string[] children)
	{
		for (int i = 1; i <= count; ++i)
		{
			string name = string.Format(format, i);
			yield return name;
			foreach (string child in children)
			{
				yield return name + "/" + child;
			}
		}
	}

	/// <summary>
	/// Returns the text id the screen's manager set on the object at path, which the assertions
	/// compare with the expected strings.
	/// </summary>
	private static string Text(Component screen, string path)
	{
		return screen.GetComponent<GUIEd_Screen>().GetGUIObject(path).textid;
	}

	private static ScreenManagerOptionsMenu MakeOptions()
	{
		// The sound buttons get blank images through prepare, before the manager is added.
		return ScreenTestKit.MakeScreen<ScreenManagerOptionsMenu>("OptionsScreen", Images("mainPanel/SoundOnButton", "mainPanel/SoundOffButton"), Paths(TitleBar, new[] { "HiScoresButton/Label",
			"HiScoresButtonDisabled/Label", "mainPanel/MusicBar", "mainPanel/SFXBar", "mainPanel/SoundOnButton/highlight", "mainPanel/SoundOnButton/icon",
			"mainPanel/SoundOffButton/highlight", "mainPanel/SoundOffButton/icon" }));
	}

	/// <summary>A screen whose code looks nothing up: only its dock, for the flow to arrive at.</summary>
	private static void MakeBareScreen(string location)
	{
		// The "(Clone)" suffix matches the name MakeScreen gives, and the step lets the dock
		// register before a link reaches this location.
		new GameObject(location + "(Clone)").AddComponent<GUIEd_Screen>();
		FrameDriver.Step(0.05f);
	}

	/// <summary>The objects the prefab draws an image on (a blank one here).</summary>
	private static System.Action<GameObject> Images(params string[] paths)
	{
		// Runs as MakeScreen's prepare, after the path objects exist, so each path here must also
		// be among the objectPaths or Find returns null.
		return screen =>
		{
			foreach (string path in paths)
			{
				screen.transform.Find(path).GetComponent<GUIEd_Object>().image = new Texture2D(1, 1);
			}
		};
	}

	private static void Run(float seconds)
	{
		// Advances in 0.05 s steps, so Run(1f) gives about twenty frames; float accumulation can
		// add one more.
		for (float t = 0f; t < seconds; t += 0.05f)
		{
			FrameDriver.Step(0.05f);
		}
	}

	[Fact]
	public void OptionsMusicUpRaisesTheVolumeAndSoundOffMutes()
	{
		ScreenTestKit.Boot();
		ScreenManagerOptionsMenu options = MakeOptions();
		AudioFacade audio = Facades<AudioFacade>.Instance;
		audio.musicVolume = 0.5f;
		ScreenTestKit.Show("OptionsScreen");
		ScreenTestKit.Press(options, "onMusicUpButtonPressed");
		// Starting from 0.5, one music-up press is expected to leave the volume at 0.22, compared
		// to four decimal places.
		Assert.Equal(0.22f, audio.musicVolume, 4);
		ScreenTestKit.Press(options, "onSoundOffButtonPressed");
		Assert.True(audio.isMute);
	}

	[Fact]
	public void AchievementsCountTheCompletedAndPageOnRight()
	{
		ScreenTestKit.Boot();
		// Raising this statistic by one completes one achievement, which the count label then
		// shows as the first completed.
		Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer("Global", "theWaitingGame").modifyStat(1);
		ScreenManagerAchievements screen = ScreenTestKit.MakeScreen<ScreenManagerAchievements>("AchievementsScreen", Paths(TitleBar, new[] { "HiScoresButton/Label",
			"HiScoresButtonDisabled/Label", "mainPanel/paginationBG/pageLbl", "mainPanel/backdrop/panelTitle/achieveCountLbl" },
			Numbered("mainPanel/paginationBG/paginationPage{0:D2}", 10, "currentPageIndicator"), Numbered("mainPanel/AchievementBar{0:D2}", 4, "AchNameLabel", "percentLbl", "CompleteIcon")));
		ScreenTestKit.Show("AchievementsScreen");
		int count = 0;
		// Counts the achievements the screen lists: season-two-tagged ones count only while
		// season-two levels are enabled.
		foreach (Achievement achievement in Facades<AchievementsFacade>.Instance.AchievementLookup.Values)
		{
			count += (GameFacade.DO_ENABLE_SEASON_TWO_LEVELS || !achievement.HasTag("SeasonTwo")) ? 1 : 0;
		}
		// Ceiling of count over four bars per page; for example 9 achievements give (9 + 3) / 4 =
		// 3 pages.
		int pages = (count + 3) / 4;
		Assert.Equal("[1/" + count + "]", Text(screen, "mainPanel/backdrop/panelTitle/achieveCountLbl"));
		ScreenTestKit.Press(screen, "OnRightPressed");
		Assert.Equal("2/" + pages, Text(screen, "mainPanel/paginationBG/pageLbl"));
	}

	[Fact]
	public void HighscoresRightShowsTheFirstLevelsStatistics()
	{
		ScreenTestKit.Boot();
		// The first page shows the general statistics and one right press moves to the first
		// level, where this value of 4 should be among its six bars.
		Facades<StatisticsFacade>.Instance.modifyStat("City", "pickupsCollected", 4f);
		ScreenManagerHighscoresScreen screen = ScreenTestKit.MakeScreen<ScreenManagerHighscoresScreen>("HighScoresScreen", Paths(TitleBar, new[] { "paginationBG/pageLbl",
			"statsPanel/levelNamePanel/LevelName", "statsPanel/levelImage", "statsPanel/scrollButton", "statsPanel/scrollBarBg", "HiScoresButton/Label" },
			Numbered("paginationBG/paginationPage{0:D2}", 8, "currentPageIndicator"), Numbered("statsPanel/statArea/statBar_{0:D2}", 6, "AchNameLabel", "percentLbl")));
		ScreenTestKit.Show("HighScoresScreen");
		Assert.Equal("General", Text(screen, "statsPanel/levelNamePanel/LevelName"));
		ScreenTestKit.Press(screen, "OnRightPressed");
		Assert.Equal("City Streets", Text(screen, "statsPanel/levelNamePanel/LevelName"));
		List<string> shown = new List<string>();
		for (int i = 1; i <= 6; ++i)
		{
			shown.Add(Text(screen, string.Format("statsPanel/statArea/statBar_{0:D2}/AchNameLabel", i)) + "=" + Text(screen, string.Format("statsPanel/statArea/statBar_{0:D2}/percentLbl", i)));
		}
		Assert.Contains("Pick-ups collected=4", shown);
	}

	[Fact]
	public void QuestionPopUpShowsComingSoonAndOkGoesBack()
	{
		ScreenTestKit.Boot();
		ScreenManagerQuestionPopUp popUp = ScreenTestKit.MakeQuestionPopUp();
		ScreenTestKit.Show("OptionsScreen");
		// The type is chosen after the pop-up exists and before the link is followed; Run(1f) lets
		// the pop-up finish showing.
		ScreenManagerQuestionPopUp.setNextPopUpType(QuestionPopUpType.COMING_SOON);
		Facades<FlowFacade>.Instance.FollowLink("QuestionPopUp");
		Run(1f);
		Assert.Equal("Coming soon", Text(popUp, "contentPanel/innerImagePanel/innerPanelTitleBar/TitleLabel"));
		Assert.True(popUp.GetComponent<GUIEd_Screen>().GetGUIObject("OkButton").isActive);
		ScreenTestKit.Press(popUp, "OnOkPressed");
		Assert.Equal("OptionsScreen", Facades<FlowFacade>.Instance.CurrentLocation);
	}

	[Fact]
	public void QuestionPopUpTypeChosenBeforeTheScreenExistsShowsItsText()
	{
		ScreenTestKit.Boot();
		ScreenTestKit.Show("OptionsScreen");
		// Chosen before MakeQuestionPopUp, so the type has to survive the screen being created
		// afterwards.
		ScreenManagerQuestionPopUp.setNextPopUpType(QuestionPopUpType.SIGN_IN_FAIL);
		ScreenManagerQuestionPopUp popUp = ScreenTestKit.MakeQuestionPopUp();
		Facades<FlowFacade>.Instance.FollowLink("QuestionPopUp");
		Run(1f);
		Assert.Equal("Sign in", Text(popUp, "contentPanel/innerImagePanel/innerPanelTitleBar/TitleLabel"));
		Assert.Equal("Signing in failed.", Text(popUp, "contentPanel/labelOnly/Label"));
	}

	[Fact]
	public void QuestionPopUpSidekickRequestAcceptedShowsTheSentMessage()
	{
		ScreenTestKit.Boot();
		ScreenManagerQuestionPopUp popUp = ScreenTestKit.MakeQuestionPopUp();
		ScreenTestKit.Show("GameMenu");
		ScreenManagerQuestionPopUp.setNextPopUpType(QuestionPopUpType.SIDEKICK_REQUEST);
		Facades<FlowFacade>.Instance.FollowLink("QuestionPopUp");
		Run(1f);
		// Accepting replaces the request text with the sent message and brings up the Ok button.
		ScreenTestKit.Press(popUp, "OnAcceptPressed");
		Assert.Equal("Your request has been sent.", Text(popUp, "contentPanel/labelOnly/Label"));
		Assert.True(popUp.GetComponent<GUIEd_Screen>().GetGUIObject("OkButton").isActive);
	}

	[Fact]
	public void NotificationSlidesInWithItsTextThenSwitchesOffAndTheNextOneShows()
	{
		ScreenTestKit.Boot();
		ScreenManagerNotificationPopUp popUp = ScreenTestKit.MakeScreen<ScreenManagerNotificationPopUp>("NotificationPopUp",
			"Background/NotificationTitleLabel", "Background/NotificationSubTitleLabel");
		Facades<GameFacade>.Instance.displayItemNotification("Grenade");
		GUIScreenDock dock = Facades<GUILayoutFacade>.Instance.GetDock("NotificationPopUp");
		// The notification dock turns active on the next frame with the item's localised name.
		FrameDriver.Step(0.05f);
		Assert.True(dock.active);
		Assert.Equal(Facades<LocalisationFacade>.Instance.GetString("GameplayBonus/ItemGrenade"), Text(popUp, "Background/NotificationSubTitleLabel"));
		// Five seconds of frames let the notification switch itself off, after which a second item
		// must show again.
		Run(5f);
		Assert.False(dock.active);
		Facades<GameFacade>.Instance.displayItemNotification("HealthPickup");
		FrameDriver.Step(0.05f);
		Assert.True(dock.active);
		Assert.Equal(Facades<LocalisationFacade>.Instance.GetString("GameplayBonus/ItemHealth"), Text(popUp, "Background/NotificationSubTitleLabel"));
	}

	[Fact]
	public void IncentiveBadgesFollowTheirFlagsAndClearOnLeavingAScreen()
	{
		ScreenTestKit.Boot();
		ScreenManagerIncentivePopUp popUp = ScreenTestKit.MakeScreen<ScreenManagerIncentivePopUp>("IncentivePopUp", "incentive_1", "incentive_2", "incentive_3", "incentive_4", "incentive_5");
		MakeOptions();
		MakeBareScreen("IntroMenu");
		ScreenTestKit.Show("OptionsScreen");
		// Flag index 1 is expected to light the badge named incentive_2, while incentive_1 stays
		// off.
		ScreenManagerIncentivePopUp.DO_SHOW_INCENTIVES[1] = true;
		Assert.True(ScreenManagerIncentivePopUp.RefreshDisplay());
		GUIEd_Screen badges = popUp.GetComponent<GUIEd_Screen>();
		Assert.True(badges.GetGUIObject("incentive_2").isActive);
		Assert.False(badges.GetGUIObject("incentive_1").isActive);
		// Back leaves OptionsScreen for the bare IntroMenu made above, and leaving a screen clears
		// the badges.
		Facades<FlowFacade>.Instance.FollowLink("Back");
		Assert.False(badges.GetGUIObject("incentive_2").isActive);
	}

	[Fact]
	public void FadeInClearsTheOverlayWhenAScreenShows()
	{
		ScreenTestKit.Boot();
		// A new process in the engine: the dock an earlier test's screens cached is gone.
		typeof(ScreenManagerBase).GetField("fadeInScreenDock", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		ScreenManagerFadeIn fade = ScreenTestKit.MakeScreen<ScreenManagerFadeIn>("FadeIn", Images("Background"), "Background");
		MakeOptions();
		ScreenTestKit.Show("OptionsScreen");
		Assert.Equal(0f, fade.currentFadeAlpha);
		Assert.False(fade.GetComponentInChildren<MeshRenderer>().enabled);
	}

	[Fact]
	public void CopyrightSequenceEndsInTheIntroMenu()
	{
		// The screen is in the first scene, so it is there before the load has made the layout.
		FrameDriver.Reset();
		// Without a layout facade the first scene is built before any layout exists, and unlike
		// Boot no frames run here before the screen is made.
		Facades<GUILayoutFacade>.Register(null);
		FrameDriver.PlayerPrefsPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ScreenTests-" + System.Guid.NewGuid() + ".xml");
		FirstScene.Build();
		string[] logos = { "norvevanLogo", "legoLogo", "copyLabel", "copyLabel2", "Foreground", "LEGOid" };
		ScreenManagerCopyrightScreen screen = ScreenTestKit.MakeScreen<ScreenManagerCopyrightScreen>("CopyrightInfoScreen", Images(logos), logos);
		Run(20f);
		Assert.Equal("IntroMenu", Facades<FlowFacade>.Instance.CurrentLocation);
		// Unity's overloaded equality reports a destroyed component as null, so this checks the
		// screen was destroyed after the sequence.
		Assert.True(screen == null);
	}

	[Fact]
	public void SavingScreenSavesThenFollowsThePostSaveLink()
	{
		ScreenTestKit.Boot();
		ScreenTestKit.MakeScreen<ScreenManagerSavingScreen>("SavingScreen", "Label", "LoadingSpinner");
		MakeBareScreen("GameMenu");
		MakeBareScreen("LevelSelect");
		ScreenTestKit.Show("GameMenu");
		// The 70 gained here is saved by the SaveGame link; after spending it, LoadGame must
		// restore the saved 70.
		Facades<PlayerDataFacade>.Instance.changeCurrency(70);
		ScreenManagerSavingScreen.PostSaveLink = "LevelSelect";
		Facades<FlowFacade>.Instance.FollowLink("SaveGame");
		Run(1f);
		Assert.Equal("LevelSelect", Facades<FlowFacade>.Instance.CurrentLocation);
		// The saving screen must leave the audio listener unpaused when it is done.
		Assert.False(AudioListener.pause);
		Facades<PlayerDataFacade>.Instance.changeCurrency(-70);
		Facades<BrainUserAccountFacade>.Instance.LoadGame();
		Assert.Equal(70, Facades<PlayerDataFacade>.Instance.getCurrency());
	}

	[Fact]
	public void SavingScreenWithNoAudioResumesTheSoundAndFinishesLeaving()
	{
		ScreenTestKit.Boot();
		ScreenTestKit.MakeScreen<ScreenManagerSavingScreen>("SavingScreen", "Label", "LoadingSpinner");
		MakeBareScreen("GameMenu");
		ScreenTestKit.Show("GameMenu");
		// With no audio facade the save still has to finish, unpause the listener and clear the
		// incentive flag set below.
		Facades<AudioFacade>.Register(null);
		// With no post-save link, the flow is expected to return to GameMenu.
		ScreenManagerSavingScreen.PostSaveLink = null;
		ScreenManagerIncentivePopUp.DO_SHOW_INCENTIVES[1] = true;
		Facades<FlowFacade>.Instance.FollowLink("SaveGame");
		Run(1f);
		Assert.Equal("GameMenu", Facades<FlowFacade>.Instance.CurrentLocation);
		Assert.False(AudioListener.pause);
		Assert.False(ScreenManagerIncentivePopUp.DO_SHOW_INCENTIVES[1]);
	}
}
