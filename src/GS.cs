/*
 * Static 2D drawing layer over Unity. Screen-pixel positions with a top-left origin become
 * centered, y-up coordinates (x - 480, 270 - y) and are drawn as quads through Graphics.DrawMesh.
 * Meshes and materials made per call come from GetTempMesh and GetTempMaterial and are kept in one
 * of two release lists, which SwapBuffer destroys one frame after use. Text is batched: DrawString
 * writes glyph quads into shared vertex, UV and color arrays and queues one entry per character,
 * and FlushText turns those entries into one mesh per list plus a shadow mesh. Init must run
 * before any of this, and each frame should end with FlushText and then SwapBuffer.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

static public class GS{
	public enum FilterEffect {
		NONE,
		TEST,
		RASTER,
		MOSAIC,
		MAX,
	}

	public enum FontType {
		UI,
		MAX
	}

	/// <summary>
	/// Values are bit flags tested with &amp;: SHADOW is 1, WINDOW 2 and CURSOR 4, and
	/// SHADOW_WINDOW (3) is SHADOW and WINDOW together.
	/// </summary>
	public enum FontEffect {
		NONE,			//なし
		SHADOW,			//影付き（1bit目）
		WINDOW,			//ウィンドウ
		CURSOR = 4,		//カーソルのカーソンル(3bit目)

		SHADOW_WINDOW = 3,
	}

	//画面幅
	public const int SCREEN_W					= 960;
	//画面高さ
	public const int SCREEN_H					= 540;
	//深さ１段階分
	public const float DEPTH_VAL	= 0.001f;



	//テキストのマスク
	public const float TEXT_MASK_Z = 0.5f;

	public const float UV_ADJUST = 0.5f;


	/// <summary>
	/// These are used as material render queues, where lower values draw earlier, so text (6000)
	/// lands over windows (4000) and under the fade (8000).
	/// </summary>
	public const int PRIORITY_BG1		= 2600;			//キャラクターの背景
	public const int PRIORITY_CHARA		= 2650;			//キャラクター
	public const int PRIORITY_BG2		= 2800;			//キャラクターの前景
	public const int PRIORITY_BG_MASK	= 2810;			//背景マスク(2799から変更)
	public const int PRIORITY_BG_EFFECT	= 2890;			//背景のMAPCHIP
	public const int PRIORITY_MONSTER	= 2610;
	public const int PRIORITY_WINDOW	= 4000;			//ウィンドウ
	public const int PRIORITY_EFFECT	= 5000;			//グラフィックフォント
	public const int PRIORITY_TEXT		= 6000;			//テキスト
	public const int PRIORITY_FADE		= 8000;			//フェード
	public const int PRIORITY_BATTLE	= 2600;			//バトル

	/// <summary>
	/// Text and fill rects draw on layer 0, while the offscreen render camera sees only layer
	/// LAYER_UI + 4.
	/// </summary>
	public const int LAYER_UI = 0;
	public const int LAYER_WINDOW = 0;

	public const int MESH_MAX = 2096;
	public const int MATERIAL_MAX = 512;

	/// <summary>
	/// Number of release lists that SwapBuffer rotates through; with 2, an object registered in one
	/// frame is destroyed at the end of the next frame.
	/// </summary>
	private const int RELEASE_BUFFER_NUM = 2;

	static public Camera m_render_camera;
	static public RenderTexture	m_render_texture;
	static public int m_buffer_idx;

	static public int			m_font_id;
	static public int			m_filter_id;
	static public Material[]	m_filter_mtl;


	static public Camera m_cur_camera = null;
	static public int		m_cur_layer = LAYER_UI;

	static private Queue<int> m_font_que = new Queue<int>();

	/// <summary>
	/// These lists are created in Init, and until then they are null, so GetTemp*, MeshDelete and
	/// SwapBuffer would throw.
	/// </summary>
	static List<Mesh>[] m_mesh_release_list = new List<Mesh>[RELEASE_BUFFER_NUM];
	static List<Material>[] m_material_release_list = new List<Material>[RELEASE_BUFFER_NUM];

	/// <summary>
	/// Index list for a single quad drawn with MeshTopology.Quads, shared by every one-quad mesh.
	/// </summary>
	static int[] m_triangle_index = {0, 1, 2, 3};

//normal
	static public Matrix4x4	m_font_mtx = Matrix4x4.identity;
	/// <summary>
	/// Init sets this to a (1, -1) translation, so shadow glyphs sit one unit right of and below
	/// the text in y-up space.
	/// </summary>
	static public Matrix4x4	m_shadow_mtx = Matrix4x4.identity;
	static public float m_font_scale_x = 1.0f;
	static public float m_font_scale_y = 1.0f;
	static public Font[]	m_font = new Font[1];
	static public Material[]	m_font_mtl = new Material[1];
	static public Material[]	m_shadow_mtl = new Material[1];

	static public Material[]	m_font_mtl_w = new Material[1];
	static public Material[]	m_shadow_mtl_w = new Material[1];

	static public int m_linesSpace = 0;

	/// <summary>
	/// Very large bounds given to fill-rect meshes, so culling keeps them wherever the quad is
	/// placed.
	/// </summary>
	static public Bounds	m_aoid_clip = new Bounds(new Vector3(0f, 0f, 0f), new Vector3(10000f, 10000f, 0f));

	/// <summary>
	/// Shared glyph buffers with four entries per character slot: slot n uses entries 4n to 4n+3,
	/// and all 2048 entries are handed to every text mesh.
	/// </summary>
	static Vector3[] m_text_vtx = new Vector3[MAX_TEXT * 4];
	static Vector2[] m_text_uv = new Vector2[MAX_TEXT * 4];
	static Color32[] m_text_color = new Color32[MAX_TEXT * 4];

	/// <summary>
	/// One queued character: m_id is its slot in the shared glyph buffers, and m_effect decides
	/// whether it also gets a shadow.
	/// </summary>
	class TextInfo
	{
		public int m_id;
		public Color32 m_color;
		public FontEffect m_effect;
	}
	const int MAX_TEXT = 512;

	/// <summary>
	/// Characters queued by DrawString since the last FlushText, split by the WINDOW flag;
	/// m_text_num is the next free slot.
	/// </summary>
	static List<TextInfo> m_text_normal = new List<TextInfo>();
	static List<TextInfo> m_text_window = new List<TextInfo>();
	static int m_text_num;

	/// <summary>
	/// Shared by both filter setters; SetMosaicFilter changes only x, so y and z keep whatever the
	/// last SetRasterFilter call stored.
	/// </summary>
	static Vector4	m_filter_param = Vector4.zero;

	static public void InitFont(FontType type, string name)
	{
		// Any font already loaded in this slot is released first, together with its base and
		// shadow materials. If Resources.Load finds nothing, the cast yields null and reading its
		// material throws.
		int t = (int)type;
		if(m_font[t] != null){
			Resources.UnloadAsset(m_font[t]);
			Util.Destroy(m_font_mtl[t]);
			Util.Destroy(m_shadow_mtl[t]);
		}
		m_font[t] = (Font)Resources.Load(name);
		//Font内部に持っているマテリアルfont.materialを一旦テクスチャだけ覚え、頂点カラー付きで再生成する。
		m_font_mtl[t] = ShaderUtil.CreateMaterial(ShaderUtil.Type.FONT);
		m_font_mtl[t].mainTexture = m_font[t].material.mainTexture;
		m_font_mtl[t].color = new Color32(255, 255, 255, 255);
		// Text draws at queue 6001 and its shadow copy at 6000, so the shadow renders first and
		// the text covers it.
		m_font_mtl[t].renderQueue = PRIORITY_TEXT + 1;
		ShaderUtil.SetDepthTest(m_font_mtl[t], UnityEngine.Rendering.CompareFunction.Always);

		m_shadow_mtl[t] = new Material(m_font_mtl[t]);
		ShaderUtil.SetDepthTest(m_shadow_mtl[t], UnityEngine.Rendering.CompareFunction.Always);
		m_shadow_mtl[t].renderQueue = PRIORITY_TEXT;
		m_shadow_mtl[t].color = new Color32(0, 0, 0, 128);


		// Window variants pass the depth test only where the stored depth equals TEXT_MASK_Z, such
		// as the depth a mask quad from FillRectZ with zval 0.5 writes; elsewhere this text is
		// hidden.
		m_font_mtl_w[t] = new Material(m_font_mtl[t]);
		ShaderUtil.SetDepthTest(m_font_mtl_w[t], UnityEngine.Rendering.CompareFunction.Equal);
		ShaderUtil.SetDepth(m_font_mtl_w[t], TEXT_MASK_Z);
		m_font_mtl_w[t].renderQueue = PRIORITY_TEXT + 1;

		m_shadow_mtl_w[t] = new Material(m_font_mtl_w[t]);
		ShaderUtil.SetDepthTest(m_shadow_mtl_w[t], UnityEngine.Rendering.CompareFunction.Equal);
		ShaderUtil.SetDepth(m_shadow_mtl_w[t], TEXT_MASK_Z);
		m_shadow_mtl_w[t].renderQueue = PRIORITY_TEXT;
		m_shadow_mtl_w[t].color = new Color32(0, 0, 0, 128);
	}





	static public void Init(){
		// Holds one material for each FilterEffect below MAX, indexed by the enum value; NONE (0)
		// is selected at start.
		m_filter_mtl = new Material[(int)FilterEffect.MAX];
		m_filter_mtl[(int)FilterEffect.NONE] = ShaderUtil.CreateMaterial(ShaderUtil.Type.FILTER_NONE);
		m_filter_mtl[(int)FilterEffect.TEST] = ShaderUtil.CreateMaterial(ShaderUtil.Type.FILTER_TEST);
		m_filter_mtl[(int)FilterEffect.RASTER] = ShaderUtil.CreateMaterial(ShaderUtil.Type.FILTER_RASTER);
		m_filter_mtl[(int)FilterEffect.MOSAIC] = ShaderUtil.CreateMaterial(ShaderUtil.Type.FILTER_MOSAIC);
		m_filter_id = 0;

		for(int i=0;i<RELEASE_BUFFER_NUM;i++){
			m_mesh_release_list[i] = new List<Mesh>();
			m_material_release_list[i] = new List<Material>();
		}

		//影
		m_shadow_mtx = new Matrix4x4();
		m_shadow_mtx.SetTRS(new Vector3(1f, -1f, 0f), Quaternion.identity, new Vector3(1f, 1f, 1f));

		InitFont(FontType.UI, "Fonts/UDTypos512");
	}




	/// <summary>
	/// Builds an offscreen orthographic camera that renders only layer 4 into a 960x540 ARGB32
	/// texture. It stays disabled and inactive, so it draws only when DoRender calls Render.
	/// orthographicSize 270 is half the 540 height, so one world unit is one texture pixel and the
	/// centered coordinates used by the draw calls map straight onto it.
	/// </summary>
	static public void InitRenderCamera()
	{
		GameObject game_obj = new GameObject("RenderCamere");
		m_render_camera = game_obj.AddComponent<Camera>();
		game_obj.AddComponent<InvertCamera>();
		game_obj.transform.localPosition = new Vector3(0f, 0f, -1000f);
		m_render_camera.backgroundColor = new Color(0f, 0f, 0f, 0f);
		m_render_camera.orthographic = true;
		m_render_camera.clearFlags = CameraClearFlags.Color;
		m_render_camera.cullingMask = 1 << (LAYER_UI + 4);
		m_render_camera.orthographicSize = 270f;
		m_render_camera.nearClipPlane = 0f;
		m_render_camera.farClipPlane = 10000f;
		m_render_camera.enabled = false;
		m_render_camera.gameObject.SetActive(false);


		m_render_texture = new RenderTexture(SCREEN_W, SCREEN_H, 0, RenderTextureFormat.ARGB32);
		m_render_camera.targetTexture = m_render_texture;
		m_render_camera.pixelRect = new Rect(0, 0, 960, 540);
	}

	static public void TermRenderCamera()
	{
		// Does nothing when no camera exists, so it can be called more than once.
		if(m_render_camera != null){
			Util.Destroy(m_render_camera.gameObject);
			Util.Destroy(m_render_texture);
			m_render_camera = null;
			m_render_texture = null;
		}
	}

	static public void BeginRenderTexture()
	{
		// Pairs with EndRenderTexture, which sets the camera back to null and the layer back to
		// LAYER_UI.
		m_cur_camera = m_render_camera;
		m_cur_layer = LAYER_UI + 4;
	}

	static public void EndRenderTexture()
	{
		m_cur_camera = null;
		m_cur_layer = LAYER_UI;
	}

	static public void DoRender()
	{
		m_render_camera.Render();
	}



	static public Mesh MeshNew()
	{
		Mesh mesh = new Mesh();
		mesh.MarkDynamic();
		return mesh;
	}

	static public void MeshDelete(Mesh mesh)
	{
		//破棄
		m_mesh_release_list[m_buffer_idx].Add(mesh);
	}

	static public Mesh GetTempMesh()
	{
		// The mesh lasts only until SwapBuffer returns to the current list, so callers must not
		// keep it beyond the next frame.
		Mesh mesh = MeshNew();

		//このバッファ内で使用
		m_mesh_release_list[m_buffer_idx].Add(mesh);
		return mesh;
	}

	static public Material GetTempMaterial(Material src_mtl)
	{
		// Works on a copy, so per-call color and queue changes leave src_mtl untouched.
		Material mtl = new Material(src_mtl);

		//このバッファ内で使用
		m_material_release_list[m_buffer_idx].Add(mtl);
		return mtl;
	}

	static public Material GetTempMaterial(ShaderUtil.Type shader_type)
	{
		Material mtl = new Material(ShaderUtil.GetShader(shader_type));

		//このバッファ内で使用
		m_material_release_list[m_buffer_idx].Add(mtl);
		return mtl;
	}



	static public void FillRect2(int _x, int _y, int z, int w, int h, Color32 color)
	{
		// Position goes through the Sys screen conversions, and the size is scaled by 36/16 =
		// 2.25, so a w of 16 becomes 36 pixels.
		FillRect(Sys.get_screen_xf(_x), Sys.get_screen_yf(_y), z,
			w * 36.0f / 16.0f,
			h * 36.0f / 16.0f,
			color);
	}

	//矩形塗りつぶし
	static public void FillRect(float _x, float _y, int pri, float w, float h, Color32 color)
	{
		// Converts top-left pixel coordinates to centered y-up ones: (0, 0) becomes (-480, 270),
		// and the quad extends downward as h is subtracted.
		float x = _x - (SCREEN_W * 0.5f);
		float y = -_y + (SCREEN_H * 0.5f);

		//全画面は端に隙間開かないように
		if((_x == 0.0f) && (_y == 0.0f) && (w == SCREEN_W) && (h == SCREEN_H)){
			// The full-screen rect (0, 0, 960, 540) is widened by 4 pixels on each side, so it
			// spans x -484 to 484.
			x -= 4.0f;
			w += 8.0f;
		}


		// Each call makes a new material and mesh for this frame, and both are freed through the
		// release lists.
		Material mtl = GetTempMaterial(Util.m_mtl_color2d);
		Mesh mesh = GetTempMesh();
		Vector3[] vtx = new Vector3[4];
		// Vertices run top-left, bottom-left, bottom-right, top-right.
		vtx[0].Set(x, y, 0f);
		vtx[1].Set(x, y -h, 0f);
		vtx[2].Set(x + w, y - h, 0f);
		vtx[3].Set(x + w, y, 0f);
		ShaderUtil.SetDepthTest(mtl, UnityEngine.Rendering.CompareFunction.Always);

		mtl.color = color;
		mtl.renderQueue = pri;
		mesh.vertices = vtx;
		mesh.SetIndices(m_triangle_index, MeshTopology.Quads, 0);
		mesh.bounds = m_aoid_clip;
		Graphics.DrawMesh(mesh, Matrix4x4.identity, mtl, LAYER_UI);


	}

	//矩形塗りつぶし レンダーテクスチャ用
	static public void FillRectRT(float _x, float _y, int pri, float w, float h, Color32 color)
	{
		// Same quad as FillRect, but drawn on layer 4 for m_render_camera only, without the
		// full-screen widening and without forcing the depth test to Always.
		float x = _x - (SCREEN_W * 0.5f);
		float y = -_y + (SCREEN_H * 0.5f);


		Material mtl = GetTempMaterial(Util.m_mtl_color2d);
		Mesh mesh = GetTempMesh();
		Vector3[] vtx = new Vector3[4];
		vtx[0].Set(x, y, 0f);
		vtx[1].Set(x, y -h, 0f);
		vtx[2].Set(x + w, y - h, 0f);
		vtx[3].Set(x + w, y, 0f);
		mtl.color = color;
		mtl.renderQueue = pri;
		mesh.vertices = vtx;
		mesh.SetIndices(m_triangle_index, MeshTopology.Quads, 0);
		mesh.bounds = m_aoid_clip;
		Graphics.DrawMesh(mesh, Matrix4x4.identity, mtl, LAYER_UI + 4, m_render_camera);

	}


	//矩形塗りつぶし
	static public void FillRectZ(int _x, int _y, int pri, int w, int h, float zval )
	{



		float x = _x - (SCREEN_W >> 1);
		float y = -_y + (SCREEN_H>>1);


		Material mtl = GetTempMaterial(Util.m_mtl_color2d);
		// The color set below is all zero; what this quad leaves behind is the depth zval it
		// writes, which the window text materials compare against TEXT_MASK_Z with Equal.
		ShaderUtil.SetDepth(mtl, zval);
		ShaderUtil.SetDepthTest(mtl, UnityEngine.Rendering.CompareFunction.Always);
		ShaderUtil.SetDepthWrite(mtl, true);

		Mesh mesh = GetTempMesh();
		Vector3[] vtx = new Vector3[4];
		vtx[0].Set(x, y, 0f);
		vtx[1].Set(x, y -h, 0f);
		vtx[2].Set(x + w, y - h, 0f);
		vtx[3].Set(x + w, y, 0f);
		mtl.color = new Color(0f, 0f, 0f, 0f);
		mtl.renderQueue = pri;
		mesh.vertices = vtx;
		mesh.SetIndices(m_triangle_index, MeshTopology.Quads, 0);
		mesh.bounds = m_aoid_clip;
		Graphics.DrawMesh(mesh, Matrix4x4.identity, mtl, LAYER_UI);
	}


	static public void SetFontType(FontStyle type)
	{
		m_font_id = (int)type;
	}

	static public void PushFontType(FontType type)
	{
		m_font_que.Enqueue(m_font_id);
		m_font_id = (int)type;
	}

	static public void PopFontType()
	{
		m_font_id = m_font_que.Dequeue();
	}

	public static int StrDot(string str)
	{
	    // Sums full advance widths times m_font_scale_x and truncates the total. DrawString
	    // advances by width - 1 per character, so a 10-character string measures 10 * scale more
	    // than DrawString moves.
	    Font font = m_font[m_font_id];
		CharacterInfo info;

		float strdot = 0;
		for (int i = 0; i < str.Length; i++)
		{
			font.GetCharacterInfo(str[i], out info);
			strdot += info.width * m_font_scale_x;
		}

		return (int)strdot;
    }

	//テキストを描画
	static void draw_text_mesh(List<TextInfo> list, Material mtl, Material shadow_mtl)
	{
		// Builds one quad index list from the entries' slots, in list order, and draws the whole
		// shared glyph buffer with it. A second pass collects only the SHADOW entries and draws
		// them with the shadow offset matrix and material.
		int num = list.Count;

		int[] index = new int[num * 4];

		int j = 0;
		int shadow_num = 0;
		foreach(TextInfo info in list){
			// Slot 5, for example, uses vertices 20 to 23.
			int n = info.m_id * 4;
			index[j] = n;
			index[j + 1] = n + 1;
			index[j + 2] = n + 2;
			index[j + 3] = n + 3;
			j += 4;
			if((info.m_effect & FontEffect.SHADOW) != 0){
				shadow_num++;
			}
		}


		Mesh mesh;
		mesh = GetTempMesh();
		mesh.vertices = m_text_vtx;
		mesh.uv = m_text_uv;
		mesh.colors32 = m_text_color;
		mesh.SetIndices(index, MeshTopology.Quads, 0);
		Graphics.DrawMesh(mesh, m_font_mtx, mtl, LAYER_WINDOW);

		if(shadow_num > 0){
			index = new int[shadow_num * 4];
			j = 0;
			foreach(TextInfo info in list){
				if((info.m_effect & FontEffect.SHADOW) != 0){
					int n = info.m_id * 4;
					index[j] = n;
					index[j + 1] = n + 1;
					index[j + 2] = n + 2;
					index[j + 3] = n + 3;
					j += 4;
				}
			}

			mesh = GetTempMesh();
			mesh.vertices = m_text_vtx;
			mesh.uv = m_text_uv;
			mesh.colors32 = m_text_color;
			mesh.SetIndices(index, MeshTopology.Quads, 0);
			Graphics.DrawMesh(mesh, m_shadow_mtx, shadow_mtl, LAYER_WINDOW);
		}

	}

	static public void SwapBuffer()
	{
		// Moves to the other list and destroys what it holds: starting from index 0, the swap
		// moves to 1 and frees the objects made while 1 was last current, one frame earlier.
		m_buffer_idx++;
		if(m_buffer_idx == RELEASE_BUFFER_NUM){
			m_buffer_idx = 0;
		}

		//このバッファで使ったものは廃棄
		foreach(Material mtl in m_material_release_list[m_buffer_idx]){
			Util.Destroy(mtl);
		}
		m_material_release_list[m_buffer_idx].Clear();

		foreach(Mesh mesh in m_mesh_release_list[m_buffer_idx]){
			Util.Destroy(mesh);
		}
		m_mesh_release_list[m_buffer_idx].Clear();
	}

	static public  void FlushText()
	{
		// Window text is submitted before normal text, each with the font id current at flush
		// time, not the one current when DrawString ran. Both lists are cleared and the slot
		// counter reset, so the next DrawString starts again at slot 0.
		if(m_text_num > 0){
			if(m_text_window.Count > 0){
				draw_text_mesh(m_text_window, m_font_mtl_w[m_font_id], m_shadow_mtl_w[m_font_id]);
				m_text_window.Clear();
			}

			//文字を描く
			if(m_text_normal.Count > 0){
				draw_text_mesh(m_text_normal, m_font_mtl[m_font_id], m_shadow_mtl[m_font_id]);
				m_text_normal.Clear();
			}


			m_text_num = 0;
		}

	}

////////////////////////////////////////////
////////////////////////////////////////////

	static public int DrawString(string str, int _x, int _y, int _z, Color32 color, FontEffect effect)
	{
		// Once all 512 slots are used, further calls draw nothing and return 0.
		if(m_text_num >= MAX_TEXT){
			return 0;
		}

		CharacterInfo info;

		float x = _x - (SCREEN_W >> 1);
		float y = -_y + (SCREEN_H>>1);

		int charid = m_text_num;


		Font font = m_font[m_font_id];
		for (int i = 0; i < str.Length; i++)
		{
			if(str[i] == '\r'){
				continue;
			}
			// A newline moves down by font.fontSize, unscaled and without m_linesSpace, and
			// returns x to the starting column.
			if(str[i] == '\n'){
				y -= font.fontSize;
				x = _x - (SCREEN_W >> 1);
				continue;
			}


			//テキストごとにIDを貼る
			{
				// CURSOR entries are appended and all others are inserted at index 0. The quad
				// index list therefore holds the non-cursor glyphs first, in reverse order of
				// queuing, and the cursor glyphs last, so within one draw the cursor glyphs are
				// rasterized over the rest.
				TextInfo text_info = new TextInfo();
				text_info.m_id = charid;
				text_info.m_color = color;
				text_info.m_effect = effect;
				if((effect & FontEffect.WINDOW) != 0){
					if((effect & FontEffect.CURSOR) != 0){
						m_text_window.Add(text_info);
					}else{
						m_text_window.Insert(0, text_info);
					}
				}else{
					if((effect & FontEffect.CURSOR) != 0){
						m_text_normal.Add(text_info);
					}else{
						m_text_normal.Insert(0, text_info);
					}
				}
			}



			font.GetCharacterInfo(str[i], out info);

			// The UV rectangle comes from the glyph atlas; flipped glyphs are stored rotated
			// there, so their corners are assigned in a different order below.
			float left = info.uv.x;
			float upper = info.uv.y;
			float right = info.uv.x + info.uv.width;
			float bottom = info.uv.y + info.uv.height;



			// y0 is the top edge from vert.yMax and y1 the bottom edge from vert.yMin, both
			// scaled.
			float x0 = x + info.vert.xMin * m_font_scale_x;
			float y0 = y + info.vert.yMax * m_font_scale_y;
			float x1 = x + info.vert.xMax * m_font_scale_x;
			float y1 = y + info.vert.yMin * m_font_scale_y;

			// Advances one pixel less than the glyph width, times the x scale: a width of 20 at
			// scale 1 moves x by 19.
			x += (info.width - 1) * m_font_scale_x;

			int j = charid * 4;
			if(info.flipped){
				m_text_uv[j].Set(right, upper);
				m_text_uv[j + 1].Set(left, upper);
				m_text_uv[j + 2].Set(left, bottom);
				m_text_uv[j + 3].Set(right, bottom);
			}else{
				m_text_uv[j].Set(left, bottom);
				m_text_uv[j + 1].Set(left, upper);
				m_text_uv[j + 2].Set(right, upper);
				m_text_uv[j + 3].Set(right, bottom);
			}


			m_text_vtx[j].Set(x0, y1, 0f);
			m_text_vtx[j + 1].Set(x0, y0, 0f);
			m_text_vtx[j + 2].Set(x1, y0, 0f);
			m_text_vtx[j + 3].Set(x1, y1, 0f);

			m_text_color[j] = color;
			m_text_color[j + 1] = color;
			m_text_color[j + 2] = color;
			m_text_color[j + 3] = color;

			charid++;
			// A string that reaches slot 512 is cut there, and its remaining characters are
			// dropped.
			if(charid >= MAX_TEXT){
				break;
			}
		}

		m_text_num = charid;

		// Converts back to a left-origin screen x: starting at _x 100, one glyph of width 20 gives
		// -380 + 19 = -361, returned as 119. After a newline this is the end of the last line.
		return (int)(x + 480f);
	}





	/// <summary>
	/// Draws each character immediately as its own temp mesh on layer 0 rather than through the
	/// batched buffers, so it needs no FlushText; shared materials are copied only when their
	/// defaults do not fit.
	/// </summary>
	static public void DrawString_old(string str, int _x, int _y, int _z, Color32 color, FontEffect effect)
	{
		CharacterInfo info;

		float x = _x - (SCREEN_W >> 1);
		float y = -_y + (SCREEN_H>>1);

		Font font = m_font[m_font_id];

		int font_page = 0;

		Material mtl = m_font_mtl[m_font_id];
		Material shadow_mtl = m_shadow_mtl[m_font_id];

		bool shadow = false;
		bool cursol = false;
		bool window = false;


		if((effect & FontEffect.SHADOW) == FontEffect.SHADOW){
			shadow = true;
		}
		//カーソルはshadow消す。＝＝＝＝後で
		if((effect & FontEffect.CURSOR) == FontEffect.CURSOR){
			cursol = true;
		}
		if((effect & FontEffect.WINDOW) == FontEffect.WINDOW){
			window = true;
		}

		bool color_set = false;
		bool shadow_color_set = false;
		int priority = PRIORITY_TEXT;
		if(cursol){
			priority += 1;
			shadow = false;
			color_set = true;
		}
		if(window){
			shadow_color_set = true;
		}

		// Opaque black (0, 0, 0, 255) keeps the shared font material, while any other color,
		// partial alpha or CURSOR uses a copy. Partial alpha or WINDOW also gives the shadow its
		// own copy with alpha 128 * a / 255, so an a of 128 gives 64.
		if(color.a != 255){
			color_set = true;
			shadow_color_set = true;
		}else if((color.r != 0) || (color.g != 0) || (color.b != 0)){
			color_set = true;
		}
		if(color_set){
			mtl = GetTempMaterial(m_font_mtl[m_font_id]);

			mtl.color = color;
			mtl.renderQueue = priority;
		}

		if(shadow_color_set){
			shadow_mtl = GetTempMaterial(m_shadow_mtl[m_font_id]);
			float a = (float)color.a / 255f;
			shadow_mtl.color = new Color32(0, 0, 0, (byte)(128 * a));
			shadow_mtl.renderQueue = mtl.renderQueue;
		}

		// WINDOW text gets its own copy that compares depth with Equal at 0.99. Since WINDOW
		// always sets shadow_color_set, the shadow material changed here is a copy as well.
		if(window){
			//材質を無理やり、窓枠扱い
			if(!color_set){
				mtl = GetTempMaterial(m_font_mtl[m_font_id]);
			}
			ShaderUtil.SetDepthTest(mtl, UnityEngine.Rendering.CompareFunction.Equal);
			ShaderUtil.SetDepth(mtl, 0.99f);
			if(shadow){
				ShaderUtil.SetDepthTest(shadow_mtl, UnityEngine.Rendering.CompareFunction.Equal);
				ShaderUtil.SetDepth(shadow_mtl, 0.99f);
			}
		}else{
			ShaderUtil.SetDepthTest(mtl, UnityEngine.Rendering.CompareFunction.Always);
			ShaderUtil.SetDepth(mtl, 0f);
			if(shadow){
				ShaderUtil.SetDepthTest(shadow_mtl, UnityEngine.Rendering.CompareFunction.Always);
				ShaderUtil.SetDepth(shadow_mtl, 0f);
			}
		}

		for (int i = 0; i < str.Length; i++)
		{
			Mesh mesh = GetTempMesh();

			if(str[i] == '\r'){
				continue;
			}



			if(str[i] == '\n'){
				y -= font.fontSize;
				x = _x - (SCREEN_W >> 1);
				continue;
			}

			font.GetCharacterInfo(str[i], out info);

			float left = info.uv.x;
			float upper = info.uv.y;
			float right = info.uv.x + info.uv.width;
			float bottom = info.uv.y + info.uv.height;



			float x0 = x + info.vert.xMin * m_font_scale_x;
			float y0 = y + info.vert.yMax * m_font_scale_y;
			float x1 = x + info.vert.xMax * m_font_scale_x;
			float y1 = y + info.vert.yMin * m_font_scale_y;

			x += (info.width - 1) * m_font_scale_x;

			UnityEngine.Vector2[] uvvtx = new UnityEngine.Vector2[4];
			UnityEngine.Vector3[] polvtx = new UnityEngine.Vector3[4];


			if(info.flipped){
				uvvtx[0].Set(right, upper);
				uvvtx[1].Set(left, upper);
				uvvtx[2].Set(left, bottom);
				uvvtx[3].Set(right, bottom);
			}else{
				uvvtx[0].Set(left, bottom);
				uvvtx[1].Set(left, upper);
				uvvtx[2].Set(right, upper);
				uvvtx[3].Set(right, bottom);
			}


			polvtx[0].Set(x0, y1, 0f);
			polvtx[1].Set(x0, y0, 0f);
			polvtx[2].Set(x1, y0, 0f);
			polvtx[3].Set(x1, y1, 0f);

			mesh.vertices = polvtx;
			mesh.uv = uvvtx;
			mesh.SetIndices(m_triangle_index, MeshTopology.Quads, 0);
			// The shadow is submitted first, using the offset matrix.
			if(shadow){
				Graphics.DrawMesh(mesh, m_shadow_mtx, shadow_mtl, font_page);
			}
			Graphics.DrawMesh(mesh, m_font_mtx, mtl, font_page);

		}
	}

	//メニュー用の文字描画
	static public void DrawStringMenu(string str, int _x, int _y, int _z, Color32 color, FontEffect effect, int base_point_x = 0, int base_pont_y = 3, float scale = 1f)
	{
		// Splits the text on '\n' and draws each line with DrawString at the given scale, then
		// restores the previous scale. base_point_x 1 right-aligns on _x and 4 centers on it;
		// base_pont_y 2 places the line above _y by its height and 4 centers it; any other value
		// leaves the point at the top-left.
		float backup_font_scale_x = m_font_scale_x;
		float backup_font_scale_y = m_font_scale_y;

		Font font = m_font[m_font_id];
		int strw = 0;

		float chrw = 0;
		string[] lines = str.Split ("\n" [0]);
		for (int i = 0, max = lines.Length; i < max; i++) {
			//高さ

			int linew = (int)(font.fontSize * scale);
			chrw = 0;
			for (int j = 0, max2 = lines [i].Length; j < max2; j++) {
				CharacterInfo info;
				font.GetCharacterInfo (lines [i] [j], out info);
				// Sums full unscaled advance widths and scales the total below: 5 glyphs of width
				// 20 at scale 1.5 give 150, so centering moves x_ back by 75.
				chrw += info.width;
			}
			//横幅
			strw = (int)(chrw * scale);
			int x_ = _x;
			// Lines step by fontSize + m_linesSpace, which is not scaled.
			int y_ = _y + ((font.fontSize + m_linesSpace) * i);
			if (base_point_x == 1) {
				x_ -= strw;
			}
			if (base_point_x == 4) {
				x_ -= strw / 2;
			}
			if (base_pont_y == 2) {
				y_ -= linew;
			}
			if (base_pont_y == 4) {
				y_ -= (linew / 2);
			}
			m_font_scale_x = scale;
			m_font_scale_y = scale;
			DrawString (lines [i], x_, y_, _z, color, effect);
		}

		m_font_scale_x = backup_font_scale_x;
		m_font_scale_y = backup_font_scale_y;
	}






////////////////////////////
	// フィルタ設定
	////////////////////
	static public void SetRasterFilter(float div, float f, float offset)
	{
		// Selects the raster filter and stores div, f and offset as the x, y and z of _Param on
		// its material.
		const int eff_id = (int)GS.FilterEffect.RASTER;
		m_filter_id = eff_id;
		m_filter_param.x = div;
		m_filter_param.y = f;
		m_filter_param.z = offset;
		m_filter_mtl[eff_id].SetVector("_Param", m_filter_param);
	}

	// フィルタ設定
	////////////////////
	static public void SetMosaicFilter(float grid)
	{
		const int eff_id = (int)GS.FilterEffect.MOSAIC;
		m_filter_id = eff_id;
		m_filter_param.x = grid;

		m_filter_mtl[eff_id].SetVector("_Param", m_filter_param);
	}

	static public void FilterOff()
	{
		// Only the selection changes; each filter material keeps its last _Param.
		m_filter_id = (int)GS.FilterEffect.NONE;
	}





	static public void RenderFilter(RenderTexture src, RenderTexture dst)
	{
	}








	//指定したカメラにシザリング矩形を設定する
	static public void _SetScissorRect(Camera cam, Rect r){
		//範囲外は消す
		if(r.x < 0.0f){
			// r is in viewport fractions from 0 to 1. A negative origin moves to 0 and the size
			// shrinks by the same amount: x -0.2 with width 0.5 becomes x 0 with width 0.3. Width
			// and height must stay above zero, because they are divided by below.
			r.width += r.x;
			r.x = 0.0f;
		}
		if(r.y < 0.0f){
			r.height += r.y;
			r.y = 0.0f;
		}
		// Caps the size so the rect ends at 1 at most.
		r.width = Mathf.Min(1.0f - r.x, r.width);
		r.height = Mathf.Min(1.0f - r.y, r.height);

		// Takes the projection for the full viewport before narrowing the rect.
		cam.rect = new Rect(0, 0, 1, 1);
		cam.ResetProjectionMatrix();
		Matrix4x4 m1 = cam.projectionMatrix;
		// Setting cam.rect alone would squeeze the whole view into r. m3 and m4 rescale clip space
		// so that only the part of the full view under r fills it, cropping instead of shrinking:
		// x' = (x + 1 - 2 r.x) / r.width - 1, so with r.x 0.25 and width 0.5, full-view x -0.5
		// maps to -1 and 0.5 maps to 1.
		cam.rect = r;
		Matrix4x4 m2 = Matrix4x4.TRS(new Vector3(r.x, r.y, 0), Quaternion.identity, new Vector3(r.width, r.height, 1));
		Matrix4x4 m3 = Matrix4x4.TRS(new Vector3(1 / r.width - 1, 1 / r.height - 1, 0), Quaternion.identity, new Vector3(1 / r.width, 1 / r.height, 1));
		Matrix4x4 m4 = Matrix4x4.TRS(new Vector3(-r.x * 2 / r.width, -r.y * 2 / r.height, 0),
						Quaternion.identity, Vector3.one);
		cam.projectionMatrix = m4 * m3 * m1;
	}
}
