using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using DeepThought;
using StateServiceStandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// Account, online save, codes, purchases and tracking, with sign-in switched on and the
/// state-service stand-in answering on the address the account settings give.
/// </summary>
public class OnlineTests : IDisposable
{
	private static readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "OnlineTests.prefs");

	private readonly bool[] _flags = { GameFacade.DO_ENABLE_SIGN_IN, GameFacade.DO_ENABLE_ANALYTICS, GameFacade.DO_ENABLE_UPGRADES, GameFacade.DO_ENABLE_ALL_UPGRADES_BY_DEFAULT };
	private readonly StateServer _server = new StateServer();
	private readonly int _port;

	public OnlineTests()
	{
		GameFacade.DO_ENABLE_SIGN_IN = true;
		GameFacade.DO_ENABLE_ANALYTICS = true;
		GameFacade.DO_ENABLE_UPGRADES = false;
		GameFacade.DO_ENABLE_ALL_UPGRADES_BY_DEFAULT = false;
		File.Delete(PrefsFile);
		_port = _server.Start(0);
		StartGame();
	}

	public void Dispose()
	{
		_server.Dispose();
		GameFacade.DO_ENABLE_SIGN_IN = _flags[0];
		GameFacade.DO_ENABLE_ANALYTICS = _flags[1];
		GameFacade.DO_ENABLE_UPGRADES = _flags[2];
		GameFacade.DO_ENABLE_ALL_UPGRADES_BY_DEFAULT = _flags[3];
	}

	/// <summary>
	/// A start of the game on this device: the root tree as DeepThoughtBehaviour builds it, then the
	/// device bridge; nothing cached from an earlier start. The account settings' address is given
	/// the stand-in's port.
	/// </summary>
	private void StartGame()
	{
		StateService.clearCache();
		TestTree.Build("OnlineTests");
		new GameObject("ExternalMessageHandler").AddComponent<ExternalMessageHandler>();
		LUFConfig config = Facades<LEGOIDFacade>.Instance.GetConfigFromNeuron(Facades<UserAccountFacade>.Instance.checkSignInCallback);
		config.url = new UriBuilder(config.url) { Port = _port }.Uri.AbsoluteUri;
	}

	private static void RunUntil(Func<bool> done)
	{
		for (int frame = 0; frame < 500 && !done(); frame++)
		{
			FrameDriver.Step(0.02f);
			Thread.Sleep(10);
		}
		Assert.True(done());
	}

	/// <summary>
	/// Signs in, or only checks the sign-in, as the screens do, and tells which callback answered.
	/// </summary>
	private static bool SignIn(bool checkOnly)
	{
		bool? signedIn = null;
		BrainUserAccountFacade account = Facades<BrainUserAccountFacade>.Instance;
		if (checkOnly)
		{
			account.CheckSignIn(() => signedIn = true, () => signedIn = false);
		}
		else
		{
			account.SignIn(() => signedIn = true, () => signedIn = false);
		}
		RunUntil(() => signedIn != null);
		return signedIn.Value;
	}

	[Fact]
	public void SignInOpensASessionTheCheckThenFinds()
	{
		Assert.False(SignIn(true));

		Assert.True(SignIn(false));
		Assert.True(Facades<BrainUserAccountFacade>.Instance.isSignedIn);
		Assert.Equal("player", StateService.Username);

		Assert.True(SignIn(true));
	}

	[Fact]
	public void SavedStateLoadsBackIntoAFreshTree()
	{
		Assert.True(SignIn(false));
		Facades<PlayerDataFacade>.Instance.currentArmour = "Armour_07";
		bool? saved = null;
		Facades<BrainUserAccountFacade>.Instance.SaveGame(success => saved = success);
		RunUntil(() => saved != null);
		Assert.True(saved.Value);

		StartGame();
		Assert.NotEqual("Armour_07", Facades<PlayerDataFacade>.Instance.currentArmour);
		Assert.True(SignIn(true));
		Assert.Equal("Armour_07", Facades<PlayerDataFacade>.Instance.currentArmour);
	}

	[Fact]
	public void KeepingThisDevicesProgressAtSignInAnswersNoEarlierSave()
	{
		Assert.True(SignIn(false));
		StartGame();
		int answers = 0;
		Facades<BrainUserAccountFacade>.Instance.SaveGame(success => answers++);
		Facades<PlayerDataFacade>.Instance.changeCurrency(10);
		Facades<BrainUserAccountFacade>.Instance.CheckSignIn(delegate { }, delegate { });
		RunUntil(() => ExternalMessageHandler.Instance.userNotificationCallback_accept.callback != null);
		StateService.clearCache();
		// This device's progress, then the confirmation; its save is cached once answered.
		FrameDriver.SendMessageToObject("ExternalMessageHandler", "OnAlertAccepted", string.Empty);
		FrameDriver.SendMessageToObject("ExternalMessageHandler", "OnAlertAccepted", string.Empty);
		FieldInfo cache = typeof(AStateServiceRequest).GetField("stateDictionary", BindingFlags.NonPublic | BindingFlags.Static);
		RunUntil(() => ((Dictionary<string, string>)cache.GetValue(null)).Count > 0);
		Assert.Equal(1, answers);
	}

	[Fact]
	public void MetricsReachTheTrackersWhileAnalyticsAreOn()
	{
		TrackingFacade tracking = Facades<TrackingFacade>.Instance;
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			GameFacade.DO_ENABLE_ANALYTICS = false;
			tracking.LogCustomMetric("EndLevel");
			Assert.DoesNotContain("EndLevel", log.ToString());
			GameFacade.DO_ENABLE_ANALYTICS = true;
			tracking.LogCustomMetric("EndLevel");
			Assert.Contains("EndLevel", log.ToString());
		}
		finally
		{
			Console.SetOut(console);
		}
	}
}
