using DeepThought;
using UnityEngine;

/// <summary>
/// Opens legal pages; each child is named after a page and holds its address.
/// </summary>
public class TermsAndConditionsFacade : Neuron
{
	public TermsAndConditionsFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Facades<TermsAndConditionsFacade>.Register(this);
	}

	public void showPage(string page)
	{
		Neuron address = tryGetChild(page);
		if (address == null)
		{
			Debug.LogWarning("TermsAndConditionsFacade: no page [" + page + "]");
			return;
		}
		Application.OpenURL(address.Text);
	}
}
