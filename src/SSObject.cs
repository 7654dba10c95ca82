/*
 * Loads a chunked binary sprite-animation file into shared vertex and UV arrays, reference-counted
 * textures, one material per render state and a set of animations, then steps and draws the
 * current animation as quad meshes through Graphics.DrawMesh. Load reads the top-level chunks in
 * file order, and that order matters: SMTL indexes m_tex, so STEX must come first, and SMTL only
 * builds Parts when SDIC has already created m_parts_list. m_mtl and m_render_state share one
 * index, which Poly.m_mtl_id selects and which the parts methods scan by parts id. Callers run
 * Load, then Update and Draw each frame, and Term to release materials, textures and meshes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;

public class SSObject
{
	// フラグ
	public const int FLG_HIDE_PARTS = (1<<0);//部位が表示されていない状態にする
	

	/// <summary>
	/// TRS matrix cached from m_pos, m_rot and m_scl. It is rebuilt only when m_dirty is set, which
	/// each setter does.
	/// </summary>
	public Matrix4x4    m_mtx;
	public Vector3      m_pos;
	public Vector3      m_scl;
	/// <summary>
	/// Euler angles in degrees, passed to Quaternion.Euler.
	/// </summary>
	public Vector3      m_rot;
    public bool         m_dirty;
    public int          m_priority;         // 描画優先度
    public bool         m_loop;             // アニメループ
    public bool         m_pause;            // アニメ停止
    public bool         m_visible;          // 表示するかどうか
    public float        m_alpha;
	public bool 		m_has_add_blend;

	public int m_nvtx;						// 頂点数
	public Vector3[] m_vtx_array;			// 頂点配列
	public Vector2[] m_uv_array;			// UV配列
	/// <summary>
	/// Shader used when a material's m_color_blend is outside 0 to 3.
	/// </summary>
	public static ShaderUtil.Type m_default_shader = ShaderUtil.Type.SSOBJECT_NORMAL;

	public Tex[] m_tex;						// テクスチャ配列
	public Material[] m_mtl;				// マテリアル配列
	public RenderState[] m_render_state;	// マテリアルレンダー情報配列
	/// <summary>
	/// Bytes holding zero-terminated names, addressed by RenderState.m_str_pos through get_string.
	/// </summary>
	public byte[] m_dic;					// 文字列辞書
	private string m_fname;
    public List<Parts> m_parts_list;        // 部位リスト
	public Anime[] m_anime;
	/// <summary>
	/// Index into m_anime used by Update, Draw, FindNode and the frame accessors.
	/// </summary>
	public int m_cur_anim_idx;
	/// <summary>
	/// Index order for one quad taken from each group of four vertices (1, 3, 2, 0). m_tri8 is the
	/// same pattern repeated for two quads.
	/// </summary>
	public static int   []    m_tri4 = { 1, 3, 2, 0 };
	public static int   []    m_tri8 = { 1, 3, 2, 0, 5, 7, 6, 4 };

    /// <summary>
    /// Process-wide texture cache keyed by path and shared by every SSObject, so a texture loaded
    /// by two objects is a single Texture2D.
    /// </summary>
    public static List<TextureList> m_tex_list = new List<TextureList>();

    /// <summary>
    /// Handle for one part. Load creates one per material, so a parts id used by several materials
    /// yields several entries with the same name and id.
    /// </summary>
    public class Parts
    {
        public int      m_id;
        public string   name;
        public SSObject m_obj;
        
        public bool FlagHideForce
        {
            // Set-only. Assigning true hides every material of this part, and false shows them
            // again.
            set { m_obj.SetPartsVisible( this, ! value ); }
        }
        /// <summary>
        /// 現在のアルファ値を返します。
        /// </summary>
        /// <returns>The alpha.</returns>
        public float GetAlpha()
        {
            return m_obj.GetPartsAlpha( this );
        }
    }

    public class TextureList
    {
        public string m_path;
        public Texture2D m_tex;
        public int       m_ref;
    }
	/// <summary>
	/// Each load_texture call needs one matching call here with the same path. The texture is
	/// destroyed only when its count drops to zero. The return right after Remove ends the foreach,
	/// so the loop never advances over the changed list. An unknown path is ignored.
	/// </summary>
	public static void unload_texture( string path )
    {
        foreach( TextureList lst in m_tex_list )
        {
            if( lst.m_path == path )
            {
                lst.m_ref--;
                if( lst.m_ref <= 0 )
                {
                    Util.Destroy(lst.m_tex);
                    m_tex_list.Remove(lst);
                }
                return;
            }
        }
    }
    /// <summary>
    /// On a path already in the cache, bumps its count and returns the shared texture. Otherwise it
    /// loads the file, stores it with count 1 and returns it, so two loads of the same path need
    /// two unloads.
    /// </summary>
    public static Texture2D load_texture( string path )
    {
        foreach( TextureList lst in m_tex_list )
        {
            if( lst.m_path == path )
            {
                lst.m_ref++;
                return lst.m_tex ;
            }
        }
        TextureList new_lst = new TextureList();
        new_lst.m_path = path;
        new_lst.m_ref = 1;
        new_lst.m_tex = Util.LoadTexture(path);
        m_tex_list.Add( new_lst );

        return new_lst.m_tex;
    }
	/// <summary>
	/// Drives the shader's "_Alpha" on every material. This is separate from the material color
	/// alpha that SetPartsAlpha and GetPartsAlpha use.
	/// </summary>
	public void SetAlpha( float alpha )
	{
		m_alpha = alpha;
		for( int i=0;i<m_mtl.Length;i++)
		{
			m_mtl[i].SetFloat("_Alpha", alpha);
		}
	}
    /// <summary>
    /// Returns the first part with an exact name match, or null when none matches.
    /// </summary>
    public Parts GetParts(string name)
    {
        foreach( Parts lst in m_parts_list )
        {
            if( lst.name == name )
            {
                return lst;
            }
        }
        return null;
    }

    public void SetPartsColor(Parts parts, Color color)
    {
        for (int i = 0; i < m_render_state.Length; i++)
        {
            if( m_render_state[i].m_parts_id == parts.m_id)
            {
                // Keeps the material's current alpha, so only RGB changes. For example, red
                // applied over a material at alpha 0.5 gives (1,0,0,0.5).
                color.a = m_mtl[i].color.a;
                m_mtl[i].color = color;
            }
        }
    }
    public void SetPartsAlpha(Parts parts, float a)
    {
        for (int i = 0; i < m_render_state.Length; i++)
        {
            if (m_render_state[i].m_parts_id == parts.m_id)
            {
                Color color = m_mtl[i].color;
                color.a = a;
                m_mtl[i].color = color;
            }
        }
    }
    /// <summary>
    /// Reads the first material belonging to the part. It returns 0 when no material has that parts
    /// id.
    /// </summary>
    public float GetPartsAlpha(Parts parts)
    {
        for (int i = 0; i < m_render_state.Length; i++)
        {
            if (m_render_state[i].m_parts_id == parts.m_id)
            {
                return m_mtl[i].color.a;
            }
        }
        return 0.0f;
    }
    /// <summary>
    /// idx is the zero-based texture index, the same form Load stores after subtracting 1 from the
    /// file's value. Every material using that index gets the new texture.
    /// </summary>
    public void ChangeTexture( int idx, Texture2D tex)
    {
        for (int i = 0; i < m_render_state.Length; i++)
        {
            if (m_render_state[i].m_tex_id == idx)
            {
                m_mtl[i].mainTexture = tex;
            }
        }
    }
    public void SetPartsVisible(Parts parts, bool sw)
    {
        for (int i = 0; i < m_render_state.Length; i++)
        {
            if (m_render_state[i].m_parts_id == parts.m_id)
            {
                if( sw )
                {
                    m_render_state[i].m_flags &= ~FLG_HIDE_PARTS;
                }
                else
                {
                    m_render_state[i].m_flags |= FLG_HIDE_PARTS;
                }
            }
        }
    }
    /// <summary>
    /// 全体で判断しているので、ショップでは使わない事
    /// </summary>
    /// <returns>The parts rect.</returns>
    /// <param name="parts">Parts.</param>
    public Rect GetPartsRect( Parts parts )
    {
        // Uses the first frame of the first animation and the first poly whose material belongs to
        // the part. It returns an all-zero Rect when none is found.
        Rect rect = new Rect();

        Anime anim = m_anime[0];
        Frame frame = anim.m_frames[0];

        foreach (Poly poly in frame.m_meshes)
        {
            RenderState rs = m_render_state[poly.m_mtl_id];
            if( rs.m_parts_id == parts.m_id )
            {
                int num = poly.m_npoly;
                int num_vtx = num * 4;
                
                // Vertex 0 is taken as the top-left corner and vertex 3 as the bottom-right
                // corner.
                int tl = poly.m_vtx[0];
                int br = poly.m_vtx[3];
                            
                // Shifts x by 480 and flips y around 270. For example, tl (-100,50) and br
                // (100,-50) give x 380, y 220, width 200, height 100.
                rect.Set(m_vtx_array[tl].x+480f, -m_vtx_array[tl].y+270f, m_vtx_array[br].x-m_vtx_array[tl].x, m_vtx_array[tl].y-m_vtx_array[br].y);   
                return rect;
            }
        }
        
        return rect;
    }

	#region  Load SSObject File
	/// <summary>
	/// Calls Term first, so reloading releases the previous file's materials and textures. It
	/// returns false only when the file bytes cannot be read, leaving the object emptied. With
	/// no_bilinear true, which is the default, filter mode 1 textures still get point filtering.
	/// </summary>
	public bool Load(string fname, bool no_bilinear=true)
	{
        Term();

        byte[] bin = Util.falloc( fname );
        if( bin == null )
        {
            Debug.Log( "SSObj not found:"+fname );
            return false;
        }
        m_fname = fname;
        Debug.Log("SSObj Load:" + m_fname+"<<<<<<<<<<<<");


        //------------
        m_priority     = 5000;
        m_pos          = Vector3.zero;
        m_rot          = Vector3.zero;
        m_scl          = Vector3.one;
        m_dirty        = true;   
		m_loop		   = true;
        m_visible      = true;
                
		m_alpha 	   = 1.0f;
		m_cur_anim_idx = 0;	
		m_has_add_blend = false;
		//------------
		Stream ms = new MemoryStream(bin);
		ChunkFile cf = new ChunkFile( ms );		
		while( cf.nextChunk() )
		{
			switch( cf.getIDString() )
			{
			// Each vertex is stored as x, y, u, v floats. z stays 0.
			case "SVTX":
				{
				  int nvtx = cf.ReadInt32();
				  m_nvtx = nvtx;
				  m_vtx_array = new Vector3[nvtx];
				  m_uv_array  = new Vector2[nvtx];
				  for( int vi=0;vi<nvtx;vi++)
				  {
				    m_vtx_array[vi].x = cf.ReadSingle();
				    m_vtx_array[vi].y = cf.ReadSingle();
				    m_uv_array[vi].x  = cf.ReadSingle();
				    m_uv_array[vi].y  = cf.ReadSingle();
				  }
				}
				break;
			case "STEX":
				{
					int ntex = cf.ReadInt32();
					m_tex    = new Tex[ntex];
                    string[] tex_name = { "mds_cloud", "mds_hikitugi", "mds_item", "mds_jinkei", "mds_jutu", 
                                          "mds_kankyo","mds_keisyou", "mds_load", "mds_modesel", "mds_nouryoku", 
                                          "mds_save", "mds_setumei", "mds_shop","mds_soubi","mds_souko", 
                                          "mds_story", "mds_tsusin", "mds_waza","mds_wdoujou" 
                                        };
					for( int ti=0; ti<ntex; ti++ )
					{
						Tex tex = new Tex();
						tex.m_name = cf.readString();

                        string tex_path = string.Empty;
                                            
                        // Names in the fixed list load from "menu/mds_en/". Any other name loads
                        // from the directory of the object file.
                        if( Array.IndexOf( tex_name, tex.m_name) >= 0 )
                        {
                            tex_path = "menu/mds_en/"+tex.m_name+".png";
                        }
                        else
                        {
                            tex_path = (Path.GetDirectoryName(fname)+"/"+tex.m_name+".png" );
                        }
                        tex.m_tex = load_texture(
                            tex_path
                        );
                       
                        // Replaces the name with the full path because Term passes m_name to
                        // unload_texture, which must see the same cache key used here.
                        tex.m_name = tex_path;
						m_tex[ti] = tex;
					}
				}
				break;
			case "SMTL":
				{
				  int nmtl = cf.ReadInt32();
				  m_mtl            = new Material[nmtl];
				  m_render_state   = new RenderState[nmtl];
				  for( int mi=0;mi<nmtl;mi++)
				  {
					RenderState rs;
					rs.m_flags = cf.ReadInt32();
					// The file stores texture ids starting at 1, so 1 becomes index 0 into m_tex.
					rs.m_tex_id = (short)(cf.ReadInt16()-1);
					rs.m_blend = cf.ReadByte();
					rs.m_color_blend = cf.ReadByte();
					rs.m_parts_id = cf.ReadInt16();
					rs.m_str_pos = cf.ReadInt16();
					rs.m_rate =cf.ReadSingle();
					rs.m_color = cf.readColor32();
					
					m_render_state[mi] = rs;

					// m_parts_list exists only after an SDIC chunk. Without one, no Parts are
					// built and GetParts would fail on the null list.
					if( m_parts_list != null )
					{
                        Parts parts = new Parts();
                        parts.m_id = rs.m_parts_id;
                        parts.name = get_string( rs.m_str_pos );
                        parts.m_obj = this;
                        m_parts_list.Add( parts );
                    }
					ShaderUtil.Type shader = m_default_shader;
					switch( rs.m_color_blend )
					{
						case 0: shader = ShaderUtil.Type.SSOBJECT_MIX;  break;
						case 1: shader = ShaderUtil.Type.SSOBJECT_MUL;  break;
						case 2: shader = ShaderUtil.Type.SSOBJECT_ADD; break;
						case 3: shader = ShaderUtil.Type.SSOBJECT_SUB; break;
					}
					Material mtl = ShaderUtil.CreateMaterial( shader ); 
					// Every material is drawn with depth test Always and no depth write. Ordering
					// then comes from renderQueue and the small z steps in Anime.Draw, unless
					// SetDepth turns depth write back on.
					ShaderUtil.SetDepthTest( mtl, UnityEngine.Rendering.CompareFunction.Always );
					ShaderUtil.SetDepthWrite( mtl, false );
					mtl.color = rs.m_color;
					
					// The texture is shared through the cache, so the filter and wrap modes set
					// below change it for every object using that path. Flag values other than 0
					// or 1 leave the texture's current mode unchanged.
					Texture2D tex = m_tex[rs.m_tex_id].m_tex;
					ShaderUtil.SetCullMode( mtl, UnityEngine.Rendering.CullMode.Off );
					// Bits 8 and 9 of the flags select the filter mode.
					switch( (rs.m_flags>>8)&3 )
					{
						case 0: tex.filterMode = FilterMode.Point;      break;
						case 1: 
                                if( no_bilinear == false )
                                {
                                    tex.filterMode = FilterMode.Bilinear;   
                                }
                                else
                                {
                                    tex.filterMode = FilterMode.Point;   
                                }
                                break;
					}
					// Bits 10 and 11 of the flags select the wrap mode.
					switch( (rs.m_flags>>10)&3 )
					{
						case 0: tex.wrapMode = TextureWrapMode.Clamp;   break;
						case 1: tex.wrapMode = TextureWrapMode.Repeat;   break;
					}
					// The blend id picks one of four fixed sets of blend factors and operation for
					// the shader. Other ids keep the shader's defaults. Only id 2 sets
					// m_has_add_blend.
					switch( rs.m_blend )
					{
						case 0: 
							mtl.SetInt( "_BlendSrc", 5);
							mtl.SetInt( "_BlendDst", 10);
							mtl.SetInt( "_BlendSrcA", 5);
							mtl.SetInt( "_BlendDstA", 10);
							mtl.SetInt( "_BlendOp", 0);
							break;
						case 1: 
							mtl.SetInt( "_BlendSrc", 0);
							mtl.SetInt( "_BlendDst", 3);
							mtl.SetInt( "_BlendSrcA", 10);
							mtl.SetInt( "_BlendDstA", 1);
							mtl.SetInt( "_BlendOp", 0);
							break;
						case 2: 
							mtl.SetInt( "_BlendSrc", 5);
							mtl.SetInt( "_BlendDst", 1);
							mtl.SetInt( "_BlendSrcA", 5);
							mtl.SetInt( "_BlendDstA", 1);
							mtl.SetInt( "_BlendOp", 0);
							m_has_add_blend = true;
							break;
						case 3: 
							mtl.SetInt( "_BlendSrc", 5);
							mtl.SetInt( "_BlendDst", 1);
							mtl.SetInt( "_BlendSrcA", 0);
							mtl.SetInt( "_BlendDstA", 7);
							mtl.SetInt( "_BlendOp", 2);
							break;
					}
                    mtl.mainTexture = tex;
					mtl.SetFloat("_Rate", rs.m_rate);
					m_mtl[mi] = mtl;
				  }
				}
				break;
			case "SANM":
				{
				  int nanim = cf.ReadInt32();
				  m_anime		  = new Anime[nanim];
				  for( int ai=0;ai<nanim;ai++)
				  {	
				  	Anime anim = new Anime();
				  	anim.m_name = cf.readString();
				  	int fpos = cf.ReadInt32();

					// Each animation reads from its own stream over the whole file, starting at
					// the offset stored in this entry. The outer reader's position is never
					// disturbed.
					Stream ms2 = new MemoryStream(bin);
					ChunkFile cf2 = new ChunkFile( ms2 );
					cf2.m_fpos = fpos;
					anim.Load( cf2, fname, this);
					m_anime[ai] = anim;
				  }
				}
				break;
			case "SDIC":
				{
					// The whole chunk body becomes the string dictionary. Creating the parts list
					// here is what enables Parts building in a later SMTL chunk.
					m_dic = cf.ReadBytes((int)cf.getSize());
                    m_parts_list = new List<Parts>();
				}
				break;
			
			default:
				// An unrecognised chunk id is only logged, and reading carries on with the next
				// chunk.
				Debug.LogError( cf.getIDString() );
				break;
			}
		}
		cf.Close();
		return true;
	}
	/// <summary>
	/// Builds a string from bytes starting at pos up to the first zero, one byte per char. For
	/// example, bytes 'a','r','m',0 give "arm". The terminator must lie inside m_dic.
	/// </summary>
	string get_string( int pos )
	{
		string str = string.Empty;
		while( m_dic[pos] != 0 )
		{
			str += (char)m_dic[pos++];
		}
		return str;
	}
	#endregion
	
	/// <summary>
	/// Safe to call on an unloaded object, because each release is guarded by a null check. It
	/// destroys materials, releases one cache reference per texture, and deletes animation meshes.
	/// </summary>
	public virtual void Term()
	{   
        if( m_fname != null )
        {
            Debug.Log( "SSObj Term:"+m_fname+"<<<<<<<<<<<<" );
            m_fname = null;
        }

		if( m_mtl != null )
		{
			foreach( Material m in m_mtl )
			{
                Util.Destroy(m);
			}
			m_mtl = null;
		}
		if( m_tex != null )
		{
			foreach( var t in m_tex )
			{
                unload_texture( t.m_name );
			}
			m_tex = null;
		}
		
		if( m_anime != null )
		{
			foreach( Anime a in m_anime )
			{
				a.Term();
			}
		}
		m_anime       = null;
		m_vtx_array   = null;
		m_uv_array    = null;
		m_render_state= null;
	}
    /// <summary>
    /// 表示を切り替えます。非表示のときは、Draw()しても描画されません。Update()は通ります。
    /// </summary>
    /// <param name="sw">If set to <c>true</c> sw.</param>
    public void SetVisible(bool sw)
    {
        m_visible = sw;
    }


	public NodePos FindNode(string name)
    {
    	// Looks only in the current animation. It returns null when no node has that name.
    	Anime anim = m_anime[m_cur_anim_idx];
    	return anim.FindNode(name);
    }
    public void SetTextureFilter(FilterMode mode )
	{
	}
	public void SetScale( float sx, float sy )
	{
		m_scl.x = sx;
		m_scl.y = sy;
		m_dirty        = true;   
	}
    public virtual void SetPos(float x, float y)
    {
        m_pos.x = x;
        m_pos.y = y;
        m_dirty = true;
    }
    public void SetPriority(int pri)
    {
        m_priority = pri;   
    }
    /// <summary>
    /// Applies depth to every material and turns depth write on, overriding the depth write off
    /// that Load sets.
    /// </summary>
    public void SetDepth(float depth)
    {
        foreach( Material m in m_mtl )
        {
            ShaderUtil.SetDepth( m, depth);
            ShaderUtil.SetDepthWrite( m, true);
        }
    }
    public virtual void SetPos(float x, float y, float z)
    {
        m_pos.x = x;
        m_pos.y = y;
        m_pos.z = z;
        m_dirty        = true;   
    }
    public virtual void SetPos(Vector3 pos )
    {
        m_pos = pos;
        m_dirty        = true;   
    }
    public virtual void SetPause(bool sw)
    {
        m_pause = sw;
    }

	/// <summary>
	/// While not paused, advances the current animation one frame. Each tick it reports reaching
	/// the end, the next queued animation, if any, is started and removed from the queue. With
	/// looping off the end is reported every tick, so the queue drains one entry per tick.
	/// </summary>
	public virtual void Update()
	{
        if (m_anime != null)
        {
            if (m_pause == false)
            {
                Anime anim = m_anime[m_cur_anim_idx];

                if( anim.Update( m_loop ) == true)
                {
                    if( m_next_anim.Count > 0)
                    {
                        Play( m_next_anim[0] );
                        m_next_anim.RemoveAt(0);
                    }
                }
            }
        }
	}
	/// <summary>
	/// An object that is hidden or has no animations draws nothing. The matrix is rebuilt only when
	/// a setter marked it dirty.
	/// </summary>
	public virtual void Draw()
	{
		if( m_anime != null && m_visible == true )
        {
            if (m_dirty == true)
            {
                m_mtx.SetTRS( m_pos, Quaternion.Euler(m_rot), m_scl );
                m_dirty = false;
            }
            
			Anime anim = m_anime[m_cur_anim_idx];
			anim.Draw( m_mtx, m_priority);
		}
	}
	public int GetAnimNum()
	{
		return m_anime.Length;
	}
    /// <summary>
    /// FIFO of animation indices consumed by Update, one per end-of-animation event.
    /// </summary>
    public List<int>   m_next_anim = new List<int>();
    
    /// <summary>
    /// With boss true, draws through DrawWithMaterail, which substitutes a temporary material.
    /// Otherwise it uses Anime.DrawWithMaterail2, which draws with src_mtl directly.
    /// </summary>
    public void DrawWithMaterail2(Material src_mtl, bool boss)
    {
        if (m_dirty == true)
        {
            m_mtx.SetTRS(m_pos, Quaternion.Euler(m_rot), m_scl);
            m_dirty = false;
        }
        Anime anim = m_anime[m_cur_anim_idx];
        if( boss == true )
        {
            DrawWithMaterail( src_mtl );
        }
        else
        {
            anim.DrawWithMaterail2(m_mtx, m_priority, src_mtl);
        }
    }
    /// <summary>
    /// Unlike Draw, this ignores m_visible and does not require m_anime to be non-null.
    /// </summary>
    public void DrawWithMaterail(Material src_mtl)
    {
        if (m_dirty == true)
        {
            m_mtx.SetTRS(m_pos, Quaternion.Euler(m_rot), m_scl);
            m_dirty = false;
        }
        Anime anim = m_anime[m_cur_anim_idx];
        anim.DrawWithMaterail(m_mtx, m_priority, src_mtl);
    }
    /// <summary>
    /// Matches by substring and plays the first animation whose name contains name. For example,
    /// "walk" matches "walk_left". Nothing happens when none matches.
    /// </summary>
    public void Play( string name )
    {
        for (int i = 0; i < m_anime.Length; i++)
        {
            if( m_anime[i].m_name.IndexOf(name ) != -1 )
            {
                Play(i);
                break;
            }
        }
    }
	/// <summary>
	/// An out-of-range index is logged and leaves the current animation unchanged. A valid one
	/// rewinds that animation to its start frame.
	/// </summary>
	public void Play( int anim_no )
	{
		if( anim_no >= m_anime.Length || anim_no < 0 )
		{
			Debug.LogError("AnimNoError:"+anim_no+"/"+m_anime.Length);
			return;
		}
		m_cur_anim_idx = anim_no;
		Anime anim = m_anime[m_cur_anim_idx];
		anim.m_cur_frame = anim.m_start_frame;
	}

	public Material GetMaterial()
    {
        Anime anim = m_anime[m_cur_anim_idx];
        return anim.GetMaterial();
    }
	public int GetCurFrame()
	{
		Anime anim = m_anime[m_cur_anim_idx];
		return anim.m_cur_frame;
	}
	public int GetEndFrame()
	{
		Anime anim = m_anime[m_cur_anim_idx];
		return anim.m_end_frame;
	}
	public void SetCurFrame(int frame )
	{
		Anime anim = m_anime[m_cur_anim_idx];
		anim.m_cur_frame = frame;
	}

	public void SetLoop(bool sw)
    {
        m_loop = sw;
    }
	public void AddNextAnim( int no)
    {
        m_next_anim.Add(no);
    }
	/// <summary>
	/// True whenever the last frame is showing. A non-looping animation stays on it once finished,
	/// while a looping one passes through it once per cycle.
	/// </summary>
	public bool IsEnd()
	{
		return ( GetCurFrame() == (GetEndFrame()-1) );
	}


	public class NodePos
	{
		public Vector3 m_pos;
		public Vector3 m_rot;
		public Vector3 m_scl;
	}	
	public class Node
	{
		public string m_name;
		public NodePos[] m_node;
	}
	
	/// <summary>
	/// One animation: per-frame lists of quad batches plus named node transforms per frame. Its
	/// meshes are reused slot by slot on every draw.
	/// </summary>
	public class Anime
	{
		public string  m_name;
		public List<Node> m_nodes;
		public Frame[] m_frames;
		public int 		m_cur_frame;
		public int 		m_start_frame;
		public int		m_end_frame;
		public byte[] m_dic;					// 文字列辞書
		public bool	  	m_loop;
		public SSObject	m_ssobj;
		
		/// <summary>
		/// Largest poly count of any frame. One Mesh is made per slot, so index mi in Draw always
		/// has its own Mesh within a frame.
		/// </summary>
		public int 	  m_mesh_max;				// 1filmいる最大メッシュ数
		public Mesh[] m_meshes;					// 描画用Mesh
		
		public bool Load( ChunkFile cf, string fname, SSObject ssobj )
		{
			m_ssobj = ssobj;
			m_nodes = new List<Node>();
			
			while( cf.nextChunk() )
			{
				switch( cf.getIDString() )
				{
				case "SDIC":
					{
						m_dic = cf.ReadBytes((int)cf.getSize());
					}
					break;
				case "SNOD":
					{
						Node node = new Node();
						// The node name is read as an offset into this animation's own dictionary,
						// so an SDIC chunk must come before SNOD in the animation's chunks.
						node.m_name = get_string( cf.ReadInt32() );
						int num     = cf.ReadInt32();
						node.m_node = new NodePos[num];
						for( int ni=0;ni<num;ni++)
						{
							node.m_node[ni] = new NodePos();
							node.m_node[ni].m_pos.x = cf.ReadSingle();
							node.m_node[ni].m_pos.y = cf.ReadSingle();
							node.m_node[ni].m_pos.z = cf.ReadSingle();
							node.m_node[ni].m_rot.x = cf.ReadSingle();
							node.m_node[ni].m_rot.y = cf.ReadSingle();
							node.m_node[ni].m_rot.z = cf.ReadSingle();
							node.m_node[ni].m_scl.x = cf.ReadSingle();
							node.m_node[ni].m_scl.y = cf.ReadSingle();
							// Only x and y scale are stored, so z scale is fixed at 1.
							node.m_node[ni].m_scl.z = 1;
						}
						m_nodes.Add( node );
					}
					break;
				case "SFRM":
					{
						int nfrm = cf.ReadInt32();
						m_frames = new Frame[nfrm];
						int total_nado = 0;
						// フレーム数回繰り返し
						
						m_mesh_max = 0;
						for( int fi=0;fi<nfrm;fi++)
						{
							int npoly = cf.ReadInt32();
							// Frame is a struct, and this assigns straight into the array element.
							// Copying m_frames[fi] into a local first would lose the assignment.
							m_frames[fi].m_meshes = new Poly[npoly];
							
							m_mesh_max = Math.Max( m_mesh_max, npoly);
							// ポリゴン数回繰り返し
							for( int ni=0;ni<npoly;ni++)
							{	
								int tmp_npoly  = cf.ReadInt32();
								int tmp_mtl_id = cf.ReadInt32();
								// Each poly holds tmp_npoly quads with four vertex indices each.
								// For example, 3 quads read 12 ints.
								int nadoushi   = tmp_npoly*4;
								int[] tmpary = new int[nadoushi];
								for( int mi=0;mi<nadoushi;mi++ )
								{
									tmpary[mi] = cf.ReadInt32();
								}
								
								m_frames[fi].m_meshes[ni].m_npoly = tmp_npoly;
								m_frames[fi].m_meshes[ni].m_mtl_id = tmp_mtl_id;
								m_frames[fi].m_meshes[ni].m_vtx = tmpary;
							}
						}
					}
					break;
				}
			}
			m_cur_frame = 0;
			m_start_frame = 0;
			// Playback runs over frames 0 to m_end_frame - 1, so end is exclusive.
			m_end_frame = m_frames.Length;
			
			//--------
			// メッシュ生成
			m_meshes = new Mesh[m_mesh_max];
			for( int mi=0;mi<m_mesh_max;mi++)
			{
				m_meshes[mi] = GS.MeshNew();
			}
			return true;
		}
		/// <summary>
		/// Advances one frame and returns true when it runs past the end. For example, with start 0
		/// and end 10, frame 9 becomes 10 and then either wraps to 0 or, without looping, stays at
		/// 9. In both cases it returns true.
		/// </summary>
		public bool Update(bool loop)
		{
            m_loop = loop;
			m_cur_frame ++;
			if( m_cur_frame >= m_end_frame )
			{
                if( m_loop == true )
				{
					m_cur_frame = m_start_frame;
				}
				else
				{
					m_cur_frame --;
				}
				return true;
			}
			return false;
		}
		/// <summary>
		/// Returns the material of the current frame's first poly, or null for an empty frame.
		/// </summary>
		public Material GetMaterial()
		{
			Frame frame = m_frames[m_cur_frame];
			Poly[] meshes = frame.m_meshes;
            if( meshes.Length == 0 )
            {
                return null;
            }
			return m_ssobj.m_mtl[ meshes[0].m_mtl_id];
		}
		/// <summary>
		/// Copies each quad's four vertices and UVs out of the shared arrays through the poly's
		/// index list, then builds quad indices in the 1,3,2,0 order. For example, 3 quads give
		/// 1,3,2,0,5,7,6,4,9,11,10,8. The 1- and 2-quad cases use the precomputed static arrays
		/// instead of allocating.
		/// </summary>
		void create_mesh( Mesh mesh, Poly poly )
		{
			int num = poly.m_npoly;
			int num_vtx = num*4;
			
			Vector3[] vtx = new Vector3[num_vtx];
			Vector2[] uv  = new Vector2[num_vtx];
			for( int vi=0;vi<num_vtx;vi++)
			{
				int vtx_idx = poly.m_vtx[vi]; 
				vtx[vi]     = m_ssobj.m_vtx_array[vtx_idx];
				uv[vi]      = m_ssobj.m_uv_array[vtx_idx];
			}
			
			mesh.Clear();
						
			mesh.vertices = vtx;
			mesh.uv       = uv;
			
			if( num_vtx == 4 )
			{
				mesh.SetIndices( SSObject.m_tri4, MeshTopology.Quads, 0 );
			}
			else if( num_vtx == 8 )
			{
				mesh.SetIndices( SSObject.m_tri8, MeshTopology.Quads, 0 );
			}
			else
			{
				int [] tmpidx = new int[num_vtx];
				for( int vi=0;vi<num;vi++)
				{
					tmpidx[vi*4]   = vi*4+1;
					tmpidx[vi*4+1] = vi*4+3;
					tmpidx[vi*4+2] = vi*4+2;
					tmpidx[vi*4+3] = vi*4+0;
				}
				mesh.SetIndices( tmpidx, MeshTopology.Quads, 0);
			}
		}
		/// <summary>
		/// Draws each poly of the current frame with its own material at the object's render queue.
		/// It skips materials with FLG_HIDE_PARTS set.
		/// </summary>
		public void Draw(Matrix4x4 mtx, int priority)
		{
			Frame frame = m_frames[m_cur_frame];
			Poly [] meshes = frame.m_meshes;
			
			Camera cur_cam = GS.m_cur_camera;
			int    cur_lay = GS.m_cur_layer;
			
			float old_z = mtx.m23;
			float z = old_z;
			
			for( int mi=0;mi<meshes.Length;mi++)
			{
				Poly poly = meshes[mi];
				Material mtl = m_ssobj.m_mtl[poly.m_mtl_id];
                if ((m_ssobj.m_render_state[poly.m_mtl_id].m_flags & FLG_HIDE_PARTS) != 0)
                {
                    continue;
                }
                mtl.renderQueue = priority;
				Mesh  mesh = m_meshes[mi];
				create_mesh( mesh, poly );
				
				// Each following poly gets z lowered by 0.0001, so polys keep distinct depths in
				// list order. For example, m23 of 0 gives 0, -0.0001, -0.0002.
				mtx.m23 = z;
				z -= 0.0001f;
				Graphics.DrawMesh(mesh, mtx, mtl, cur_lay, cur_cam);
			}
			mtx.m23 = old_z;
		}
        /// <summary>
        /// top, miss専用
        /// </summary>
        /// <param name="mtx"></param>
        /// <param name="priority"></param>
        /// <param name="src_mtl"></param>
        public void DrawWithMaterail(Matrix4x4 mtx, int priority, Material src_mtl)
        {
            Frame frame     = m_frames[m_cur_frame];
            Poly[] meshes   = frame.m_meshes;
         
            Camera cur_cam  = GS.m_cur_camera;
            int cur_lay     = GS.m_cur_layer;
            float old_z     = mtx.m23;
            float z         = old_z;

            for (int mi = 0; mi < meshes.Length; mi++)
            {
                Poly poly = meshes[mi];
                Material mtl = m_ssobj.m_mtl[poly.m_mtl_id];
                // Only polys with blend id 0 swap to a temporary material, which copies src_mtl's
                // blend, depth, cull and shader values but keeps this poly's texture. Other blend
                // ids draw with their own material. Hidden parts are not skipped here.
                if ((m_ssobj.m_render_state[poly.m_mtl_id].m_blend == 0))
                {
                    Material tmp_mtl = GS.GetTempMaterial(src_mtl);
                    tmp_mtl.SetInt("_BlendSrc",  src_mtl.GetInt("_BlendSrc"));
                    tmp_mtl.SetInt("_BlendDst",  src_mtl.GetInt("_BlendDst"));
                    tmp_mtl.SetInt("_BlendSrcA", src_mtl.GetInt("_BlendSrcA"));
                    tmp_mtl.SetInt("_BlendDstA", src_mtl.GetInt("_BlendDstA"));
                    tmp_mtl.SetInt("_BlendOp",   src_mtl.GetInt("_BlendOp"));
                    tmp_mtl.SetInt("_DepthTest", src_mtl.GetInt("_DepthTest"));
                    tmp_mtl.SetInt("_DepthWrite",src_mtl.GetInt("_DepthWrite"));
                    tmp_mtl.SetInt("_CullMode",  src_mtl.GetInt("_CullMode"));
                    tmp_mtl.SetFloat("_Depth",   src_mtl.GetFloat("_Depth"));
                    tmp_mtl.SetFloat("_Rate",    src_mtl.GetFloat("_Rate"));
                    tmp_mtl.SetFloat("_Alpha",   src_mtl.GetFloat("_Alpha"));
                    tmp_mtl.mainTexture = mtl.mainTexture;
                    mtl = tmp_mtl;
                }
                mtl.renderQueue = priority;

                Mesh mesh = m_meshes[mi];
                create_mesh(mesh, poly);

                mtx.m23 = z;
                z -= 0.0001f;
                Graphics.DrawMesh(mesh, mtx, mtl, cur_lay, cur_cam);
            }
            mtx.m23 = old_z;
        }
        /// <summary>
        /// 描画フラグは無視される
        /// </summary>
        /// <param name="mtx"></param>
        /// <param name="priority"></param>
        /// <param name="src_mtl"></param>
        public void DrawWithMaterail2(Matrix4x4 mtx, int priority, Material src_mtl)
		{
			Frame frame     = m_frames[m_cur_frame];
			Poly[] meshes   = frame.m_meshes;
		 
			Camera cur_cam  = GS.m_cur_camera;
			int cur_lay     = GS.m_cur_layer;
			float old_z     = mtx.m23;
			float z 		= old_z;

			for( int mi=0;mi<meshes.Length;mi++)
			{
				Poly poly = meshes[mi];
				Material mtl = m_ssobj.m_mtl[poly.m_mtl_id];
                // Blend id 0 draws with src_mtl itself, and other ids use the poly's own material.
                // Either way the chosen material's texture and renderQueue are overwritten here.
                Material tex_mtl = src_mtl;

                if (m_ssobj.m_render_state[poly.m_mtl_id].m_blend != 0)
                {
                    tex_mtl = mtl;
                }
                tex_mtl.mainTexture = mtl.mainTexture;
				tex_mtl.renderQueue = priority;
         
				// Uses a mesh from GS.GetTempMesh instead of the m_meshes slots.
				Mesh  mesh = GS.GetTempMesh();
				create_mesh( mesh, poly );
				
				mtx.m23 = z;
				z -= 0.0001f;
				Graphics.DrawMesh(mesh, mtx, tex_mtl, cur_lay, cur_cam);
			}
			mtx.m23 = old_z;
		}
		
		string get_string( int pos )
		{
			string str = string.Empty;
			while( m_dic[pos] != 0 )
			{
				str += (char)m_dic[pos++];
			}
			return str;
		}
		public void Term()
		{
			if( m_meshes != null )
			{
				foreach( Mesh m in m_meshes )
				{
					GS.MeshDelete(m);
				}
				m_meshes = null;
			}
			m_frames = null;
		}
        /// <summary>
        /// Returns the node's transform for the current frame, falling back to entry 0 when the
        /// node has fewer entries than the frame number. It returns null when no node has that
        /// name.
        /// </summary>
        public NodePos FindNode(string name)
        {
            if( m_nodes != null )
            {
                foreach (Node node in m_nodes)
                {
                    if (node.m_name == name)
                    {
                        if (m_cur_frame < node.m_node.Length)
                        {
                            return node.m_node[m_cur_frame];
                        }
                        return node.m_node[0];
                    }
                }
            }
            return null;
        }
	}
	
	public struct Frame
	{
		public Poly[]		m_meshes;		// ポリゴン数Mesh
	}
	
	public struct Poly
	{
		/// <summary>
		/// Number of quads in this batch, not vertices.
		/// </summary>
		public int 	m_npoly;
		public int 	m_mtl_id;
		/// <summary>
		/// Indices into the shared vertex and UV arrays, four per quad.
		/// </summary>
		public int[]	m_vtx;
	}

	public struct RenderState
	{
		/// <summary>
		/// Bit 0 hides the part, bits 8 and 9 pick the filter mode, and bits 10 and 11 pick the
		/// wrap mode.
		/// </summary>
		public int m_flags;
		/// <summary>
		/// Zero-based index into m_tex.
		/// </summary>
		public short m_tex_id;
		public byte m_blend;
		public byte m_color_blend;
		public short m_parts_id;
		/// <summary>
		/// Offset of the part name in the object's m_dic.
		/// </summary>
		public short m_str_pos;
		public float m_rate;
		public Color m_color;
	}
	public struct Tex
	{
		/// <summary>
		/// After Load, holds the full texture path, which is the key into the texture cache.
		/// </summary>
		public string   m_name;
		public Texture2D  m_tex;
	}
}
