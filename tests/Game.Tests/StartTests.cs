/*
 * Drives the first scene frame by frame until the DeepThought tree finishes loading, then checks
 * that the loaded root and every listed facade resolve to that same tree.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstSceneLoadsTheTreeAndRegistersEveryFacade()
	{
		FrameDriver.Reset();
		FrameDriver.PlayerPrefsPath = Path.Combine(Path.GetTempPath(), "StartTests-PlayerPrefs.xml");
		// Deleting the prefs file first makes each run start from empty saved data rather than
		// from what an earlier run left.
		File.Delete(FrameDriver.PlayerPrefsPath);
		FirstScene.Build();

		// Each frame advances 0.05 seconds, and the loop stops after at most 2000 frames (100
		// simulated seconds), so a stalled load fails the assert instead of hanging.
		int frames = 0;
		do
		{
			FrameDriver.Step(0.05f);
		}
		while (!DeepThoughtBehaviour.IsLoadFinished && ++frames < 2000);

		Assert.True(DeepThoughtBehaviour.IsLoadFinished);
		DeepThoughtRoot root = DeepThoughtBehaviour.Instance.RootNeuron;
		Assert.Same(root, Facades<DeepThoughtRoot>.Instance);
		System.Type[] facades =
		{
			typeof(AchievementsFacade), typeof(AdFacade), typeof(ArmourFacade), typeof(AudioFacade), typeof(BrainPurchaseFacade),
			typeof(BrainUserAccountFacade), typeof(ExpendableItemFacade), typeof(FlowFacade), typeof(GUILayoutFacade),
			typeof(GUIRenderFacade), typeof(GameFacade), typeof(LEGOIDFacade), typeof(LevelSettingsFacade), typeof(LocalisationFacade),
			typeof(PlayerDataFacade), typeof(PlayerIncentiveFacade), typeof(PurchaseFacade), typeof(SaveDataFacade),
			typeof(StatisticsFacade), typeof(TermsAndConditionsFacade), typeof(TrackingFacade), typeof(UserAccountFacade),
			typeof(UserInputFacade), typeof(WeaponFacade)
		};
		foreach (System.Type type in facades)
		{
			// Facades<T> is generic, so reflection closes it over each listed type and reads its
			// static Instance; a value that is not a Neuron becomes null.
			DeepThought.Neuron facade = typeof(Facades<>).MakeGenericType(type).GetProperty("Instance").GetValue(null) as DeepThought.Neuron;
			Assert.True(facade != null && facade.getRoot() == root, type.Name + " is not registered from the loaded tree");
		}
		Assert.NotNull(Facades<FlowFacade>.Instance.CurrentLocation);
	}
}
