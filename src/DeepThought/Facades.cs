/// <summary>
/// Holds the one registered instance of each facade type; Instance is null until Register.
/// </summary>
public static class Facades<T> where T : class
{
	static T _instance;

	public static T Instance
	{
		get { return _instance; }
	}

	public static void Register(T instance)
	{
		_instance = instance;
	}
}
