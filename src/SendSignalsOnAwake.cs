/*
 * Sends the configured signals when this component wakes, with itself as sender.
 */
using UnityEngine;


public class SendSignalsOnAwake : MonoBehaviour 
{	
	public SignalSender signals;

	private void Awake()
	{		
		signals.SendSignals(this);
	}
}
