/*
 * Fills a progress bar by writing a "_Wipe" vector into the material of the bar's image; only its
 * y component changes with the percentage.
 */
using UnityEngine;


public class LevelIndicator : MonoBehaviour
{
	//Wipe.y is the only interesting bit
	public float minV, maxV;

	GUIEd_Object _xpBar;
	Vector4 _wipe;
	float dV;
	
	
	void Awake()
	{
		_xpBar = GetComponent<GUIEd_Object>();
		if(_xpBar==null){Debug.LogWarning("LevelIndicator cannot find gui object");}
		
		// The range is captured once in Awake, so later edits to minV or maxV have no effect.
		dV = maxV - minV;
		_wipe = new Vector4(maxV, 0, 0, 0);
	}
	
	public void SetPercentage(float t)
	{
		if(_xpBar._object != null && _xpBar._object.imageData.material != null){
			// With minV 0 and maxV 1, t = 0.25 gives y = -0.75 and t = 1 gives 0. Values of t
			// outside 0 to 1 are clamped first.
			_wipe.y = (1f - Mathf.Clamp01(t)) * -dV;
			if(Debug.isDebugBuild){Debug.Log("SetPercentage: " + _wipe + " [" + t + "]");}
			_xpBar._object.imageData.material.SetVector("_Wipe", _wipe); 
		}else{
			Debug.LogWarning("Cannot set level to " + t + ", object[" + _xpBar._object + "] mat[" + (_xpBar._object != null ? (object)_xpBar._object.imageData.material : null) + "]");
		}
	}
}
