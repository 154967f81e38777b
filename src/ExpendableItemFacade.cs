using System.Collections.Generic;
using DeepThought;

/// <summary>
/// The items the player can use in a wave, one child per item; a child's value is the number owned.
/// </summary>
public class ExpendableItemFacade : Neuron
{
	private List<ExpenadableItem> _items = new List<ExpenadableItem>();

	public ExpendableItemFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		foreach (Neuron item in this)
		{
			int owned;
			int.TryParse(item.Text, out owned);
			_items.Add(new ExpenadableItem(item.getName(), owned));
		}
		Facades<ExpendableItemFacade>.Register(this);
	}

	public List<ExpenadableItem> getItems()
	{
		return new List<ExpenadableItem>(_items);
	}
}
