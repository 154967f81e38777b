using UnityEngine;

/// <summary>
/// Sits on the DeepThought object: adds the screen flow from its Resources data to the node tree
/// and moves to the start location.
/// </summary>
public class FlowLoader : MonoBehaviour
{
	public string flowResource = "Flow";
	public string startLocation = "CopyrightInfoScreen";

	public void Initialise()
	{
		TextAsset flow = Resources.Load(flowResource) as TextAsset;
		Facades<DeepThoughtRoot>.Instance.add(flow.text);
	}

	public void SetStartLocation()
	{
		Facades<FlowFacade>.Instance.CurrentLocation = startLocation;
	}
}
