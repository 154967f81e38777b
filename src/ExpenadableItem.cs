/// <summary>
/// Keeps an item's name, fixed at construction, and a count callers may change.
/// </summary>
public class ExpenadableItem
{
	private string _name;
	public int numberOwned;

	public ExpenadableItem(string name, int owned)
	{
		_name = name;
		numberOwned = owned;
	}

	public string GetName()
	{
		return _name;
	}
}
