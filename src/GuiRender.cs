/*
 * Turns this object's camera into a pixel-mapped orthographic view and puts a single screen-sized
 * quad, drawn with guiMaterial, in front of it on the same layer.
 */
using UnityEngine;

public class GuiRender : MonoBehaviour
{
    public Material guiMaterial;
    public float depth;

    /// <summary>
    /// Two triangles over the four corners: top-left, top-right, bottom-left, then bottom-left,
    /// top-right, bottom-right.
    /// </summary>
    private int[] triangles = new int[] { 0, 1, 2, 2, 1, 3 };

    void Start()
    {
        float halfWidth = Screen.width / 2f;
        float halfHeight = Screen.height / 2f;

        // configure camera
        camera.orthographic = true;
        camera.clearFlags = CameraClearFlags.Nothing;
        camera.nearClipPlane = 0.0f;
        camera.farClipPlane = 1.0f;
        // Half the screen height as orthographic size makes one world unit one pixel.
        camera.orthographicSize = halfHeight;
        camera.depth = depth;

        GameObject go_screen = new GameObject("gui_layer_000");
        go_screen.layer = gameObject.layer;

        MeshFilter filter = go_screen.AddComponent<MeshFilter>();
        MeshRenderer render = go_screen.AddComponent<MeshRenderer>();

        render.sharedMaterial = guiMaterial;
        guiMaterial.mainTexture.mipMapBias = 0.0f;
        go_screen.transform.parent = transform;
        // Moves the quad's top-left corner to the screen's top-left with a half-pixel shift, since
        // vertices run right and down from the origin.
        go_screen.transform.localPosition = new Vector3(-halfWidth + 0.5f, halfHeight + 0.5f, 0.5f);

        Mesh mesh = new Mesh();
        filter.mesh = mesh;

        Vector3[] verts = new Vector3[]
        {
                new Vector3(0.0f, 0.0f, 0.0f),
                new Vector3((float)Screen.width, 0.0f, 0.0f),
                new Vector3(0.0f, (float)-Screen.height, 0.0f),
                new Vector3((float)Screen.width, (float)-Screen.height, 0.0f),
        };

        // UVs span width/512 by height/512, so a 512-texel texture maps one texel per pixel; a
        // 1024-wide screen gives u from 0 to 2.
        float dimensionX = (float)Screen.width / 512.0f;
        float dimensionY = (float)Screen.height / 512.0f;

        Vector2[] uvs = new Vector2[]
        {
                new Vector2(0.0f, dimensionY),
                new Vector2(dimensionX, dimensionY),
                new Vector2(0.0f, 0.0f),
                new Vector2(dimensionX, 0.0f),
        };

        mesh.vertices = verts;
        mesh.uv = uvs;
        mesh.triangles = triangles;
    }
}
