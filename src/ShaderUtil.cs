/*
 * Builds one template Material per custom shader and hands out copies, then sets blending, depth,
 * culling, texture and palette properties on any Material through the property names these shaders
 * read. Init must run before CreateMaterial or GetShader, since both index the static m_mtl_list
 * that Init fills. Every template starts from SetDefault. SetBlendMode and the other Set helpers
 * then change single properties, and CopyParam carries the render state from one material to
 * another.
 */
using UnityEngine;
using UnityEngine.Rendering;

//*****************************************************************************
/*!
    @brief 自作シェーダー管理
*/
//*****************************************************************************
public static class ShaderUtil
{
#region 公開変数
    /// <summary>
    /// Indexed by (int)Type and null until Init runs.
    /// </summary>
    public static Material [] m_mtl_list;
#endregion

#region 公開定数
    /// <summary>
    /// Each value before MAX indexes both m_mtl_list and m_shader_names, so the order here must
    /// match the names array; MAX equals the count of shaders, 32.
    /// </summary>
    public enum Type
    {
        COLOR_2D = 0,
        TEXTURE_2D,
        TEXTURE_2D_ALPHA,
        TEXTURE_2D_ALPHA_CLIP,
        TEXTURE_2D_PAL,
        TEXTURE_2D_CA,
        SPRITE_2D,
        SPRITE_2D_clip,
        SPRITE_2D_PAL,
        SPRITE_2D_PAL_clip,
        SPRITE_2D_MOSAIC,
        SPRITE_2D_MOSAIC2,
        FONT,
        TEX_COPY,
        CLEAR,
        FLD_NORMAL,
        FLD_SHAPE,
        FLD_NORMAL_CA,
        FLD_SHAPE_CA,
        SSOBJECT,
        SSOBJECT_NORMAL,
        SSOBJECT_MIX,
        SSOBJECT_MUL,
        SSOBJECT_ADD,
        SSOBJECT_SUB,
        SSOBJECT_MOSAIC,
        SSOBJECT_DIE,
        SSOBJECT_CLIP,
        FILTER_TEST,
        FILTER_NONE,
        FILTER_RASTER,
        FILTER_MOSAIC,
        MAX,
    }

    public enum Blend
    {
        NONE = 0,
        NORMAL,
        ADD,
        SUB,
    }
#endregion

#region 非公開定数
    /// <summary>
    /// Shader paths passed to Shader.Find in Type order; Init reads entries 0 to MAX-1, so this
    /// array needs at least MAX entries.
    /// </summary>
    private static string [] m_shader_names = {
        "Custom/Color2D",
        "Custom/Texture2D",
        "Custom/Texture2D_Alpha",
        "Custom/Texture2D_Alpha_clip",
        "Custom/Texture2D_PAL",
        "Custom/Texture2D_ca",
        "Custom/Sprite2D",
        "Custom/Sprite2D_clip",
        "Custom/Sprite2D_PAL",
        "Custom/Sprite2D_PAL_clip",
        "Custom/Sprite2D_mosaic",
        "Custom/Sprite2D_mosaic2",
        "Custom/FontShader",
        "Custom/TexCopy",
        "Custom/Clear",
        "Custom/fld_normal",
        "Custom/fld_normal_shape",
        "Custom/fld_normal_ca",
        "Custom/fld_normal_shape_ca",
        "Custom/SSObject",
        "Custom/SSObject_normal",
        "Custom/SSObject_mix",
        "Custom/SSObject_mul",
        "Custom/SSObject_add",
        "Custom/SSObject_sub",
        "Custom/SSObject_mosaic",
        "Custom/SSObject_die",
        "Custom/SSObject_clip",
        "Custom/filter_test",
        "Custom/filter_none",
        "Custom/filter_raster",
        "Custom/filter_mosaic",
    };
#endregion

    public static void Init()
    {
        m_mtl_list = new Material[(int)Type.MAX];
        for(int i=0; i<m_mtl_list.Length; i++){
            m_mtl_list[i] = new Material(Shader.Find(m_shader_names[i]));
            // Each template gets the default render state right after it is created, so copies
            // made later start from it.
            SetDefault(m_mtl_list[i]);
        }
    }

    /// <summary>
    /// Sets standard alpha blending, where result = src*srcAlpha + dst*(1-srcAlpha), a LessEqual
    /// depth test with depth writes on (1) and back-face culling.
    /// </summary>
    public static void SetDefault(Material mtl)
    {
        mtl.SetInt("_BlendSrc", (int)BlendMode.SrcAlpha);
        mtl.SetInt("_BlendDst", (int)BlendMode.OneMinusSrcAlpha);
        mtl.SetInt("_DepthTest", (int)CompareFunction.LessEqual);
        mtl.SetInt("_BlendOp", (int)BlendOp.Add);
        mtl.SetInt("_DepthWrite", 1);
        mtl.SetInt("_CullMode", (int)CullMode.Back);
    }

