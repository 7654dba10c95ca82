// The plain stand-in for Unity's engine: textures, materials, shaders, meshes, fonts and the draw calls, keeping state only (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1,
	}

	public enum TextureFormat
	{
		Alpha8 = 1,
		RGB24 = 3,
		ARGB32 = 5,
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0,
	}

	public enum MeshTopology
	{
		Quads = 2,
	}

	public enum FontStyle
	{
	}

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		internal TextureFormat format;
		internal Color32[] pixels;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			pixels = new Color32[width * height];
		}

		/// <summary>
		/// Does nothing in this stub, whereas Unity's Apply uploads the pixels set on the texture
		/// to the graphics card.
		/// </summary>
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

		public void SetPixels32(Color32[] colors)
		{
			Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
		}

		public void LoadRawTextureData(byte[] data)
		{
			int bpp = format == TextureFormat.Alpha8 ? 1 : format == TextureFormat.RGB24 ? 3 : 4;
			for (int i = 0; i < pixels.Length && (i + 1) * bpp <= data.Length; i++) {
				int o = i * bpp;
				if (bpp == 1) {
					pixels[i] = new Color32(255, 255, 255, data[o]);
				} else if (bpp == 3) {
					pixels[i] = new Color32(data[o], data[o + 1], data[o + 2], 255);
				} else {
					pixels[i] = new Color32(data[o + 1], data[o + 2], data[o + 3], data[o]);
				}
			}
		}

		// Takes the size from a PNG (IHDR) or JPEG (SOF) header; the pixels stay blank.
		public bool LoadImage(byte[] data)
		{
			int w, h;
			if (!ImageSize(data, out w, out h)) {
				return false;
			}
			width = w;
			height = h;
			pixels = new Color32[w * h];
			return true;
		}

		static bool ImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null) {
				return false;
			}
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G'
				&& d[12] == 'I' && d[13] == 'H' && d[14] == 'D' && d[15] == 'R') {
				w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return w > 0 && h > 0;
			}
			if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) {
				return false;
			}
			int p = 2;
			while (p + 4 <= d.Length) {
				if (d[p] != 0xFF) {
					return false;
				}
				int marker = d[p + 1];
				if (marker == 0xFF) {
					p++;
					continue;
				}
				if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7)) {
					p += 2;
					continue;
				}
				int len = (d[p + 2] << 8) | d[p + 3];
				bool sof = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
				if (sof && p + 9 <= d.Length) {
					h = (d[p + 5] << 8) | d[p + 6];
					w = (d[p + 7] << 8) | d[p + 8];
					return w > 0 && h > 0;
				}
				if (marker == 0xD9 || marker == 0xDA || len < 2) {
					return false;
				}
				p += 2 + len;
			}
			return false;
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Each call makes a new texture here, while Unity hands back a pooled one when a matching
		/// texture is free; ReleaseTemporary, empty in this stub, is what gives a texture back to
		/// Unity's pool.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
		{
			return new RenderTexture(width, height, depthBuffer, RenderTextureFormat.ARGB32);
		}

		public static void ReleaseTemporary(RenderTexture temp) { }
	}

	// Any name is found: shaders are engine assets that are not part of the project.
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		Shader() { }

		public static Shader Find(string name)
		{
			Shader s;
			if (!found.TryGetValue(name, out s)) {
				s = new Shader();
				s.name = name;
				found[name] = s;
			}
			return s;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();

		public Material(Shader shader)
		{
			this.shader = shader;
			// A fixed 2000 in this stub; in Unity a new material takes its render queue from its
			// shader.
			renderQueue = 2000;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			renderQueue = source.renderQueue;
			props = new Dictionary<string, object>(source.props);
		}

		public Shader shader { get; set; }
		public int renderQueue { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return Get<Texture>("_MainTex", null); } set { props["_MainTex"] = value; } }

		T Get<T>(string prop, T fallback)
		{
			object v;
			return props.TryGetValue(prop, out v) && v is T ? (T)v : fallback;
		}

		// Unset colours read white, the usual default of a shader's tint.
		public Color GetColor(string prop) { return Get(prop, Color.white); }
		public float GetFloat(string prop) { return Get(prop, 0f); }
		public int GetInt(string prop) { return Get(prop, 0); }
		public void SetColor(string prop, Color value) { props[prop] = value; }
		public void SetFloat(string prop, float value) { props[prop] = value; }
		public void SetInt(string prop, int value) { props[prop] = value; }
		public void SetTexture(string prop, Texture value) { props[prop] = value; }
		public void SetVector(string prop, Vector4 value) { props[prop] = value; }
		/// <summary>
		/// Always true here, while Unity returns false when the pass cannot be used and nothing
		/// should then be drawn with it.
		/// </summary>
		public bool SetPass(int pass) { return true; }
	}

	public class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0];
		Vector2[] m_uv = new Vector2[0];
		Vector2[] m_uv2 = new Vector2[0];
		Color[] m_colors = new Color[0];
		int[] m_triangles = new int[0];

		public Bounds bounds { get; set; }
		public Vector3[] vertices { get { return m_vertices; } set { m_vertices = value ?? new Vector3[0]; } }
		public Vector2[] uv { get { return m_uv; } set { m_uv = value ?? new Vector2[0]; } }
		public Vector2[] uv2 { get { return m_uv2; } set { m_uv2 = value ?? new Vector2[0]; } }
		public Color[] colors { get { return m_colors; } set { m_colors = value ?? new Color[0]; } }
		public int[] triangles { get { return m_triangles; } set { m_triangles = value ?? new int[0]; } }

		public Color32[] colors32
		{
			get { return Array.ConvertAll(m_colors, c => (Color32)c); }
			set { m_colors = value == null ? new Color[0] : Array.ConvertAll(value, c => (Color)c); }
		}

		public void Clear()
		{
			m_vertices = new Vector3[0];
			m_uv = new Vector2[0];
			m_uv2 = new Vector2[0];
			m_colors = new Color[0];
			m_triangles = new int[0];
		}

		public void MarkDynamic() { }

		// Nothing reads a mesh's indices back.
		public void SetIndices(int[] indices, MeshTopology topology, int submesh) { }

		// Appends every part's vertices (moved by its matrix), uvs and triangles.
		public void CombineMeshes(CombineInstance[] combine)
		{
			List<Vector3> v = new List<Vector3>();
			List<Vector2> uvs = new List<Vector2>();
			List<int> tris = new List<int>();
			foreach (CombineInstance ci in combine) {
				if (ReferenceEquals(ci.mesh, null)) {
					continue;
				}
				int baseIndex = v.Count;
				foreach (Vector3 p in ci.mesh.m_vertices) {
					v.Add(ci.transform.MultiplyPoint(p));
				}
				uvs.AddRange(ci.mesh.m_uv);
				foreach (int i in ci.mesh.m_triangles) {
					tris.Add(baseIndex + i);
				}
			}
			// Colours and second uvs of the parts are not combined in this stub, unlike Unity,
			// which merges those channels too; the mesh keeps whatever colours it had before.
			m_vertices = v.ToArray();
			m_uv = uvs.ToArray();
			triangles = tris.ToArray();
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public static class Graphics
	{
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera) { }
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex) { }
	}

	public static class GL
	{
		public const int TRIANGLES = 4;
		public const int LINES = 1;
		public const int QUADS = 7;

		public static void Begin(int mode) { }
		public static void End() { }
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadPixelMatrix(float left, float right, float bottom, float top) { }
		public static void SetRevertBackfacing(bool revertBackFaces) { }
		public static void TexCoord2(float x, float y) { }
		public static void Vertex3(float x, float y, float z) { }
	}

	public struct CharacterInfo
	{
		public Rect uv;
		public Rect vert;
		public float width;
		public bool flipped;
	}

	// Every character gets plain fixed-width metrics: half the font size for ASCII and
	// half-width kana, the full size for everything else.
	public class Font : Object
	{
		internal const int DefaultSize = 24;
		const int AtlasSize = 512;

		internal Font(string name)
		{
			this.name = name;
			fontSize = DefaultSize;
			Texture2D atlas = new Texture2D(AtlasSize, AtlasSize, TextureFormat.Alpha8, false);
			atlas.name = name;
			material = new Material(Shader.Find("GUI/Text Shader"));
			material.name = name;
			material.mainTexture = atlas;
		}

		public int fontSize { get; internal set; }
		public Material material { get; }

		internal static float Advance(char c, int size)
		{
			bool narrow = c < 0x80 || (c >= 0xFF61 && c <= 0xFF9F);
			return narrow ? size / 2 : size;
		}

		/// <summary>
		/// Always true in this stub, with the uv cell taken from the character code; Unity returns
		/// false for a character that is not yet in the font's texture.
		/// </summary>
		public bool GetCharacterInfo(char ch, out CharacterInfo info)
		{
			float w = Advance(ch, fontSize);
			int perRow = AtlasSize / fontSize;
			int cell = ch % (perRow * perRow);
			float u = (cell % perRow) * fontSize / (float)AtlasSize;
			float v = (cell / perRow) * fontSize / (float)AtlasSize;
			info = new CharacterInfo();
			info.width = w;
			info.vert = new Rect(0f, -fontSize, w, fontSize);
			info.uv = new Rect(u, v, w / AtlasSize, fontSize / (float)AtlasSize);
			info.flipped = false;
			return true;
		}
	}
}

namespace UnityEngine.Rendering
{
	public enum BlendMode
	{
		Zero = 0,
		One = 1,
		SrcAlpha = 5,
		OneMinusSrcAlpha = 10,
	}

	public enum BlendOp
	{
		Add = 0,
		ReverseSubtract = 2,
	}

	public enum CompareFunction
	{
		Equal = 3,
		LessEqual = 4,
		Always = 8,
	}

	public enum CullMode
	{
		Off = 0,
		Back = 2,
	}
}
