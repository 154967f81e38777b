/*
 * Holds per-object settings in plain serialized fields, with no behaviour of its own.
 */
using UnityEngine;

public class PrefabLabData : MonoBehaviour
{
	public PrefabLabObjectType Type = PrefabLabObjectType.Old;
	public string Data;
	public bool SkinnedMeshes;
	public bool ImportAnimationsAutomatically = true;
}
