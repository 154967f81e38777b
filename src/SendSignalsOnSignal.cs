/*
 * Relays any incoming signal by sending this component's configured signals, with itself as
 * sender.
 */
using UnityEngine;

public class SendSignalsOnSignal : MonoBehaviour 
{	
	public SignalSender signals;

	private void OnSignal()
	{		
		signals.SendSignals(this);
	}
}
