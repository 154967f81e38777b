using DeepThought;

/// <summary>
/// Session neuron; it does what ResultsScreen does, looking up the DeepThought behaviour once on
/// initialisation.
/// </summary>
public class GameSessionManager : ResultsScreen
{
	public GameSessionManager(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
	}
}
