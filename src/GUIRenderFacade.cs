/*
 * Creates and tracks the orthographic cameras that draw the GUI layer, configured from a Neuron
 * tree, and hands out named GUI materials from a cache. The constructor reads the guiCameras node,
 * an optional start depth and the camera children, then builds one camera per child and registers
 * itself with Facades. Camera sizes come from GUILayoutFacade.ScreenHeight, so that facade must
 * already exist when cameras are built or refreshed; Refresh and RefreshCamera reapply the size
 * after it changes. Cameras are stored by node name, which GetCamera and HasCamera look up.
 */
using DeepThought;
using System.Collections.Generic;
using UnityEngine;

public class GUIRenderFacade : Neuron
{
    /// <summary>
    /// Base depth shared by every GUI camera; each camera node's own depth is added on top of it.
    /// </summary>
    private byte _guiCamStartDepth;
    private List<Neuron> _cameraNodes = new List<Neuron>();
    private Dictionary<string, GameObject> _cameras = new Dictionary<string, GameObject>();
    private Dictionary<string, Material> _materialDictionary;

    public GUIRenderFacade(Neuron parent, CreationParameters parameters)
        : base(parent, parameters)
    {
        Neuron guiCameras = tryGetChild("guiCameras");

        if (guiCameras != null)
        {
            // Without this node the start depth stays at its default of zero.
            Neuron guiCamStartDepth = guiCameras.tryGetChild("guiCamStartDepth");
            if (guiCamStartDepth != null)
            {
                _guiCamStartDepth = (byte)guiCamStartDepth.getValue().getNumber();
            }
            guiCameras.getChildren("camera", _cameraNodes);
        }

        _materialDictionary = new Dictionary<string, Material>();

        Initialise();

    }

    /// <summary>
    /// Registers the camera node name with the factory as a plain Neuron, so camera entries in the
    /// tree are built as generic nodes.
    /// </summary>
    public static void StaticInitialise()
    {
        NeuronFactoryStore.add<Neuron>("camera");
    }

    private void Initialise()
    {
        Debug.Log("Initialising GUI Rendering");

        byte cnt = 0;
        foreach (Neuron cameraNode in _cameraNodes)
        {
            cnt += (byte)(CreateCamera(cameraNode) ? 1 : 0);
        }

        Facades<GUIRenderFacade>.Register(this);
    }

    /// <summary>
    /// Drops the whole cache; GetSharedGuiMaterial rebuilds an empty dictionary on its next call.
    /// </summary>
    public void ClearMaterials()
    {
        _materialDictionary = null;
    }

    public Material GetSharedGuiMaterial(string materialName, Texture texture = null, string shaderName = "Custom/VertexColorUnlit", string gradientTexture = null, bool distanceFont = false)
    {
        if (materialName == null)
        {
            Debug.LogError("Material name is null!");
            return null;
        }

        if (_materialDictionary == null)
        {
            _materialDictionary = new Dictionary<string, Material>();
        }

        // The cache is keyed by name only: a later call with the same name returns the first
        // material even if its texture or shader arguments differ.
        if (_materialDictionary.ContainsKey(materialName))
        {
            return _materialDictionary[materialName];
        }

        Shader shader = Shader.Find(shaderName);
        if (shader == null)
        {
            Debug.LogError("Could not find shader " + shaderName);
            return null;
        }

        Material material = new Material(shader);
        material.name = materialName;

        if (texture != null)
        {
            material.mainTexture = texture;
        }

        if (gradientTexture != null && material.HasProperty("_GradientMap"))
        {
            Texture gradTexture = null;
            if (gradTexture == null)
            {
                Debug.LogError("QRS - GUIObject::GetSharedGuiMaterial Could not Load Gradient: " + gradientTexture);
            }
            else
            {
                material.SetTexture("_GradientMap", gradTexture);
            }
        }

        _materialDictionary[materialName] = material;

        return material;
    }

    /// <summary>
    /// Indexes the dictionary directly, so an unknown name throws KeyNotFoundException; check
    /// HasCamera first as RefreshCamera does.
    /// </summary>
    public Camera GetCamera(string name)
    {
        return _cameras[name].camera;
    }

