/*
 * Tests the DeepThought node tree: building neurons from XML, reading them by path, sending
 * messages down the tree, change notices going up, tick relays run by the root, synapses, the
 * application factory, encrypted neurons, merging, the XML loader and the uplink inspector.
 * Recorder writes each message and change it sees into a list shared by the test, so the order of
 * entries shows the order of visits. Bind resets the frame driver and binds the game's neuron
 * types through a DeepThought host; tests that need typed nodes such as TransformNeuron,
 * EncryptedNeuron or UplinkFacade call it first.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using DeepThought;
using UnityEngine;
using Xunit;

public class DeepThoughtTests
{
	/// <summary>
	/// Logs "name:message" for each message and "name changed path" for each change into the shared
	/// list.
	/// </summary>
	class Recorder : NeuronEx
	{
		public readonly List<string> log;
		/// <summary>
		/// The last message item received, so its fields can be checked.
		/// </summary>
		public Neuron last;
		/// <summary>
		/// Value that onChange returns; false unless a test sets it.
		/// </summary>
		public bool stopChanges;

		public Recorder(Neuron parent, string name, List<string> log) : base(parent, Named(name))
		{
			this.log = log;
		}

		/// <summary>
		/// Creation parameters that carry only the name, for the base constructor.
		/// </summary>
		static CreationParameters Named(string name)
		{
			CreationParameters p = new CreationParameters();
			p.name = name;
			return p;
		}

		public override void onMessage(Neuron messageItem, Neuron resultItem)
		{
			log.Add(getName() + ":" + messageItem.getName());
			last = messageItem;
		}

		public override bool onChange(string changePath)
		{
			log.Add(getName() + " changed " + changePath);
			return stopChanges;
		}
	}

	/// <summary>
	/// Resets the frame driver, then asks a new DeepThought host to bind the neuron types; the
	/// fonts list is set to an empty list before the message is sent.
	/// </summary>
	static void Bind()
	{
		FrameDriver.Reset();
		GameObject host = new GameObject("DeepThought");
		host.AddComponent<GameApplicationBinder>().fonts = new List<FontPack>();
		host.SendMessage("BindApplicationNeurons");
	}

	[Fact]
	public void TreeFromXmlIsReadBackByPathAndValue()
	{
		// Attributes become child neurons: API_Key is read as a child of iab, while the element
		// text becomes Text.
		Neuron root = Neuron.generate("<Neuron name='game'><settings><iab API_Key='k1'>GBP</iab></settings>"
			+ "<fonts><latin values='EN_UK,FR'/></fonts><speed value='2.5'/><link value='/settings/iab'/></Neuron>");

		Neuron iab = root.getNeuron("settings/iab");
		Assert.Equal("GBP", iab.Text);
		Assert.Equal("k1", iab.getNeuron("API_Key").Value.String);
		Assert.Equal("/settings/iab", iab.getPath());
		// A path starting with / resolves from the root, whichever node it is asked from.
		Assert.Same(iab, root.getNeuron("fonts/latin").tryGetNeuron("/settings/iab"));
		// getNeuronRef follows the path stored in link's value to the node itself.
		Assert.Same(iab, root.getNeuronRef("link"));
		Assert.Equal(2.5f, root.getNumber("speed"));
		// values='EN_UK,FR' is split on the comma: index 1 is FR and index 2 is past the end,
		// which gives null.
		Assert.Equal("FR", root.getNeuron("fonts/latin").tryGetValue(1).getText());
		Assert.Null(root.getNeuron("fonts/latin").tryGetValue(2));
		// tryGetNeuron and getChild give null for missing names.
		Assert.Null(root.tryGetNeuron("settings/missing"));
		Assert.Null(root.getChild("missing"));

		// setValue creates the missing sound and volume nodes along the path.
		root.setValue("settings/sound/volume", 0.5f);
		Assert.Equal(0.5f, root.getNeuron("settings/sound/volume").Number);
	}

	[Fact]
	public void MessageDownVisitsLiveDescendantsInDocumentOrder()
	{
		List<string> log = new List<string>();
		Recorder top = new Recorder(null, "top", log);
		Recorder a = new Recorder(top, "a", log);
		Recorder a1 = new Recorder(a, "a1", log);
		new Recorder(top, "b", log);
		// DOWN_STRING passes the message to every live descendant; the tick below is sent without
		// it and stops at top.
		Neuron activate = Extensions.CreateMessage(Neuron.ACTIVATE_STRING, Neuron.DOWN_STRING);

		top.message(activate);
		top.message(Extensions.CreateMessage(Neuron.TICK_STRING));
		// Depth first in document order: a1 comes before b, and the tick reaches only top.
		Assert.Equal(new[] { "top:activate", "a:activate", "a1:activate", "b:activate", "top:tick" }, log);
		// Sending leaves the message as it was: it keeps its one child and gains no parent.
		Assert.Equal(1, activate.numChildren);
		Assert.Null(activate.getParent());

		log.Clear();
		// Killing a removes it from top and marks its child dead, so the resend skips both.
		a.kill();
		top.message(activate);
		Assert.Equal(new[] { "top:activate", "b:activate" }, log);
		Assert.Equal(1, top.numChildren);
		Assert.False(a1.Alive);
	}

	[Fact]
	public void ChangeBubblesUpUntilHandledButNotWhileBuilding()
	{
		Bind();
		GameObject cube = new GameObject("Cube");
		List<string> log = new List<string>();
		Recorder top = new Recorder(null, "top", log);
		// A RequirementNode throws on a change until its requirement is set, so building must not raise one.
		top.add("<Neuron name='n'><leaf/><TransformNeuron name='t' value='Cube'><VectorNeuron name='position' x='1' y='2' z='3'/></TransformNeuron>"
			+ "<RequirementNode name='req' value='0'/></Neuron>");
		Assert.Empty(log);

		// Setting the text on n/leaf reaches top, with the path given relative to top.
		top.getNeuron("n/leaf").Text = "v";
		Assert.Equal(new[] { "top changed n/leaf" }, log);

		// After initialise, t drives the transform of the object named in its value, Cube.
		top.message(Extensions.CreateMessage(Neuron.INITIALISE_STRING, Neuron.DOWN_STRING));
		log.Clear();
		((VectorNeuron)top.getNeuron("n/t/position")).x = 5f;
		// Setting x moves the Cube's local position and keeps y and z; this change is not reported
		// to top.
		Assert.Equal(new Vector3(5f, 2f, 3f), cube.transform.localPosition);
		Assert.Empty(log);
	}

	[Fact]
	public void TickRelaysRunThroughRootAndDropKilledTargets()
	{
		Bind();
		// The tick and lateTick children hold the relays that Update and LateUpdate run.
		DeepThoughtRoot root = Neuron.generate("<DeepThoughtRoot><tick/><lateTick/><events/></DeepThoughtRoot>") as DeepThoughtRoot;
		List<string> log = new List<string>();
		Recorder a = new Recorder(root, "a", log);
		// A relay child with TICK_STRING joins the tick list at Initialise; those with lateTick
		// join the late list.
		a.addChild("relay", Neuron.TICK_STRING);
		Recorder b = new Recorder(root, "b", log);
		b.addChild("relay", Neuron.TICK_STRING);
		Recorder c = new Recorder(root, "c", log);
		c.addChild("relay", "lateTick");
		Recorder d = new Recorder(root, "d", log);
		d.addChild("relay", "lateTick");

		root.Initialise(null);
		log.Clear();
		root.Update();
		root.LateUpdate();
		// Within each list the relay added last runs first: b before a, and d before c.
		Assert.Equal(new[] { "b:tick", "a:tick", "d:lateTick", "c:lateTick" }, log);
		log.Clear();

		a.kill();
		// The killed target's relay is dropped on the next Update, which leaves one in the tick
		// list.
		root.Update();
		Assert.Equal(1, root.GetTickRelayList().numChildren);

		log.Clear();
		root.Update();
		// Disabling b is logged as a change, and b gets no tick on the Update that follows.
		b.setValue(Neuron.ENABLED_STRING, false);
		root.Update();
		Assert.Equal(new[] { "b:tick", "b changed enabled" }, log);
	}

	[Fact]
	public void SynapseSendsItsMessagesToItsTargets()
	{
		Bind();
		List<string> log = new List<string>();
		// The target's value /screen names the receiver, and the target's child element is the
		// message sent to it.
		Neuron root = Neuron.generate("<Neuron><Synapse name='onPress'><target value='/screen'>"
			+ "<sendMessageToScreen screen='Options' unityMessage='OnShow'/></target></Synapse></Neuron>");
		Recorder screen = new Recorder(root, "screen", log);

		(root.getChild("onPress") as Synapse).Send();
		Assert.Equal(new[] { "screen:sendMessageToScreen" }, log);
		// The message arrives with its attributes, so screen reads Options.
		Assert.Equal("Options", screen.last.getText("screen"));
	}

	[Fact]
	public void ApplicationFactoryBuildsRegisteredKeys()
	{
		Bind();
		// Element names the binder registered build their own types; an unknown name such as
		// somethingElse gives a plain Neuron.
		Neuron root = Neuron.generate("<DeepThoughtRoot><EncryptedNeuron name='secret'><data value='abc'/></EncryptedNeuron>"
			+ "<StatNeuron name='stars' value='3'/><somethingElse name='x'/></DeepThoughtRoot>");

		Assert.IsType<DeepThoughtRoot>(root);
		EncryptedNeuron secret = root.getChild("secret") as EncryptedNeuron;
		Assert.Equal("abc", secret.getData());
		// getData returns abc even though the data child's Text reads empty.
		Assert.Equal(string.Empty, secret.getNeuron("data").Text);
		Assert.Equal(3, (root.getChild("stars") as StatNeuron).Value.Int);
		Assert.Equal(typeof(Neuron), root.getChild("x").GetType());
		// CreateNode maps relay to the Relay type.
		Assert.IsType<Relay>(Extensions.CreateNode("r", "relay"));
	}

	[Fact]
	public void EncryptedNeuronStartsEmptyAndHandsBackTextWithMarkupCharacters()
	{
		Bind();
		EncryptedNeuron secret = Neuron.generate("<DeepThoughtRoot><EncryptedNeuron name='secret'/></DeepThoughtRoot>").getChild("secret") as EncryptedNeuron;
		// An EncryptedNeuron built without data returns an empty string.
		Assert.Equal(string.Empty, secret.getData());

		secret.setData("a \"b\" <c> & d");
		Neuron result = new Neuron(null);
		// A getData message writes the data into the result's data child, with the quotes, angle
		// brackets and ampersand unchanged.
		secret.onMessage(Neuron.generate("<getData/>"), result);
		Assert.Equal("a \"b\" <c> & d", result.getText("data"));
	}

	[Fact]
	public void MergeAddsMissingNodesAndKeepsValues()
	{
		Neuron target = Neuron.generate("<Neuron><keep value='old'/><empty value=''/></Neuron>");
		// merge keeps existing non-empty values, fills empty ones and adds whole missing branches.
		target.merge("<Neuron><keep value='new'/><empty value='filled'/><added value='x'><deep value='y'/></added></Neuron>");

		Assert.Equal("old", target.getText("keep"));
		Assert.Equal("filled", target.getText("empty"));
		Assert.Equal("y", target.getText("added/deep"));

		Neuron copy = Neuron.generate("<Neuron/>");
		// merge also takes a Neuron and copies its nested nodes into the empty copy.
		copy.merge(target);
		Assert.Equal("y", copy.getText("added/deep"));
		Assert.Equal("old", copy.getText("keep"));
	}

	[Fact]
	public void XmlLoaderAddsTheResourceThroughTheHostAndTellsItsParent()
	{
		Bind();
		GameObject host = GameObject.Find("DeepThought");
		// The loader uses an XMLLoaderBehaviour on the DeepThought host; DeepThoughtBehaviour is
		// added disabled.
		host.AddComponent<XMLLoaderBehaviour>();
		host.AddComponent<DeepThoughtBehaviour>().enabled = false;
		List<string> log = new List<string>();
		Recorder owner = new Recorder(null, "owner", log);
		owner.add("<XMLLoader name='loader' value='Localisation'/>");

		owner.message(Extensions.CreateMessage(Neuron.INITIALISE_STRING, Neuron.DOWN_STRING));
		// Right after initialise the owner still holds only the loader, so the load finishes over
		// later frames.
		Assert.Equal(1, owner.numChildren);
		// After two frames the owner gets xmlLoadComplete, whose xml child refers to the new node
		// placed under the owner.
		FrameDriver.Step(0.02f);
		FrameDriver.Step(0.02f);

		Assert.Equal("xmlLoadComplete", owner.last.getName());
		Neuron loaded = owner.last.getNeuronRef("xml");
		Assert.Same(owner, loaded.getParent());
		Assert.Equal("OK", loaded.getText("Lure/OK/EN_UK"));
	}

	[Fact]
	public void UplinkSendsTheTreeToAConnectingInspector()
	{
		Bind();
		DeepThoughtRoot root = Neuron.generate("<DeepThoughtRoot><tick/><lateTick/><events/></DeepThoughtRoot>") as DeepThoughtRoot;
		// Listening on port 0 gets a free port from the system, which is released again for the
		// uplink.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Neuron uplink = root.add("<UplinkFacade name='uplinkFacade' port='" + port + "'/>");
		root.Initialise(null);

		// The uplink writes the tree during root.Update; ReadToEnd waits for the end of the
		// stream, so the uplink must close the connection after writing.
		using (TcpClient client = new TcpClient("127.0.0.1", port))
		{
			root.Update();
			string xml = new StreamReader(client.GetStream()).ReadToEnd();
			Assert.Contains("name=\"uplinkFacade\"", xml);
			Assert.Contains("<tick", xml);
		}
		uplink.kill();
	}
}
