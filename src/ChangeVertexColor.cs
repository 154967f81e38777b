/*
 * Overwrites the vertex colours of the mesh on this object with newColor, once on Awake and again
 * whenever forceApply is set, handling either a MeshFilter or a SkinnedMeshRenderer.
 */
using UnityEngine;
/// <summary>
/// Paints every vertex one colour. The inited flag limits the work to the first Apply call;
/// forceApply paints again.
/// </summary>
public class ChangeVertexColor : MonoBehaviour {

    public Color newColor = Color.white;
    public bool forceApply = false;

    private bool inited = false;

    void Awake()
    {
        Apply();
    }

    void Update()
    {
        // forceApply works as a one-shot trigger, for example ticked in the inspector: it clears
        // itself and the inited latch so the next Apply runs.
        if (forceApply)
        {
            forceApply = false;
            inited = false;
            Apply();
        }
    }

    public void Apply()
    {
        if (inited) return;
        inited = true;
	    
        // for static meshes
        MeshFilter mf = GetComponent<MeshFilter>();
        // A MeshFilter takes precedence; when both components exist, the skinned path is never
        // reached.
        if(mf)
        {		    
            // mf.mesh gives this renderer its own mesh instance, so the recolour does not reach
            // other objects using the same asset.
            Color[] colors = mf.mesh.colors;
		    
            // Meshes without a colour channel return an empty array; one colour per vertex is
            // allocated so the loop below covers every vertex.
            if(colors.Length == 0)
            {
                colors = new Color[mf.mesh.vertices.Length];
            }
            for(int i = 0; i < colors.Length; ++i)
            {
                colors[i] = newColor;
            }
            mf.mesh.colors = colors;
            return;
        }
	    
        // for skinned meshes
        SkinnedMeshRenderer smr = GetComponent<SkinnedMeshRenderer>();
        if (smr)
        {
            // The skinned mesh is rebuilt as a fresh Mesh from sharedMesh data and swapped in, so
            // the shared asset itself is left unchanged.
            Mesh theMesh = new Mesh();
		    
            theMesh.vertices = smr.sharedMesh.vertices;
            theMesh.normals = smr.sharedMesh.normals;
            theMesh.tangents = smr.sharedMesh.tangents;
            theMesh.uv = smr.sharedMesh.uv;
            theMesh.uv1 = smr.sharedMesh.uv1;
            theMesh.uv2 = smr.sharedMesh.uv2;
            theMesh.triangles = smr.sharedMesh.triangles;
            theMesh.bindposes = smr.sharedMesh.bindposes;
            theMesh.boneWeights = smr.sharedMesh.boneWeights;
		    
            Color[] colors = smr.sharedMesh.colors;
            if (colors.Length == 0)
            {
                colors = new Color[smr.sharedMesh.vertices.Length];
            }
            for (int i = 0; i < colors.Length; ++i)
            {
                colors[i] = newColor;
            }
            theMesh.colors = colors;
		    
            smr.sharedMesh = theMesh;
        }
    }
}
