// Stand-in for the Unity engine's rendering (renderers, materials, textures, meshes, GUITexture, Resources): state only.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public class Renderer : Component
	{
		Material m_SharedMaterial;
		int m_nMaterialOwner;	// id of the renderer whose own copy m_SharedMaterial is (a clone's id differs)

		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get { return m_SharedMaterial; } set { m_SharedMaterial = value; m_nMaterialOwner = 0; } }
		/// <summary>The renderer's own copy of the shared material, made on first access.</summary>
		public Material material
		{
			get
			{
				if (m_nMaterialOwner != m_nId || !m_SharedMaterial)
				{
					m_SharedMaterial = m_SharedMaterial ? new Material(m_SharedMaterial) { name = m_SharedMaterial.name + " (Instance)" } : new Material((Shader)null);
					m_nMaterialOwner = m_nId;
				}
				return m_SharedMaterial;
			}
			set { sharedMaterial = value; }
		}
		/// <summary>World bounds of the MeshFilter's mesh, or a unit box around the position.</summary>
		public Bounds bounds
		{
			get
			{
				MeshFilter mf = GetComponent<MeshFilter>();
				Mesh m = mf ? mf.sharedMesh : null;
				return m ? TransformBounds(m.bounds, transform) : new Bounds(transform.position, Vector3.one);
			}
		}

		internal static Bounds TransformBounds(Bounds b, Transform t)
		{
			Vector3 min = b.min, max = b.max;
			Bounds r = new Bounds(t.TransformPoint(min), Vector3.zero);
			for (int i = 1; i < 8; i++)
				r.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
			return r;
		}
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class Material : Object
	{
		// Never changed in place (each write makes a new dictionary), so a clone never shares edits.
		Dictionary<string, object> m_Props = new Dictionary<string, object>();

		Material() : this((Shader)null) { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { name = source.name; shader = source.shader; m_Props = source.m_Props; }

		public Shader shader { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return Get("_MainTex|scale", Vector2.one); } set { Set("_MainTex|scale", value); } }

		/// <summary>An unset colour reads as white.</summary>
		public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
		public void SetColor(string propertyName, Color color) { Set(propertyName, color); }
		public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
		public void SetTexture(string propertyName, Texture texture) { Set(propertyName, texture); }
		public Vector2 GetTextureOffset(string propertyName) { return Get(propertyName + "|offset", Vector2.zero); }
		public void SetTextureOffset(string propertyName, Vector2 offset) { Set(propertyName + "|offset", offset); }

		T Get<T>(string key, T fallback) { return m_Props.TryGetValue(key, out object v) && v is T t ? t : fallback; }
		void Set(string key, object value) { m_Props = new Dictionary<string, object>(m_Props) { [key] = value }; }
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		Shader() { }
		public bool isSupported { get { return true; } }
		/// <summary>The shader of that name (any name is found).</summary>
		public static Shader Find(string name)
		{
			if (!s_Shaders.TryGetValue(name, out Shader s) || !s) s_Shaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Texture : Object
	{
		internal int m_nWidth = 1, m_nHeight = 1;

		internal Texture() { }
		public int width { get { return m_nWidth; } }
		public int height { get { return m_nHeight; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] m_Pixels;	// null until a pixel is set: all white
		int m_nPixelsOwner;

		Texture2D() { }
		public Texture2D(int width, int height) { m_nWidth = Math.Max(1, width); m_nHeight = Math.Max(1, height); }

		/// <summary>The stored pixel (white unless set); coordinates wrap or clamp by wrapMode.</summary>
		public Color GetPixel(int x, int y) { return m_Pixels == null ? Color.white : m_Pixels[Index(x, y)]; }
		public void SetPixel(int x, int y, Color color)
		{
			if (m_Pixels == null || m_nPixelsOwner != m_nId)
			{
				Color[] a = new Color[m_nWidth * m_nHeight];
				if (m_Pixels != null) Array.Copy(m_Pixels, a, a.Length); else Array.Fill(a, Color.white);
				m_Pixels = a;
				m_nPixelsOwner = m_nId;
			}
			m_Pixels[Index(x, y)] = color;
		}
		public void Apply() { }

		int Index(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Clamp) { x = Mathf.Clamp(x, 0, m_nWidth - 1); y = Mathf.Clamp(y, 0, m_nHeight - 1); }
			else { x = ((x % m_nWidth) + m_nWidth) % m_nWidth; y = ((y % m_nHeight) + m_nHeight) % m_nHeight; }
			return y * m_nWidth + x;
		}
	}

	public sealed class RenderTexture : Texture
	{
		RenderTexture() { }
	}

	public sealed class Mesh : Object
	{
		// Arrays are copied in and out, as Unity's are, so none is ever shared with a caller.
		Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
		Vector2[] m_UV = new Vector2[0], m_UV2 = new Vector2[0];
		Color[] m_Colors = new Color[0];
		List<int[]> m_SubMeshes = new List<int[]> { new int[0] };

		public Mesh() { }

		public Vector3[] vertices { get { return Copy(m_Vertices); } set { m_Vertices = Copy(value); } }
		public Vector3[] normals { get { return Copy(m_Normals); } set { m_Normals = Copy(value); } }
		public Vector2[] uv { get { return Copy(m_UV); } set { m_UV = Copy(value); } }
		public Vector2[] uv2 { get { return Copy(m_UV2); } set { m_UV2 = Copy(value); } }
		public Color[] colors { get { return Copy(m_Colors); } set { m_Colors = Copy(value); } }
		public Bounds bounds { get; set; }
		/// <summary>All sub-meshes' triangles; setting makes one sub-mesh and recalculates the bounds.</summary>
		public int[] triangles
		{
			get { List<int> l = new List<int>(); foreach (int[] a in m_SubMeshes) l.AddRange(a); return l.ToArray(); }
			set { m_SubMeshes = new List<int[]> { Copy(value) }; RecalculateBounds(); }
		}
		public int subMeshCount
		{
			get { return m_SubMeshes.Count; }
			set
			{
				while (m_SubMeshes.Count > Math.Max(value, 0)) m_SubMeshes.RemoveAt(m_SubMeshes.Count - 1);
				while (m_SubMeshes.Count < value) m_SubMeshes.Add(new int[0]);
			}
		}
		public void SetTriangles(int[] triangles, int submesh)
		{
			if (submesh < 0 || submesh >= m_SubMeshes.Count) { Debug.LogError("Failed setting triangles. Submesh index is out of bounds."); return; }
			m_SubMeshes[submesh] = Copy(triangles);
			RecalculateBounds();
		}
		public int[] GetTriangles(int submesh) { return Copy(m_SubMeshes[submesh]); }

		public void Clear()
		{
			m_Vertices = new Vector3[0]; m_Normals = new Vector3[0];
			m_UV = new Vector2[0]; m_UV2 = new Vector2[0]; m_Colors = new Color[0];
			m_SubMeshes = new List<int[]> { new int[0] };
			bounds = new Bounds();
		}
		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
			foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
			bounds = b;
		}
		/// <summary>Area-weighted vertex normals from the triangles.</summary>
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[m_Vertices.Length];
			foreach (int[] tri in m_SubMeshes)
				for (int i = 0; i + 2 < tri.Length; i += 3)
				{
					int a = tri[i], b = tri[i + 1], c = tri[i + 2];
					if (a >= n.Length || b >= n.Length || c >= n.Length) continue;
					Vector3 f = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
					n[a] += f; n[b] += f; n[c] += f;
				}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			m_Normals = n;
		}

		/// <summary>A copy for a MeshFilter that makes the mesh its own.</summary>
		internal Mesh Instance()
		{
			Mesh m = new Mesh { name = name + " Instance", m_Vertices = m_Vertices, m_Normals = m_Normals, m_UV = m_UV, m_UV2 = m_UV2, m_Colors = m_Colors };
			m.m_SubMeshes = new List<int[]>(m_SubMeshes);
			m.bounds = bounds;
			return m;
		}
		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_Mesh;
		int m_nMeshOwner;	// id of the filter whose own instance m_Mesh is

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_nMeshOwner = 0; } }
		/// <summary>The filter's own mesh: a new one if none, an instance of a shared one on first access.</summary>
		public Mesh mesh
		{
			get
			{
				if (!m_Mesh) m_Mesh = new Mesh();
				else if (m_nMeshOwner != m_nId) m_Mesh = m_Mesh.Instance();
				m_nMeshOwner = m_nId;
				return m_Mesh;
			}
			set { m_Mesh = value; m_nMeshOwner = m_nId; }
		}
	}

	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
	}

	public class GUIElement : Behaviour { }
	public sealed class GUITexture : GUIElement
	{
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Texture texture { get; set; }
		public Rect pixelInset { get; set; }
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public static class SystemInfo
	{
		public static bool supportsImageEffects { get { return false; } }
	}

	public static class Resources
	{
		/// <summary>Assets by path: what Load made, or what the engine's driver put here for the game to load.</summary>
		internal static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

		/// <summary>The asset at the path: a blank one of the type, named after the path's last part, made
		/// on first load (GameObjects as prefabs); null for a type that can't be made.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (s_Assets.TryGetValue(path, out Object o) && o && systemTypeInstance.IsInstanceOfType(o)) return o;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			bool bPrefab = Engine.s_bBuildingPrefab;
			Engine.s_bBuildingPrefab = true;
			try
			{
				if (systemTypeInstance == typeof(GameObject) || systemTypeInstance == typeof(Object)) o = new GameObject(name);
				else if (typeof(Component).IsAssignableFrom(systemTypeInstance))
				{
					GameObject go = new GameObject(name);
					o = go.GetComponent(systemTypeInstance) ?? go.AddComponent(systemTypeInstance);
				}
				else o = (Object)Activator.CreateInstance(systemTypeInstance, true);
			}
			catch (Exception) { return null; }
			finally { Engine.s_bBuildingPrefab = bPrefab; }
			o.name = name;
			if (!(s_Assets.TryGetValue(path, out Object old) && old)) s_Assets[path] = o;
			return o;
		}
	}
}
