using UnityEngine;

/// <summary>
/// The image of a GUIObject: a quad on the GUI layer, with its own material, showing the image or
/// the texture pack entry of its GUIEd_Object fitted into the object's screen rectangle.
/// </summary>
public class GUIObjectImageData
{
	public enum Fitting
	{
		STRETCH,
		FIT,
		FILL
	}

	public enum Anchor
	{
		CENTER,
		TOP_LEFT,
		TOP,
		TOP_RIGHT,
		LEFT,
		RIGHT,
		BOTTOM_LEFT,
		BOTTOM,
		BOTTOM_RIGHT
	}

	/// <summary>
	/// Set while a GUIEd_Object builds its node: the material is then made anew.
	/// </summary>
	public static bool FullRefreshMode = false;

	private GUIObject _owner;
	private Material _material;
	private string _shaderName;
	private Mesh _mesh;
	private MeshRenderer _renderer;
	private float _alpha = 1;

	public GUIObjectImageData(GUIObject owner)
	{
		_owner = owner;
	}

	public Material material
	{
		get { return _material; }
	}

	public float alphaInShader
	{
		set
		{
			_alpha = value;
			ApplyAlpha();
		}
	}

	private void ApplyAlpha()
	{
		if (_material != null)
		{
			_material.SetColor("_Color", new Color(1, 1, 1, _alpha));
		}
	}

	/// <summary>
	/// Rebuilds the quad from the GUIEd_Object's image settings; the material is made anew when
	/// forced, in full refresh mode or when the shader changed.
	/// </summary>
	public void Initialise(bool force)
	{
		GUIEd_Object mono = _owner.monoObject;
		GameObject gameObject = _owner.gameObject;

		if (mono == null || gameObject == null)
		{
			return;
		}

		Texture texture = _owner.imageAsset;
		Rect uv = new Rect(0, 0, 1, 1);
		TexturePack pack = _owner.texturePack;

		if (texture == null && pack != null && pack.Init())
		{
			string[] names = pack.GetNames();
			int index = (int)mono.texturePackIndex;

			if (index >= 0 && index < names.Length)
			{
				texture = pack.texture;
				Rect r = pack.GetRect(names[index]);
				uv = new Rect(r.x / texture.width, 1 - (r.y + r.height) / texture.height, r.width / texture.width, r.height / texture.height);
			}
		}

		if (force || FullRefreshMode || _material == null || _shaderName != mono.shader)
		{
			Shader shader = Shader.Find(mono.shader);
			_shaderName = mono.shader;
			_material = shader != null ? new Material(shader) : null;
			ApplyAlpha();
		}

		if (_material != null)
		{
			_material.mainTexture = texture;
		}

		if (_renderer == null)
		{
			MeshFilter filter = gameObject.GetComponent<MeshFilter>();

			if (filter == null)
			{
				filter = gameObject.AddComponent<MeshFilter>();
			}

			_renderer = gameObject.GetComponent<MeshRenderer>();

			if (_renderer == null)
			{
				_renderer = gameObject.AddComponent<MeshRenderer>();
			}

			_mesh = new Mesh();
			filter.mesh = _mesh;
		}

		_renderer.sharedMaterial = _material;
		BuildQuad(mono, texture, uv);
		RefreshShown();
	}

	/// <summary>
	/// The picture is placed in the object's rectangle by fitting and anchor, then moved, scaled and
	/// skewed by the image settings. GUI world space has the screen centre at the origin, y up.
	/// </summary>
	private void BuildQuad(GUIEd_Object mono, Texture texture, Rect uv)
	{
		Rect area = _owner.screenBounds;
		float width = area.width;
		float height = area.height;

		if (texture != null && mono.imagefitting != Fitting.STRETCH && texture.width > 0 && texture.height > 0)
		{
			float imageWidth = uv.width * texture.width;
			float imageHeight = uv.height * texture.height;
			float scaleX = area.width / imageWidth;
			float scaleY = area.height / imageHeight;
			float scale = mono.imagefitting == Fitting.FIT ? Mathf.Min(scaleX, scaleY) : Mathf.Max(scaleX, scaleY);
			width = imageWidth * scale;
			height = imageHeight * scale;
		}

		width *= mono.imagescalex;
		height *= mono.imagescaley;

		float x = area.x + (area.width - width) * AnchorFactorX(mono.imageanchor) + mono.imageoffsetx;
		float y = area.y + (area.height - height) * AnchorFactorY(mono.imageanchor) + mono.imageoffsety;

		GUILayoutFacade layout = Facades<GUILayoutFacade>.Instance;
		float halfWidth = (layout != null ? layout.ScreenWidth : Screen.width) * 0.5f;
		float halfHeight = (layout != null ? layout.ScreenHeight : Screen.height) * 0.5f;
		float z = 0.5f - _owner.depth * 0.001f;
		float skew = mono.horizontalskew;

		_mesh.vertices = new Vector3[]
		{
			new Vector3(x - halfWidth + skew, halfHeight - y, z),
			new Vector3(x + width - halfWidth + skew, halfHeight - y, z),
			new Vector3(x - halfWidth, halfHeight - y - height, z),
			new Vector3(x + width - halfWidth, halfHeight - y - height, z)
		};
		_mesh.uv = new Vector2[]
		{
			new Vector2(uv.xMin, uv.yMax),
			new Vector2(uv.xMax, uv.yMax),
			new Vector2(uv.xMin, uv.yMin),
			new Vector2(uv.xMax, uv.yMin)
		};
		_mesh.colors = new Color[] { mono.topLeft, mono.topRight, mono.bottomLeft, mono.bottomRight };
		_mesh.triangles = new int[] { 0, 1, 2, 2, 1, 3 };
	}

	private static float AnchorFactorX(Anchor anchor)
	{
		switch (anchor)
		{
			case Anchor.TOP_LEFT:
			case Anchor.LEFT:
			case Anchor.BOTTOM_LEFT:
				return 0;
			case Anchor.TOP_RIGHT:
			case Anchor.RIGHT:
			case Anchor.BOTTOM_RIGHT:
				return 1;
		}

		return 0.5f;
	}

	private static float AnchorFactorY(Anchor anchor)
	{
		switch (anchor)
		{
			case Anchor.TOP_LEFT:
			case Anchor.TOP:
			case Anchor.TOP_RIGHT:
				return 0;
			case Anchor.BOTTOM_LEFT:
			case Anchor.BOTTOM:
			case Anchor.BOTTOM_RIGHT:
				return 1;
		}

		return 0.5f;
	}

	internal void RefreshShown()
	{
		if (_renderer != null)
		{
			_renderer.enabled = _owner.shown;
		}
	}

	internal void Deinitialise()
	{
		if (_renderer != null)
		{
			_renderer.enabled = false;
		}

		_material = null;
	}
}
