using System.Net;
using System.Net.Sockets;
using System.Text;
using DeepThought;

namespace DtUplink
{
	/// <summary>
	/// Listens on its "port" on this machine and sends the whole node tree, as XML, to each
	/// inspector that connects; connections are taken on tick.
	/// </summary>
	public class UplinkFacade : Neuron
	{
		private TcpListener _listener;

		public UplinkFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
		{
			try
			{
				_listener = new TcpListener(IPAddress.Loopback, (int)getNumber("port"));
				_listener.Start();
			}
			catch
			{
				kill();
				throw;
			}
			Relay.Connect(this, TICK_STRING);
		}

		public override void onMessage(Neuron messageItem, Neuron resultItem)
		{
			base.onMessage(messageItem, resultItem);
			if (messageItem.getName() != TICK_STRING) return;

			while (_listener != null && _listener.Pending())
			{
				using (TcpClient client = _listener.AcceptTcpClient())
				{
					byte[] tree = Encoding.UTF8.GetBytes(getRoot().toXml().ToString());
					client.GetStream().Write(tree, 0, tree.Length);
				}
			}
		}

		public override void kill()
		{
			if (_listener != null)
			{
				_listener.Stop();
				_listener = null;
			}
			base.kill();
		}
	}
}
