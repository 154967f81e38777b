// Stand-in for the account and state-service server: HTTP on a loopback port, speaking the protocol of the game's state-service requests, with sessions, saves and friends kept in memory while it runs and the codes of its own data file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml;

namespace StateServiceStandIn
{
	/// <summary>
	/// POST: form fields Input (the encrypted envelope &lt;root method="..."&gt;&lt;key&gt;value&lt;/key&gt;...&lt;data&gt;...&lt;/data&gt;&lt;/root&gt;),
	/// GameId and an optional Cookie; the reply is &lt;root method="..."&gt;&lt;data&gt;...&lt;/data&gt;&lt;/root&gt;, encrypted
	/// the same way and wrapped in one element. Methods: signin/&lt;account&gt; (opens a session, also set as the
	/// "session" HTTP cookie), isuserloggedin (401 without a session), gettoken, getstate, savestate,
	/// friends/list and friends/request/&lt;id&gt;. Errors come back as &lt;root method="error"&gt;.
	/// GET .../&lt;CODE&gt;: code validation, answered &lt;LEGO&gt;&lt;ValidationResult/&gt;&lt;EarnedPoints/&gt;&lt;/LEGO&gt;: 0 and the
	/// points the first time, -2 once used, -3 for an inactive code, -1 for any code it does not know.
	/// </summary>
	public class StateServer : IDisposable
	{
		public const int DEFAULT_PORT = 47311;

		private class GameKey
		{
			public string key;
			public string encryption;
		}

		private readonly Dictionary<string, GameKey> _games = new Dictionary<string, GameKey>();
		private readonly Dictionary<string, XmlElement> _codes = new Dictionary<string, XmlElement>();
		private readonly HashSet<string> _usedCodes = new HashSet<string>();
		private readonly Dictionary<string, string> _sessions = new Dictionary<string, string>();
		private readonly Dictionary<string, string> _tokens = new Dictionary<string, string>();
		private readonly Dictionary<string, string> _states = new Dictionary<string, string>();
		private readonly Dictionary<string, List<string>> _friends = new Dictionary<string, List<string>>();
		private readonly object _lock = new object();
		private HttpListener _listener;

		public StateServer() : this(Path.Combine(AppContext.BaseDirectory, "StateServiceData.xml"))
		{
		}

		public StateServer(string dataFile)
		{
			XmlDocument data = new XmlDocument();
			data.Load(dataFile);
			foreach (XmlElement game in data.DocumentElement.SelectNodes("game"))
			{
				GameKey gameKey = new GameKey();
				gameKey.key = game.GetAttribute("key");
				gameKey.encryption = game.GetAttribute("encryption");
				_games[game.GetAttribute("id")] = gameKey;
			}
			foreach (XmlElement code in data.DocumentElement.SelectNodes("code"))
			{
				_codes[code.GetAttribute("value").ToUpperInvariant()] = code;
			}
		}

		/// <summary>
		/// Listens on the port, or on a free one for 0, and gives the port.
		/// </summary>
		public int Start(int port)
		{
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			_listener = new HttpListener();
			_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			_listener.Start();
			Thread thread = new Thread(Listen);
			thread.IsBackground = true;
			thread.Start();
			return port;
		}

		public void Dispose()
		{
			if (_listener != null)
			{
				_listener.Close();
				_listener = null;
			}
		}

		private void Listen()
		{
			HttpListener listener = _listener;
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				ThreadPool.QueueUserWorkItem(delegate { Answer(context); });
			}
		}