    public static Material CreateMaterial(Type t)
    {
        // Returns a copy so per-object changes leave the shared template alone; t must be below
        // MAX.
        Material mtl = new Material(m_mtl_list[(int)t]);
        return mtl;
    }

    public static Shader GetShader(Type t)
    {
        // Returns the template's shader itself; no new object is made.
        return m_mtl_list[(int)t].shader;
    }

    /// <summary>
    /// Copies only the six render-state ints, _Depth and the render queue; textures and other
    /// properties stay as they were on dst_mtl.
    /// </summary>
    public static void CopyParam(Material dst_mtl, Material src_mtl)
    {
        dst_mtl.SetInt("_BlendSrc", src_mtl.GetInt("_BlendSrc"));
        dst_mtl.SetInt("_BlendDst", src_mtl.GetInt("_BlendDst"));
        dst_mtl.SetInt("_BlendOp", src_mtl.GetInt("_BlendOp"));
        dst_mtl.SetInt("_DepthTest", src_mtl.GetInt("_DepthTest"));
        dst_mtl.SetInt("_DepthWrite", src_mtl.GetInt("_DepthWrite"));
        dst_mtl.SetInt("_CullMode", src_mtl.GetInt("_CullMode"));
        dst_mtl.SetFloat("_Depth", src_mtl.GetFloat("_Depth"));
        dst_mtl.renderQueue = src_mtl.renderQueue;
    }

    /// <summary>
    /// ADD gives src*alpha + dst. SUB uses ReverseSubtract to give dst - src*alpha, so with alpha
    /// 0.5, src 0.4 and dst 0.8 the result is 0.8 - 0.2 = 0.6. NONE writes src over dst. Any other
    /// value leaves mtl unchanged.
    /// </summary>
    public static void SetBlendMode(Material mtl, Blend blend)
    {
        switch(blend){
        case Blend.NONE:
            mtl.SetInt("_BlendSrc", (int)BlendMode.One);
            mtl.SetInt("_BlendDst", (int)BlendMode.Zero);
            mtl.SetInt("_BlendOp", (int)BlendOp.Add);
            break;
        case Blend.NORMAL:
            mtl.SetInt("_BlendSrc", (int)BlendMode.SrcAlpha);
            mtl.SetInt("_BlendDst", (int)BlendMode.OneMinusSrcAlpha);
            mtl.SetInt("_BlendOp", (int)BlendOp.Add);
            break;
        case Blend.ADD:
            mtl.SetInt("_BlendSrc", (int)BlendMode.SrcAlpha);
            mtl.SetInt("_BlendDst", (int)BlendMode.One);
            mtl.SetInt("_BlendOp", (int)BlendOp.Add);
            break;
        case Blend.SUB:
            mtl.SetInt("_BlendSrc", (int)BlendMode.SrcAlpha);
            mtl.SetInt("_BlendDst", (int)BlendMode.One);
            mtl.SetInt("_BlendOp", (int)BlendOp.ReverseSubtract);
            break;
        }
    }

    public static void SetTexture(Material mtl, Texture tex)
    {
        // _TexScale holds the texture size in pixels in x and y, with z and w zero; a 256x128
        // texture gives (256,128,0,0).
        Vector4 size = Vector4.zero;
        size.x = tex.width;
        size.y = tex.height;
        mtl.SetVector("_TexScale", size);
        mtl.SetTexture("_MainTex", tex);
    }

    public static void SetAlphaTexture(Material mtl, Texture tex)
    {
        Vector4 size = Vector4.zero;
        size.x = tex.width;
        size.y = tex.height;
        mtl.SetVector("_TexScale2", size);
        mtl.SetTexture("_AlphaTex", tex);
    }

    public static void SetAlphaTextureAho(Material mtl, Texture tex)
    {
        Vector4 size = Vector4.zero;
        // Same as SetAlphaTexture except x is the width minus one, so a 256x128 texture gives
        // (255,128,0,0).
        size.x = tex.width-1;
        size.y = tex.height;
        mtl.SetVector("_TexScale2", size);
        mtl.SetTexture("_AlphaTex", tex);
    }

    public static void SetPalette(Material mtl, Texture palette)
    {
        mtl.SetTexture("_PaletteTex", palette);
    }

    public static void SetDepthTest(Material mtl, CompareFunction func)
    {
        mtl.SetInt("_DepthTest", (int)func);
    }

    public static void SetDepthWrite(Material mtl, bool sw)
    {
        // Writes the same 1/0 int form that SetDefault uses.
        mtl.SetInt("_DepthWrite", sw ? 1 : 0);
    }

    public static void SetCullMode(Material mtl, CullMode mode)
    {
        mtl.SetInt("_CullMode", (int)mode);
    }

    public static void SetDepth(Material mtl, float z)
    {
        // _Depth is among the values CopyParam carries across.
        mtl.SetFloat("_Depth", z);
    }
}