    public bool HasCamera(string name)
    {
        return _cameras.ContainsKey(name);
    }

    public void RefreshCamera(string name)
    {
        if (!HasCamera(name))
        {
            return;
        }

        GetCamera(name).orthographicSize = (Facades<GUILayoutFacade>.Instance.ScreenHeight * 0.5f);
    }

    /// <summary>
    /// Orthographic size is half the screen height, so one world unit maps to one screen unit; for
    /// a 768-high screen the size is 384.
    /// </summary>
    public void Refresh()
    {
        foreach (GameObject camObject in _cameras.Values)
        {
            camObject.camera.orthographicSize = (Facades<GUILayoutFacade>.Instance.ScreenHeight * 0.5f);
        }
    }

    /// <summary>
    /// Adds a camera node under guiCameras with depth 0 and far plane 102, which CreateCamera then
    /// reads back, so the new camera sits at the start depth.
    /// </summary>
    public Neuron AddCamera(string name)
    {
        Neuron guiCameras = getChild("guiCameras");
        Neuron node = guiCameras.addChild("camera", name, "0");

        node.setValue("depth", 0.0f);
        node.setValue("farClipPlane", 102.0f);

        CreateCamera(node);

        return node;
    }

    protected bool CreateCamera(Neuron camRootNode)
    {
        if (camRootNode == null)
        {
            Debug.LogWarning("QRS - GUIRenderFacade::CreateCamera - the cam root node passed in is not valid, no camera will be created.");
            return false;
        }
        GameObject camObject = new GameObject(camRootNode.getName());

        if (camObject == null)
        {
            Debug.LogWarning("QRS - GUIRenderFacade::CreateCamera - a new Game object for camera was not created investigate in code. Camera:" + camRootNode.getName());
            return false;
        }

        Camera cam = camObject.AddComponent<Camera>();

        if (cam == null)
        {
            Debug.LogWarning("QRS - GUIRenderFacade::CreateCamera - a new camera was not created investigate in code. Camera:" + camRootNode.getName());
            GameObject.Destroy(camObject);
            return false;
        }

        // Clearing only depth lets this camera draw over whatever lower-depth cameras rendered,
        // and the culling mask limits it to the GUI layer.
        cam.orthographic = true;
        cam.orthographicSize = (Facades<GUILayoutFacade>.Instance.ScreenHeight * 0.5f);
        cam.depth = _guiCamStartDepth;
        cam.clearFlags = CameraClearFlags.Depth;
        cam.nearClipPlane = 0;
        cam.farClipPlane = 1;
        cam.cullingMask = 1 << LayerMask.NameToLayer("GUI");
        cam.rect = new Rect(0, 0, 1, 1);
        cam.backgroundColor = Color.clear;
        cam.transform.position = new Vector3(0, 0, 0);
        // The camera is on this object, so this position (0, 0, -1) replaces the one set just
        // above; with near 0 and far 1 it sees z from -1 to 0 until a farClipPlane setting widens
        // it.
        camObject.transform.position = new Vector3(0, 0, -1);
        camObject.layer = LayerMask.NameToLayer("GUI");
        camObject.AddComponent("DontDestroyOnLoad");
        camObject.AddComponent<GUILayer>();

        Neuron setting = camRootNode.tryGetChild("depth");
        if (setting != null)
        {
            // Example: start depth 10 and a node depth of 2 give a camera depth of 12.
            cam.depth += (byte)setting.getValue().getNumber();
        }

        setting = camRootNode.tryGetChild("farClipPlane");
        if (setting != null)
        {
            cam.farClipPlane = setting.getValue().getNumber();
        }

        Neuron enabledNode = camRootNode.tryGetChild(ENABLED_STRING);
        // A camera is enabled unless it has an enabled node set to false.
        cam.enabled = (enabledNode == null) || (enabledNode.Boolean == true);

        Debug.Log("Created camera '" + camObject.name + "', enabled = " + cam.enabled);

        // Dictionary.Add throws on a repeated key, so a second camera node with the same name
        // throws here.
        _cameras.Add(camRootNode.getName(), camObject);

        return true;
    }
}