		private void Answer(HttpListenerContext context)
		{
			try
			{
				string reply;
				lock (_lock)
				{
					reply = context.Request.HttpMethod == "GET" ? ValidateCode(context.Request) : StateRequest(context);
				}
				if (reply != null)
				{
					byte[] body = Encoding.UTF8.GetBytes(reply);
					context.Response.ContentType = "text/xml; charset=utf-8";
					context.Response.OutputStream.Write(body, 0, body.Length);
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("State service: " + e.Message);
				context.Response.StatusCode = 400;
			}
			context.Response.Close();
		}

		#region Code validation
		private string ValidateCode(HttpListenerRequest request)
		{
			string path = request.Url.AbsolutePath.TrimEnd('/');
			string code = Uri.UnescapeDataString(path.Substring(path.LastIndexOf('/') + 1)).ToUpperInvariant();
			int result = -1;
			string points = "0";
			XmlElement known;
			if (_codes.TryGetValue(code, out known))
			{
				if (known.GetAttribute("active") == "false")
				{
					result = -3;
				}
				else if (!_usedCodes.Add(code))
				{
					result = -2;
				}
				else
				{
					result = 0;
					points = known.GetAttribute("points");
				}
			}
			Console.WriteLine("State service: code " + code + " -> " + result);
			return "<LEGO><ValidationResult>" + result + "</ValidationResult><EarnedPoints>" + points + "</EarnedPoints></LEGO>";
		}
		#endregion

		#region State service
		private string StateRequest(HttpListenerContext context)
		{
			Dictionary<string, string> form = ReadForm(context.Request);
			GameKey game = _games[form["GameId"]];
			string iv = form["GameId"];

			XmlDocument envelope = new XmlDocument();
			envelope.XmlResolver = null;
			envelope.LoadXml(Decrypt(form["Input"], game, iv));
			XmlElement root = envelope.DocumentElement;
			string method = root.GetAttribute("method");

			string session;
			if (!form.TryGetValue("Cookie", out session) && context.Request.Cookies["session"] != null)
			{
				session = context.Request.Cookies["session"].Value;
			}
			string sessionUser = session != null && _sessions.ContainsKey(session) ? _sessions[session] : null;
			Console.WriteLine("State service: " + method + " (" + (sessionUser ?? "no session") + ")");

			string[] parts = method.Split('/');
			string data;
			switch (parts[0])
			{
				case "signin":
					session = Guid.NewGuid().ToString("N");
					// Any account name opens a session without a password check; an empty name
					// becomes "player".
					_sessions[session] = parts.Length > 1 && parts[1].Length > 0 ? parts[1] : "player";
					context.Response.Cookies.Add(new Cookie("session", session, "/"));
					data = Element("username", _sessions[session]);
					break;
				case "isuserloggedin":
					if (sessionUser == null)
					{
						context.Response.StatusCode = 401;
						return null;
					}
					data = Element("username", sessionUser);
					break;
				case "gettoken":
					string token = string.Empty;
					if (sessionUser != null)
					{
						token = Guid.NewGuid().ToString("N");
						_tokens[token] = sessionUser;
					}
					data = Element("token", token) + Element("username", sessionUser ?? string.Empty);
					break;
				default:
					string user = TokenUser(root);
					if (user == null)
					{
						return Reply("error", Element("error", "Invalid token"), game, iv);
					}
					data = UserRequest(user, parts, root);
					if (data == null)
					{
						return Reply("error", Element("error", "Unknown method " + method), game, iv);
					}
					break;
			}
			return Reply(method, data, game, iv);
		}

		private string TokenUser(XmlElement root)
		{
			string token = Child(root, "token");
			string user;
			if (token == null || !_tokens.TryGetValue(token, out user) || user != Child(root, "username"))
			{
				return null;
			}
			return user;
		}

		private string UserRequest(string user, string[] parts, XmlElement root)
		{
			string slot = user + "/S" + Child(root, "stage") + "D" + Child(root, "difficulty");
			List<string> friends;
			if (!_friends.TryGetValue(user, out friends))
			{
				friends = _friends[user] = new List<string>();
			}

			switch (parts[0])
			{
				case "getstate":
					string state;
					_states.TryGetValue(slot, out state);
					return "<data>" + (state ?? string.Empty) + "</data>";
				case "savestate":
					XmlNode sent = root.SelectSingleNode("data");
					_states[slot] = sent == null ? string.Empty : sent.InnerXml.Trim();
					return Element("saved", "true");
				case "friends":
					if (parts.Length > 2 && parts[1] == "request")
					{
						if (!friends.Contains(parts[2]))
						{
							friends.Add(parts[2]);
						}
						return Element("friend", parts[2]);
					}
					if (parts.Length > 1 && parts[1] == "list")
					{
						string list = string.Empty;
						foreach (string friend in friends)
						{
							list += Element("friend", friend);
						}
						return list;
					}
					return null;
			}
			return null;
		}

		private string Reply(string method, string data, GameKey game, string iv)
		{
			string xml = "<root method=\"" + SecurityElement.Escape(method) + "\"><data>" + data + "</data></root>";
			return "<?xml version=\"1.0\" encoding=\"utf-8\"?><string>" + Encrypt(xml, game, iv) + "</string>";
		}

		private static string Child(XmlElement root, string name)
		{
			XmlNode node = root.SelectSingleNode(name);
			return node == null ? null : node.InnerText;
		}

		private static string Element(string name, string text)
		{
			return "<" + name + ">" + SecurityElement.Escape(text) + "</" + name + ">";
		}

		private static Dictionary<string, string> ReadForm(HttpListenerRequest request)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			string body;
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
			{
				body = reader.ReadToEnd();
			}
			foreach (string pair in body.Split('&'))
			{
				int equals = pair.IndexOf('=');
				if (equals > 0)
				{
					form[Unescape(pair.Substring(0, equals))] = Unescape(pair.Substring(equals + 1));
				}
			}
			return form;
		}

		private static string Unescape(string text)
		{
			return Uri.UnescapeDataString(text.Replace('+', ' '));
		}
		#endregion

		#region Encryption
		// The game's transport encodings: AES-CBC (key hashed with SHA-256, IV with MD5) or XOR with
		// the repeating key, each over UTF-8 text and carried as Base64.
		private static string Encrypt(string text, GameKey game, string iv)
		{
			byte[] data = Encoding.UTF8.GetBytes(text);
			if (game.encryption == "AES")
			{
				using (Aes aes = Aes.Create())
				{
					aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(game.key));
					return Convert.ToBase64String(aes.EncryptCbc(data, MD5.HashData(Encoding.UTF8.GetBytes(iv))));
				}
			}
			return Convert.ToBase64String(Xor(data, game.key));
		}

		private static string Decrypt(string text, GameKey game, string iv)
		{
			byte[] data = Convert.FromBase64String(text);
			if (game.encryption == "AES")
			{
				using (Aes aes = Aes.Create())
				{
					aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(game.key));
					return Encoding.UTF8.GetString(aes.DecryptCbc(data, MD5.HashData(Encoding.UTF8.GetBytes(iv))));
				}
			}
			return Encoding.UTF8.GetString(Xor(data, game.key));
		}

		private static byte[] Xor(byte[] data, string key)
		{
			byte[] k = Encoding.UTF8.GetBytes(key);
			for (int i = 0; i < data.Length; i++)
			{
				data[i] ^= k[i % k.Length];
			}
			return data;
		}
		#endregion

		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : DEFAULT_PORT;
			using (StateServer server = args.Length > 1 ? new StateServer(args[1]) : new StateServer())
			{
				server.Start(port);
				Console.WriteLine("State service stand-in on http://127.0.0.1:" + port + "/ (Enter stops it)");
				Console.ReadLine();
			}
		}
	}
}
