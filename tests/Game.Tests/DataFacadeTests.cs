/*
 * Exercises the game's data facades on a root tree rebuilt by TestTree in every test: screen flow,
 * the rate-app prompt, currency, saving and loading, achievements, wave locking and medals, and
 * audio volume and real time. Each test calls BuildRoot first and then reaches the facades through
 * the process-wide Facades<T>.Instance slots that the build fills. The rate-app and save/load
 * tests first delete a prefs file in the temp folder. Messages that facades send out are caught by
 * Listener, which keeps them in arrival order.
 */
using System.Collections.Generic;
using System.IO;
using DeepThought;
using UnityEngine;
using Xunit;

public class DataFacadeTests
{
	/// <summary>Keeps the messages sent to it.</summary>
	private class Listener : Neuron
	{
		/// <summary>
		/// Every message item received, in arrival order; the result item is not kept.
		/// </summary>
		public List<Neuron> received = new List<Neuron>();
		/// <summary>
		/// A null parent keeps the listener outside the root tree.
		/// </summary>
		public Listener() : base(null) { }
		public override void onMessage(Neuron messageItem, Neuron resultItem) { received.Add(messageItem); }
	}

	/// <summary>
	/// Prefs file in the temp folder, deleted at the start of the rate-app and save/load tests.
	/// </summary>
	private static readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "DataFacadeTests.prefs");

	/// <summary>
	/// Builds the root tree as DeepThoughtBehaviour does: the game's binder, then the root XML,
	/// then initialise.
	/// </summary>
	private static DeepThoughtRoot BuildRoot()
	{
		// Gives a fresh tree; the save/load test relies on currency reading 0 after a second
		// build.
		DeepThoughtRoot root = TestTree.Build("DataFacadeTests");
		// Set after the build, so the saves and loads that follow use this key.
		SaveDataFacade.TITLE_SAVE_KEY = "dataFacadeTests";
		return root;
	}

	[Fact]
	public void FlowFollowsLinksAndGoesBack()
	{
		BuildRoot();
		// FlowLoader needs a GameObject host; the listener is added before SetStartLocation so the
		// start and each later move reach it.
		FlowLoader loader = new GameObject("DeepThought").AddComponent<FlowLoader>();
		loader.Initialise();
		FlowFacade flow = Facades<FlowFacade>.Instance;
		Listener screens = new Listener();
		flow.AddLocationChangeTarget(screens);
		loader.SetStartLocation();

		// LoadComplete from the start leads to IntroMenu, and Play from there leads to GameMenu,
		// as the asserts show.
		flow.FollowLink("LoadComplete");
		flow.FollowLink("Play");
		Assert.Equal("GameMenu", flow.CurrentLocation);
		Assert.Equal("IntroMenu", flow.PreviousLocation);
		// The last recorded message describes the latest move: new location, old location and the
		// link that was followed.
		Neuron change = screens.received[screens.received.Count - 1];
		Assert.Equal("onLocationChange", change.getName());
		Assert.Equal(new[] { "GameMenu", "IntroMenu", "Play" }, new[] { change.getText("currentLocation"), change.getText("previousLocation"), change.getText("link") });

		// GoBack walks the history: after QuestionPopUp, the first step back gives GameMenu and
		// the second gives IntroMenu.
		flow.FollowLink("QuestionPopUp");
		flow.GoBack(string.Empty);
		Assert.Equal("GameMenu", flow.CurrentLocation);
		flow.GoBack(string.Empty);
		Assert.Equal("IntroMenu", flow.CurrentLocation);

		// An unknown link leaves the location unchanged rather than throwing.
		flow.FollowLink("No Such Link");
		Assert.Equal("IntroMenu", flow.CurrentLocation);
	}

	[Fact]
	public void RateAppAsksWithTheStoreAddressAndAcceptingCountsAsRated()
	{
		File.Delete(PrefsFile);
		BuildRoot();
		// The object's name is what FrameDriver.SendMessageToObject uses to find the handler.
		new GameObject("ExternalMessageHandler").AddComponent<ExternalMessageHandler>();
		UserAccountFacade account = Facades<UserAccountFacade>.Instance;
		// rateUrl's value names its child page, which holds the address the prompt uses.
		account.add("<rateUrl value='page'><page value='http://127.0.0.1/rate'/></rateUrl>");

		account.RateApp("Other.RateThisGameTitle", "Other.RateThisGame", "Lure.OK", "Other.Cancel", UserAccountFacade.RateAppType.ShowNow);
		// Simulates the user accepting the alert; acceptance is stored as userHasRated under
		// userAccountRateApp.
		FrameDriver.SendMessageToObject("ExternalMessageHandler", "OnAlertAccepted", string.Empty);
		Assert.Equal("true", SaveDataFacade.GetLocalSaveData("userAccountRateApp", "userHasRated"));
	}

	[Fact]
	public void CurrencyIsSpentButNeverOverspent()
	{
		BuildRoot();
		PlayerDataFacade player = Facades<PlayerDataFacade>.Instance;
		// Starting from 100, spending 150 fails and leaves 100, while spending exactly 100
		// succeeds and reaches 0.
		player.changeCurrency(100);
		Assert.False(player.changeCurrency(-150));
		Assert.Equal(100, player.getCurrency());
		Assert.True(player.changeCurrency(-100));
		Assert.Equal(0, player.getCurrency());
	}

	[Fact]
	public void SavedDataLoadsIntoAFreshTree()
	{
		File.Delete(PrefsFile);
		BuildRoot();
		// Four kinds of state change before the save: currency, armour, an unlocked category and a
		// stat.
		Facades<PlayerDataFacade>.Instance.changeCurrency(70);
		Facades<PlayerDataFacade>.Instance.currentArmour = "Armour_07";
		Facades<PlayerDataFacade>.Instance.unlockLevelCategory("levelPackOne");
		Facades<StatisticsFacade>.Instance.modifyStat("City", "progress", 3f);
		// The callback is ignored; the asserts after the rebuild rely on the save being done when
		// SaveGame returns.
		Facades<BrainUserAccountFacade>.Instance.SaveGame(success => { });

		// The rebuild drops the in-memory values, which the zero currency confirms before LoadGame
		// restores them.
		BuildRoot();
		Assert.Equal(0, Facades<PlayerDataFacade>.Instance.getCurrency());
		Facades<BrainUserAccountFacade>.Instance.LoadGame();
		Assert.Equal(70, Facades<PlayerDataFacade>.Instance.getCurrency());
		Assert.Equal("Armour_07", Facades<PlayerDataFacade>.Instance.currentArmour);
		Assert.Contains("levelPackOne", Facades<PlayerDataFacade>.Instance.getLevelCategories(true));
		Assert.Equal(3f, Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer("City", "progress").StatValue);
	}

	[Fact]
	public void StatChangeCompletesAnAchievement()
	{
		BuildRoot();
		Listener game = new Listener();
		// The listener receives the achievement notice, whose achievementName text is checked
		// below.
		Facades<AchievementsFacade>.Instance.RegisterNotificationObject(game);
		Achievement waiting = Facades<AchievementsFacade>.Instance.GetAchievementByKey("Global.TheWaitingGame");
		Assert.False(waiting.HasCompleted);

		// One step on theWaitingGame completes the achievement, and its reward leaves 50 currency
		// on a fresh tree.
		Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer("Global", "theWaitingGame").modifyStat(1);

		Assert.True(waiting.HasCompleted);
		Assert.Equal("Global.TheWaitingGame", game.received[0].getText("achievementName"));
		Assert.Equal(50, Facades<PlayerDataFacade>.Instance.getCurrency());
	}

	[Fact]
	public void WavesUnlockByProgressAndMedalsKeepTheBest()
	{
		BuildRoot();
		StatisticsFacade stats = Facades<StatisticsFacade>.Instance;
		PlayerDataFacade player = Facades<PlayerDataFacade>.Instance;
		// With no progress only wave 1 is open; each point of City progress opens one more wave.
		Assert.False(player.getIsWaveLocked(1, "City"));
		Assert.True(player.getIsWaveLocked(2, "City"));

		stats.modifyStat("City", "progress", 1f);
		Assert.False(player.getIsWaveLocked(2, "City"));
		Assert.True(player.getIsWaveLocked(3, "City"));
		stats.modifyStat("City", "progress", 1f);
		// A progress value of 2 maps to wave 1.5 under City's settings.
		Assert.Equal(1.5f, Facades<LevelSettingsFacade>.Instance.getWaveByProgress("City", 2f));

		// A medal keeps its best value: a change of -1 after reaching 3 still reads 3.
		stats.modifyStat("City", "wave01", 3f);
		stats.modifyStat("City", "wave01", -1f);
		Assert.Equal(3f, stats.getStatisticForCurrentPlayer("City", "wave01").StatValue);
	}

	[Fact]
	public void VolumeStaysInItsBoundsAndRealTimeRunsWhilePaused()
	{
		DeepThoughtRoot root = BuildRoot();
		AudioFacade audio = Facades<AudioFacade>.Instance;
		// Music volume is capped at 0.4, so 2 reads back as 0.4; sfx volume is floored at 0.
		audio.musicVolume = 2f;
		Assert.Equal(0.4f, audio.musicVolume, 4);
		audio.sfxVolume = -0.05f;
		Assert.Equal(0f, audio.sfxVolume);

		// With time scale 0, one 0.25 s frame still gives REAL_DELTA_TIME 0.25 after root.Update,
		// so it follows unscaled time.
		Time.timeScale = 0f;
		FrameDriver.Step(0.25f);
		root.Update();
		Assert.Equal(0.25f, AudioFacade.REAL_DELTA_TIME, 3);
	}
}
