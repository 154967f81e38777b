using UnityEngine;

public class UVAnimator : MonoBehaviour {
float uvXPos;
float uvYPos;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	uvXPos = Random.Range(0f,1f);
	// Only x is randomised; y is always 0.
	uvYPos = Random.Range(0f,0f);
	
	renderer.material.mainTextureOffset = new Vector2(uvXPos, uvYPos);
	
	}
}
