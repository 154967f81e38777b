using UnityEngine;

/// <summary>
/// Gizmo shapes the engine's Gizmos class lacks.
/// </summary>
public class GizmosPlus
{
	/// <summary>
	/// Draws the twelve edges of the box in Gizmos.color, each corner rotated by rotation and then
	/// moved by position.
	/// </summary>
	public static void DrawBoundingBox(Vector3 position, Quaternion rotation, Bounds bounds)
	{
		Vector3[] corners = new Vector3[8];
		for (int i = 0; i < 8; i++)
		{
			Vector3 corner = new Vector3((i & 1) == 0 ? bounds.min.x : bounds.max.x, (i & 2) == 0 ? bounds.min.y : bounds.max.y, (i & 4) == 0 ? bounds.min.z : bounds.max.z);
			corners[i] = position + rotation * corner;
		}
		for (int i = 0; i < 8; i++)
		{
			// Each corner joins the corners that differ from it in one axis.
			for (int axis = 1; axis < 8; axis <<= 1)
			{
				if ((i & axis) == 0)
				{
					Gizmos.DrawLine(corners[i], corners[i | axis]);
				}
			}
		}
	}
}
