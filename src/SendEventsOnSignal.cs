/*
 * When a signal arrives, builds an event from the configured events as XML, adds it under the
 * neuron found at eventRoot, and sends it. The created synapse is cached so later signals reuse
 * it, and OnSignal retries the setup on each signal while the cache is still null.
 */
using DeepThought;
using UnityEngine;


public class SendEventsOnSignal : MonoBehaviour
{	
	public GUIEd_Event[] events;
	public string eventRoot = "/events";

	private Neuron _eventRoot;
	private Synapse _event;

    private void AddEventsToSystem()
    {
        try
        {
            // A lookup that throws is treated like a missing root, so both cases reach the same
            // warning.
            _eventRoot = Facades<DeepThoughtRoot>.Instance.getNeuron(eventRoot);
        }
        catch (System.Exception)
        {
            _eventRoot = null;
        }
        
        if (_eventRoot == null)
        {
            Debug.LogWarning("Could not find event root at : " + eventRoot);
            return;
        }

        string xml = GUIEd_Event.GetEventXml(this.name, events);
        _event = _eventRoot.add(xml, null) as Synapse;

        if (_event == null)
        {
            Debug.LogWarning("Could not create event at " + eventRoot + " with following xml string:");
            Debug.Log(xml);
        }
    }

    private void OnSignal()
    {
        if (_event == null)
        {
            AddEventsToSystem();
        }

        if (_event == null)
        {
            Debug.LogWarning("Could not call event " + this.name);
            return;
        }

        _event.Send();
    }
}
