using UnityEngine;

/// <summary>
/// A laid-out element of the GUI tree: a screen dock or one of its objects.
/// </summary>
public interface IGUIObject
{
	IGUIObject uiGroup { get; }
	Rect screenBounds { get; }
	float depth { get; }
	string localisationRoot { get; }
	bool active { get; set; }
}
