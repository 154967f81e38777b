using System.Collections;
using UnityEngine;

/// <summary>
/// One receiver of a SignalSender: the named method is sent to the receiver object, with the
/// sender as its argument, after the delay.
/// </summary>
[System.Serializable]
public class ReceiverItem
{
	public GameObject receiver;
	public string action = "OnSignal";
	public float delay;

	public static void sendSignal(MonoBehaviour sender, ReceiverItem item)
	{
		if (item.receiver != null)
		{
			item.receiver.SendMessage(item.action, sender);
		}
		else
		{
			Debug.LogWarning("No receiver of signal \"" + item.action + "\" on object " + sender.name + " (" + sender.GetType().Name + ")");
		}
	}

	public IEnumerator SendWithDelay(MonoBehaviour sender)
	{
		yield return new WaitForSeconds(delay);

		sendSignal(sender, this);
	}
}
