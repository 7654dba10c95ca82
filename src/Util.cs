/*
 * Static helpers for a Unity game that reads data from the streaming-assets folder or an ArcFile
 * archive and draws 2D graphics in two ways: by queuing a shared unit quad mesh with per-sprite
 * materials, or by immediate GL calls into the current render target. Init must run first, because
 * it opens the archive and builds the shared materials and the sprite quad that the file and
 * drawing helpers rely on. Files and textures listed in a CSV at boot are cached in static tables,
 * so later reads return the cached data and the cached textures survive Destroy. The
 * immediate-mode drawers share m_rt as their target and m_mtl_tex as their material, and
 * SetRenderTexture, SetBlend and CopyTexture switch these. Sprite and GuiButton build on the rest
 * for screen-positioned images and touch buttons, and GetKeypadState folds buttons and stick axes
 * into one bitmask.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Text;

public class Util {
	private static float m_font_scale = 1.0f;

	/// <summary>
	/// Last source alpha passed to SetBlend, on the 0..255 scale that SetBlend also uses for the
	/// material colour.
	/// </summary>
	private static int m_src_alpha = 255;
	private static int m_dst_alpha = 0;


	public static Material m_mtl_color2d;
	public static Material m_mtl_color2d_add;
	public static Material m_mtl_texture2d;
	public static Material m_mtl_texture2d_add;
	public static Material m_mtl_texture2d_sub;
	public static Material m_mtl_tex;
	public static Material m_mtl_color;
	public static Material m_mtl_texture3d;
	public static Material m_mtl_tex_copy;
	public static Material m_mtl_clear;
	private static int[] m_triangle_index = { 0, 1, 2, 3 };

	/// <summary>
	/// File name to byte array, filled by file_regist; falloc answers from here before touching the
	/// archive.
	/// </summary>
	private static Hashtable m_regist_files = new Hashtable();
	/// <summary>
	/// File name without extension to Texture2D, filled at boot for CSV rows starting with '*';
	/// LoadTexture answers from here first.
	/// </summary>
	private static Hashtable m_regist_texture = new Hashtable();
	/// <summary>
	/// Set of the boot textures, used as keys only, so Destroy(Texture) can skip them while other
	/// owners still share them.
	/// </summary>
	private static Hashtable m_regist_texture2 = new Hashtable();
	/// <summary>
	/// Running total in bytes of every file passed to file_regist, counted from the archive's size
	/// whether or not the read succeeded.
	/// </summary>
	public static int m_regist_file_size = 0;


	/// <summary>
	/// Rounds up to a power of two by smearing the highest set bit of x-1 into every lower bit.
	/// Example: 100 becomes 99, then 127, and returns 128; 64 becomes 63 and returns 64, so exact
	/// powers stay unchanged; 0 becomes -1 with all bits set and returns 0.
	/// </summary>
	public static int NextPow2(int x) {
		x--;
		x |= x >> 1;
		x |= x >> 2;
		x |= x >> 4;
		x |= x >> 8;
		x |= x >> 16;
		return (x + 1);
	}

	/// <summary>
	/// Queues the shared unit quad scaled to the texture's pixel size and moved to (x, y), using
	/// m_mtl_texture3d. It needs InitSprite and InitShader to have run, and it switches the
	/// caller's texture to point filtering.
	/// </summary>
	public static void DrawQuadMesh(Texture tex,float x,float y) {
		Matrix4x4 matrix;
		matrix = new Matrix4x4();
		matrix = Matrix4x4.identity;
		Vector3 my_vector = new Vector3(x, y, 0);
		Quaternion my_quaternion = Quaternion.Euler(0, 0, 0);
		Vector3 my_scale = new Vector3(tex.width,tex.height,1);
		matrix.SetTRS(my_vector, my_quaternion, my_scale);

		tex.filterMode = FilterMode.Point;

		m_mtl_texture3d.mainTexture = tex;
		UnityEngine.Graphics.DrawMesh(m_sprite_mesh, matrix, m_mtl_texture3d, 0);
	}
	private static Mesh m_sprite_mesh;

	/// <summary>
	/// Builds the unit quad from (0,0) to (1,1) as a single four-index quad that every Sprite and
	/// DrawQuadMesh draws. Its bounds come from GS, so GS.Init must run before this.
	/// </summary>
	private static void InitSprite() {
		int[] indicies = new int[4];
		for (int i = 0; i < 4; i++) {
			indicies[i] = (i);
		}
	
		Vector3[] vertices = new Vector3[4];
		vertices[0].Set(0, 0, 0);
		vertices[1].Set(1, 0, 0);
		vertices[2].Set(1, 1, 0);
		vertices[3].Set(0, 1, 0);
		
		m_sprite_mesh = new Mesh();
		m_sprite_mesh.vertices = vertices;
		m_sprite_mesh.SetIndices(indicies, MeshTopology.Quads, 0);
		m_sprite_mesh.bounds = GS.m_aoid_clip;

	}
	
	/// <summary>
	/// A drawable image that owns one material, and optionally its textures. The size to draw lives
	/// in m_xywh.z/w and the source rectangle in m_uvwh. Draw converts m_x/m_y, offset by
	/// m_dx/m_dy, into screen-centred shader coordinates.
	/// </summary>
	public class Sprite {
		public Material m_mtl;
		public Vector4 m_xywh;
		public Vector4 m_uvwh;
		public int m_flip;
		public int m_mesh_idx;
		public Matrix4x4 m_mtx;
		public Texture m_tex;
		public Texture m_palette;
		public Vector3 m_scale;
		public float m_x = 0;
		public float m_y = 0;
		public float m_dx = 0;
		public float m_dy = 0;
		public bool m_tex_destroy = false;

		/// <summary>
		/// Only this constructor sets m_uv_adjust to 0.5; the palette-flag constructor leaves it at
		/// the field default of 0, so its Draw takes no texel inset.
		/// </summary>
		public Sprite(ShaderUtil.Type type) {
			m_shader_id = type;
			initMaterial();
			this.m_mtx = Matrix4x4.identity;
			m_xywh = Vector4.zero;
			m_uvwh = Vector4.zero;
			m_scale = Vector3.one;
			m_uv_adjust = 0.5f;
		}

		public Sprite(bool use_palette) {
			if (use_palette) {
				m_shader_id = ShaderUtil.Type.SPRITE_2D_PAL;
			} else {
				m_shader_id = ShaderUtil.Type.SPRITE_2D;
			}
			initMaterial();
			this.m_mtx = Matrix4x4.identity;
			m_xywh = Vector4.zero;
			m_uvwh = Vector4.zero;
			m_scale = Vector3.one;
        }

		/// <summary>
		/// Always destroys the material. Textures are destroyed only when m_tex_destroy says the
		/// sprite owns them. A texture typed Texture goes through Util.Destroy(Texture), so a
		/// boot-registered texture stays alive.
		/// </summary>
		public void Term() {
			if (this.m_mtl) {
				Util.Destroy(this.m_mtl);
				this.m_mtl = null;
			}
			this.m_mtx = Matrix4x4.identity;
			this.m_dx = 0;
			this.m_dy = 0;
			if (this.m_tex_destroy) {
				if (m_tex != null) {
					Util.Destroy(this.m_tex);
					this.m_tex = null;
				}
				if (m_palette != null) {
					Util.Destroy(this.m_palette);
					this.m_palette = null;
				}
				this.m_tex_destroy = false;
			}
		}
		/// <summary>
		/// Creates the material only when none exists, with depth writes off, depth test Always and
		/// no culling. Term nulls it, so later calls rebuild it with the current m_shader_id.
		/// </summary>
		private void initMaterial() {
			if (this.m_mtl == null) {
				this.m_mtl = ShaderUtil.CreateMaterial(this.m_shader_id);
				ShaderUtil.SetDepthWrite(m_mtl, false);
				ShaderUtil.SetDepthTest(m_mtl, UnityEngine.Rendering.CompareFunction.Always);
				ShaderUtil.SetCullMode((Material)m_mtl, UnityEngine.Rendering.CullMode.Off);
			}
		}
		/// <summary>
		/// Builds an 8-bit index texture from w*h bytes and a 256x1 palette texture, whose
		/// SetPixels32 expects 256 colours. Both become owned by the sprite. Term runs first so any
		/// textures the sprite owned before are freed.
		/// </summary>
		public void Init(int w, int h, byte[] pixcel, Color32[] palette) {
			this.Term();
			initMaterial();
			Texture2D tex = new Texture2D(w, h, TextureFormat.Alpha8, false);
			tex.filterMode = FilterMode.Point;
			tex.LoadRawTextureData(pixcel);
			tex.Apply(false, false);
			this.SetTexture(tex);
			Texture2D pal = new Texture2D(256, 1, TextureFormat.ARGB32, false);
			pal.filterMode = FilterMode.Point;
			pal.SetPixels32(palette);
			pal.Apply(false, false);
			this.SetPalette(pal);
			this.m_tex_destroy = true;
        }

		/// <summary>
		/// m_shader_id is set before SetTexture because SetTexture calls initMaterial, which builds
		/// the new material from that id. SetTexture has already copied the texture's size into the
		/// UV rect, so this SetSize changes only the drawn size to the image's size.
		/// </summary>
		public void Init(Image img, bool tex_destroy) {
			this.Term();
			if (img.m_g != null) {
				m_shader_id = ShaderUtil.Type.SPRITE_2D;
				SetTexture(img.m_g.m_rt);
			} else {
				m_shader_id = ShaderUtil.Type.SPRITE_2D_PAL;
				SetTexture(img.m_index_tex);
				SetPalette(img.m_palette_tex);
			}
			SetSize(img.m_width, img.m_height);
			this.m_tex_destroy = tex_destroy;
		}
		/// <summary>
		/// Same as Init(Image, bool) except that palette images use the clip variant of the palette
		/// shader.
		/// </summary>
		public void InitClip(Image img, bool tex_destroy) {
			this.Term();
			if (img.m_g != null) {
				m_shader_id = ShaderUtil.Type.SPRITE_2D;
				SetTexture(img.m_g.m_rt);
			} else {
				m_shader_id = ShaderUtil.Type.SPRITE_2D_PAL_clip;
				SetTexture(img.m_index_tex);
				SetPalette(img.m_palette_tex);
			}
			SetSize(img.m_width, img.m_height);
			this.m_tex_destroy = tex_destroy;
		}
		/// <summary>
		/// Any name containing ".png" loads as a texture and gets flip 1 (FLIP_VERTICAL). Every
		/// other name is read through falloc and parsed as an Image that the sprite then owns.
		/// </summary>
		public void Load(string fname) {
			if (fname.IndexOf(".png") != -1) {
				Texture2D tex = Util.LoadTexture(fname);
				SetTexture(tex);
				SetFlip(1);
				m_tex_destroy = true;
            } else {
				byte[] buf = Util.falloc(fname);
				Image img = new Image(buf, "test", false);
				Init(img, true);
			}
		}

		public void SetPalette(Texture palette) {
			this.m_palette = palette;
			ShaderUtil.SetPalette(this.m_mtl, palette);
        }

		/// <summary>
		/// Resets both drawn size and UV rect to the full texture, e.g. 64x32 gives m_xywh.zw =
		/// (64,32) and m_uvwh = (0,0,64,32).
		/// </summary>
		public void SetTexture(Texture tex) {
			initMaterial();
			m_tex = tex;
			ShaderUtil.SetTexture(this.m_mtl, tex);
			SetSize(tex.width, tex.height);
			SetUV(0, 0);
		}
		public float m_uv_adjust;

		public void SetSize(float w, float h) {
			this.m_xywh.z = w;
			this.m_xywh.w = h;
		}


		public void SetPriority(int pri) {
			this.m_mtl.renderQueue = pri;
		}

		/// <summary>
		/// The UV width and height are copied from the current size, so SetSize must come before
		/// SetUV when a sub-rectangle is wanted, as DrawEx does.
		/// </summary>
		public void SetUV(float u, float v) {
			this.m_uvwh.x = u;
			this.m_uvwh.y = v;
			this.m_uvwh.z = this.m_xywh.z;
			this.m_uvwh.w = this.m_xywh.w;
		}
		public void SetUVAdjust(float adjust) {
			this.m_uv_adjust = adjust;
		}

		public void SetFlip(int flip) {
			this.m_flip = flip;
		}
		public void SetScale(float scl) {
			this.m_scale.x = scl;
			this.m_scale.y = scl;
		}
		public void SetScale(float sx, float sy) {
			this.m_scale.x = sx;
			this.m_scale.y = sy;
		}
		public void SetDepthTest(UnityEngine.Rendering.CompareFunction func) {
			ShaderUtil.SetDepthTest(m_mtl, func);
		}

		/// <summary>
		/// Leaves flip, size and UV origin changed on the sprite after drawing; later plain Draw
		/// calls reuse them.
		/// </summary>
		public void DrawEx(int flip,float x, float y, float sx, float sy, float sw, float sh) {
			this.SetFlip(flip);
			this.SetSize(sw, sh);
			this.SetUV(sx, sy);
			this.Draw(x, y);
		}

		public void SetMosaic(float k) {
			m_mtl.SetFloat("_Mosaic", k);
        }

		/// <summary>
		/// Centres the scaled sprite on pos, with pos.y as the vertical centre growing upward, and
		/// applies flips by starting at the far edge with a negative extent. Unlike Draw, it
		/// applies no m_uv_adjust inset and ignores m_x/m_y.
		/// </summary>
		public void Draw3D(Vector3 pos) {
            float w = m_xywh.z * m_scale.x;
            float h = m_xywh.w * m_scale.y;
			m_draw_pos.Set(pos.x - w * 0.5f, pos.y + h * 0.5f, w, h);
			m_mtl.SetVector("_Pos", m_draw_pos);
			
			Vector4 uv2;
			uv2.x = m_uvwh.x;
			uv2.y = m_uvwh.y;
			uv2.z = m_uvwh.z;
			uv2.w = m_uvwh.w;
			if ((m_flip & Util.FLIP_HORIZONTAL) != 0) {
				uv2.x = m_uvwh.x + m_uvwh.z;
				uv2.z = -m_uvwh.z;
			}
			if ((m_flip & Util.FLIP_VERTICAL) != 0) {
				uv2.y = m_uvwh.y + m_uvwh.w;
				uv2.w = -m_uvwh.w;
			}
			m_mtl.SetVector("_UV", uv2);
			UnityEngine.Graphics.DrawMesh(Util.m_sprite_mesh, m_mtx, m_mtl, 0);
		}



		public Vector4 m_draw_pos;
		public ShaderUtil.Type m_shader_id;
		/// <summary>
		/// Moves the origin to the screen centre and flips y. With the default 960x540, m_x=0,
		/// m_y=0 gives _Pos (-480, 270), and (480, 270) gives (0, 0).
		/// </summary>
		public void Draw() {
			m_draw_pos.Set(m_x + m_dx-Util.SCREEN_W/2, -(m_y+m_dy)+Util.SCREEN_H/2, m_xywh.z * m_scale.x, m_xywh.w * m_scale.y);
			
			Vector4 uv;
			if ((m_flip & Util.FLIP_HORIZONTAL) != 0) {
				uv.x = m_uvwh.x + m_uvwh.z - m_uv_adjust-0.095f;
				uv.z = -m_uvwh.z + m_uv_adjust * 2;
			} else {
				// Without flips the UV rect is inset by m_uv_adjust on every side. For example,
				// u=0 and width 64 with adjust 0.5 give u=0.5 and width 63.
				uv.x = m_uvwh.x + m_uv_adjust;
				uv.z = m_uvwh.z - m_uv_adjust * 2;
			}
			if ((m_flip & Util.FLIP_VERTICAL) != 0) {
				uv.y = m_uvwh.y + m_uvwh.w - m_uv_adjust;
				uv.w = -m_uvwh.w + m_uv_adjust * 2;
			} else {
				uv.w = m_uvwh.w - m_uv_adjust * 2;
				uv.y = m_uvwh.y + m_uv_adjust;
			}
			m_mtl.SetVector("_Pos", m_draw_pos);
			m_mtl.SetVector("_UV", uv);
			UnityEngine.Graphics.DrawMesh(Util.m_sprite_mesh, m_mtx, m_mtl, 0);
		}

		public void Draw(float x, float y) {
			this.m_x = x;
			this.m_y = y;
			this.Draw();
		}
		/// <summary>
		/// Only sx is used. For example, sx=2 gives m_dx = m_dy = -26, which Draw then adds to the
		/// position.
		/// </summary>
		public void SetScale2(float sx, int h) {
			float dx = (26 * sx) * 0.5f;
			float dy = (26 * sx) * 0.5f;
			m_dx = -dx;
			m_dy = -dy;
		}
		/// <summary>
		/// Graphics.DrawMesh renders later in the frame, so drawing one sprite several times with
		/// different settings needs a separate material per call. This version draws with a
		/// temporary copy from GS and restores the original afterwards, but the flip, size and UV
		/// it sets remain on the sprite.
		/// </summary>
		public void DrawClone(int flip, float x, float y, float sx, float sy, float sw, float sh) {
			Material org = m_mtl;
			m_mtl = GS.GetTempMaterial(org);
			ShaderUtil.CopyParam(m_mtl, org);
			this.SetFlip(flip);
			this.SetSize(sw, sh);
			this.SetUV(sx, sy);
			this.Draw(x, y);
			m_mtl = org;
		}
		public void DrawClone(float x, float y) {
			Material org = this.m_mtl;
			this.m_x = x;
			this.m_y = y;
			m_mtl = GS.GetTempMaterial(org);
			ShaderUtil.CopyParam(m_mtl, org);
			this.Draw();
			m_mtl = org;
		}
		public void SetColor(Color color) {
			m_mtl.color = color;
		}
		/// <summary>
		/// Converts 0..255 to the colour's 0..1 alpha, e.g. 128 gives about 0.502, and keeps the
		/// RGB channels.
		/// </summary>
		public void SetAlpha(int a) {
			Color color = m_mtl.color;
			color.a = a / 255.0f;
			m_mtl.color = color;
		}
		public void SetAlphaf(float a) {
			Color color = m_mtl.color;
			color.a = a;
			m_mtl.color = color;
		}
		public float GetAlphaf() {
			return m_mtl.color.a;
		}
		/// <summary>
		/// Values outside 0..1 are clamped before being passed on, e.g. -0.2 becomes 0 and 1.5
		/// becomes 1.
		/// </summary>
		public void SetDepth(float z) {
			if (z < 0)
				z = 0;
			if (z > 1.0f)
				z = 1.0f;
			ShaderUtil.SetDepth(m_mtl, z);
		}
		public void SetDepthWrite(bool sw) {
			ShaderUtil.SetDepthWrite(m_mtl, sw);
		}
		/// <summary>
		/// Turns the sprite into a mask writer: clip shader, opaque black, depth writes on and
		/// additive blending.
		/// </summary>
		public void SetMaskMode() {
			m_mtl.shader = ShaderUtil.GetShader(ShaderUtil.Type.SPRITE_2D_clip);
			m_mtl.color = new Color(0,0,0,1);
			ShaderUtil.SetDepthWrite(m_mtl, true);
			ShaderUtil.SetBlendMode(m_mtl, ShaderUtil.Blend.ADD);
        }
	}

	/// <summary>
	/// Normal alpha blending with a LessEqual depth test, which the add and subtract variants then
	/// override.
	/// </summary>
	private static void set_default_material(Material mtl) {
		mtl.SetInt("_BlendSrcMode", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
		mtl.SetInt("_BlendDstMode", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
		mtl.SetInt("_DepthTest", (int)UnityEngine.Rendering.CompareFunction.LessEqual);
		mtl.SetInt("_BlendOp", (int)UnityEngine.Rendering.BlendOp.Add);
    }
	/// <summary>
	/// SrcAlpha and One add the source, weighted by its alpha, onto what is already drawn.
	/// </summary>
	private static Material blend_add_materail(Material src_mtl) {
		Material mtl = new Material(src_mtl);
		set_default_material(mtl);
		mtl.SetInt("_BlendSrcMode", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
		mtl.SetInt("_BlendDstMode", (int)UnityEngine.Rendering.BlendMode.One);
		return mtl;
	}
	/// <summary>
	/// ReverseSubtract with SrcAlpha and One gives destination minus source times alpha.
	/// </summary>
	private static Material blend_sub_materail(Material src_mtl) {
		Material mtl = new Material(src_mtl);
		set_default_material(mtl);
		mtl.SetInt("_BlendSrcMode", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
		mtl.SetInt("_BlendDstMode", (int)UnityEngine.Rendering.BlendMode.One);
		mtl.SetInt("_BlendOp", (int)UnityEngine.Rendering.BlendOp.ReverseSubtract );
		return mtl;
	}
	
	/// <summary>
	/// m_mtl_texture3d is a separate instance from m_mtl_texture2d, so DrawQuadMesh can change its
	/// mainTexture without touching the immediate-mode material. m_mtl_tex starts as the plain
	/// texture material until SetBlend or CopyTexture swaps it.
	/// </summary>
	public static void InitShader() {
		m_mtl_color2d = ShaderUtil.CreateMaterial(ShaderUtil.Type.COLOR_2D);
		ShaderUtil.SetDepthWrite(m_mtl_color2d, false);
		
		m_mtl_color2d_add = ShaderUtil.CreateMaterial(ShaderUtil.Type.COLOR_2D);
		ShaderUtil.SetBlendMode(m_mtl_color2d_add, ShaderUtil.Blend.ADD);

		m_mtl_texture2d = ShaderUtil.CreateMaterial(ShaderUtil.Type.TEXTURE_2D);
		m_mtl_texture3d = ShaderUtil.CreateMaterial(ShaderUtil.Type.TEXTURE_2D);

		m_mtl_texture2d_add = ShaderUtil.CreateMaterial(ShaderUtil.Type.TEXTURE_2D);
		ShaderUtil.SetBlendMode(m_mtl_texture2d_add, ShaderUtil.Blend.ADD);
		m_mtl_texture2d_sub = ShaderUtil.CreateMaterial(ShaderUtil.Type.TEXTURE_2D);

		m_mtl_tex_copy = ShaderUtil.CreateMaterial(ShaderUtil.Type.TEX_COPY);
		m_mtl_clear = ShaderUtil.CreateMaterial(ShaderUtil.Type.CLEAR);

		m_mtl_tex = m_mtl_texture2d;
	}

	public static ArcFile m_arc_file = null;
	public static int SCREEN_W = 960;
	public static int SCREEN_H = 540;
	public static int m_debug_x = 0;
	public static int m_debug_y = 0;
	public static float m_debug_xf = 0;
	static RenderTexture m_rt;
	static int m_blend_op;

	/// <summary>
	/// Order matters: ShaderUtil must be ready before materials are created, and GS.Init must run
	/// before InitSprite reads GS for the quad bounds.
	/// </summary>
	public static void Init() {
		ArcFile arc_file = new ArcFile(Application.streamingAssetsPath + "/" + "data");

		m_arc_file = arc_file;
		ShaderUtil.Init();
		InitShader();
		
		GS.Init();
		InitSprite();
	}

	/// <summary>
	/// Returns n rows of m zeros each; IntArray3 stacks l of these.
	/// </summary>
	public static int[][] IntArray2(int n, int m) {
		int[][] ptr = new int[n][];
		int i;
		for (i = 0; i < n; i++) {
			ptr[i] = new int[m];
		}
		return ptr;
	}
	
	public static int[][][] IntArray3(int l, int n, int m) {
		int[][][] ptr = new int[l][][];
		int i;
		for (i = 0; i < l; i++) {
			ptr[i] = IntArray2(n, m);
		}
		return ptr;
	}
	
	/// <summary>
	/// Checks the loose file under streaming assets first and falls back to the archive; m_arc_file
	/// must be set by Init.
	/// </summary>
	public static bool IsFileExists(string fname) {
		String path = Application.streamingAssetsPath + "/" + fname;
		
		bool sw = File.Exists(path);
		if (!sw) {
			sw = m_arc_file.IsFileExist(fname);
		}
		return sw;
	}
	
	/// <summary>
	/// Returns null when neither source has the file. If it exists but the loose file can't be
	/// opened, for example because it lives only in the archive, the catch falls back to the
	/// archive stream.
	/// </summary>
	public static Stream fopen(string fname) {
		if (IsFileExists(fname)) {
			Stream stream;
			string path = Application.streamingAssetsPath + "/" + fname;
			try {
				stream = new FileStream(path, FileMode.Open, FileAccess.Read);
			} catch {
				stream = m_arc_file.Open(fname);
			}
			return stream;
		}
		return null;
	}
	
	/// <summary>
	/// Registered bytes come back as the same shared array each time; otherwise the archive is
	/// read, and loose files are not consulted here.
	/// </summary>
	public static byte[] falloc(string fname) {
		if (m_regist_files.Contains(fname)) {
            return (byte[])m_regist_files[fname];
		}
		return m_arc_file.ReadFile(fname);
	}
	
	/// <summary>
	/// A name is registered only once; if reading fails its size is still counted but nothing is
	/// stored, so a later call counts it again.
	/// </summary>
	public static void file_regist(string fname) {
		if (!m_regist_files.Contains(fname)) {
			m_regist_file_size += m_arc_file.GetSize(fname);
			
			byte[] data = Util.falloc(fname);
			if (data != null) {
				m_regist_files[fname] = data;
			}
		}
	}

	/// <summary>
	/// Rows whose first cell is empty are skipped. A leading '*' marks a texture, cached by name
	/// without extension and marked so Destroy won't free it; other rows cache raw bytes. The log
	/// uses integer division, so 1,536,000 bytes prints "1500K".
	/// </summary>
	public static void file_regist_on_boot() {
		CSVFile csv = new CSVFile();
		csv.Read(fopen("etc/regist_files_en.csv"));
		for (int i = 0; i < csv.m_nrow; i++) {
			if (csv.m_cells[i][0].Length > 0) {
				string fname = csv.m_cells[i][0];
				if (fname[0] == '*') {
					fname = fname.Substring(1);
					Texture2D tex = LoadTexture(fname);
					m_regist_texture[Path.GetFileNameWithoutExtension(fname)] = tex;
					m_regist_texture2[tex] = true;
                }
				else {
					file_regist(csv.m_cells[i][0]);
				}
			}
		}
		Debug.Log("regist total:" + m_regist_file_size / 1024 + "K");
	}

	/// <summary>
	/// FileMode.Create overwrites an existing file and writes the whole array.
	/// </summary>
	public static void WriteFile(string path,byte[] data) {
		FileStream file = new FileStream(path, FileMode.Create, FileAccess.Write);
		file.Write(data, 0, data.Length);
		file.Close();
	}

	/// <summary>
	/// buf.Length decides how many bytes are requested from the start of the file.
	/// </summary>
	public static void ReadData(string fname,byte[] buf) {
		Stream stream = fopen(fname);
		stream.Read(buf, 0, buf.Length);
		stream.Close();
	}

	/// <summary>
	/// Sets pixel coordinates with the origin at the bottom left, sized to m_rt, or to the screen
	/// when no render texture is set.
	/// </summary>
	static private void loadMatrix() {
		if (m_rt != null) {
			GL.LoadPixelMatrix(0, m_rt.width, 0, m_rt.height);
		} else {
			GL.LoadPixelMatrix(0, Screen.width, 0, Screen.height);
		}
	}
	
	/// <summary>
	/// Immediate-mode fill into m_rt, or the screen when it is null. The active target is reset to
	/// null afterwards, so each helper stands alone.
	/// </summary>
	public static void FillRect(int _x,int _y,int _w,int _h,Color32 color) {
		
		float x = (float)_x;
		float y = (float)_y;
		float z = 0;
		float w = (float)_w;
		float h = (float)_h;
		
		RenderTexture.active = m_rt;
		
		m_mtl_color2d.color = color;
		m_mtl_color2d.SetPass(0);
		GL.PushMatrix();
		loadMatrix();
		GL.Begin(GL.QUADS);
		GL.Vertex3(x, y, z);
		GL.Vertex3(x, y + h, z);
		GL.Vertex3(x + w, y + h, z);
		GL.Vertex3(x + w, y, z);
		GL.End();
		GL.PopMatrix();
		RenderTexture.active = null;
	}
	
	/// <summary>
	/// Same quad as FillRect but with the clear material, which decides how the colour replaces
	/// what is there.
	/// </summary>
	public static void ClearRect(int _x,int _y,int _w,int _h,Color color) {
		
		float x = (float)_x;
		float y = (float)_y;
		float z = (float)0;
		float w = (float)_w;
		float h = (float)_h;
		
		RenderTexture.active = m_rt;
		
		m_mtl_clear.color = color;
		m_mtl_clear.SetPass(0);
		GL.PushMatrix();
		loadMatrix();
		GL.Begin(GL.QUADS);
		GL.Vertex3(x, y, z);
		GL.Vertex3(x, y + h, z);
		GL.Vertex3(x + w, y + h, z);
		GL.Vertex3(x + w, y, z);
		GL.End();
		GL.PopMatrix();
		RenderTexture.active = null;
	}
	
	
	/// <summary>
	/// Texture coordinates are given in pixels, not 0..1. A flip swaps the start and end coordinate
	/// on that axis. Bit 1 is vertical and bit 2 horizontal, the same values as the FLIP constants.
	/// </summary>
	public static void DrawTexture(int _x,int _y,Texture tex, int flip=0) {
		
		float x = (float)_x;
		float y = (float)_y;
		float z = (float)0;
		float w = (float)tex.width;
		float h = (float)tex.height;
		
		float u = 0;
		float v = 0;
		float uu = (float)tex.width;
		float vv = (float)tex.height;
		
		if ((flip & 1) != 0) {  //垂直
			float work = v;
			v = vv;
			vv = work;
		}
		if ((flip & 2) != 0) {  //水平
			float work = u;
			u = uu;
			uu = work;
		}
		
		RenderTexture.active = m_rt;
		
		ShaderUtil.SetTexture(m_mtl_tex,tex);
		
		m_mtl_tex.SetPass(0);
		GL.PushMatrix();
		loadMatrix();
		
		GL.Begin(GL.QUADS);
		
		GL.TexCoord2(u, v);
		GL.Vertex3(x, y, z);
		GL.TexCoord2(u, vv);
		GL.Vertex3(x, y+h, z);
		GL.TexCoord2(uu, vv);
		GL.Vertex3(x+w, y+h, z);
		GL.TexCoord2(uu, v);
		GL.Vertex3(x+w, y, z);
		
		GL.End();
		GL.PopMatrix();
		RenderTexture.active = null;
	}

	public static void DrawTexture(int _x,int _y,Texture tex,Color color, int flip=0) {
		
		float x = (float)_x;
		float y = (float)_y;
		float z = (float)0;
		float w = (float)tex.width;
		float h = (float)tex.height;
		
		float u = 0;
		float v = 0;
		float uu = (float)tex.width;
		float vv = (float)tex.height;
		
		if ((flip & Util.FLIP_VERTICAL) != 0) {  //垂直
			float work = v;
			v = vv;
			vv = work;
		}
		if ((flip & Util.FLIP_HORIZONTAL) != 0) {  //水平
			float work = u;
			u = uu;
			uu = work;
		}
		
		RenderTexture.active = m_rt;
		
		ShaderUtil.SetTexture(m_mtl_tex, tex);
		
		m_mtl_tex.SetPass(0);

		GL.PushMatrix();
		loadMatrix();
		
		GL.Begin(GL.QUADS);
		
		GL.TexCoord2(u, v);
		GL.Vertex3(x, y, z);
		GL.TexCoord2(u, vv);
		GL.Vertex3(x, y+h, z);
		GL.TexCoord2(uu, vv);
		GL.Vertex3(x+w, y+h, z);
		GL.TexCoord2(uu, v);
		GL.Vertex3(x+w, y, z);
		
		GL.End();
		GL.PopMatrix();
		RenderTexture.active = null;
	}

    /// <summary>
    /// Opens a batch: binds rt and the material and starts GL quads. Only the texture-less
    /// DrawTexture may be called until DrawTextureEnd. The pixel matrix still comes from m_rt, not
    /// rt.
    /// </summary>
    public static void DrawTextureBegin(RenderTexture rt,Material mtl) {
		RenderTexture.active = rt;
		
		mtl.SetPass(0);

		GL.PushMatrix();
		loadMatrix();
		GL.Begin(GL.QUADS);
	}
	
	/// <summary>
	/// Emits one quad's coordinates only, so it works only between DrawTextureBegin and
	/// DrawTextureEnd. The source rectangle (sx, sy, w, h) maps 1:1 onto the destination.
	/// </summary>
	public static void DrawTexture(int dx,int dy,int sx,int sy,int _w,int _h, int flip=0) {
		
		float x = (float)dx;
		float y = (float)dy;
		float z = 0;
		float w = (float)_w;
		float h = (float)_h;
		
		float u = (float)sx;
		float v = (float)sy;
		float uu = (float)(u + _w);
		float vv = (float)(v + _h);
		
		if ((flip & Util.FLIP_VERTICAL) != 0) {  //垂直
			float work = v;
			v = vv;
			vv = work;
		}
		if ((flip & Util.FLIP_HORIZONTAL) != 0) {  //水平
			float work = u;
			u = uu;
			uu = work;
		}
		
		GL.TexCoord2(u, v);
		GL.Vertex3(x, y, z);
		GL.TexCoord2(u, vv);
		GL.Vertex3(x, y + h, z);
		GL.TexCoord2(uu, vv);
		GL.Vertex3(x + w, y + h, z);
		GL.TexCoord2(uu, v);
		GL.Vertex3(x + w, y, z);
	}

	/// <summary>
	/// Closes the batch and resets the active render target to null.
	/// </summary>
	public static void DrawTextureEnd() {
		GL.End();
		GL.PopMatrix();
		RenderTexture.active = null;
    }

	/// <summary>
	/// Copies a w x h source rectangle 1:1 to (dx, dy), binding tex to m_mtl_tex on its own.
	/// </summary>
	public static void DrawTexture(int dx,int dy,int sx,int sy,int _w,int _h,Texture tex, int flip=0) {
		
		float x = (float)dx;
		float y = (float)dy;
		float z = 0;
		float w = (float)_w;
		float h = (float)_h;
		
		float u = (float)sx;
		float v = (float)sy;
		float uu = (float)(u + _w);
		float vv = (float)(v + _h);
		
		if ((flip & Util.FLIP_VERTICAL) != 0) {  //垂直
			float work = v;
			v = vv;
			vv = work;
		}
		if ((flip & Util.FLIP_HORIZONTAL) != 0) {  //水平
			float work = u;
			u = uu;
			uu = work;
		}
		
		RenderTexture.active = m_rt;
		
		ShaderUtil.SetTexture(m_mtl_tex,tex);
		m_mtl_tex.SetPass(0);
		GL.PushMatrix();
		loadMatrix();
		GL.Begin(GL.QUADS);
		
		GL.TexCoord2(u, v);
		GL.Vertex3(x, y, z);
		GL.TexCoord2(u, vv);
		GL.Vertex3(x, y + h, z);
		GL.TexCoord2(uu, vv);
		GL.Vertex3(x + w, y + h, z);
		GL.TexCoord2(uu, v);
		GL.Vertex3(x + w, y, z);
		
		GL.End();
		GL.PopMatrix();
		RenderTexture.active = null;
	}
	
	/// <summary>
	/// The source and destination sizes are separate, so the texture stretches. For example, a
	/// 32x32 source drawn at 64x64 doubles in size.
	/// </summary>
	public static void DrawScaledTexture(int dx,int dy,int width,int height,int sx,int sy,int swidth,int sheight,Texture tex, int flip=0) {
		
		float x = (float)dx;
		float y = (float)dy;
		float z = 0;
		float w = (float)width;
		float h = (float)height;
		
		float u = (float)sx;
		float v = (float)sy;
		float uu = (float)(u + swidth);
		float vv = (float)(v + sheight);
		
		if ((flip & Util.FLIP_VERTICAL) != 0) {  //垂直
			float work = v;
			v = vv;
			vv = work;
		}
		if ((flip & Util.FLIP_HORIZONTAL) != 0) {  //水平
			float work = u;
			u = uu;
			uu = work;
		}
		
		RenderTexture.active = m_rt;
		
		ShaderUtil.SetTexture(m_mtl_tex,tex);
		m_mtl_tex.SetPass(0);
		
		GL.PushMatrix();
		loadMatrix();
		GL.Begin(GL.QUADS);
		
		GL.TexCoord2(u, v);
		GL.Vertex3(x, y, z);
		GL.TexCoord2(u, vv);
		GL.Vertex3(x, y + h, z);
		GL.TexCoord2(uu, vv);
		GL.Vertex3(x + w, y + h, z);
		GL.TexCoord2(uu, v);
		GL.Vertex3(x + w, y, z);
		
		GL.End();
		GL.PopMatrix();
		RenderTexture.active = null;
	}
	
	/// <summary>
	/// Instantiates the "TestPlane" prefab from Resources and shows the texture on it, naming the
	/// object "Tex:" plus the name, or "Tex:Viewer".
	/// </summary>
	public static GameObject CreateTextureViewer(Texture tex,string name) {
		GameObject obj = (GameObject)MonoBehaviour.Instantiate(Resources.Load("TestPlane"));
		obj.GetComponent<Renderer>().material.mainTexture = tex;
		if (name != null) {
			obj.name = "Tex:" + name;
		} else
			obj.name = "Tex:Viewer";
		return obj;
	}
	
	/// <summary>
	/// Target for every immediate-mode helper; null draws to the screen.
	/// </summary>
	public static void SetRenderTexture(RenderTexture tex) {
		m_rt = tex;
	}
	
	public static void DrawLine(int x1, int y1, int x2, int y2, Color32 color) {
		float z = 0;
		
		RenderTexture.active = m_rt;
		
		m_mtl_color2d.color = color;
		m_mtl_color2d.SetPass(0);
		GL.PushMatrix();
		loadMatrix();
		GL.Begin(GL.LINES);
		GL.Vertex3(x1, y1, z);
		GL.Vertex3(x2, y2, z);
		GL.End();
		GL.PopMatrix();
		RenderTexture.active = null;
	}


    /// <summary>
    /// x1 is moved by 1 and y1 by 2 before four line pairs trace the top, right, bottom and left
    /// edges.
    /// </summary>
    public static void DrawRect(int x1, int y1, int x2, int y2, Color32 color) {
		float z = 0;
		
		RenderTexture.active = m_rt;
		
		m_mtl_color2d.color = color;
		
		m_mtl_color2d.SetPass(0);
		x1 += 1;
		y1 += 2;
		GL.PushMatrix();
		loadMatrix();
		GL.Begin(GL.LINES);

		//上
		GL.Vertex3(x1, y1, z);
		GL.Vertex3(x2, y1, z);

		//右
		GL.Vertex3(x2, y1, z);
		GL.Vertex3(x2, y2, z);

		//下
		GL.Vertex3(x2, y2, z);
		GL.Vertex3(x1, y2, z);

		//左
		GL.Vertex3(x1, y2, z);
		GL.Vertex3(x1, y1, z);
		GL.End();
		GL.PopMatrix();
		RenderTexture.active = null;
    }

    /// <summary>
    /// A touch button drawn each frame from two sprites, normal and pressed. It is found by
    /// InputManager through its GameObject name, so the name must be unique and set before Init.
    /// </summary>
    public class GuiButton : MonoBehaviour {
		public bool m_pressed = false;
		public bool m_visible = true;
		public Sprite[] m_sprite;
		public int m_x;
		public int m_y;
		private float m_time;

		/// <summary>
		/// Both sprites are drawn at half scale in render queue 6000 with depth test Always, so
		/// they draw over depth-tested geometry.
		/// </summary>
		public void Init(String tex_normal, String tex_pressed,int x,int y) {
			m_sprite = new Sprite[2];
			for (int i = 0; i < 2; i++) {
				m_sprite[i] = new Sprite(false);
				m_sprite[i].Load(i == 0 ? tex_normal: tex_pressed);

				m_sprite[i].SetScale(0.5f);
				m_sprite[i].SetPriority(6000);
				m_sprite[i].SetDepthTest(UnityEngine.Rendering.CompareFunction.Always);
			}
			SetPos(x,y);
		}

		public void SetVisible(bool sw) {
			m_visible = sw;
		}
		/// <summary>
		/// The touch rect uses half the texture size to match the 0.5 sprite scale. The old rect is
		/// removed by name first so moves don't leave stale hit areas.
		/// </summary>
		public void SetPos(int x, int y) {
			InputManager.remove_touch_rect(this.name);
			InputManager.add_touch_rect(x, y, m_sprite[0].m_tex.width/2, m_sprite[0].m_tex.height/2, this.name, true, true);
			m_x = x;
			m_y = y;
        }

		/// <summary>
		/// Destroy(GameObject) is deferred, so OnDestroy frees the sprites later.
		/// </summary>
		public void Term() {
			InputManager.remove_touch_rect(this.name);
			Util.Destroy(this.gameObject);
		}
		
		public void StartAnim() {
			this.m_time = 0;
			this.m_pressed = true;
		}
		
		/// <summary>
		/// A press starts when this button's name is reported down. The pressed image stays while
		/// the first touch reports any button name; once it reports none, the press ends and the
		/// normal image returns.
		/// </summary>
		void Update() {
			if (m_visible) {
				if (!m_pressed) {
					if (InputManager.get_button_name_down() == this.name) {
						StartAnim();
					}
				}
			} 
			if (m_sprite != null && m_visible) {
				int idx = 0;
				if (m_pressed) {
					if (InputManager.get_button_name_touch(0).Length > 0) {
						idx = 1;
					} else {
						m_pressed = false;
					}					
				} 
				m_sprite[idx].Draw(m_x, m_y);
			}
		}
		
		void OnDestroy() {
			if (m_sprite != null) {
				foreach (Sprite s in m_sprite) {
					s.Term();
				}
				m_sprite = null;
			}
		}
	}
	
	
	public static void SetTransColor(Color32 color) {
		m_mtl_tex.SetColor ("_TransColor",color);
	}
	
	public static void DrawString(int _x,int _y,string str,Color32 color) {
	}

	public static void SetFontSize(int size) {
	}

	/// <summary>
	/// Op 0 selects normal blending with full white. Op 1 selects additive when dst_alpha is 255,
	/// otherwise normal, with alpha src_alpha/255. Other ops record the values but keep the current
	/// material. The colour is set on a shared material, so it affects every later immediate draw.
	/// </summary>
	public static void SetBlend(int op,int src_alpha,int dst_alpha) {
		m_blend_op = op;
		m_src_alpha = src_alpha;
		m_dst_alpha = dst_alpha;

		switch (op) {
		case 0:
			m_mtl_tex = m_mtl_texture2d;
            m_mtl_tex.color = Color.white;
			break;
		case 1:
			if (dst_alpha == 255) {
				m_mtl_tex = m_mtl_texture2d_add;
			} else {
				m_mtl_tex = m_mtl_texture2d;
			}
			m_mtl_tex.color = new Color32((byte)255,(byte)255,(byte)255,(byte)src_alpha);
			break;
		}
	}

	/// <summary>
	/// Copies through a temporary w x h texture: first the source region is drawn into it at (0,0),
	/// then the temporary is drawn into dst at (dx, dy). The copy material is restored afterwards,
	/// but m_rt is left pointing at dst.
	/// </summary>
	public static void CopyTexture(RenderTexture src, int x,int y, int w, int h, RenderTexture dst, int dx, int dy) {
		Material org = m_mtl_tex;
		m_mtl_tex = m_mtl_tex_copy;

		RenderTexture rt_tmp = RenderTexture.GetTemporary(w, h, 0);
		rt_tmp.wrapMode = TextureWrapMode.Clamp;
		rt_tmp.filterMode = FilterMode.Point;
		SetRenderTexture(rt_tmp);
		DrawTexture(0, 0, x, y, w, h, src, 0);
		
		SetRenderTexture(dst); //最終転送先
		DrawTexture(dx,dy, rt_tmp, 0);
		RenderTexture.ReleaseTemporary(rt_tmp);

		m_mtl_tex = org;
	}

	/// <summary>
	/// Queues one key as a bit for the next GetKeypadState only. For example,
	/// SetKey(Display_KEY_UP) stores 1&lt;&lt;17.
	/// </summary>
	public static void SetKey(int key) {
        m_key = 1 << key;
    }
	public static int m_key = 0;

    public const int FLIP_NONE = 0;
	public const int FLIP_VERTICAL = 1;
	public const int FLIP_HORIZONTAL = 2;
	
	public const int Display_KEY_0 = 0;
	public const int Display_KEY_1 = 1;
	public const int Display_KEY_2 = 2;
	public const int Display_KEY_3 = 3;
	public const int Display_KEY_4 = 4;
	public const int Display_KEY_5 = 5;
	public const int Display_KEY_6 = 6;
	public const int Display_KEY_7 = 7;
	public const int Display_KEY_8 = 8;
	public const int Display_KEY_9 = 9;
	public const int Display_KEY_ASTERISK = 10;
	public const int Display_KEY_POUND = 11;
	public const int Display_KEY_LEFT = 16;
	public const int Display_KEY_UP = 17;
	public const int Display_KEY_RIGHT = 18;
	public const int Display_KEY_DOWN = 19;
	public const int Display_KEY_SELECT = 20;
	public const int Display_KEY_SOFT1 = 21;
	public const int Display_KEY_SOFT2 = 22;

	/// <summary>
	/// btn and layout pair by index, so "Down" sets bit 19 and "Circle" sets bit 20. Sticks beyond
	/// 0.7 add Right 18, Left 16, Up 17 and Down 19. A key queued by SetKey is included once, then
	/// cleared.
	/// </summary>
	public static int GetKeypadState() {
		int state = 0;
		int[] layout = {
			Display_KEY_DOWN,
			Display_KEY_RIGHT,
			Display_KEY_LEFT,
			Display_KEY_UP,
			Display_KEY_SELECT ,
			Display_KEY_SOFT2,
			Util.Display_KEY_5,
			Util.Display_KEY_SOFT1,
			Util.Display_KEY_8,
			Util.Display_KEY_9,
			Util.Display_KEY_4,
			Util.Display_KEY_6,
		};
		string[] btn = {"Down","Right","Left","Up","Circle","Cross","Square","Triangle","Start","Select","LB","RB"};
        if (m_key != 0) {
            state = m_key;
            m_key = 0;
        }

        for (int i = 0; i < layout.Length; i++) {
			if (Input.GetButton(btn[i])) {
				// Masking with 0x1f keeps the shift below 32 bits.
				state |= (1 << (layout[i] & 0x1f));
			}
        }
		float dead = 0.7f;
		float x = Input.GetAxis("Horizontal");
		float y = Input.GetAxis("Vertical");
		if (x > dead) {
			state |= (1 << 18);
		} else if (x < -dead) {
			state |= (1 << 16);
		}
		if (y > dead) {
			state |= (1 << 17);
        } else if (y < -dead) {
			state |= (1 << 19);
		}
		if (state == -1) {
			state = 0;
		}
		return state;
	}
	
	
    /// <summary>
    /// Draws indexed triangles in immediate mode, taking each vertex and UV from tri. Vertices are
    /// offset by (-x, -y).
    /// </summary>
    public static void DrawMesh(float x, float y, Texture tex, UnityEngine.Vector3[] vtx, UnityEngine.Vector2[] uv, int[] tri) {
		
        RenderTexture.active = m_rt;
		
		ShaderUtil.SetTexture(m_mtl_tex, tex);
		
		m_mtl_tex.SetPass(0);
		GL.PushMatrix();
		loadMatrix();
		GL.Begin(GL.TRIANGLES);

		for(int i = 0; i < tri.Length; i++) {
            int idx = tri[i];
			GL.TexCoord2(uv[idx].x, uv[idx].y);
			GL.Vertex3(vtx[idx].x - x, vtx[idx].y - y, vtx[idx].z);
        }

        GL.End();
		GL.PopMatrix();
		RenderTexture.active = null;
	}

	/// <summary>
	/// Loads the arrays into GS's temporary mesh and queues it with Graphics.DrawMesh, translated
	/// by (-x - 2944, -y - 2304).
	/// </summary>
	public static void DrawMesh2(float x,float y,Texture tex,Vector3[] vtx,Vector2[] uv,int[] tri,Material mtl) {
		//レンダリング
		RenderTexture.active = m_rt;
		
		Mesh mesh = GS.GetTempMesh();
		mesh.vertices = vtx;
		mesh.uv = uv;
		mesh.triangles = tri;

		Matrix4x4 matrix;
		matrix = new UnityEngine.Matrix4x4();
		matrix.SetTRS(new Vector3(-x - 2944, -y - 2304, 0), Quaternion.identity, new Vector3(1, 1, 1));
		UnityEngine.Graphics.DrawMesh(mesh, matrix, mtl, 0);

		RenderTexture.active = null;
    }

	/// <summary>
	/// Boot-registered textures are returned by bare name, so "a/b.png" and "c/b.jpg" both return
	/// the one cached "b". Other files get a 2x2 texture that LoadImage resizes; if no bytes are
	/// found, the 2x2 texture is returned as is.
	/// </summary>
	public static Texture2D LoadTexture(string fname) {
		String tex_name = Path.GetFileNameWithoutExtension(fname);
		if (m_regist_texture.Contains(tex_name)) {
			return (Texture2D)m_regist_texture[tex_name];
		}
		TextureFormat format = TextureFormat.ARGB32;
		if (fname.IndexOf(".jpg") != -1) {
			format = TextureFormat.RGB24;
		}
		Texture2D tex = new Texture2D(2, 2, format,false);
		tex.name = tex_name;
		byte[] buf = falloc(fname);
		if (buf != null) {
			tex.LoadImage(buf);
		}
		return tex;
	}

	/// <summary>
	/// Loads "&lt;data_name&gt;.png" and "&lt;data_name&gt;_push.png" from menu/btn_en, and uses
	/// btn_id as the object name that the touch input matches.
	/// </summary>
	public static GuiButton CreateGuiButton(string btn_id,string data_name,int x,int y) {
		//ボタン初期化
		GameObject obj = new GameObject(btn_id);
		var btn = obj.AddComponent<GuiButton>();

		string path = "menu/btn_en/"+data_name;
		btn.Init(path + ".png", path + "_push.png", x, y);
		return btn;
	}

	/// <summary>
	/// Unloads unreferenced assets, then runs a full managed collection.
	/// </summary>
	public static void GC() {
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	
	public static void Dump(string name,Vector3 vec) {
      Debug.Log(name+"("+vec.x+","+vec.y+","+vec.z+")");
	}
	public static void Dump(string name, Vector2 vec) {
		Debug.Log(name + "(" + vec.x + "," + vec.y + ")");
	}
	public static void Dump(string name,Color32 vec) {
		Debug.Log(name + "(" + vec.r + "," + vec.g + "," + vec.b +  "," + vec.a + ")");
	}

	/// <summary>
	/// Loads the scene by name, replacing the current one, then asks to unload unused assets.
	/// </summary>
	public static void SceneChange(String name) {
		Application.LoadLevel(name);
		Resources.UnloadUnusedAssets();
	}
	
	public static void SceneAdd(String name) {
		Application.LoadLevelAdditive(name);
	}

	/// <summary>
	/// Mode 1 limits the width to val, mode 2 limits the height to val, and any other mode uses the
	/// screen size. If size 1 doesn't fit, it returns 0 with vec zero. The style is left at the
	/// first size that failed, not the size returned.
	/// </summary>
	public static int GetFontSize(string text,GUIStyle s,out Vector2 vec,int mode,int val) {
		int size = 0;
		int width = Screen.width;
		int height = Screen.height;
		vec = Vector2.zero;
		if (mode == 0) {
		} else if (mode == 1) {
			width = val;
		} else if (mode == 2) {
			height = val;
		}
		
		// This searches upward for the largest size that fits inside the bounds; its measured size
		// goes out through vec.
		int i = 1;
		while (true) {
			s.fontSize = i;
			Vector2 tmp = s.CalcSize(new GUIContent( text ));
			Util.p("###" + i + ":v.x="+tmp.x+"   v.y="+tmp.y);
			if (tmp.x < width && tmp.y < height) {
				size = i;
				vec = tmp;
			} else {
				break;
			}
			i++;
		}
		return size;
	}

	/// <summary>
	/// Intentionally empty; calls such as GetFontSize's trace produce no output.
	/// </summary>
	public static void p(object msg) {
	}
	/// <summary>
	/// Encodes to UTF-8 bytes, converts them to UTF-16 bytes and decodes again. .NET strings are
	/// already UTF-16, so well-formed text comes back with the same characters.
	/// </summary>
	public static string UTF8toUTF16(string utf8) {
		byte[] utf8Bytes = System.Text.Encoding.UTF8.GetBytes(utf8); // UTF-8
		byte[] utf16Bytes = System.Text.Encoding.Convert(System.Text.Encoding.UTF8, System.Text.Encoding.Unicode, utf8Bytes); // UTF-16
		string utf16 = System.Text.Encoding.Unicode.GetString(utf16Bytes);
		return utf16;
	}

	//子供を含めて全部破棄するバージョン
	public static void DestroyAllObj(GameObject obj) {
		//子供のtransform
		for (int i = obj.transform.childCount - 1; i >= 0; i--) {
			// Children are visited from the last index down, depth first, before the object itself
			// is destroyed.
			DestroyAllObj(obj.transform.GetChild(i).gameObject);
		}
		Destroy(obj);
	}
	
	
	/// <summary>
	/// Overloads are chosen by the compile-time type: GameObject uses the deferred Destroy, other
	/// objects are destroyed immediately, and a Texture typed as Object skips the registration
	/// check below.
	/// </summary>
	public static void Destroy(GameObject obj) {
		GameObject.Destroy (obj);
    }
	public static void Destroy(UnityEngine.Object obj) {
		GameObject.DestroyImmediate(obj);
	}
	public static void Destroy(UnityEngine.Texture tex) {
		// Boot-registered textures are shared through LoadTexture, so they are never destroyed
		// here.
		if (!m_regist_texture2.Contains(tex)) {
			GameObject.DestroyImmediate(tex);
		}
    }
}
