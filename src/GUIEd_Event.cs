using System.Security;
using System.Text;

/// <summary>
/// One event of a GUI interaction: a message, written as XML (for example
/// &lt;sendMessageToScreen screen="IntroMenu" unityMessage="OnPlayPressed"/&gt;), sent to the node
/// at a path (for example "/GUILayoutFacade").
/// </summary>
[System.Serializable]
public class GUIEd_Event
{
	public string target;
	public string message;

	/// <summary>
	/// A Synapse named as given with one connection per event; no events give an empty Synapse.
	/// </summary>
	public static string GetEventXml(string name, GUIEd_Event[] events)
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendFormat("<Synapse name=\"{0}\">", SecurityElement.Escape(name));

		if (events != null)
		{
			foreach (GUIEd_Event e in events)
			{
				if (e == null || string.IsNullOrEmpty(e.target))
				{
					continue;
				}

				sb.AppendFormat("<connection value=\"{0}\">{1}</connection>", SecurityElement.Escape(e.target), e.message);
			}
		}

		sb.Append("</Synapse>");
		return sb.ToString();
	}
}
