/*
 * Loads a numbered monster animation, places it on screen and draws it in one of four modes:
 * plain, mosaic, a mask-driven death effect, or tinted. SystemInit builds assets shared by every
 * instance: a color-animation object, the shadow texture and five dot masks. Load calls SystemInit
 * lazily on first use. Load also creates per-instance materials that Term destroys, and each Load
 * begins by calling that Term. Draw uses the mode set by SetDrawMode or SetColor, and renders the
 * shared color-animation object at this instance's own frame counter, which Update advances.
 */
using UnityEngine;


///////////////////////////////////////
public class Monster : SSObject {
    public enum DrawMode { NORMAL, MOSAIC, DIE, COLOR }

    /// <summary>
    /// Nodes looked up by name in Load; each may be null when the file lacks that node, and only a
    /// present m_null_kage creates the shadow sprite.
    /// </summary>
    public NodePos m_null_kage;
    public NodePos m_null_a;
    public NodePos m_null_b;
    public NodePos m_null_c;

    public int m_xsize;				//X,Yサイズ(1/8タイル)
    public int m_ysize;
    public int m_offset_x;			//NULLポイントのペアレントからのオフセット
    public int m_offset_y;

    /// <summary>
    /// Color-animation number set by PlayColorAnim; 0 means none, and any other value makes NORMAL
    /// drawing use the shared animation's material instead of base.Draw.
    /// </summary>
    public int m_color_num;
    /// <summary>
    /// Per-instance frame counter for the shared color animation; Update wraps it back to 0 on
    /// reaching the end frame.
    /// </summary>
    public int m_color_anim_end_frame;
    public int m_color_anim_cur_frame;

    public float m_mosaic;
    public Monster.DrawMode m_draw_mode;

    public Material m_mtl_mosaic;
    public Material m_mtl_die_red;
    public Material m_mtl_die_blue;
    public Material m_mtl_color;

    public Util.Sprite m_shadow_spr;

    /// <summary>
    /// One object shared by all monsters; each Draw sets its current frame just before taking its
    /// material, so no frame carries over between monsters.
    /// </summary>
    public static Monster m_color_anim;

    /// <summary>
    /// 0 selects the red death material, any other value the blue one; in DIE mode a value of 1
    /// also hides the shadow.
    /// </summary>
    private int m_die_opt;
    public bool m_palete_chnage;

    public static Texture2D m_shadow_tex;
    public static Texture2D[] m_mask_tex;
    /// <summary>
    /// Matched against the remapped Load number to set m_is_boss, which DIE drawing passes to
    /// DrawWithMaterail2.
    /// </summary>
    public static short[] m_boss_tbl =
    { 39, 128, 163, 190, 257, 258,260,261,263,265,266,267,268,269,270,271,272,273,274,275,276,277,278,279,280,281,282,287,288,304,308};

    private bool m_is_boss;
    public enum ColorAnim
    {
        NONE,
        ASH,
        BLUE,
        BLUE2,
        DEATH,
        DEATH_CHOUTEN,
        GNERAL_WHITE,
        GENERAL_WHITE2,
        GREEN,
        PINK,
        PURPLE,
        RED,
        RED2,
        YELLOW
    }

    //
    public static void SystemInit()
    {
        m_color_anim = new Monster();
        m_color_anim.Load("effect/hosei.ssb", true);
        m_shadow_tex = Util.LoadTexture("etc/kage.png");

        // Five masks, indexed by the mask_id given to SetDieParam; point filtering keeps the dots
        // hard-edged and repeat wrapping lets them tile.
        m_mask_tex = new Texture2D[5];
        for (int i = 0; i < m_mask_tex.Length; i++)
        {
            m_mask_tex[i] = Util.LoadTexture("etc/dot_mask" + i + ".png");
            m_mask_tex[i].filterMode = FilterMode.Point;
            m_mask_tex[i].wrapMode = TextureWrapMode.Repeat;
        }
    }
    public static void SystemTerm()
    {
        // The shared animation is terminated before its reference is dropped; the textures are
        // destroyed the same way.
        m_color_anim.Term(); m_color_anim = null;
        Util.Destroy(m_shadow_tex);
        for (int i = 0; i < m_mask_tex.Length; i++) Util.Destroy(m_mask_tex[i]);
        m_mask_tex = null;
    }

