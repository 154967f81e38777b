// Part of the engine stand-in: cameras (with real projection), renderers, meshes, materials and textures that hold their values and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		Color = 2,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	public sealed class Camera : Behaviour
	{
		float m_FieldOfView = 60f;
		float m_NearClipPlane = 0.3f;
		float m_FarClipPlane = 1000f;
		bool m_Orthographic;
		float m_OrthographicSize = 5f;
		float m_Aspect = -1f;
		float m_Depth;
		int m_CullingMask = -1;
		CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
		Color m_BackgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
		Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
		RenderTexture m_TargetTexture;

		public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
		public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public float depth { get { return m_Depth; } set { m_Depth = value; } }
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
		public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
		public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
		public Rect rect { get { return m_Rect; } set { m_Rect = value; } }
		public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }

		public float aspect
		{
			get { return m_Aspect > 0f ? m_Aspect : (pixelHeight > 0f ? pixelWidth / pixelHeight : 1f); }
			set { m_Aspect = value; }
		}

		public void ResetAspect()
		{
			m_Aspect = -1f;
		}

		/// <summary>The viewport rectangle in pixels of the screen, or of the target texture.</summary>
		public Rect pixelRect
		{
			get
			{
				float w = m_TargetTexture != null ? m_TargetTexture.width : Screen.width;
				float h = m_TargetTexture != null ? m_TargetTexture.height : Screen.height;
				return new Rect(m_Rect.x * w, m_Rect.y * h, m_Rect.width * w, m_Rect.height * h);
			}
			set
			{
				float w = m_TargetTexture != null ? m_TargetTexture.width : Screen.width;
				float h = m_TargetTexture != null ? m_TargetTexture.height : Screen.height;
				m_Rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
			}
		}

		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }

		float HalfHeight(float distance)
		{
			return m_Orthographic ? m_OrthographicSize : distance * Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		/// <summary>Viewport position (0..1 across the camera's view) and the distance along its forward axis.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 c = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfHeight = HalfHeight(c.z);
			if (halfHeight == 0f) return new Vector3(0.5f, 0.5f, c.z);
			float halfWidth = halfHeight * aspect;
			return new Vector3((c.x / halfWidth + 1f) * 0.5f, (c.y / halfHeight + 1f) * 0.5f, c.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in (Camera[])Object.FindObjectsOfType(typeof(Camera)))
				{
					if (c.enabled && c.gameObject.tag == "MainCamera") return c;
				}
				return null;
			}
		}

		[Obsolete("use Camera.main instead.")]
		public static Camera mainCamera { get { return main; } }
	}

	/// <summary>
	/// This is an empty body, whereas Unity's Light has settings such as colour, intensity and
	/// range.
	/// </summary>
	public sealed class Light : Behaviour
	{
	}

	public sealed class GUILayer : Behaviour
	{
	}

	public class Renderer : Component
	{
		bool m_Enabled = true;
		Material[] m_SharedMaterials = new Material[0];
		[NonSerialized] Material[] m_Instances;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public Material sharedMaterial
		{
			get { return m_SharedMaterials.Length > 0 ? m_SharedMaterials[0] : null; }
			set
			{
				if (m_SharedMaterials.Length == 0) m_SharedMaterials = new Material[1];
				m_SharedMaterials[0] = value;
				m_Instances = null;
			}
		}

		/// <summary>This renderer's own copies of its shared materials, made on first use as the engine does.</summary>
		public Material[] materials
		{
			get
			{
				if (m_Instances == null)
				{
					if (m_SharedMaterials.Length == 0) m_SharedMaterials = new Material[] { new Material(Shader.Find("Diffuse")) };
					m_Instances = new Material[m_SharedMaterials.Length];
					for (int i = 0; i < m_SharedMaterials.Length; i++)
					{
						m_Instances[i] = m_SharedMaterials[i] == null ? null : new Material(m_SharedMaterials[i]);
					}
					m_SharedMaterials = (Material[])m_Instances.Clone();
				}
				return (Material[])m_Instances.Clone();
			}
			set
			{
				m_SharedMaterials = value == null ? new Material[0] : (Material[])value.Clone();
				m_Instances = (Material[])m_SharedMaterials.Clone();
			}
		}

		public Material material
		{
			get
			{
				Material[] all = materials;
				return all.Length > 0 ? all[0] : null;
			}
			set
			{
				sharedMaterial = value;
				m_Instances = (Material[])m_SharedMaterials.Clone();
			}
		}

		internal virtual Mesh BoundsMesh()
		{
			MeshFilter filter = GetComponent<MeshFilter>();
			return filter == null ? null : filter.sharedMesh;
		}

		/// <summary>The world-space box around the mesh (a point at the object when it has none).</summary>
		public Bounds bounds
		{
			get
			{
				Mesh mesh = BoundsMesh();
				if (mesh == null) return new Bounds(transform.position, Vector3.zero);
				return Physics.WorldBounds(transform, mesh.bounds.center, mesh.bounds.size);
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }

		internal override Mesh BoundsMesh()
		{
			return sharedMesh;
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_Mesh;
		[NonSerialized] bool m_Owned;

		public Mesh sharedMesh
		{
			get { return m_Mesh; }
			set { m_Mesh = value; m_Owned = false; }
		}

		/// <summary>The filter's own copy of the shared mesh, made on first use.</summary>
		public Mesh mesh
		{
			get
			{
				if (m_Mesh == null) m_Mesh = new Mesh();
				else if (!m_Owned) m_Mesh = (Mesh)Object.Instantiate(m_Mesh);
				m_Owned = true;
				return m_Mesh;
			}
			set
			{
				m_Mesh = value;
				m_Owned = true;
			}
		}
	}

	/// <summary>
	/// This struct is empty, whereas Unity's BoneWeight holds four bone indices and four weights.
	/// </summary>
	public struct BoneWeight
	{
	}

	public sealed class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		Vector3[] m_Normals = new Vector3[0];
		Vector4[] m_Tangents = new Vector4[0];
		Vector2[] m_Uv = new Vector2[0];
		Vector2[] m_Uv2 = new Vector2[0];
		Color[] m_Colors = new Color[0];
		int[] m_Triangles = new int[0];
		Matrix4x4[] m_Bindposes = new Matrix4x4[0];
		BoneWeight[] m_BoneWeights = new BoneWeight[0];
		Bounds m_Bounds;

		static T[] Copy<T>(T[] array)
		{
			return array == null ? new T[0] : (T[])array.Clone();
		}

		public Vector3[] vertices
		{
			get { return Copy(m_Vertices); }
			set { m_Vertices = Copy(value); RecalculateBounds(); }
		}

		public Vector3[] normals { get { return Copy(m_Normals); } set { m_Normals = Copy(value); } }
		public Vector4[] tangents { get { return Copy(m_Tangents); } set { m_Tangents = Copy(value); } }
		public Vector2[] uv { get { return Copy(m_Uv); } set { m_Uv = Copy(value); } }
		public Vector2[] uv1 { get { return Copy(m_Uv2); } set { m_Uv2 = Copy(value); } }
		public Vector2[] uv2 { get { return Copy(m_Uv2); } set { m_Uv2 = Copy(value); } }
		public Color[] colors { get { return Copy(m_Colors); } set { m_Colors = Copy(value); } }
		public int[] triangles { get { return Copy(m_Triangles); } set { m_Triangles = Copy(value); } }
		public Matrix4x4[] bindposes { get { return Copy(m_Bindposes); } set { m_Bindposes = Copy(value); } }
		public BoneWeight[] boneWeights { get { return Copy(m_BoneWeights); } set { m_BoneWeights = Copy(value); } }
		public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0)
			{
				m_Bounds = new Bounds();
				return;
			}
			Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
			foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
			m_Bounds = b;
		}

		internal override Object CloneAsset()
		{
			Mesh copy = (Mesh)base.CloneAsset();
			copy.m_Vertices = Copy(m_Vertices);
			copy.m_Triangles = Copy(m_Triangles);
			return copy;
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		/// <summary>Every shader name is found; the same name gives the same shader.</summary>
		public static Shader Find(string name)
		{
			// Unity gives null for a name that matches no shader, whereas here every other name
			// makes a shader on first request and keeps it.
			if (name == null) return null;
			Shader s;
			if (!shaders.TryGetValue(name, out s) || s == null)
			{
				s = new Shader();
				s.name = name;
				shaders[name] = s;
			}
			return s;
		}
	}

	public class Material : Object
	{
		Shader m_Shader;
		[NonSerialized] Dictionary<string, object> properties = new Dictionary<string, object>();

		public Material(Shader shader)
		{
			m_Shader = shader;
			name = "";
		}

		public Material(Material source)
		{
			m_Shader = source.m_Shader;
			properties = new Dictionary<string, object>(source.properties);
			name = source.name;
		}

		T Get<T>(string propertyName, T fallback)
		{
			object value;
			return properties.TryGetValue(propertyName, out value) && value is T ? (T)value : fallback;
		}

		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

		/// <summary>True for the standard colour and texture, and for every property set on the material.</summary>
		public bool HasProperty(string propertyName)
		{
			return propertyName == "_Color" || propertyName == "_MainTex" || properties.ContainsKey(propertyName);
		}

		public void SetColor(string propertyName, Color color) { properties[propertyName] = color; }
		public Vector4 GetVector(string propertyName) { return Get(propertyName, Vector4.zero); }
		public void SetVector(string propertyName, Vector4 vector) { properties[propertyName] = vector; }
		public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
		public void SetTexture(string propertyName, Texture texture) { properties[propertyName] = texture; }
		public Vector2 GetTextureOffset(string propertyName) { return Get(propertyName + "_Offset", Vector2.zero); }
		public void SetTextureOffset(string propertyName, Vector2 offset) { properties[propertyName + "_Offset"] = offset; }

		internal override Object CloneAsset()
		{
			Material copy = (Material)base.CloneAsset();
			copy.properties = new Dictionary<string, object>(properties);
			return copy;
		}
	}

	public class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;

		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
		public float mipMapBias { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			m_Width = width;
			m_Height = height;
			pixels = new Color[Math.Max(0, width * height)];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) pixels[y * m_Width + x] = color;
		}

		/// <summary>
		/// This is an empty body, whereas Unity uploads the pixels set since the last Apply to the
		/// graphics card.
		/// </summary>
		public void Apply()
		{
		}

		internal override Object CloneAsset()
		{
			Texture2D copy = (Texture2D)base.CloneAsset();
			copy.pixels = (Color[])pixels.Clone();
			return copy;
		}
	}

	public class RenderTexture : Texture
	{
		[NonSerialized] bool created;

		public RenderTexture(int width, int height, int depth)
		{
			m_Width = width;
			m_Height = height;
			this.depth = depth;
		}

		public int depth { get; set; }

		/// <summary>
		/// This only sets a flag and always reports success, whereas Unity allocates the texture on
		/// the graphics device and can fail.
		/// </summary>
		public bool Create()
		{
			created = true;
			return true;
		}

		public void Release()
		{
			created = false;
		}
	}

	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		/// <summary>The built-in layers keep their numbers; a project layer gets the next free number from 8 the first time it is named.</summary>
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			int index = names.IndexOf(layerName);
			if (index >= 0) return index;
			// Unity gives -1 for any name not set up as a layer in the project, whereas here an
			// unknown name is added while fewer than 32 names exist.
			if (names.Count >= 32) return -1;
			names.Add(layerName);
			return names.Count - 1;
		}
	}

	public sealed class Gizmos
	{
		public static Color color { get; set; }

		/// <summary>
		/// This is an empty body, whereas Unity draws the line in the scene view.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
