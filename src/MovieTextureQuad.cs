/*
 * Builds a quad mesh on Awake from public vertex, UV and triangle arrays, which can be edited
 * before init runs. The defaults span -1 to 1 in x and y at a depth of 1.1, with both UV sets
 * covering the whole texture.
 */
using UnityEngine;

[RequireComponent( typeof( MeshRenderer ), typeof( MeshFilter ) )]
public class MovieTextureQuad : MonoBehaviour {

	public Vector3[] newVertices = new Vector3[] {
		new Vector3( -1, 1, 1.1f ), 
		new Vector3( 1, 1, 1.1f ),
		new Vector3( -1, -1, 1.1f ),
		new Vector3(1, -1, 1.1f),
	};

	public Vector2[] newUV = new Vector2[] { 
		new Vector2( 0, 1 ),
		new Vector2( 1, 1 ),
		new Vector2( 0, 0 ),
		new Vector2( 1, 0 ),
	};

	public Vector2[] newUV2 = new Vector2[] { 
		new Vector2( 0, 1 ),
		new Vector2( 1, 1 ),
		new Vector2( 0, 0 ),
		new Vector2( 1, 0 ),
	};

	/// <summary>
	/// Two triangles, 0-1-2 and 2-1-3, share the diagonal between vertices 1 and 2.
	/// </summary>
	public int[] newTriangles = new int[] { 0, 1, 2, 2, 1, 3 };

	void Awake() {
		init();
	}

	/// <summary>
	/// Every call creates a new Mesh and assigns it to the MeshFilter, so it can be called again
	/// after changing the arrays.
	/// </summary>
	public void init() {
		Mesh newMesh = new Mesh();
		
		GetComponent<MeshFilter>().mesh = newMesh;
		
		newMesh.vertices = newVertices;
		newMesh.uv = newUV;
		newMesh.uv2 = newUV2;
		newMesh.triangles = newTriangles;
	}
}
