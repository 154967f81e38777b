/*
 * Sends its signals when a collider on the named layer enters the trigger.
 */
using UnityEngine;

public class SendSignalsOnTrigger : MonoBehaviour
{	
	public SignalSender signals;
	public string layer;

	private int _layer;
	
	private void Awake()
	{
		// An unknown name gives -1, which matches no object, so nothing ever fires.
		_layer = LayerMask.NameToLayer(layer);
	}

	private void OnTriggerEnter(Collider collider)
	{
		if (collider.gameObject.layer != _layer) return;
		
		signals.SendSignals(this);
	}
}
