using UnityEngine;

/// <summary>
/// Simply instantiates a prefab when it receives the OnSignal message
/// </summary>
public class PrefabLoader : MonoBehaviour 
{
	public GameObject prefab;
	public string spawnPoint;
	
	private void OnSignal()
	{
		Transform parent = null;
		if (spawnPoint != null && spawnPoint != string.Empty)
		{
			GameObject spawnPointGO = GameObject.Find(spawnPoint);
			if (spawnPointGO != null)
			{
				parent = spawnPointGO.transform;
			}
		}
		// If the named spawn point is missing, this object's pose is used. The clone takes only
		// the pose and gets no parent.
		if (parent == null)
		{
			parent = this.transform;
		}
		Instantiate(prefab, parent.position, parent.rotation);	
	}
}
