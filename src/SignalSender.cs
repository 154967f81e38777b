using UnityEngine;


[System.Serializable]
public class SignalSender
{
	public bool onlyOnce;
	public ReceiverItem[] receivers;
	
	private bool hasFired = false;

	/// <summary>
	/// With onlyOnce set, every call after the first does nothing. The sender is activated first
	/// because delayed receivers run as coroutines on it, which need an active object.
	/// </summary>
	public void SendSignals(MonoBehaviour sender)
	{
		if (!hasFired || !onlyOnce)
		{
			for(int i = 0; i < receivers.Length; i++)
			{
				// so we can send these events even if we are not active
				sender.gameObject.SetActive(true);
				sender.active = true;
				
				if(receivers[i].delay <= 0.0f)
					ReceiverItem.sendSignal(sender, receivers[i]);
				else
					sender.StartCoroutine(receivers[i].SendWithDelay(sender));
			}
			hasFired = true;
		}
	}
		
}
