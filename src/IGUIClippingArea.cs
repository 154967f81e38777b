using UnityEngine;

/// <summary>
/// An area whose content is scrolled: input inside it is shifted by the scroll offset.
/// </summary>
public interface IGUIClippingArea
{
	bool cursorIsInsideArea { get; }
	Vector2 inputPositionOffset { get; }
}
