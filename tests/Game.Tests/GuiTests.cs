/*
 * Exercises the GUI layer end to end. StartGui builds a DeepThought tree from TreeXml, initialises
 * it and hangs it on a host object whose Ticker updates the root every frame. Each test then adds
 * screens and objects, steps FrameDriver, and checks docks, laid-out bounds, input routing,
 * location changes, localised text and alerts. Screens are created before the first step, and
 * docks are switched on only after it. One test drives ObjectPositionManager without the tree, and
 * static switches a test changes are put back in finally blocks.
 */
using DeepThought;
using UnityEngine;
using Xunit;

public class GuiTests
{
	/// <summary>
	/// The smallest tree the GUI needs: empty tick, lateTick and events nodes; a layout facade with
	/// one font and an empty root; a render facade with one GUI camera; and a localisation facade
	/// set to EN_UK whose onLocalisationLoaded synapse forwards that message to /GUILayoutFacade.
	/// </summary>
	const string TreeXml = "<DeepThoughtRoot><tick/><lateTick/><events/>"
		+ "<GUILayoutFacade><fonts><GUIFont name=\"DefaultFont\" file=\"Fonts/DefaultFont\"/></fonts><root/></GUILayoutFacade>"
		+ "<GUIRenderFacade><guiCameras><camera name=\"gui00\"/></guiCameras></GUIRenderFacade>"
		+ "<LocalisationFacade><currentLanguage value=\"EN_UK\"/><useWarnings value=\"false\"/><useDoubleText value=\"false\"/><fontsets/>"
		+ "<Synapse name=\"onLocalisationLoaded\"><connection value=\"/GUILayoutFacade\"><onLocalisationLoaded/></connection></Synapse>"
		+ "<XMLLoader name=\"loader\" value=\"Localisation\"/></LocalisationFacade></DeepThoughtRoot>";

	/// <summary>
	/// Unity calls Update once per frame on each active component, so every stepped frame runs one
	/// update of the whole tree.
	/// </summary>
	class Ticker : MonoBehaviour
	{
		public DeepThoughtRoot root;

		void Update()
		{
			root.Update();
		}
	}

	/// <summary>
	/// Counts the messages the screen's GameObject receives by name, so tests can see which handler
	/// fired and how often.
	/// </summary>
	class ScreenHandlers : MonoBehaviour
	{
		public int plays;
		public int backs;
		public string[] location;

		void OnPlayPressed()
		{
			plays++;
		}

		void OnBackPressed()
		{
			backs++;
		}

		/// <summary>
		/// Keeps the array as sent; the location test expects the previous location and then the
		/// link, e.g. {"IntroMenu", "Play"}.
		/// </summary>
		void OnLocationChange(string[] previousAndLink)
		{
			location = previousAndLink;
		}
	}

	/// <summary>
	/// Resets the frame driver so no objects or time carry over from an earlier test. Application
	/// neurons are bound before the XML becomes a tree. Ticker is attached only after Initialise,
	/// so no frame updates a half-built root.
	/// </summary>
	static GUILayoutFacade StartGui()
	{
		FrameDriver.Reset();
		GameObject host = new GameObject("DeepThought");
		host.AddComponent<GameApplicationBinder>();
		host.SendMessage("BindApplicationNeurons");
		DeepThoughtRoot root = Neuron.generate(TreeXml) as DeepThoughtRoot;
		root.Initialise(null);
		host.AddComponent<Ticker>().root = root;
		return Facades<GUILayoutFacade>.Instance;
	}

	/// <summary>
	/// Names the object as Unity names an instantiated prefab; the dock is still looked up by the
	/// bare name, so "Menu(Clone)" registers as "Menu".
	/// </summary>
	static GUIEd_Screen MakeScreen(string name)
	{
		return new GameObject(name + "(Clone)").AddComponent<GUIEd_Screen>();
	}

