using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstSceneLoadsTheTreeAndRegistersEveryFacade()
	{
		FrameDriver.Reset();
		FrameDriver.PlayerPrefsPath = Path.Combine(Path.GetTempPath(), "StartTests-" + System.Guid.NewGuid() + ".xml");
		FirstScene.Build();

		int frames = 0;
		do
		{
			FrameDriver.Step(0.05f);
		}
		while (!DeepThoughtBehaviour.IsLoadFinished && ++frames < 2000);

		Assert.True(DeepThoughtBehaviour.IsLoadFinished);
		DeepThoughtRoot root = DeepThoughtBehaviour.Instance.RootNeuron;
		Assert.Same(root, Facades<DeepThoughtRoot>.Instance);
		object[] facades =
		{
			Facades<AchievementsFacade>.Instance, Facades<AdFacade>.Instance, Facades<ArmourFacade>.Instance,
			Facades<AudioFacade>.Instance, Facades<BrainPurchaseFacade>.Instance, Facades<BrainUserAccountFacade>.Instance,
			Facades<ExpendableItemFacade>.Instance, Facades<FlowFacade>.Instance, Facades<GUILayoutFacade>.Instance,
			Facades<GUIRenderFacade>.Instance, Facades<GameFacade>.Instance, Facades<LEGOIDFacade>.Instance,
			Facades<LevelSettingsFacade>.Instance, Facades<LocalisationFacade>.Instance, Facades<PlayerDataFacade>.Instance,
			Facades<PlayerIncentiveFacade>.Instance, Facades<PurchaseFacade>.Instance, Facades<SaveDataFacade>.Instance,
			Facades<StatisticsFacade>.Instance, Facades<TermsAndConditionsFacade>.Instance, Facades<TrackingFacade>.Instance,
			Facades<UserAccountFacade>.Instance, Facades<UserInputFacade>.Instance, Facades<WeaponFacade>.Instance
		};
		foreach (object facade in facades)
		{
			Assert.Same(root, Assert.IsAssignableFrom<DeepThought.Neuron>(facade).getRoot());
		}
		Assert.NotNull(Facades<FlowFacade>.Instance.CurrentLocation);
	}
}
