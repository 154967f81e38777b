using System.Collections;
using UnityEngine;

/// <summary>
/// Loads XML from Resources for XMLLoader nodes in a coroutine, one frame after it is asked.
/// </summary>
public class XMLLoaderBehaviour : MonoBehaviour
{
	internal void Load(DeepThought.XMLLoader loader, string path)
	{
		StartCoroutine(LoadXml(loader, path));
	}

	private IEnumerator LoadXml(DeepThought.XMLLoader loader, string path)
	{
		yield return null;
		TextAsset asset = Resources.Load(path) as TextAsset;
		loader.Loaded(asset == null ? null : asset.text);
	}
}