	/// <summary>
	/// Width and height are stored as raw numbers; the caller may change their unit afterwards, as
	/// the layout test does with widthunit.
	/// </summary>
	static GUIEd_Object AddObject(GameObject parent, string name, float width, float height)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		GUIEd_Object o = go.AddComponent<GUIEd_Object>();
		o.width = width;
		o.height = height;
		return o;
	}

	/// <summary>
	/// Worked layout on a 1280-wide screen: the panel takes half the width at offset (10, 20), so
	/// it is 640 wide. The label is right-anchored, 30 wide, 5 in from the panel's right edge, so
	/// its left is 10 + 640 − 30 − 5 = 615 and it shares the panel's top of 20.
	/// </summary>
	[Fact]
	public void ScreenRegistersItsDockInactiveAndLaysOutItsObjects()
	{
		GUILayoutFacade layout = StartGui();
		GUIEd_Screen screen = MakeScreen("Menu");
		GUIEd_Object panel = AddObject(screen.gameObject, "Panel", 0.5f, 40);
		panel.widthunit = MeasurementUnit.Percent;
		panel.xoffset = 10;
		panel.yoffset = 20;
		GUIEd_Object label = AddObject(panel.gameObject, "Label", 30, 10);
		label.left = false;
		label.right = true;
		label.xoffset = 5;

		// This first frame is where the screen registers its dock, switched off, and lays out its
		// objects.
		FrameDriver.Step(0.02f);

		Assert.Same(screen._object, layout.GetDock("Menu"));
		Assert.False(screen._object.active);
		Assert.False(screen.gameObject.activeSelf);
		float panelWidth = layout.ScreenWidth * 0.5f;
		Assert.Equal(new Rect(10, 20, panelWidth, 40), panel._object.screenBounds);
		Assert.Equal(new Rect(10 + panelWidth - 35, 20, 30, 10), label._object.screenBounds);
	}

	/// <summary>
	/// Press and release take two routes. The press is a layout-facade message that forwards
	/// OnPlayPressed to the Menu screen's object. The release is a SignalSender calling
	/// OnBackPressed on it directly. The counts therefore show each route fired once, in its own
	/// phase.
	/// </summary>
	[Fact]
	public void PressAndReleaseReachTheScreensHandlersAndPressPlaysItsAnimation()
	{
		GUILayoutFacade layout = StartGui();
		GUIEd_Screen screen = MakeScreen("Menu");
		ScreenHandlers handlers = screen.gameObject.AddComponent<ScreenHandlers>();
		GUIEd_Object button = AddObject(screen.gameObject, "PlayButton", 100, 50);
		GUIEd_Event toScreen = new GUIEd_Event();
		toScreen.target = "/GUILayoutFacade";
		toScreen.message = "<sendMessageToScreen screen=\"Menu\" unityMessage=\"OnPlayPressed\"/>";
		button.onPressEvents = new GUIEd_Event[] { toScreen };
		ReceiverItem receiver = new ReceiverItem();
		receiver.receiver = screen.gameObject;
		receiver.action = "OnBackPressed";
		button.onReleaseSignals = new SignalSender();
		button.onReleaseSignals.receivers = new ReceiverItem[] { receiver };
		button.onPressAnimation = new AnimationClip();
		button.onPressAnimation.name = "Push";
		button.onPressAnimation.length = 1;
		FrameDriver.Step(0.02f);
		// The dock exists only after the first step, so it is switched on here.
		layout.GetDock("Menu").active = true;

		FrameInput press = new FrameInput();
		// Unity's mouse y counts up from the bottom, so ScreenHeight − 25 is 25 pixels below the
		// top, inside the 100 × 50 button at the top-left; x = 50 is its middle.
		press.mousePosition = new Vector3(50, layout.ScreenHeight - 25, 0);
		press.mouseDown = true;
		FrameDriver.Step(0.02f, press);
		Assert.Equal(1, handlers.plays);
		Assert.Equal(0, handlers.backs);
		// The clip lasts one second, so it is still playing after a 0.02 s frame.
		Assert.True(button.OnGetAnimPlaying());

		FrameInput release = new FrameInput();
		release.mousePosition = press.mousePosition;
		// This frame's input has mouseDown left false, which the button takes as the release.
		FrameDriver.Step(0.02f, release);
		Assert.Equal(1, handlers.backs);
	}

	[Fact]
	public void LocationChangeSwapsTheActiveDock()
	{
		GUILayoutFacade layout = StartGui();
		GUIEd_Screen from = MakeScreen("IntroMenu");
		GUIEd_Screen to = MakeScreen("LevelSelect");
		ScreenHandlers handlers = to.gameObject.AddComponent<ScreenHandlers>();
		FrameDriver.Step(0.02f);
		layout.GetDock("IntroMenu").active = true;

		// No frame is stepped after the message, so the dock swap and the OnLocationChange call
		// complete within message itself.
		layout.message("<onLocationChange><currentLocation value=\"LevelSelect\"/><previousLocation value=\"IntroMenu\"/><link value=\"Play\"/></onLocationChange>");

		Assert.False(from._object.active);
		Assert.False(from.gameObject.activeSelf);
		Assert.True(to._object.active);
		Assert.True(to.gameObject.activeSelf);
		Assert.Equal(new string[] { "IntroMenu", "Play" }, handlers.location);
	}

	[Fact]
	public void ButtonBuiltFromMarkupSendsItsPressEvents()
	{
		GUILayoutFacade layout = StartGui();
		GUIEd_Screen screen = MakeScreen("Menu");
		ScreenHandlers handlers = screen.gameObject.AddComponent<ScreenHandlers>();
		FrameDriver.Step(0.02f);
		GUIScreenDock dock = layout.GetDock("Menu");
		// dock.add returns the new uiobj node, which is then sent initialise with "down" before
		// the dock is switched on; its onPress synapse carries the same sendMessageToScreen as the
		// component-built button.
		dock.add("<uiobj name=\"Play\"><button name=\"button\" relay=\"tick\"><Synapse name=\"onPress\">"
			+ "<connection value=\"/GUILayoutFacade\"><sendMessageToScreen screen=\"Menu\" unityMessage=\"OnPlayPressed\"/></connection>"
			+ "</Synapse></button></uiobj>").message(Extensions.CreateMessage("initialise", "down"));
		dock.active = true;

		FrameInput press = new FrameInput();
		// 50 pixels below the top of the screen, at x = 50.
		press.mousePosition = new Vector3(50, layout.ScreenHeight - 50, 0);
		press.mouseDown = true;
		// Off, so no button an earlier test left claimed blocks this one.
		GUIInputButton.UIOneButtonMode = false;
		try
		{
			FrameDriver.Step(0.02f, press);
		}
		finally
		{
			// Restored in finally so a failing step cannot leave one-button mode off for later
			// tests.
			GUIInputButton.UIOneButtonMode = true;
		}

		Assert.Equal(1, handlers.plays);
	}

	[Fact]
	public void ObjectAtTheRootSizesAgainstTheScreen()
	{
		GUILayoutFacade layout = StartGui();
		GUIEd_Object loose = new GameObject("Loose").AddComponent<GUIEd_Object>();
		loose.widthunit = MeasurementUnit.Percent;
		loose.width = 0.5f;

		// Called directly with no parent object and the facade's root node, so the percent width
		// resolves against Screen.width: 0.5 of 1280 gives 640.
		loose.Refresh(null, layout.getChild("root"));

		Assert.Equal(Screen.width * 0.5f, loose._object.screenBounds.width);
	}

	/// <summary>
	/// With the low-memory flag on, entering a solo screen frees every other dock, including
	/// Options, which was never active.
	/// </summary>
	[Fact]
	public void LowMemorySoloLocationFreesEveryOtherDock()
	{
		GUILayoutFacade layout = StartGui();
		GUIEd_Screen intro = MakeScreen("IntroMenu");
		GUIEd_Screen options = MakeScreen("Options");
		GUIEd_Screen levels = MakeScreen("LevelSelect");
		levels.solo = true;
		FrameDriver.Step(0.02f);
		layout.GetDock("IntroMenu").active = true;

		GameFacade.IS_LOW_MEMORY_MODE = true;
		try
		{
			layout.message("<onLocationChange><currentLocation value=\"LevelSelect\"/><previousLocation value=\"IntroMenu\"/><link value=\"Play\"/></onLocationChange>");
		}
		finally
		{
			GameFacade.IS_LOW_MEMORY_MODE = false;
		}

		Assert.False(intro._object.Alive);
		Assert.False(options._object.Alive);
		Assert.True(levels._object.active);
	}

	[Fact]
	public void SlotGlideEndsAtItsTargetWithTheObjectKeepingItsOffset()
	{
		// Only the frame driver is reset; no GUI tree is needed here.
		FrameDriver.Reset();
		GameObject slot = new GameObject("Slot");
		GameObject hero = new GameObject("Hero");
		hero.AddComponent<ObjectPositionOffset>().offset = new Vector3(0, 1, 0);
		hero.transform.position = new Vector3(0, 1, 0);
		ObjectPositionManager slotManager = new ObjectPositionManager(slot.transform);
		slotManager.manageNewGameObject(hero);

		// The glide lasts 0.3 s, and ten 0.05 s frames give 0.5 s, so it must be over. The hero
		// started at the slot plus its (0, 1, 0) offset, so it must end at (4, 0, 0) + (0, 1, 0) =
		// (4, 1, 0).
		slotManager.moveToNewLocalPosition(new Vector3(4, 0, 0), 0.3f);
		for (int i = 0; i < 10; i++)
		{
			FrameDriver.Step(0.05f);
			// Nothing else updates the manager, so it is advanced by hand after every frame.
			slotManager.update();
		}

		Assert.True(Vector3.Distance(new Vector3(4, 0, 0), slot.transform.localPosition) < 0.001f);
		Assert.True(Vector3.Distance(new Vector3(4, 1, 0), hero.transform.position) < 0.001f);
	}

	[Fact]
	public void TextIdResolvesUnderTheScreensLocalisationRootOrShowsAsWritten()
	{
		StartGui();
		GUIEd_Screen screen = MakeScreen("QuestionPopUp");
		screen.localisationRoot = "QuestionPopUp";
		GUIEd_Object title = AddObject(screen.gameObject, "Title", 200, 40);
		title.textid = "WhichProgressTitle";
		FrameDriver.Step(0.02f);

		// The id is looked up under the screen's localisationRoot, and the EN_UK text must come
		// back.
		Assert.Equal("Which progress?", title._object.textData.text);

		title.textid = "[3/9]";
		// Re-reads textid at once; "[3/9]" is not a known id, so it is expected back as written.
		title.PollTextProperties();
		Assert.Equal("[3/9]", title._object.textData.text);
	}

	/// <summary>
	/// Input is switched off before the alert, so the final checks show that accepting both runs
	/// the callback and turns interactive back on. Only the accept choice is named; the refuse one
	/// has a null name.
	/// </summary>
	[Fact]
	public void AnsweredAlertRunsItsAcceptCallbackAndRestoresInput()
	{
		GUILayoutFacade layout = StartGui();
		ExternalMessageHandler handler = new GameObject("ExternalMessageHandler").AddComponent<ExternalMessageHandler>();
		bool accepted = false;
		handler.userNotificationCallback_accept.callback = delegate { accepted = true; };
		handler.userNotificationCallback_accept.name = "OK";
		handler.userNotificationCallback_refuse.name = null;
		layout.interactive = false;

		handler.ShowAlert("Title", "Body");
		Assert.False(accepted);

		// Delivered by name as a Unity message to the handler's object, the way an answered alert
		// arrives.
		FrameDriver.SendMessageToObject("ExternalMessageHandler", "OnAlertAccepted", string.Empty);
		Assert.True(accepted);
		Assert.True(layout.interactive);
	}
}