    //モンスターのロード
    public void Load(int no)
    {
        // Lazy shared setup, then Term frees this instance's previous sprite and materials so
        // repeated Load calls do not accumulate them.
        if (m_color_anim == null) SystemInit();
        Term();

        // Remapping happens before the file name is built and before the special cases below, so
        // every later check sees the new value; for example 323 becomes 324 and loads
        // monster/m324.ssb.
        if (no > 322) no++;
        if (no == 305) no = 276;
        if (no == 307) no = 275;

        // The clip shader is the default only for this load and is restored below, so objects
        // loaded elsewhere keep the normal shader.
        SSObject.m_default_shader = ShaderUtil.Type.SSOBJECT_CLIP;          //アニメ矩形を適用
        string file_name = string.Format("monster/m{0:000}.ssb", no);
        Debug.Log("Load Monster " + file_name);
        // A file that fails to load falls back to monster/m266.ssb.
        if (!Load(file_name, true)) Load("monster/m266.ssb", true);
        m_draw_mode = DrawMode.NORMAL;
        SetTextureFilter(FilterMode.Point);
        SetScale(2.25f, 2.25f);
        m_null_kage = FindNode("null_kage");
        m_null_a = FindNode("null_a");
        m_null_b = FindNode("null_b");
        m_null_c = FindNode("null_c");

        SetPos(0f, 0f, 100f);                                               //エフェクトの描画位置を調整

        if (m_null_kage != null) {
            m_shadow_spr = new Util.Sprite(false);
            m_shadow_spr.SetTexture(m_shadow_tex);
        }

        m_mtl_mosaic = ShaderUtil.CreateMaterial(ShaderUtil.Type.SSOBJECT_MOSAIC);
        m_mtl_die_red = ShaderUtil.CreateMaterial(ShaderUtil.Type.SSOBJECT_DIE);
        m_mtl_die_blue = ShaderUtil.CreateMaterial(ShaderUtil.Type.SSOBJECT_DIE);
        m_mtl_color = ShaderUtil.CreateMaterial(ShaderUtil.Type.SSOBJECT_NORMAL);

        SetPriority(2610);                                                  //エフェクトの描画順
        SSObject.m_default_shader = ShaderUtil.Type.SSOBJECT_NORMAL;        //アニメ矩形を戻す

        SetDepth(0.98f);
        m_offset_x = 0;
        m_offset_y = 0;

        // Per-monster adjustments come after the defaults; the offsets are in SetPos input units
        // and are added there.
        if (no == 294)
        {
            SetScale(2.5f, 2.5f);
            m_offset_x = -16;
        }

        if (no == 139 || no == 140)
        {
            m_offset_y = 16;
            // The shadow node moves by the offset times 2.25, the same scale SetPos uses, so 16
            // becomes 36 and the shadow stays under the shifted body.
            m_null_kage.m_pos.y += (int)(m_offset_y * 2.25f);
        }
        if (no == 197)
        {
            m_offset_y = 16;
            m_null_kage.m_pos.y += (int)(m_offset_y * 2.25f);
        }
        m_is_boss = false;
        // The flag is cleared first so a reused instance does not keep the previous monster's
        // value.
        foreach(short tbl in m_boss_tbl)
        {
            if(no == tbl)
            {
                m_is_boss = true;
            }
        }
    }
    public void SetSize(int x, int y)
    {
        // Sizes arrive in tiles and are stored in eighths; 2 tiles become 16.
        m_xsize = x * 8;
        m_ysize = y * 8;
    }
    /// <summary>
    /// Converts game coordinates to positions around the screen center: x uses the monster's
    /// horizontal middle and y its bottom edge. Example with y = 0 and m_ysize = 16: -(16) * 36 =
    /// -576, / 16 = -36, + 270 = 234. Multiplying before dividing keeps the 2.25 factor from
    /// truncating to 2.
    /// </summary>
    public void SetPos(int x, int y)
    {
        x += m_offset_x;
        y += m_offset_y;

        float pos_x = Sys.get_screen_x(x + m_xsize / 2) - 480;
        float pos_y = -(y + m_ysize) * 36 / 16 + 270;

        SetPos(pos_x, pos_y);
    }
    public void SetShadowAlpha(float alpha)
    {
        if (m_shadow_spr != null)
            m_shadow_spr.SetAlphaf(alpha);
    }

    //
    public override void Term()
    {
        // Materials are created in Load, so Term must run before they are recreated or the object
        // is discarded.
        if (m_shadow_spr != null) { m_shadow_spr.Term(); m_shadow_spr = null; }
        Util.Destroy(m_mtl_die_red);
        Util.Destroy(m_mtl_die_blue);
        Util.Destroy(m_mtl_mosaic);
        Util.Destroy(m_mtl_color);
        base.Term();
    }

    //
    public override void Update()
    {
        base.Update();
        // The frame advances only while a color animation plays and wraps to 0 on reaching the end
        // frame, so it runs 0 to end-1.
        if (m_color_num != 0)
        {
            m_color_anim_cur_frame += 1;
            if (m_color_anim_cur_frame == m_color_anim_end_frame) m_color_anim_cur_frame = 0;
        }
    }

    //描画モードを設定
    public void SetDrawMode(DrawMode mode)
    {
        m_draw_mode = mode;
        switch (mode)
        {
        case DrawMode.NORMAL:
            {
                // Requesting NORMAL while the tint material is not white switches to COLOR so the
                // tint is still drawn; SetColor therefore has to come before SetDrawMode.
                if (m_mtl_color.color.r != 1f ||
                    m_mtl_color.color.g != 1f ||
                    m_mtl_color.color.b != 1f)
                {
                    m_draw_mode = DrawMode.COLOR;
                }
            }
            break;
        case DrawMode.MOSAIC:
            break;
        }

    }
    public void SetMosaicParam(float val)
    {
        m_mtl_mosaic.SetFloat("_Rate", val);
    }
    /// <summary>
    /// opt 0 writes r into x of the red material, any other opt writes b into y of the blue one;
    /// mask_id must be 0 to 4.
    /// </summary>
    public void SetDieParam(int opt, int mask_id, float r, float b)
    {
        m_die_opt = opt;
        if (opt == 0)
        {
            m_mtl_die_red.SetTexture("_AlphaTex", m_mask_tex[mask_id]);
            m_mtl_die_red.SetVector("_Param", new Vector4(r, 0f, 0f, 0f));
        }
        else
        {
            m_mtl_die_blue.SetTexture("_AlphaTex", m_mask_tex[mask_id]);
            m_mtl_die_blue.SetVector("_Param", new Vector4(0f, b, 0f, 0f));
        }
    }
    public void SetColor(Color color)
    {
        m_mtl_color.color = color;
    }
    public void SetColor(int r, int g, int b)
    {
        m_mtl_color.color = new Color(r / 255f, g / 255f, b/255f);
    }

    public override void Draw()
    {
        if (!m_visible) return;

        if (m_shadow_spr != null)
        {
            // The shadow sits at the object position plus the shadow node's offset, scaled by both
            // scales, and draws one priority below the body.
            Vector3 pos = m_pos + m_null_kage.m_pos;
            Vector3 scl = Vector3.Scale(m_scl, m_null_kage.m_scl);
            m_shadow_spr.SetScale(scl.x, scl.y);
            m_shadow_spr.SetPriority(m_priority - 1);
            if (m_draw_mode == DrawMode.DIE && m_die_opt == 1) { }
            else m_shadow_spr.Draw3D(pos);
        }

        switch (m_draw_mode)
        {
        case DrawMode.NORMAL:    
            if (m_color_num == 0) base.Draw();
            else
            {
                // The shared object is moved to this monster's frame right before its material is
                // read, so several monsters can show different frames.
                m_color_anim.SetCurFrame(m_color_anim_cur_frame);
                Material mtl = m_color_anim.GetMaterial();
                // A null material draws nothing for that frame.
                if (mtl != null) DrawWithMaterail(mtl);
            }
            break;

        case DrawMode.MOSAIC:
            DrawWithMaterail(m_mtl_mosaic);
            break;

        case DrawMode.DIE:
            DrawWithMaterail2(m_die_opt == 0 ? m_mtl_die_red : m_mtl_die_blue, m_is_boss);
            break;

        case DrawMode.COLOR:
            DrawWithMaterail(m_mtl_color);
            break;
        }
    }

    public void PlayColorAnim(int no)
    {
        // Every call resets the tint to white; no counts from 1, and 0 plays nothing and sets
        // m_color_num to 0, as StopColorAnim does.
        SetColor(Color.white);
        if (no > 0)
        {
            m_color_anim.Play(no - 1);
            m_color_anim_cur_frame = 0;
            // The end frame is read after Play, so it belongs to the newly selected animation.
            m_color_anim_end_frame = m_color_anim.GetEndFrame();
        }

        m_color_num = no;
    }
    public void StopColorAnim()
    {
        m_color_num = 0;
        m_palete_chnage = false;
    }

}
