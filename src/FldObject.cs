/*
 * Loads a field scene from two Resources assets: a Transform model tree and a chunked binary map.
 * It then creates one scene object per map placement and animates them on each Update. LoadEx
 * parses the chunks into arrays of placements, motions, sequence groups, palette animations and
 * event ranges. init_fld builds the scene from those arrays and creates nested FldObject instances
 * for external models. Update steps the camera motions, per-object transform motions, mesh shape
 * sequences, palette swaps and material color motions, all by the same frame step. The shared
 * index table m_obj_tbl maps object ids to placements and also acts as the visibility switch that
 * event and common animations rewrite.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;

/// <summary>
/// One loaded field with its scene objects and animation state. Load or LoadEx must run before
/// Update, the map accessors or the Set* calls that index m_map or m_map_objs. Term releases
/// everything and is also called at the start of every load.
/// </summary>
public class FldObject
{
    /// <summary>
    /// Default for depth writing in init_material. The _add, _sub and _alp name rules and the
    /// funsui_sbk rule turn it off per material whatever this value is.
    /// </summary>
    public static bool m_depth_write = false;
    public bool m_is_fix_pos;
    /// <summary>
    /// Set by LoadEx when the data path contains fire; SetMaterialColor then accepts only black
    /// tints.
    /// </summary>
    public bool m_no_change_color;

    /// <summary>
    /// Nested FldObject instances created in init_fld for models whose display_size is -1. Update,
    /// SetFlameSpeed, SetPriority, Term and ResetAnime forward to each of them.
    /// </summary>
    private List<FLD_OUT> m_fld_out;
    /// <summary>
    /// Instance of the loaded .fld Transform. Its children, found by name or by mdl_id, are the
    /// templates cloned for each placement, and the whole tree stays disabled.
    /// </summary>
    private Transform m_fld_model;
    /// <summary>
    /// Parent of every instantiated placement. For a top-level load it carries an FLdDrawer
    /// component that points back at this instance.
    /// </summary>
    public GameObject m_root_obj;

    /// <summary>
    /// ORG dirty bits tell fld_set_obj_matrix to push obj.pos, obj.scl or obj.rot into the
    /// Transform. The FX32 bits below pull the Transform's values back into the record instead, and
    /// they win when both are set for the same component.
    /// </summary>
    public const int FLD_OBJ_MODEL_DIRTY_POS_ORG = 1;
    public const int FLD_OBJ_MODEL_DIRTY_SCL_ORG = 2;
    public const int FLD_OBJ_MODEL_DIRTY_ROT_ORG = 4;
    public const int FLD_OBJ_MODEL_DIRTY_ALL_ORG = (1 | 2 | 4);
    public const int FLD_OBJ_MODEL_DIRTY_POS_FX32 = 8;
    public const int FLD_OBJ_MODEL_DIRTY_SCL_FX32 = 16;
    public const int FLD_OBJ_MODEL_DIRTY_ROT_FX32 = 32;
    public const int FLD_OBJ_MODEL_DIRTY_ALL_FX32 = (8 | 16 | 32);
    public const int FLD_LIGHT_MAX = 8;
    /// <summary>
    /// Bits of m_flags. In this class PAUSE makes Update skip this field's own animation, and
    /// NEED_PALETTE_SEND is raised after each palette step.
    /// </summary>
    public const int FLG_FLD_INIT = (1 << 0);
    public const int FLG_FLD_HIDE = (1 << 1);
    public const int FLG_FLD_PAUSE = (1 << 2);
    public const int FLG_FLD_HAS_LIGHT = (1 << 3);
    public const int FLG_FLD_HAS_FOG = (1 << 4);
    public const int FLG_FLD_SUB = (1 << 5);
    public const int FLG_FLD_CALC_PALETTE = (1 << 6);
    public const int FLG_FLD_NEED_PALETTE_SEND = (1 << 7);
    public const int FLG_FLD_DISABLE_PALETTE_SEND = (1 << 8);
    /// <summary>
    /// Bits of FLD_MAP_OBJ.flag as read from the map. LOOP chooses how a looped sequence closes and
    /// PAUSE freezes an object's frame counters. SKIP stops its transform motion and ONOFF hides
    /// it. SetMapObjAlpha sets KEEP_PRIORITY, and init_seq_sub sets SEQ_VTX when shape vertices
    /// differ.
    /// </summary>
    public const int FLD_OBJ_FLAG_GROUND = (1 << 0);
    public const int FLD_OBJ_FLAG_LOOP = (1 << 1);
    public const int FLD_OBJ_FLAG_BILLBOARD_Y = (1 << 2);
    public const int FLD_OBJ_FLAG_BILLBOARD_XYZ = (1 << 5);
    public const int FLD_OBJ_FLAG_FARM = (1 << 16);
    public const int FLD_OBJ_FLAG_HIDE = (1 << 17);
    public const int FLD_OBJ_FLAG_COMMON = (1 << 18);
    public const int FLD_OBJ_FLAG_UV_ANIME = (1 << 19);
    public const int FLD_OBJ_FLAG_VANISH = (1 << 20);
    public const int FLD_OBJ_FLAG_VANISH_C = (1 << 21);
    public const int FLD_OBJ_FLAG_PAUSE = (1 << 22);
    public const int FLD_OBJ_FLAG_DOOR_PAIR = (1 << 23);
    public const int FLD_OBJ_FLAG_SKIP = (1 << 24);
    public const int FLD_OBJ_FLAG_ONOFF = (1 << 25);
    public const int FLD_OBJ_FLAG_KEEP_PRIORITY = (1 << 26);
    public const int FLD_OBJ_FLAG_ALPHA_DRAW = (1 << 27);
    public const int FLD_OBJ_FLAG_SEQ_COLOR = (1 << 28);
    public const int FLD_OBJ_FLAG_SEQ_VTX = (1 << 29);
    public const int FLD_OBJ_FLAG_SEQ_ST = (1 << 30);
    public const int FLD_OBJ_FLAG_BILLBOARD = (4 | 32);
    /// <summary>
    /// Bits of FLD_PAM_DATA.flag. FLG_PAM_256 selects the larger palette block that is skipped per
    /// clut frame while reading FPAM.
    /// </summary>
    public const int FLG_PAM_256 = (1 << 0);
    public const int FLG_PAM_CALC_END = (1 << 1);
    /// <summary>
    /// Bits of FLD_MOTION.flag. LOOP decides whether the last sequence key is rewritten or dropped,
    /// and PAUSE stops cur_frame from advancing. COMMON makes updates read the object's cloned
    /// motion keys. EX_SEQ marks sequence keys that carry their own position, rotation and scale.
    /// </summary>
    public const int FLD_MOTION_LOOP = (1 << 0);
    public const int FLD_MOTION_PAUSE = (1 << 1);
    public const int FLD_MOTION_COMMON = (1 << 2);
    public const int FLD_MOTION_EX_SEQ = (1 << 3);

    /// <summary>
    /// One placement read from the FMAP chunk. mdl_id, seq_obj_id, pmv_id and canim_id index
    /// m_model_data, m_seq_obj, m_pmv_mot and m_canim, and -1 means none for the motion ids. The
    /// org_* fields keep the values that SetCommonAnimation restores for number 0.
    /// </summary>
    public class FLD_MAP_OBJ
    {
        public Vector3 pos;
        public Int32 id;
        public Vector3 rot;
        public Int16 mdl_id;
        public Int16 common_id;
        public Vector3 scl;
        public Int32 uid;
        public Int32 flag;
        public Int32 priority;
        public Int16 seq_obj_id;
        public Int16 pmv_id;
        public Int16 org_mdl_id;
        public Int16 org_seq_id;
        public Int16 org_pmv_id;
        public Int16 canim_id;
        public Int16 canim_no;
        public Int16 btest;
        /// <summary>
        /// The instantiated scene object, or the root of a nested FldObject when the model is
        /// external.
        /// </summary>
        public Transform model;
        /// <summary>
        /// Pending FLD_OBJ_MODEL_DIRTY_* bits. fld_set_obj_matrix applies and clears them during
        /// Update, and a motion apply function clears them when it sets the Transform directly.
        /// </summary>
        public int dirty;

        /// <summary>
        /// Per-object clone of a PMV motion, made by SetCommonAnimation. Its keys are used whenever
        /// the shared motion has FLD_MOTION_COMMON.
        /// </summary>
        public FLD_MOTION m_motion;
    }

    /// <summary>
    /// One palette frame: how many frame units it lasts, plus the texture loaded for it in
    /// init_fld.
    /// </summary>
    private class FLD_PAM
    {
        public Int16 frame;
        public Texture texture;
    }

    /// <summary>
    /// Palette animation state. _cur_key indexes clut, and _cur_frame adds up frame steps until the
    /// current entry's frame length is reached.
    /// </summary>
    private class FLD_PAM_DATA
    {
        public Int16 _cur_frame;
        public Int16 _cur_key;
        public Int16 nclut;
        public Int16 flag;
        public FLD_PAM[] clut;
    }

    /// <summary>
    /// Binds a palette name to a palette animation and to the placement whose textures it swaps. A
    /// positive event_id ties it to that event animation.
    /// </summary>
    class FLD_PLP_DATA
    {
        public string pal_name;
        public Int16 pam_id;
        public Int16 event_id;
        public Int16 obj_id;
    }

    /// <summary>
    /// Per-object playback state for one group of a shared sequence. update_seq_one copies these
    /// counters into the shared FLD_MOTION before stepping it and copies them back afterwards.
    /// MapObjAnimReset restarts from the _-prefixed values.
    /// </summary>
    public class FLD_SEQ_OBJ
    {
        public Int16 obj_id;
        public Int16 seq_id;
        public Int16 grp_id;
        public Int16 start_delay;
        public Int16 repeat_delay;
        public Int16 repeat_num;
        public Int16 _start_delay;
        public Int16 _repeat_num;
        public Int16 cur_frame;
    }

    public class FLD_MDL_EXT
    {
        public int vanish_max;
        public int vanish_range;
        public int vanish_alpha;
        public int mdl_id;
    }

    /// <summary>
    /// Model entry from FMDL. init_fld builds the child name from the entry index and name. A
    /// display_size of -1 means the model is loaded as a nested field from fld/ plus the name.
    /// </summary>
    public class FLD_MDL_DATA
    {
        public int size;
        public int flag;
        public FLD_MDL_EXT ext;
        public int common_id;
        public string name;
        public int display_size;
        public int shape_id1;
        public int shape_id2;
        public float time;
        public FldObject m_fld;
    }

    /// <summary>
    /// One alternate animation for a placement: the model, sequence object and PMV motion that
    /// SetCommonAnimation swaps in. These entries are numbered from 1.
    /// </summary>
    public class FLD_COMMON_ANIM_DATA
    {
        public Int16 mdl_id;
        public Int16 seq_obj_id;
        public Int16 pmv_id;
        public Int16 pad;
    }

    public class FLD_COMMON_ANIM_TBL
    {
        public Int32 ndata;
        public FLD_COMMON_ANIM_DATA[] data;
    }

    /// <summary>
    /// Selects which key class fld_motion_update casts the keys to and which apply function it
    /// calls.
    /// </summary>
    enum KEY_TYPE
    {
        EMV = 0,
        PMV,
        SEQ,
        SEQ_SRT,
        CPMV,
        SRA
    }

    /// <summary>
    /// Base key. frame must increase from key to key for the binary search in fld_motion_update.
    /// </summary>
    public class FLD_KEY
    {
        public Int32 frame;
    }

    /// <summary>
    /// Camera key holding eye position, look target and up vector; emv_func interpolates each
    /// linearly.
    /// </summary>
    public class FLD_EMV_KEY : FLD_KEY
    {
        public Vector3 pos;
        public Vector3 tag;
        public Vector3 vec;
    }

    /// <summary>
    /// Transform key. pos and rot are offsets added to the placement's own values, and scl
    /// multiplies its scale per component.
    /// </summary>
    public class FLD_PMV_KEY : FLD_KEY
    {
        public Vector3 pos;
        public Vector3 rot;
        public Vector3 scl;
    }

    /// <summary>
    /// Sequence key. shape_id indexes a child of the object's model whose mesh supplies that shape.
    /// </summary>
    public class FLD_SEQ_KEY : FLD_KEY
    {
        public Int32 shape_id;
    }

    public class FLD_SEQ_KEY_SRT : FLD_KEY
    {
        public Int32 shape_id;
        public Vector3 pos;
        public Vector3 rot;
        public Vector3 scl;
    }

    /// <summary>
    /// Material color key. sra_func applies only the diffuse color.
    /// </summary>
    public class FLD_SRA_KEY : FLD_KEY
    {
        public Color amb;
        public Color diffuse;
        public Color spec;
        public Color emissive;
    }

    /// <summary>
    /// Keyed animation plus its playback counters. cur_frame runs from 0 to end_frame in steps of
    /// s_seq_frame_rate_step, and start_delay is used up before frames advance. repeat_num counts
    /// finished passes down, and a negative value never reaches 0, so it repeats without end. The
    /// _-prefixed fields are the values restored on reset.
    /// </summary>
    public class FLD_MOTION
    {
        /// <summary>
        /// For SRA motions, a substring of material names. init_fld fills mtl_list with the
        /// matching Material instances.
        /// </summary>
        public string mtl_name;
        public ArrayList mtl_list;

        public Int16 flag;
        public Int16 nkey;
        public Int16 repeat_num;
        public Int16 start_delay;
        public Int16 repeat_delay;
        public Int16 key_size;
        public Int32 cur_frame;
        public Int32 end_frame;
        public Int32 obj_id;
        public Int32 _start_delay;
        public Int32 _repeat_num;

        public FLD_KEY[] key;

        /// <summary>
        /// Returns a new motion whose key array is the same array object as this one's. Playback
        /// counters are therefore separate per copy while the key data stays shared.
        /// </summary>
        public FLD_MOTION Clone()
        {
            FLD_MOTION m = new FLD_MOTION();
            m.flag = this.flag;
            m.nkey = this.nkey;
            m.repeat_num = this.repeat_num;
            m.key_size = this.key_size;
            m.cur_frame = this.cur_frame;
            m.end_frame = this.end_frame;
            m.obj_id = this.obj_id;
            m._start_delay = this._start_delay;
            m._repeat_num = this._repeat_num;
            m.key = this.key;
            return m;
        }
    }

    /// <summary>
    /// Scene settings from the FETC chunk; the initial values stand until that chunk is read.
    /// </summary>
    public class FLD_MAP_ETC
    {
        public Color bg_color = new Color(0, 0, 0, 1);
        public float fov = 20.0f;
        public float height = 10.0f;
        public float dist = 20.0f;
        public float limit_r;
        public float limit_l;
        public float limit_u;
        public float limit_d;
        public int[] reserve = new int[2];
    }

    public class FLD_SEQ_DATA
    {
        public Int32 ngrp;
        public FLD_MOTION[] grp;
    }

    /// <summary>
    /// Map header. The first nobj entries form the base layout, and entries from nobj up to mobj
    /// are hidden when no event animation runs. tbl is the same array as m_obj_tbl: it maps an
    /// object id to its placement index, or to -1 when hidden.
    /// </summary>
    public class FLD_MAP
    {
        public Int32 nobj;
        public Int32 mobj;
        public Int32 flag;
        public bool merge_flg;
        public FLD_MAP_OBJ[] obj;
        public Int16[] tbl;

    }

    /// <summary>
    /// Record of a nested field; in this class only m_fld is set.
    /// </summary>
    public class FLD_OUT
    {
        public Int32 attr;
        public Int32 uid;
        public Vector3 pos;
        public Vector3 rot;
        public Vector3 scl;
        public string fname;
        public FldObject m_fld;
    };

    FLD_MAP_ETC m_etc = new FLD_MAP_ETC();
    FLD_MAP m_map;
    public FLD_MAP_OBJ[] m_map_objs;
    /// <summary>
    /// Camera, transform and material color motions, read from FEMV, FPMV and FSRA.
    /// </summary>
    FLD_MOTION[] m_emv_mot;
    FLD_MOTION[] m_pmv_mot;
    FLD_MOTION[] m_sra_mot;
    FLD_MDL_DATA[] m_model_data;
    FLD_SEQ_OBJ[] m_seq_obj;
    FLD_PLP_DATA[] m_plp_data;
    FLD_PAM_DATA[] m_pam_data;
    FLD_COMMON_ANIM_TBL[] m_canim;
    /// <summary>
    /// FLD_SEQ_DATA entries in FSQD chunk order; FLD_SEQ_OBJ.seq_id indexes this list.
    /// </summary>
    ArrayList m_seq_data;
    FLD_EVENT_ANIM_DATA[] m_ean;
    /// <summary>
    /// Frame units added to every motion per Update. SetFlameSpeed changes it here and in nested
    /// fields.
    /// </summary>
    int m_frame_rate_speed = 2;
    int m_frame_flip_flop;
    /// <summary>
    /// Placement index per object id, shared with m_map.tbl. An entry of -1 hides the object and
    /// skips its animation.
    /// </summary>
    short[] m_obj_tbl;
    Int32 m_flags;
    Int32 m_vanish_flag;
    /// <summary>
    /// Copy of m_frame_rate_speed taken at the start of each Update and used by every step function
    /// during it.
    /// </summary>
    int s_seq_frame_rate_step;
    int m_model_num;
    /// <summary>
    /// Two camera slots. Slot 0 drives Camera.main, and slot 1 copies slot 0 whenever both use the
    /// same camera number.
    /// </summary>
    int[] m_camera_no = new int[2];
    Vector3[] m_x32_camera_pos = new Vector3[2];
    Vector3[] m_x32_camera_tag = new Vector3[2];
    Vector3[] m_x32_camera_vec = new Vector3[2];
    public int s_camera_idx;
    /// <summary>
    /// Active event animation number, 0 when none. It decides which event-bound palettes and SRA
    /// motions run.
    /// </summary>
    Int32 m_event_anim_id;
    /// <summary>
    /// Tint multiplied into every material each Update and into SRA colors.
    /// </summary>
    Color m_color;
    Vector3 m_scale;
    Vector3 m_position = new Vector3();
    public bool m_visible = true;

    public string m_data_path;
    static Dictionary<string, Int32> fc; 
    UnityEngine.Object m_resouce;

    

    List<Transform> m_ext_obj;

    /// <summary>
    /// Stores the step and forwards it to any nested FldObject held by model entries or by
    /// m_fld_out, so nested fields advance at the same rate.
    /// </summary>
    public void SetFlameSpeed(int speed)
    {
        m_frame_rate_speed = speed;

        if (m_model_data != null)
        {
            for (int i = 0; i < m_model_data.Length; ++i)
            {
                if (m_model_data[i].m_fld != null)
                {
                    m_model_data[i].m_fld.SetFlameSpeed(speed);
                }
            }
        }

        if (m_fld_out != null)
        {
            for(int i = 0; i < m_fld_out.Count; ++i)
            {
                if(m_fld_out[i].m_fld != null)
                {
                    m_fld_out[i].m_fld.SetFlameSpeed(speed);
                }
            }
        }
    }

    /// <summary>
    /// Number of camera motions. Valid camera numbers for SetCameraNo run from 1 to this value, and
    /// 0 selects no motion.
    /// </summary>
    public Int32 GetCameraNoLength()
    {
        return m_emv_mot != null ? m_emv_mot.Length : 0;
    }

    
    public static bool btst(int x, int mask)
    {
        return (x & mask) != 0;
    }

    public static void bset(ref int x, int mask)
    {
        x = x | mask;
    }

    /// <summary>
    /// The mask is cast to short, so bits above 15 are lost for short targets such as
    /// FLD_MOTION.flag.
    /// </summary>
    public static void bset(ref short x, int mask)
    {
        x = (short)(x | (short)mask);
    }

    public static void bclr(ref int x, int mask)
    {
        x = x & ~mask;
    }

    public static void bclr(ref short x, int mask)
    {
        x = (short)(x & ~mask);
    }

    public static float FX_Mul(float a, float b)
    {
        return a * b;
    }

    /// <summary>
    /// Builds a rotation from Euler degrees with the X and Z angles negated. The product Y * X * Z
    /// applies Z first, then X, then Y to a vector. Placement rotations and animated offsets both
    /// go through here, so rot values stay in this convention.
    /// </summary>
    private Quaternion rotateXZY(Vector3 rot)
    {
        float xx = -rot.x;
        float yy = rot.y;
        float zz = -rot.z;

        Quaternion q1 = Quaternion.AngleAxis(xx, Vector3.right);
        Quaternion q2 = Quaternion.AngleAxis(yy, Vector3.up);
        Quaternion q3 = Quaternion.AngleAxis(zz, Vector3.forward);

        Quaternion ret = q2 * q1 * q3;
        return ret;
    }

    public FLD_MAP_ETC GetMapEtc()
    {
        return m_etc;
    }

    public FLD_MAP GetMap()
    {
        return m_map;
    }

    public int GetMapObjNum()
    {
        return m_map_objs.Length;
    }

    /// <summary>
    /// Resolves an object id through the table to its placement. It returns null for ids outside
    /// 0..mobj-1 and for ids whose table entry is negative, so every accessor built on it ignores
    /// hidden objects.
    /// </summary>
    public FLD_MAP_OBJ GetMapObjPtr(int obj_id)
    {
        if (obj_id < 0 || obj_id >= m_map.mobj)
        {
            return null;
        }
        if (m_map.tbl[obj_id] < 0)
        {
            return null;
        }

        return m_map.obj[m_map.tbl[obj_id]];
    }

    public int GetMapObjUid(int obj_id)
    {
        FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
        if (obj != null)
        {
            return obj.uid;
        }
        return 0;
    }

    public int GetCameraNo(int idx = 0)
    {
        return m_camera_no[idx];
    }

    /// <summary>
    /// Selects camera motion no for slot idx and poses that slot at the first key. With no 0, or a
    /// motion with no keys or zero _repeat_num, the slot gets the default pose: at the origin,
    /// looking along +Z, with +Y up. Out-of-range numbers or missing motions get the same pose and
    /// return false without storing the number.
    /// </summary>
    public bool SetCameraNo(int no, int idx)
    {
        FLD_MOTION mot = null;
        if (m_emv_mot == null || no > m_emv_mot.Length || no < 0)
        {
            SetCameraPos(0, 0, 0, idx);
            SetCameraCent(0, 0, 1, idx);
            SetCameraUp(0, 1, 0, idx);
            return false;
        }

        m_camera_no[idx] = no;

        if (no > 0)
        {
            mot = m_emv_mot[no - 1];
        }

        // Reloads the repeat count and start delay so playback restarts, then writes key 0 into
        // the slot chosen through s_camera_idx.
        if (mot != null && mot._repeat_num != 0 && mot.nkey != 0)
        {
            mot.repeat_num = (short)mot._repeat_num;
            mot.start_delay = (short)mot._start_delay;
            mot.cur_frame = 0;
            s_camera_idx = idx;
            emv_func(mot.key[0], mot.key[0], 0);
        }
        else
        {
            SetCameraPos(0, 0, 0, idx);
            SetCameraCent(0, 0, 1, idx);
            SetCameraUp(0, 1, 0, idx);
        }

        return true;
    }

    public void SetCameraPos(float x, float y, float z, int idx)
    {
        m_x32_camera_pos[idx].x = x;
        m_x32_camera_pos[idx].y = y;
        m_x32_camera_pos[idx].z = z;
    }

    public void SetCameraCent(float x, float y, float z, int idx)
    {
        m_x32_camera_tag[idx].x = x;
        m_x32_camera_tag[idx].y = y;
        m_x32_camera_tag[idx].z = z;
    }

    public void SetCameraUp(float x, float y, float z, int idx)
    {
        m_x32_camera_vec[idx].x = x;
        m_x32_camera_vec[idx].y = y;
        m_x32_camera_vec[idx].z = z;
    }

    public void SetCameraPos(Vector3 pos, int idx)
    {
        m_x32_camera_pos[idx] = pos;
    }

    public void SetCameraCent(Vector3 cent, int idx)
    {
        m_x32_camera_tag[idx] = cent;
    }

    public void SetCameraUp(Vector3 up, int idx)
    {
        m_x32_camera_vec[idx] = up;
    }

    public Vector3 GetCameraPos(int idx = 0)
    {
        return m_x32_camera_pos[idx];
    }

    public Vector3 GetCameraCent(int idx = 0)
    {
        return m_x32_camera_tag[idx];
    }

    public Vector3 GetCameraUp(int idx = 0)
    {
        return m_x32_camera_vec[idx];
    }

    /// <summary>
    /// objのmaterialのColorのalphaを0~31の範囲で上書き
    /// </summary>
    public void SetMapObjAlpha(int obj_id, int alpha, int keep_priority = 0)
    {
        FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
        if (obj == null)
        {
            return;
        }
        // alpha is on a 0..31 scale, and values outside it are ignored. For example, 31 gives
        // alpha 1.0 and 15 gives about 0.48.
        if (alpha < 0 || alpha > 31)
        {
            return;
        }

        // Each material switches to the Custom/fld_trans shader, and the new alpha goes into
        // _OrgColor. update_material_color copies it into the visible color on the next Update.
        MeshRenderer mr = obj.model.GetComponent<MeshRenderer>();
        foreach(var mtl in mr.materials)
        {
            Color c = mtl.GetColor("_OrgColor");
            c.a = alpha / 31.0f;
            mtl.shader = Shader.Find("Custom/fld_trans");
            mtl.SetColor("_OrgColor", c);
        }

        if (keep_priority != 0)
        {
            bset(ref obj.flag, FLD_OBJ_FLAG_KEEP_PRIORITY);
        }
    }

    /// <summary>
    /// objに対してon/off
    /// </summary>
    public void SetMapObjOnOff(int obj_id, int flag)
    {
        // Sets or clears FLD_OBJ_FLAG_ONOFF. Update hides an object that has this bit even when
        // its table entry is valid.
        FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
        if (obj != null)
        {
            if (flag == 0)
            {
                bclr(ref obj.flag, FLD_OBJ_FLAG_ONOFF);
            }
            else
            {
                bset(ref obj.flag, FLD_OBJ_FLAG_ONOFF);
            }
        }
    }

    /// <summary>
    /// uidが一致するobjのalpha変更
    /// </summary>
    public void SetMapUidAlpha(int uid_id, int alpha, int keep_priority = 0)
    {
        // Walks the table slots, skips hidden ones, and passes the slot index to SetMapObjAlpha,
        // which resolves it again. Every visible placement with this uid is changed.
        for (int i = 0; i < m_map.mobj; ++i)
        {
            if (m_map.tbl[i] < 0)
            {
                continue;
            }
            if (m_map.obj[m_map.tbl[i]].uid == uid_id)
            {
                SetMapObjAlpha(i, alpha, keep_priority);
            }
        }
    }
    /// <summary>
    /// Same slot walk as SetMapUidAlpha, applied to the on/off bit.
    /// </summary>
    public void SetMapUidOnOff(int uid_id, int flag)
    {
        for (int i = 0; i < m_map.mobj; ++i)
        {
            if (m_map.tbl[i] < 0)
            {
                continue;
            }
            if (m_map.obj[m_map.tbl[i]].uid == uid_id)
            {
                SetMapObjOnOff(i, flag);
            }
        }
    }

    /// <summary>
    /// posを設定
    /// </summary>
    public void SetMapObjPos(int obj_id, Vector3 pos)
    {
        // Records only the new value and the POS_ORG dirty bit; the Transform moves when Update
        // calls fld_set_obj_matrix. A running PMV or SRT sequence later overwrites the Transform
        // with obj.pos plus its key offset.
        FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
        if (obj != null)
        {
            obj.pos = pos;
            obj.dirty |= FLD_OBJ_MODEL_DIRTY_POS_ORG;
        }
    }

    /// <summary>
    /// rotate設定
    /// </summary>
    public void SetMapObjRot(int obj_id, Vector3 rot)
    {
        FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
        if (obj != null)
        {
            obj.rot = rot;
            obj.dirty |= FLD_OBJ_MODEL_DIRTY_ROT_ORG;
        }
    }

    /// <summary>
    /// scale設定
    /// </summary>
    public void SetMapObjScl(int obj_id, Vector3 scl)
    {
        FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
        if (obj != null)
        {
            obj.scl = scl;
            obj.dirty |= FLD_OBJ_MODEL_DIRTY_SCL_ORG;
        }
    }

    public Vector3 GetMapObjPos(int obj_id)
    {
        FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
        if (obj != null)
        {
            return obj.pos;
        }
        return Vector3.zero;
    }

    public Vector3 GetMapObjRot(int obj_id)
    {
        FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
        if (obj != null)
        {
            return obj.rot;
        }
        return Vector3.zero;
    }

    public Vector3 GetMapObjScl(int obj_id)
    {
        FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
        if (obj != null)
        {
            return obj.scl;
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Reads the Transform rather than the record, so the result includes any motion offsets
    /// applied this frame.
    /// </summary>
    public Vector3 GetMapObjDispPos(int obj_id)
    {
        FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
        if (obj != null)
        {
            return obj.model.position;
        }
        return Vector3.zero;
    }

    public Vector3 GetMapObjDispRot(int obj_id)
    {
        FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
        if (obj != null)
        {
            return obj.model.rotation.eulerAngles;
        }
        return Vector3.zero;
    }

    public Vector3 GetMapObjDispScl(int obj_id)
    {
        FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
        if (obj != null)
        {
            return obj.model.localScale;
        }
        return Vector3.zero;
    }

    /// <summary>
    /// A PMV motion takes precedence; the sequence frame is reported only when the object has no
    /// PMV motion. Returns 0 for unknown or hidden objects.
    /// </summary>
    public int GetMapObjFrame(int obj_id)
    {
        FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
        int frame = 0;
        if (obj != null)
        {
            if (m_pmv_mot != null && obj.pmv_id != -1)
            {
                FLD_MOTION pmv = m_pmv_mot[obj.pmv_id];
                frame = pmv.cur_frame;
            }
            else if (m_seq_obj != null && obj.seq_obj_id != -1)
            {
                FLD_SEQ_OBJ seq_obj = m_seq_obj[obj.seq_obj_id];
                frame = seq_obj.cur_frame;
            }
        }
        return frame;
    }

    public int GetMapObjEndFrame(int obj_id)
    {
        FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
        int frame = 0;
        if (obj != null)
        {
            if (m_pmv_mot != null && obj.pmv_id != -1)
            {
                FLD_MOTION pmv = m_pmv_mot[obj.pmv_id];
                frame = pmv.end_frame;
            }
            else if (m_seq_obj != null && obj.seq_obj_id != -1)
            {
                FLD_SEQ_OBJ seq_obj = m_seq_obj[obj.seq_obj_id];
                // The sequence end frame comes from the shared group motion that the object's
                // sequence record points to.
                FLD_MOTION seq = ((FLD_SEQ_DATA)m_seq_data[seq_obj.seq_id]).grp[seq_obj.grp_id];
                frame = seq.end_frame;
            }
        }
        return frame;
    }

    /// <summary>
    /// Adds to the stored values. As with the setters, the change reaches the Transform on the next
    /// Update.
    /// </summary>
    public void AddMapObjPos(int obj_id, Vector3 pos)
    {
        FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
        if (obj != null)
        {
            obj.pos += pos;
            obj.dirty |= FLD_OBJ_MODEL_DIRTY_POS_ORG;
        }
    }
    public void AddMapObjRot(int obj_id, Vector3 rot)
    {
        FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
        if (obj != null)
        {
            obj.rot += rot;
            obj.dirty |= FLD_OBJ_MODEL_DIRTY_ROT_ORG;
        }
    }
    public void AddMapObjScl(int obj_id, Vector3 scl)
    {
        FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
        if (obj != null)
        {
            obj.scl += scl;
            obj.dirty |= FLD_OBJ_MODEL_DIRTY_SCL_ORG;
        }
    }

    /// <summary>
    /// Sets the value on every visible placement that has this uid.
    /// </summary>
    public void SetMapUidPos(int uid_id, Vector3 pos)
    {
        for (int i = 0; i < m_map.mobj; ++i)
        {
            if (m_map.tbl[i] < 0)
            {
                continue;
            }
            if (m_map.obj[m_map.tbl[i]].uid == uid_id)
            {
                SetMapObjPos(i, pos);
            }
        }
    }
    public void SetMapUidRot(int uid_id, Vector3 rot)
    {
        for (int i = 0; i < m_map.mobj; ++i)
        {
            if (m_map.tbl[i] < 0)
            {
                continue;
            }
            if (m_map.obj[m_map.tbl[i]].uid == uid_id)
            {
                SetMapObjRot(i, rot);
            }
        }
    }
    public void SetMapUidScl(int uid_id, Vector3 scl)
    {
        for (int i = 0; i < m_map.mobj; ++i)
        {
            if (m_map.tbl[i] < 0)
            {
                continue;
            }
            if (m_map.obj[m_map.tbl[i]].uid == uid_id)
            {
                SetMapObjScl(i, scl);
            }
        }
    }

    /// <summary>
    /// Adds the offset once to each visible placement that has this uid.
    /// </summary>
    public void AddMapUidPos(int uid_id, Vector3 pos)
    {
        for (int i = 0; i < m_map.mobj; ++i)
        {
            if (m_map.tbl[i] < 0)
            {
                continue;
            }
            if (m_map.obj[m_map.tbl[i]].uid == uid_id)
            {
                AddMapObjPos(i, pos);
            }
        }
    }
    public void AddMapUidRot(int uid_id, Vector3 rot)
    {
        for (int i = 0; i < m_map.mobj; ++i)
        {
            if (m_map.tbl[i] < 0)
            {
                continue;
            }
            if (m_map.obj[m_map.tbl[i]].uid == uid_id)
            {
                AddMapObjRot(i, rot);
            }
        }
    }
    public void AddMapUidScl(int uid_id, Vector3 scl)
    {
        for (int i = 0; i < m_map.mobj; ++i)
        {
            if (m_map.tbl[i] < 0)
            {
                continue;
            }
            if (m_map.obj[m_map.tbl[i]].uid == uid_id)
            {
                AddMapObjScl(i, scl);
            }
        }
    }

    public void SetVanishFlag(Int32 flag)
    {
        m_vanish_flag = flag;
    }

    /// <summary>
    /// Switches to event animation no. It returns 0 without change when no is negative, above the
    /// event count, or when no events were loaded; otherwise it returns 1. Number 0 restores the
    /// base layout. A positive number shows placements from start up to end, exclusive, taken from
    /// m_ean[no - 1].
    /// </summary>
    public int SetEventAnimation(int no)
    {
        int i;
        if (m_ean == null || no < 0 || no > m_ean.Length)
        {
            return 0;
        }
        m_event_anim_id = no;
        if (no == 0)
        {
            // Base entries map to themselves and everything from nobj on is hidden. With
            // merge_flg, the last base entry is hidden and the last table slot maps to the last
            // placement instead. Example: nobj 5 and mobj 8 give the table 0,1,2,3,-1,-1,-1,7.
            int start = 0;
            int end = m_map.nobj;
            for (i = start; i < end; ++i)
            {
                ChangeMapTable((short)i, (short)i);
            }
            if (m_map.merge_flg)
            {
                ChangeMapTable((short)(i - 1), -1);
            }
            for (; i < m_map.mobj; ++i)
            {
                ChangeMapTable((short)i, -1);
            }
            if (m_map.merge_flg)
            {
                ChangeMapTable((short)(i - 1), (short)(m_map.mobj - 1));
            }
        }
        else
        {
            //include
            int start = m_ean[no - 1].start;
            //exclude
            int end = m_ean[no - 1].end;

            // With merge_flg, the last base entry is left out of the uid comparison below.
            int num = m_map.nobj;
            if (m_map.merge_flg)
            {
                num--;
            }

            // Each event placement is shown, its sequence and PMV counters restart, and its pose
            // is applied at once. Then every base entry j below num whose nonzero uid equals this
            // placement's uid is hidden, so the event object replaces base objects that share its
            // uid.
            for (i = start; i < end; ++i)
            {
                ChangeMapTable((short)i, (short)i);
                MapObjAnimReset(i);
                if (m_pmv_mot != null)
                {
                    update_pmv_one(i);
                }

                //同じUIDを持つものは停止
                for (int j = 0; j < num; ++j)
                {
                    if (m_map_objs[i].uid != 0 && m_map_objs[i].uid == m_map_objs[j].uid)
                    {
                        ChangeMapTable((short)j, -1);
                    }
                }
            }
            // SRA motions bound to this event restart and apply their first color immediately.
            if (m_sra_mot != null)
            {
                for (i = 0; i < m_sra_mot.Length; ++i)
                {
                    FLD_MOTION mot = m_sra_mot[i];
                    if (mot.obj_id > 0 && mot.obj_id == m_event_anim_id)
                    {
                        mot.repeat_num = (short)mot._repeat_num;
                        mot.start_delay = (short)mot._start_delay;
                        mot.cur_frame = 0;

                        fld_motion_update(mot, KEY_TYPE.SRA, null);
                    }
                }
            }

            // Palette animations bound to this event restart at key 0; the textures change on the
            // next update_plp.
            if (m_plp_data != null && m_pam_data != null)
            {
                for (i = 0; i < m_plp_data.Length; ++i)
                {
                    FLD_PLP_DATA plp = m_plp_data[i];
                    FLD_PAM_DATA pam = m_pam_data[plp.pam_id];

                    if (plp.event_id > 0 && plp.event_id == m_event_anim_id)
                    {
                        pam._cur_key = 0;
                        pam._cur_frame = 0;
                    }
                }
            }
        }
        return 1;
    }

    /// <summary>
    /// Swaps a placement to common animation no. Number 0 restores the original model, PMV and
    /// sequence, and a positive number takes entry no - 1 from the object's canim table. Returns 0
    /// when tables are missing, ids are out of range, the placement has no sequence object, or no
    /// exceeds ndata. Otherwise it returns 1 and records no in canim_no.
    /// </summary>
    public int SetCommonAnimation(int obj_id, int no)
    {
        FLD_MAP_OBJ obj;
        if (m_canim == null)
        {
            return 0;
        }
        if (no < 0)
        {
            return 0;
        }

        if (obj_id < 0 || obj_id >= m_map_objs.Length)
        {
            return 0;
        }

        // obj_id is mapped through the table, so a hidden object, with entry -1, is rejected.
        int obj_no = m_obj_tbl[obj_id];

        if (obj_no < 0 || obj_no >= m_map_objs.Length)
        {
            return 0;
        }

        obj = m_map_objs[obj_no];

        if (obj.seq_obj_id == -1)
        {
            return 0;
        }

        FLD_COMMON_ANIM_DATA cad;

        if (no == 0)
        {
            // A different model is replaced by a fresh clone of the original template, placed at
            // the stored position and rotation. The clone takes the old object's parent and name,
            // and then the old object and its materials and meshes are destroyed. The clone's
            // child shape meshes are disabled.
            if (obj.mdl_id != obj.org_mdl_id)
            {
                Transform orgmodel = m_fld_model.GetChild(obj.org_mdl_id);
                Quaternion r = rotateXZY(obj.rot);

                Transform trans = (Transform)UnityEngine.Object.Instantiate(orgmodel, obj.pos, r);
                trans.parent = obj.model.parent;
                trans.name = obj.model.name;
                destroy_obj(obj.model.gameObject);
                obj.model = trans;
                foreach (Transform t in obj.model)
                {
                    t.gameObject.active = false;
                }
            }
            obj.mdl_id = obj.org_mdl_id;
            obj.pmv_id = obj.org_pmv_id;
            // All ORG bits are set so that fld_set_obj_matrix pushes position, scale and rotation
            // onto the new Transform at once.
            obj.dirty = (FLD_OBJ_MODEL_DIRTY_POS_ORG | FLD_OBJ_MODEL_DIRTY_ROT_ORG | FLD_OBJ_MODEL_DIRTY_SCL_ORG);

            fld_set_obj_matrix(obj);

            // Only seq_id is restored; the sequence counters keep their current values.
            m_seq_obj[obj.seq_obj_id].seq_id = obj.org_seq_id;
        }
        else
        {
            if (obj.canim_id < 0 || no > m_canim[obj.canim_id].ndata)
            {
                return 0;
            }
            cad = m_canim[obj.canim_id].data[no - 1];

            if (obj.mdl_id != cad.mdl_id)
            {
                Transform orgmodel = m_fld_model.GetChild(cad.mdl_id);
                Quaternion r = rotateXZY(obj.rot);

                Transform model = (Transform)UnityEngine.Object.Instantiate(orgmodel, obj.pos, r);
                model.parent = obj.model.parent;
                model.name = obj.model.name;
                destroy_obj(obj.model.gameObject);
                obj.model = model;
                foreach (Transform t in obj.model)
                {
                    t.gameObject.active = false;
                }
                obj.dirty = (FLD_OBJ_MODEL_DIRTY_POS_ORG | FLD_OBJ_MODEL_DIRTY_ROT_ORG | FLD_OBJ_MODEL_DIRTY_SCL_ORG);
                fld_set_obj_matrix(obj);
            }

            obj.mdl_id = cad.mdl_id;
            obj.pmv_id = cad.pmv_id;

            // The object gets its own clone of the PMV motion. When the shared motion has
            // FLD_MOTION_COMMON, updates read keys from this clone.
            if (obj.pmv_id != -1)
            {
                FLD_MOTION pmv = m_pmv_mot[obj.pmv_id];
                obj.m_motion = pmv.Clone();
            }

            FLD_SEQ_OBJ so = m_seq_obj[obj.seq_obj_id];
            // A sequence id of -1 in the entry disables the sequence by setting seq_id to -1.
            // Otherwise group, delays and repeat counts are copied from the template sequence
            // record, and playback restarts at frame 0.
            if (cad.seq_obj_id == -1)
            {
                so.seq_id = -1;
            }
            else
            {
                FLD_SEQ_OBJ so2 = m_seq_obj[cad.seq_obj_id];

                so.seq_id = so2.seq_id;
                so.grp_id = so2.grp_id;
                so.start_delay = so2.start_delay;
                so.repeat_delay = so2.repeat_delay;
                so.repeat_num = so2.repeat_num;
                so._repeat_num = so2._repeat_num;
                so.cur_frame = 0;
            }
        }
        obj.canim_no = (short)no;
        return 1;
    }

    public int GetEventAnimationNum()
    {
        if (m_ean == null)
        {
            return 0;
        }
        return m_ean.Length;
    }

    public int GetCommonAnimationNo(int obj_id)
    {
        FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
        if (obj != null)
        {
            return obj.canim_no;
        }
        return -1;
    }

    /// <summary>
    /// Returns 0 while the object's cloned PMV or its sequence still has repeats left, and 1
    /// otherwise. Objects without a common animation table count as finished.
    /// </summary>
    public Int32 IsCommonAnimationEnd(int obj_id)
    {
        FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
        Int32 end = 1;

        if (m_canim == null || obj == null)
        {
            return 1;
        }
        if (obj.canim_id == -1)
        {
            return 1;
        }

        if (obj.pmv_id != -1)
        {
            // Checks the per-object clone made by SetCommonAnimation, not the shared PMV motion.
            FLD_MOTION pmv = obj.m_motion;
            if (pmv.repeat_num != 0)
            {
                return 0;
            }
        }

        if (obj.seq_obj_id != -1)
        {
            FLD_SEQ_OBJ so = m_seq_obj[obj.seq_obj_id];
            if (so.seq_id != -1 && so.repeat_num != 0)
            {
                return 0;
            }
        }
        return 1;
    }

    /// <summary>
    /// Restarts an object's sequence record and its PMV motion from their reload values. A PMV
    /// marked FLD_MOTION_COMMON is left unchanged.
    /// </summary>
    public void MapObjAnimReset(int obj_id)
    {
        if (obj_id < 0 || obj_id >= m_map.mobj)
        {
            return;
        }
        int obj_no = m_obj_tbl[obj_id];
        if (obj_no < 0 || obj_no >= m_map.mobj)
        {
            return;
        }

        FLD_MAP_OBJ obj = m_map_objs[obj_no];

        if (m_seq_obj != null && obj.seq_obj_id != -1)
        {
            FLD_SEQ_OBJ so = m_seq_obj[obj.seq_obj_id];
            if (so.seq_id != -1)
            {
                so.repeat_num = so._repeat_num;
                so.start_delay = so._start_delay;
                so.cur_frame = 0;
            }
        }
        if (m_pmv_mot != null && obj.pmv_id != -1)
        {
            FLD_MOTION pmv = m_pmv_mot[obj.pmv_id];
            if (!btst(pmv.flag, FLD_MOTION_COMMON))
            {
                pmv.repeat_num = (short)pmv._repeat_num;
                pmv.start_delay = (short)pmv._start_delay;
                pmv.cur_frame = 0;
            }
        }
    }

    public int GetMapObjCommonId(int obj_id)
    {
        FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
        if (obj != null)
        {
            return obj.common_id;
        }
        return -1; ;
    }

    /// <summary>
    /// Pausing stops Update from advancing this field's animations, but nested fields are still
    /// updated.
    /// </summary>
    public void Pause(int sw)
    {
        if (sw != 0)
        {
            m_flags |= FLG_FLD_PAUSE;
        }
        else
        {
            m_flags &= ~FLG_FLD_PAUSE;
        }
    }

    public void SetDispScale(float sx, float sy, float sz)
    {
        m_scale.x = sx;
        m_scale.y = sy;
        m_scale.z = sz; ;
    }

    public void SetPositon(float x, float y, float z)
    {
        m_position.x = x;
        m_position.y = y;
        m_position.z = z;

        if (m_root_obj)
        {
            m_root_obj.transform.localPosition = m_position;
        }
    }

    /// <summary>
    /// Sets renderQueue on every material of every placement. Materials whose names contain _alp
    /// get pri + 1, so they sort after the others in this field. Nested fields receive the same
    /// value.
    /// </summary>
    public void SetPriority(int pri)
    {
        if (m_fld_out != null)
        {
            foreach (FLD_OUT fld_out in m_fld_out)
            {
                fld_out.m_fld.SetPriority(pri);
            }
        }

        if (m_map_objs != null)
        {
            for (int i = 0; i < m_map_objs.Length; ++i)
            {
                FLD_MAP_OBJ obj = m_map_objs[i];
                if (obj.model != null)
                {
                    Renderer r = obj.model.GetComponent<Renderer>();
                    if (r != null)
                    {
                        foreach (Material m in r.materials)
                        {
                            m.renderQueue = pri;
                            if (m.name.IndexOf("_alp") != -1)
                            {
                                m.renderQueue = pri + 1;
                            }
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Collects, across all placements, Material instances whose name contains name at an index
    /// above 0. Each match is switched to Custom/fld_trans and logged, and SRA motions later
    /// recolor these instances.
    /// </summary>
    private ArrayList get_material_list(string name)
    {
        ArrayList list = new ArrayList();

        for (int i = 0; i < m_map_objs.Length; ++i)
        {
            FLD_MAP_OBJ mdl = m_map_objs[i];
            Renderer r = mdl.model.GetComponent<Renderer>();

            foreach (Material m in r.materials)
            {
                if (m.name.IndexOf(name) > 0)
                {
                    list.Add(m);
                    m.shader = UnityEngine.Shader.Find("Custom/fld_trans");

                    string msg = mdl.model.name + ":" + m.name + ":" + name;
                    Debug.Log(msg);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Stores white with each material's alpha in _OrgColor. update_material_color multiplies this
    /// by m_color every frame, so a material with alpha 0.5 under m_color (1, 0, 0, 1) shows (1, 0,
    /// 0, 0.5).
    /// </summary>
    private void save_org_color()
    {
        Color c = Color.white;

        Renderer[] rs = m_root_obj.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in rs)
        {
            foreach (Material m in r.materials)
            {
                c.a = m.color.a;
                m.SetColor("_OrgColor", c);
            }
        }
    }

    /// <summary>
    /// Picks the normal or shape shader, using the _CA variant for names containing _alp, then sets
    /// depth state from name tags. Depth write starts at m_depth_write and is turned off for _add,
    /// _sub and _alp materials and for funsui_sbk. funsui_sbk also gets an Always depth test.
    /// </summary>
    private void init_material(Material mtl, bool shape)
    {
        if (shape)
        {
            mtl.shader = ShaderUtil.GetShader(ShaderUtil.Type.FLD_SHAPE);
        }
        else
        {
            mtl.shader = ShaderUtil.GetShader(ShaderUtil.Type.FLD_NORMAL);
        }
        if (mtl.name.IndexOf("_alp") != -1)
        {
            if (shape)
            {
                mtl.shader = ShaderUtil.GetShader(ShaderUtil.Type.FLD_SHAPE_CA);
            }
            else
            {
                mtl.shader = ShaderUtil.GetShader(ShaderUtil.Type.FLD_NORMAL_CA);
            }
        }

        ShaderUtil.SetDefault(mtl);

        bool is_write = m_depth_write;

        if (mtl.name.IndexOf("_add") != -1)
        {
            ShaderUtil.SetBlendMode(mtl, ShaderUtil.Blend.ADD);
            is_write = false;
        }
        if (mtl.name.IndexOf("_sub") != -1)
        {
            ShaderUtil.SetBlendMode(mtl, ShaderUtil.Blend.SUB);
            is_write = false;
        }
        if (mtl.name.IndexOf("_alp") != -1)
        {
            is_write = false;
        }

        if (mtl.name.IndexOf("funsui_sbk") != -1)
        {
            is_write = false;
            ShaderUtil.SetDepthTest(mtl, UnityEngine.Rendering.CompareFunction.Always);
        }

        ShaderUtil.SetDepthWrite(mtl, is_write);
    }

    /// <summary>
    /// Initialises every material in the template tree as non-shape and sets point filtering with
    /// repeat wrapping on their main textures. init_seq_sub later reinitialises sequence objects
    /// with shape materials.
    /// </summary>
    private void init_model(Transform model)
    {
        Renderer[] rs = model.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in rs)
        {
            foreach (Material m in r.materials)
            {
                init_material(m, false);
                if (m.mainTexture != null)
                {
                    m.mainTexture.filterMode = FilterMode.Point;
                    m.mainTexture.wrapMode = TextureWrapMode.Repeat;
                }
            }
        }
    }

    /// <summary>
    /// Sets the active state on obj and on every descendant, recursively.
    /// </summary>
    private void disable_game_object(Transform obj, bool sw)
    {
        obj.gameObject.active = sw;
        foreach (Transform child in obj)
        {
            disable_game_object(child, sw);
        }
    }

    /// <summary>
    /// Builds the scene after the chunks are parsed. It clones one model per placement under
    /// m_root_obj, loads palette textures, gathers SRA material lists, flags sequence objects, and
    /// finally records original colors. When no .fld model was loaded, it returns early after
    /// resetting only scale and color.
    /// </summary>
    private void init_fld()
    {
        m_scale = Vector3.one;
        m_color = Color.white;

        if (m_fld_model == null)
        {
            return;
        }
        // The template tree stays disabled so that only the clones are visible.
        disable_game_object(m_fld_model, false);

        for (int i = 0; i < m_map_objs.Length; ++i)
        {
            string name;
            FLD_MAP_OBJ obj = m_map_objs[i];
            // The child name is the three-digit model id plus the model name; for example, mdl_id
            // 5 with name tree gives 005_tree.
            name = obj.mdl_id.ToString("000") + "_" + m_model_data[obj.mdl_id].name;
            Transform model = m_fld_model;
            if (m_model_data[obj.mdl_id].display_size == -1)
            {
                model = null;
            }
            else if (m_fld_model.GetChildCount() > 0)
            {
                // With more than one placement, a child is looked up by name and then by index. A
                // single placement clones the whole template.
                if (m_map_objs.Length > 1)
                {
                    model = m_fld_model.FindChild(name);
                    if (model == null)
                    {
                        model = m_fld_model.GetChild(obj.mdl_id);
                    }
                }

                // When a sequence object's chosen child has no children of its own, the whole
                // template is cloned instead.
                if (obj.seq_obj_id != -1 && model.childCount == 0)
                {
                    model = m_fld_model;
                }
            }

            if (model == null && m_model_data[obj.mdl_id].display_size != -1)
            {
                Debug.Log(name);
                if (m_fld_model.childCount > 0)
                {
                    model = m_fld_model.GetChild(obj.mdl_id);
                }
                else
                {
                    model = m_fld_model;
                }
            }
            
            if (model != null)
            {
                Quaternion r = rotateXZY(obj.rot);

                // Clones are placed at the stored position, rotation and scale and renamed with
                // the placement index in front. Their child shape meshes stay disabled while the
                // clone itself is active.
                obj.model = (Transform)UnityEngine.Object.Instantiate(model, obj.pos, r);
                obj.model.localScale = obj.scl;
                obj.model.parent = m_root_obj.transform;
                obj.model.name = i.ToString("000") + "_" + name;
                disable_game_object(obj.model, false);
                obj.model.gameObject.active = true;
            }
            else if (m_model_data[obj.mdl_id].display_size == -1)
            {
                // External models become a nested FldObject loaded as a child field. Its root
                // becomes the placement's model, and the ORG bits apply the stored transform to
                // it.
                if (m_fld_out == null)
                {
                    m_fld_out = new List<FLD_OUT>();
                }
                FLD_OUT fo = new FLD_OUT();
                fo.m_fld = new FldObject();
                m_fld_out.Add(fo);

                fo.m_fld.LoadEx("fld/" + m_model_data[obj.mdl_id].name, true);
                obj.model = fo.m_fld.m_root_obj.transform;
                obj.model.parent = m_root_obj.transform;
                obj.dirty = (FLD_OBJ_MODEL_DIRTY_POS_ORG | FLD_OBJ_MODEL_DIRTY_ROT_ORG | FLD_OBJ_MODEL_DIRTY_SCL_ORG);
                fld_set_obj_matrix(obj);

                
            }
            else
            {
                Debug.Log("model not found " + name);
            }
        }

        // Loads each palette frame from pam/, the palette name and a three-digit frame index, with
        // point filtering and clamped wrapping. A frame reached again through a shared pam_id
        // already has a texture and is not reloaded.
        if (m_plp_data != null && m_pam_data != null)
        {
            string path = "pam/";
            for (int i = 0; i < m_plp_data.Length; ++i)
            {
                FLD_PLP_DATA plp = m_plp_data[i];
                FLD_PAM_DATA pam = m_pam_data[plp.pam_id];

                for (int j = 0; j < pam.clut.Length; ++j)
                {
                    FLD_PAM pal = pam.clut[j];
                    if (pal.texture == null)
                    {
                        string t = path + plp.pal_name + "." + j.ToString("000");

                        pal.texture = (Texture)Resources.Load(t);
                        pal.texture.filterMode = FilterMode.Point;
                        pal.texture.wrapMode = TextureWrapMode.Clamp;
                    }
                }
            }
        }
        if (m_sra_mot != null)
        {
            for (int i = 0; i < m_sra_mot.Length; ++i)
            {
                FLD_MOTION mot = m_sra_mot[i];
                mot.mtl_list = get_material_list(mot.mtl_name);
            }
        }

        // init_seq must follow model creation because it reads each clone's meshes. save_org_color
        // runs last so it records the alpha of every material after shader setup.
        init_seq();

        save_org_color();
    }

    /// <summary>
    /// Destroys the children depth first, then the object's material instances, its mesh, and the
    /// object itself.
    /// </summary>
    private void destroy_obj(GameObject obj)
    {
        for (int i = obj.transform.childCount - 1; i >= 0; --i)
        {
            destroy_obj(obj.transform.GetChild(i).gameObject);
        }

        MeshRenderer mr = obj.GetComponent<MeshRenderer>();
        if (mr != null && mr.material != null)
        {
            foreach (Material m in mr.materials)
            {
                if (m.mainTexture != null)
                {
                    m.mainTexture = null;
                }

                Util.Destroy(m);
            }
        }

        MeshFilter mf = obj.GetComponent<MeshFilter>();
        if (mf != null)
        {
            if (mf.sharedMesh != null)
            {
                Util.Destroy(mf.mesh);
            }
        }
        UnityEngine.Object.Destroy(obj);
    }

    /// <summary>
    /// Releases models, nested fields and the root, and drops all parsed tables. LoadEx calls it
    /// first, so a reload starts from empty state.
    /// </summary>
    public void Term()
    {
        if (m_ext_obj != null)
        {
            m_ext_obj = null;
        }

        if (m_fld_model != null)
        {
            destroy_obj(m_fld_model.gameObject);
            m_fld_model = null;
        }

        if (m_fld_out != null)
        {
            int cnt;
            for (cnt = 0; cnt < m_fld_out.Count; ++cnt)
            {
                m_fld_out[cnt].m_fld.Term();
            }
            m_fld_out = null;
        }

        if (m_root_obj != null)
        {
            destroy_obj(m_root_obj);
            m_root_obj = null;
        }

        if (m_resouce)
        {
            m_resouce = null;
        }

        m_flags = 0;

        m_map_objs = null;
        m_model_data = null;
        m_seq_data = null;
        m_seq_obj = null;
        m_emv_mot = null;
        m_pmv_mot = null;
        m_sra_mot = null;
        m_pam_data = null;
        m_plp_data = null;
        m_canim = null;
        m_ean = null;
    }

    /// <summary>
    /// Advances one motion by a frame step and applies the pose at its current frame through the
    /// apply function for key_type. Returns that function's result. When the motion has no keys or
    /// _repeat_num is 0, nothing is applied or advanced and -1 is returned.
    /// </summary>
    private int fld_motion_update(FLD_MOTION mot, KEY_TYPE key_type, FLD_MAP_OBJ obj)
    {
        int ret = -1;
        FLD_KEY[] key = mot.key;

        // Common motions read keys from the object's clone, so obj must be non-null for them.
        if (btst(mot.flag, FLD_MOTION_COMMON))
        {
            key = obj.m_motion.key;
        }

        if (mot.nkey != 0 && mot._repeat_num != 0)
        {
            // While a start delay remains, key 0 is applied and the delay counts down by the step;
            // frames do not advance during this time.
            if (mot.start_delay > 0)
            {
                switch (key_type)
                {
                case KEY_TYPE.EMV:
                    ret = emv_func(key[0], key[0], 0);
                    break;
                case KEY_TYPE.PMV:
                    ret = pmv_func(key[0], key[0], 0, obj);
                    break;
                case KEY_TYPE.CPMV:
                    ret = c_pmv_func(key[0], key[0], 0, obj);
                    break;
                case KEY_TYPE.SEQ:
                    ret = seq_func(key[0], key[0], 0, obj);
                    break;
                case KEY_TYPE.SEQ_SRT:
                    ret = seq_srt_func(key[0], key[0], 0, obj);
                    break;
                case KEY_TYPE.SRA:
                    ret = sra_func(key[0], key[0], 0, mot);
                    break;
                default:
                    ret = 0;
                    break;
                }
                mot.start_delay -= (Int16)s_seq_frame_rate_step;
            }
            else
            {
                FLD_KEY k1;
                FLD_KEY k2;
                Single t;

                // At end_frame, the last key is used directly.
                if (mot.cur_frame == mot.end_frame)
                {
                    k1 = k2 = key[mot.nkey - 1];
                }
                else
                {
                    //Binary search
                    Int32 l = 0;
                    // Finds the first key whose frame is not below cur_frame. Example: with key
                    // frames 0, 10, 20 and cur_frame 15, l becomes 2. That key's frame, 20, is
                    // later than 15, so k1 becomes key 1, and t below is (15 - 10) / (20 - 10) =
                    // 0.5.
                    Int32 r = mot.nkey;
                    while (l < r)
                    {
                        Int32 x = (l + r) >> 1;
                        if(key[x].frame < mot.cur_frame) l = x + 1;
                        else r = x;
                    }

                    k1 = k2 = key[l];

                    if (k1.frame > mot.cur_frame)
                    {
                        k1 = key[l - 1];
                    }
                    else if (k1.frame < mot.cur_frame)
                    {
                        k2 = key[l + 1];
                    }
                }

                // When cur_frame lands exactly on a key, both ends are that key and t is 0. A t of
                // exactly 1 or 0 is folded into the same single-key case.
                if( k1 == k2 )
                {
                    t = 0;
                }
                else
                {
                    t = (Single)(mot.cur_frame - k1.frame) / (k2.frame - k1.frame);
                    if (t == 1)
                    {
                        t = 0;
                        k1 = k2;
                    }
                    else if (t == 0)
                    {
                        k2 = k1;
                    }
                }

                switch (key_type)
                {
                case KEY_TYPE.EMV:
                    ret = emv_func(k1, k2, t);
                    break;
                case KEY_TYPE.PMV:
                    ret = pmv_func(k1, k2, t, obj);
                    break;
                case KEY_TYPE.CPMV:
                    ret = c_pmv_func(k1, k2, t, obj);
                    break;
                case KEY_TYPE.SEQ:
                    ret = seq_func(k1, k2, t, obj);
                    break;
                case KEY_TYPE.SEQ_SRT:
                    ret = seq_srt_func(k1, k2, t, obj);
                    break;
                case KEY_TYPE.SRA:
                    ret = sra_func(k1, k2, t, mot);
                    break;
                default:
                    ret = 0;
                    break;
                }

                // FLD_MOTION_PAUSE applies the pose without advancing; update_pmv_one and
                // update_seq_one use this to freeze paused objects.
                if (!btst(mot.flag, FLD_MOTION_PAUSE))
                {
                    mot.cur_frame += s_seq_frame_rate_step;
                }
                // Past end_frame, one pass is complete. A positive repeat count drops by one; if
                // it reaches 0 the frame clamps to end_frame, otherwise it wraps by end_frame, and
                // the repeat delay starts. Example: end_frame 20, cur_frame 22 and repeat_num 3
                // give repeat_num 2 and cur_frame 2. A negative repeat_num never changes and keeps
                // wrapping.
                if (mot.cur_frame > mot.end_frame)
                {   //frameが一周した
                    if (mot.repeat_num > 0)
                    {
                        mot.repeat_num--;
                    }
                    if (mot.repeat_num == 0)
                    {
                        mot.cur_frame = mot.end_frame;
                    }
                    else
                    {
                        mot.cur_frame -= mot.end_frame;
                    }
                    mot.start_delay = mot.repeat_delay;
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Interpolates eye, target and up between the keys into camera slot s_camera_idx, which the
    /// caller sets first.
    /// </summary>
    private int emv_func(FLD_KEY _key1, FLD_KEY _key2, float t)
    {
        int i = s_camera_idx;
        FLD_EMV_KEY key1 = (FLD_EMV_KEY)_key1;
        FLD_EMV_KEY key2 = (FLD_EMV_KEY)_key2;

        SetCameraPos(Vector3.Lerp(key1.pos, key2.pos, t), i);
        SetCameraCent(Vector3.Lerp(key1.tag, key2.tag, t), i);
        SetCameraUp(Vector3.Lerp(key1.vec, key2.vec, t), i);

        return 0;
    }

    /// <summary>
    /// Writes interpolated vertices and UVs between the two shape children into the model's own
    /// mesh. Returns without change if the vertex counts differ.
    /// </summary>
    private void seq_build_mesh(FLD_KEY _key1, FLD_KEY _key2, float t, FLD_MAP_OBJ obj)
    {
        FLD_SEQ_KEY key1 = (FLD_SEQ_KEY)_key1;
        FLD_SEQ_KEY key2 = (FLD_SEQ_KEY)_key2;

        Transform m = obj.model;
        Mesh mesh = m.GetComponent<MeshFilter>().mesh;
        Mesh mesh1 = m.GetChild(key1.shape_id).GetComponent<MeshFilter>().mesh;
        Mesh mesh2 = m.GetChild(key2.shape_id).GetComponent<MeshFilter>().mesh;

        {
            Vector3[] vertices = mesh.vertices;
            Vector3[] vertices1 = mesh1.vertices;
            Vector3[] vertices2 = mesh2.vertices;

            if (vertices1.Length != vertices.Length || vertices2.Length != vertices.Length)
            {
                return;
            }

            for (int i = 0; i < vertices.Length; ++i)
            {
                vertices[i] = Vector3.Lerp(vertices1[i], vertices2[i], t);
            }
            mesh.vertices = vertices;
        }
        {
            Vector2[] uv = mesh.uv;
            Vector2[] uv1 = mesh1.uv;
            Vector2[] uv2 = mesh2.uv;

            for (int i = 0; i < uv.Length; ++i)
            {
                uv[i] = Vector2.Lerp(uv1[i], uv2[i], t);
            }
            mesh.uv = uv;
        }
    }

    /// <summary>
    /// Applies one sequence step. t goes to each material's _ShapeWeight, and the two key shapes'
    /// UVs go into uv and uv2. Vertices are interpolated only when FLD_OBJ_FLAG_SEQ_VTX is set.
    /// Objects in m_ext_obj receive the same weight.
    /// </summary>
    private int seq_func(FLD_KEY _key1, FLD_KEY _key2, float t, FLD_MAP_OBJ obj)
    {
        FLD_SEQ_KEY key1 = (FLD_SEQ_KEY)_key1;
        FLD_SEQ_KEY key2 = (FLD_SEQ_KEY)_key2;

        Renderer rd = obj.model.GetComponent<Renderer>();
        foreach (Material m in rd.materials) {
            m.SetFloat("_ShapeWeight", t);
        }


        Transform m2 = obj.model;
        Mesh mesh = m2.GetComponent<MeshFilter>().mesh;
        Mesh mesh1 = m2.GetChild(key1.shape_id).GetComponent<MeshFilter>().mesh;
        Mesh mesh2 = m2.GetChild(key2.shape_id).GetComponent<MeshFilter>().mesh;

        if (btst(obj.flag, FLD_OBJ_FLAG_SEQ_VTX))
        {
            Vector3[] vertices = mesh.vertices;
            Vector3[] vertices1 = mesh1.vertices;
            Vector3[] vertices2 = mesh2.vertices;

            // Mismatched vertex counts log diagnostics and skip the rest of the update, including
            // the UV copy below.
            if (vertices1.Length != vertices.Length || vertices2.Length != vertices.Length)
            {
                Debug.Log(vertices.Length);
                Debug.Log(vertices1.Length);
                Debug.Log(vertices2.Length);
                Debug.Log(key1.shape_id);
                Debug.Log(key2.shape_id);
                Debug.Log(obj.model.name);
                return 0;
            }

            for (int i = 0; i < vertices.Length; ++i)
            {
                vertices[i] = Vector3.Lerp(vertices1[i], vertices2[i], t);
            }
            mesh.vertices = vertices;
        }

        mesh.uv = mesh1.uv;
        mesh.uv2 = mesh2.uv;

        if (m_ext_obj != null)
        {
            foreach (Transform trans in m_ext_obj)
            {
                GameObject obj2 = trans.gameObject;
                rd = obj2.GetComponent<Renderer>();
                foreach (Material m in rd.materials)
                {
                    m.SetFloat("_ShapeWeight", t);
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// Runs the plain sequence update, then applies the key's transform offsets the same way
    /// pmv_func does. Clearing dirty keeps Update from overwriting the pose with the stored values.
    /// </summary>
    private int seq_srt_func(FLD_KEY _key1, FLD_KEY _key2, float t, FLD_MAP_OBJ obj)
    {
        FLD_SEQ_KEY_SRT key1 = (FLD_SEQ_KEY_SRT)_key1;
        FLD_SEQ_KEY_SRT key2 = (FLD_SEQ_KEY_SRT)_key2;

        seq_func(_key1, _key2, t, obj);

        obj.model.transform.localPosition = (obj.pos + Vector3.Lerp(key1.pos, key2.pos, t));
        obj.model.transform.localScale = Vector3.Scale(obj.scl, Vector3.Lerp(key1.scl, key2.scl, t));
        obj.model.transform.localRotation = rotateXZY(obj.rot + Vector3.Lerp(key1.rot, key2.rot, t));
        obj.dirty = 0;

        return 0;
    }

    /// <summary>
    /// Interpolates the diffuse color, tints it with m_color, and writes it into both _OrgColor and
    /// color of every collected material.
    /// </summary>
    private int sra_func(FLD_KEY _key1, FLD_KEY _key2, float t, FLD_MOTION mot)
    {
        FLD_SRA_KEY key1 = (FLD_SRA_KEY)_key1;
        FLD_SRA_KEY key2 = (FLD_SRA_KEY)_key2;

        Color c = Color.Lerp(key1.diffuse, key2.diffuse, t);
        c *= m_color;

        for (int i = 0; i < mot.mtl_list.Count; ++i)
        {
            Material m = (Material)mot.mtl_list[i];
            m.SetColor("_OrgColor", c);
            m.color = c;
        }

        return 0;
    }

    /// <summary>
    /// Poses the model from the stored transform plus the interpolated key. Position adds, scale
    /// multiplies per component, and rotation adds Euler angles before conversion. Example: scl (2,
    /// 2, 2) with key scl (1, 0.5, 1) gives (2, 1, 2). Clearing dirty stops fld_set_obj_matrix from
    /// undoing the pose this frame.
    /// </summary>
    private int pmv_func(FLD_KEY _key1, FLD_KEY _key2, float t, FLD_MAP_OBJ obj)
    {
        FLD_PMV_KEY key1 = (FLD_PMV_KEY)_key1;
        FLD_PMV_KEY key2 = (FLD_PMV_KEY)_key2;

        obj.model.transform.localPosition = (obj.pos + Vector3.Lerp(key1.pos, key2.pos, t));
        obj.model.transform.localScale = Vector3.Scale(obj.scl, Vector3.Lerp(key1.scl, key2.scl, t));
        obj.model.transform.localRotation = rotateXZY(obj.rot + Vector3.Lerp(key1.rot, key2.rot, t));
        obj.dirty = 0;

        return 0;
    }

    /// <summary>
    /// Like pmv_func, except the key position is transformed by the placement's own position,
    /// rotation and scale, so it moves in the object's local frame. Example: pos (10, 0, 0), no
    /// rotation, scale 2 and key pos (1, 0, 0) give (12, 0, 0).
    /// </summary>
    private int c_pmv_func(FLD_KEY _key1, FLD_KEY _key2, float t, FLD_MAP_OBJ obj)
    {
        FLD_PMV_KEY key1 = (FLD_PMV_KEY)_key1;
        FLD_PMV_KEY key2 = (FLD_PMV_KEY)_key2;

        Matrix4x4 m = Matrix4x4.TRS(obj.pos, rotateXZY(obj.rot), obj.scl);
        
        obj.model.transform.localPosition = m.MultiplyPoint(Vector3.Lerp(key1.pos, key2.pos, t));
        obj.model.transform.localScale = Vector3.Scale(obj.scl, Vector3.Lerp(key1.scl, key2.scl, t));
        obj.model.transform.localRotation = rotateXZY(obj.rot + Vector3.Lerp(key1.rot, key2.rot, t));
        obj.dirty = 0;

        return 0;
    }

    /// <summary>
    /// Steps the PMV motion of placement no unless it is hidden through the table, has
    /// FLD_OBJ_FLAG_SKIP, or has no PMV. Common motions step through the object's clone with the
    /// CPMV apply function. A paused object gets its pose without a frame advance.
    /// </summary>
    private void update_pmv_one(int no)
    {
        FLD_MAP_OBJ obj = m_map_objs[no];
        if (m_obj_tbl[no] == -1)
        {
            return;
        }

        if (btst(obj.flag, FLD_OBJ_FLAG_SKIP))
        {
            return;
        }

        if (obj.pmv_id < 0)
        {
            return;
        }

        FLD_MOTION pmv = m_pmv_mot[obj.pmv_id];

        if (btst(pmv.flag, FLD_MOTION_COMMON))
        {
            pmv = obj.m_motion;
        }

        if (btst(obj.flag, FLD_OBJ_FLAG_PAUSE))
        {
            bset(ref pmv.flag, FLD_MOTION_PAUSE);

            if (btst(pmv.flag, FLD_MOTION_COMMON))
            {
                fld_motion_update(pmv, KEY_TYPE.CPMV, obj);
            }
            else
            {
                fld_motion_update(pmv, KEY_TYPE.PMV, obj);
            }
            bclr(ref pmv.flag, FLD_MOTION_PAUSE);
        }
        else
        {
            if (btst(pmv.flag, FLD_MOTION_COMMON))
            {
                fld_motion_update(pmv, KEY_TYPE.CPMV, obj);
            }
            else
            {
                fld_motion_update(pmv, KEY_TYPE.PMV, obj);
            }
        }
    }

    /// <summary>
    /// Steps the camera motion for slot idx. Numbers are 1-based, so 0 or a number above the count
    /// does nothing. After either slot is stepped, Camera.main is placed from the slot 0 values.
    /// </summary>
    private void update_emv(int idx)
    {
        int no = m_camera_no[idx];
        if (m_emv_mot == null || no == 0)
        {
            return;
        }
        if (no > m_emv_mot.Length)
        {
            return;
        }

        FLD_MOTION emv = m_emv_mot[no - 1];

        s_camera_idx = idx;
        fld_motion_update(emv, KEY_TYPE.EMV, null);
        Camera.main.transform.position = m_x32_camera_pos[0];
        Camera.main.transform.LookAt(m_x32_camera_tag[0], m_x32_camera_vec[0]);
    }

    private void update_pmv()
    {
        if (m_pmv_mot == null)
        {
            return;
        }
        for (int i = 0; i < m_map.mobj; ++i)
        {
            update_pmv_one(i);
        }
    }

    /// <summary>
    /// Prepares a visible sequence object. Its materials switch to shape shaders, and its base mesh
    /// vertices are compared with each shape child's. Any difference sets FLD_OBJ_FLAG_SEQ_VTX so
    /// that seq_func interpolates vertices; otherwise only UVs and weights change.
    /// </summary>
    private void init_seq_sub(int idx)
    {
        FLD_MAP_OBJ obj = m_map_objs[idx];
        if (obj.seq_obj_id < 0)
        {
            return;
        }
        FLD_SEQ_OBJ seq_obj = m_seq_obj[obj.seq_obj_id];
        if (seq_obj.seq_id < 0)
        {
            return;
        }

        if (m_obj_tbl[idx] == -1)
        {
            return;
        }

        Renderer r = obj.model.GetComponent<Renderer>();
        foreach (Material m in r.materials)
        {
            init_material(m, true);
        }

        Transform model = obj.model;
        Mesh mesh = model.GetComponent<MeshFilter>().mesh;
        bool no_linear = false;

        Vector3[] v0 = mesh.vertices;
        for (int i = 0; i < model.childCount; ++i)
        {
            if (no_linear)
            {
                break;
            }

            Transform target = model.GetChild(i);
            Mesh mesh2 = target.GetComponent<MeshFilter>().mesh;
            Vector3[] v1 = mesh2.vertices;
            for (int j = 0; j < v1.Length; ++j)
            {
                if (v0[j] != v1[j])
                {
                    no_linear = true;
                    break;
                }
            }
        }

        if (no_linear)
        {
            obj.flag |= FLD_OBJ_FLAG_SEQ_VTX;
        }
    }

    private void init_seq()
    {
        if (m_seq_obj == null)
        {
            return;
        }

        for (int i = 0; i < m_map.mobj; ++i)
        {
            init_seq_sub(i);
        }
    }

    /// <summary>
    /// Steps one object's sequence group. The group motion is shared, so the object's counters are
    /// loaded into it, it is stepped, and the results are saved back. This lets several objects
    /// play one group at different points.
    /// </summary>
    private void update_seq_one(int idx)
    {
        FLD_MAP_OBJ obj = m_map_objs[idx];
        if (obj.seq_obj_id < 0)
        {
            return;
        }

        FLD_SEQ_OBJ seq_obj = m_seq_obj[obj.seq_obj_id];
        if (seq_obj.seq_id < 0)
        {
            return;
        }
        if (m_obj_tbl[idx] == -1)
        {
            return;
        }

        FLD_MOTION seq = ((FLD_SEQ_DATA)m_seq_data[seq_obj.seq_id]).grp[seq_obj.grp_id];
        seq.start_delay = seq_obj.start_delay;
        seq.repeat_delay = seq_obj.repeat_delay;
        seq.repeat_num = seq_obj.repeat_num;
        seq.cur_frame = seq_obj.cur_frame;
        seq._repeat_num = seq_obj._repeat_num;

        // nkeyを退避し最後に元の数値に戻す
        int nkey = seq.nkey;

        // A looped sequence rewrites the last key's shape so the final segment blends into key 0
        // when the object has FLD_OBJ_FLAG_LOOP, or holds the second-last shape otherwise. This
        // rewrite changes the shared key array. Without LOOP on the motion, nkey shrinks by one
        // for this step, so the last key is never reached.
        if (btst(seq.flag, FLD_MOTION_LOOP))
        {
            if (btst(seq.flag, FLD_MOTION_EX_SEQ))
            {
                int orgFrame = seq.key[seq.nkey - 1].frame;

                FLD_SEQ_KEY_SRT src;
                if (btst(obj.flag, FLD_OBJ_FLAG_LOOP))
                {
                    src = (FLD_SEQ_KEY_SRT)seq.key[0];
                }
                else
                {
                    src = (FLD_SEQ_KEY_SRT)seq.key[seq.nkey - 2];
                }

                // The SRT case builds a new key copied from the source and keeps the last key's
                // own frame, so the last key does not become the same object as the source key.
                FLD_SEQ_KEY_SRT dst = new FLD_SEQ_KEY_SRT();
                dst.shape_id = src.shape_id;
                dst.pos = src.pos;
                dst.rot = src.rot;
                dst.scl = src.scl;
                seq.key[seq.nkey - 1] = dst;

                seq.key[seq.nkey - 1].frame = orgFrame;
            }
            else
            {
                Int32 shape_id;
                if (btst(obj.flag, FLD_OBJ_FLAG_LOOP))
                {
                    shape_id = ((FLD_SEQ_KEY)(seq.key[0])).shape_id;
                }
                else
                {
                    shape_id = ((FLD_SEQ_KEY)(seq.key[seq.nkey - 2])).shape_id;
                }
                ((FLD_SEQ_KEY)(seq.key[seq.nkey - 1])).shape_id = shape_id;
            }
        }
        else
        {
            // 最終シェイプデータをナシに
            seq.nkey--;
        }

        KEY_TYPE ktype;
        if (btst(seq.flag, FLD_MOTION_EX_SEQ))
        {
            ktype = KEY_TYPE.SEQ_SRT;
        }
        else
        {
            ktype = KEY_TYPE.SEQ;
        }

        if (btst(obj.flag, FLD_OBJ_FLAG_PAUSE))
        {
            bset(ref seq.flag, FLD_MOTION_PAUSE);
            fld_motion_update(seq, ktype, obj);
            bclr(ref seq.flag, FLD_MOTION_PAUSE);
        }
        else
        {
            fld_motion_update(seq, ktype, obj);
        }

        // Saving the counters back and restoring nkey must follow the step, because the next
        // object that shares this group loads its own values.
        seq_obj.start_delay = seq.start_delay;
        seq_obj.repeat_delay = seq.repeat_delay;
        seq_obj.repeat_num = seq.repeat_num;
        seq_obj.cur_frame = (Int16)seq.cur_frame;
        seq_obj._repeat_num = (Int16)seq._repeat_num;

        seq.nkey = (Int16)nkey;
    }


    private void update_seq()
    {
        if (m_seq_obj == null)
        {
            return;
        }

        for (int i = 0; i < m_map.mobj; ++i)
        {
            update_seq_one(i);
        }
    }

    /// <summary>
    /// Replaces the main texture of every material on the bound placement whose texture name
    /// contains pal_name, using palette frame key. Any extension after the last dot is removed from
    /// the name before the check.
    /// </summary>
    private void set_palette_data(FLD_PLP_DATA plp_data, FLD_PAM_DATA pam_data, int key)
    {
        FLD_MAP_OBJ obj = m_map_objs[plp_data.obj_id];
        Renderer r = obj.model.GetComponent<Renderer>();
        foreach (Material m in r.materials)
        {
            if (m.mainTexture != null)
            {
                string name = m.mainTexture.name;
                Int32 extPos = name.LastIndexOf('.');
                if (extPos > 0)
                {
                    name = name.Substring(0, extPos);
                }
                if (name.IndexOf(plp_data.pal_name) != -1)
                {
                    m.mainTexture = pam_data.clut[key].texture;
                }
            }
        }
    }

    /// <summary>
    /// Applies palette frames, then advances every palette animation. Palettes tied to another
    /// event are forced to key 0, and unbound ones use their current key. Palettes tied to the
    /// active event are skipped in the first pass and applied in the second, so they win when
    /// several entries share a placement.
    /// </summary>
    private void update_plp()
    {
        if (m_plp_data == null || m_pam_data == null)
        {
            return;
        }

        for (int i = 0; i < m_plp_data.Length; ++i)
        {
            FLD_PLP_DATA plp_data = m_plp_data[i];
            FLD_PAM_DATA pam_data = m_pam_data[plp_data.pam_id];
            int key = pam_data._cur_key;

            if (plp_data.event_id > 0)
            {
                if (plp_data.event_id != m_event_anim_id)
                {
                    key = 0;
                }
                else
                {
                    continue;
                }
            }

            set_palette_data(plp_data, pam_data, key);
        }

        if (m_event_anim_id > 0)
        {
            for (int i = 0; i < m_plp_data.Length; ++i)
            {
                FLD_PLP_DATA plp_data = m_plp_data[i];
                if (plp_data.event_id == m_event_anim_id)
                {
                    FLD_PAM_DATA pam_data = m_pam_data[plp_data.pam_id];
                    set_palette_data(plp_data, pam_data, pam_data._cur_key);
                }
            }
        }

        // Each palette advances by the frame step and moves to the next entry once the current
        // entry's length is reached, wrapping at nclut. Example: with length 6 and step 2, the key
        // advances on the third call and _cur_frame returns to 0.
        for (int i = 0; i < m_pam_data.Length; ++i)
        {
            FLD_PAM_DATA pam_data = m_pam_data[i];
            Int16 frame = pam_data.clut[pam_data._cur_key].frame;

            pam_data._cur_frame += (Int16)s_seq_frame_rate_step;

            if (pam_data._cur_frame >= frame)
            {
                pam_data._cur_frame -= frame;
                pam_data._cur_key++;

                if (pam_data._cur_key >= pam_data.nclut)
                {
                    pam_data._cur_key = 0;
                }
            }
        }

        bset(ref m_flags, FLG_FLD_NEED_PALETTE_SEND);
    }

    /// <summary>
    /// Steps SRA motions that have no event binding, meaning obj_id 0 or less, and those bound to
    /// the active event.
    /// </summary>
    private void update_sra()
    {
        if (m_sra_mot == null)
        {
            return;
        }
        for (int i = 0; i < m_sra_mot.Length; ++i)
        {
            FLD_MOTION mot = m_sra_mot[i];
            if (mot.obj_id <= 0 || mot.obj_id == m_event_anim_id)
            {
                fld_motion_update(mot, KEY_TYPE.SRA, null);
            }
        }
    }

    /// <summary>
    /// Rebuilds each material's visible color as _OrgColor times m_color every frame, so tints and
    /// alpha set through _OrgColor take effect.
    /// </summary>
    private void update_material_color()
    {
        Renderer[] rs = m_root_obj.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in rs)
        {
            foreach (Material m in r.materials)
            {
                Color c = m.GetColor("_OrgColor");
                m.color = c * m_color;
            }
        }
    }

    private void obj_visible(FLD_MAP_OBJ obj, bool sw)
    {
        obj.model.gameObject.active = sw;
    }
    /// <summary>
    /// Per-frame driver. Nested fields update first, even when this field is paused or no camera
    /// exists. Cameras, colors, PMV, sequences, palettes and SRA then step in that order, and
    /// finally visibility and pending dirty transforms are applied.
    /// </summary>
    public void Update()
    {
        Camera camera = Camera.main;

        if (m_fld_out != null)
        {
            foreach (FLD_OUT fld_out in m_fld_out)
            {
                fld_out.m_fld.Update();
            }
        }        

        if (camera == null || btst(m_flags, FLG_FLD_PAUSE))
        {
            return;
        }

        if (m_fld_model == null)
        {
            return;
        }

        s_seq_frame_rate_step = m_frame_rate_speed;

        update_emv(0);
        // The second slot is stepped only when it selects a different camera; otherwise it mirrors
        // slot 0.
        if (m_camera_no[0] != m_camera_no[1])
        {
            update_emv(1);
        }
        else
        {
            m_x32_camera_pos[1] = m_x32_camera_pos[0];
            m_x32_camera_tag[1] = m_x32_camera_tag[0];
            m_x32_camera_vec[1] = m_x32_camera_vec[0];
        }

        // Material colors are rebuilt before update_sra, so SRA colors written this frame are not
        // replaced until the next Update.
        update_material_color();
        update_pmv();
        update_seq();
        update_plp();
        update_sra();

        for (int i = 0; i < m_map_objs.Length; ++i)
        {
            FLD_MAP_OBJ obj = m_map_objs[i];

            // A table entry of -1 hides the object, and FLD_OBJ_FLAG_ONOFF hides it whatever the
            // table says.
            obj_visible(obj, (m_obj_tbl[i] != -1));
            if (btst(obj.flag, FLD_OBJ_FLAG_ONOFF))
            {
                obj_visible(obj, false);
            }

            // Pending setter changes reach the Transform here, after the motions; a motion that
            // posed the object has already cleared dirty.
            if (obj.dirty != 0)
            {
                fld_set_obj_matrix(obj);
            }
        }
    }

    /// <summary>
    /// Reads n motions: first a table of n offsets, then each motion after seeking to its offset.
    /// SRA motions begin with a material name followed by 32 skipped bytes. The fixed header
    /// follows, then nkey keys whose layout depends on key_type and, for sequences, on
    /// FLD_MOTION_EX_SEQ.
    /// </summary>
    private FLD_MOTION[] ReadMotion(ChunkFile file, int n, KEY_TYPE key_type)
    {
        FLD_MOTION[] fm = new FLD_MOTION[n];
        Int32[] pos = new Int32[n];

        for (int i = 0; i < n; ++i)
        {
            pos[i] = file.ReadInt32();
            fm[i] = new FLD_MOTION();
        }

        for (int i = 0; i < n; ++i)
        {
            file.fseek(pos[i]);
            FLD_MOTION fmi = fm[i];

            if (key_type == KEY_TYPE.SRA)
            {
                fmi.mtl_name = file.getString(-1);
                file.skip(32);
            }

            fmi.flag = file.ReadInt16();
            fmi.nkey = file.ReadInt16();
            fmi.repeat_num = file.ReadInt16();
            fmi.start_delay = file.ReadInt16();
            fmi.repeat_delay = file.ReadInt16();
            fmi.key_size = file.ReadInt16();
            fmi.cur_frame = file.ReadInt32();
            fmi.end_frame = file.ReadInt32();
            fmi.obj_id = file.ReadInt32();
            fmi._start_delay = file.ReadInt32();
            fmi._repeat_num = file.ReadInt32();

            fmi.key = new FLD_KEY[fmi.nkey];
            switch (key_type)
            {
            case KEY_TYPE.EMV:
                for (int j = 0; j < fmi.key.Length; ++j)
                {
                    FLD_EMV_KEY emv = new FLD_EMV_KEY();
                    emv.frame = file.ReadInt32();
                    emv.pos = file.readPosition();
                    emv.tag = file.readPosition();
                    emv.vec = file.readPosition();
                    fmi.key[j] = emv;
                }
                break;

            case KEY_TYPE.PMV:
                for (int j = 0; j < fmi.key.Length; ++j)
                {
                    FLD_PMV_KEY pmv = new FLD_PMV_KEY();
                    pmv.frame = file.ReadInt32();
                    pmv.pos = file.readPosition();
                    pmv.rot = file.readRotation();
                    pmv.scl = file.readVector3();
                    fmi.key[j] = pmv;
                }
                break;

            case KEY_TYPE.SEQ:
                if (btst(fmi.flag, FLD_MOTION_EX_SEQ))
                {
                    for (int j = 0; j < fmi.key.Length; ++j)
                    {
                        FLD_SEQ_KEY_SRT sks = new FLD_SEQ_KEY_SRT();
                        sks.frame = file.ReadInt32();
                        sks.shape_id = file.ReadInt32();
                        sks.pos = file.readPosition();
                        sks.rot = file.readRotation();
                        sks.scl = file.readVector3();
                        fmi.key[j] = sks;
                    }
                }
                else
                {
                    for (int j = 0; j < fmi.key.Length; ++j)
                    {
                        FLD_SEQ_KEY sks = new FLD_SEQ_KEY();
                        sks.frame = file.ReadInt32();
                        sks.shape_id = file.ReadInt32();
                        fmi.key[j] = sks;
                    }
                }
                break;

            case KEY_TYPE.SRA:
                for (int j = 0; j < fmi.key.Length; ++j)
                {
                    FLD_SRA_KEY sra = new FLD_SRA_KEY();
                    sra.frame = file.ReadInt32();
                    sra.amb = file.readColorf();
                    sra.diffuse = file.readColorf();
                    sra.spec = file.readColorf();
                    sra.emissive = file.readColorf();
                    fmi.key[j] = sra;
                }
                break;
            }
        }
        return fm;
    }

    /// <summary>
    /// BilinearFilterオン オフチェンジ
    /// </summary>
    /// <param name="sw"></param>
    public void SetBilinearFilter(bool sw)
    {
        // Switches every placement texture and every loaded palette frame between bilinear and
        // point filtering.
        FilterMode mode = sw ?FilterMode.Bilinear : FilterMode.Point;

        for (int i = 0; i < m_map_objs.Length; ++i)
        {
            FLD_MAP_OBJ mdl = m_map_objs[i];
            Renderer r = mdl.model.GetComponent<Renderer>();

            foreach (Material m in r.materials)
            {
                if (m.mainTexture != null)
                {
                    m.mainTexture.filterMode = mode;
                }
            }
        }

        if (m_plp_data != null && m_pam_data != null)
        {
            for (int i = 0; i < m_plp_data.Length; ++i)
            {
                FLD_PLP_DATA plp = m_plp_data[i];
                FLD_PAM_DATA pam = m_pam_data[plp.pam_id];

                for (int j = 0; j < pam.clut.Length; ++j)
                {
                    FLD_PAM pal = pam.clut[j];
                    if (pal.texture != null)
                    {
                        pal.texture.filterMode = mode;
                    }
                }
            }
        }
    }
    public bool Load(string fname)
    {
        return LoadEx(fname, false);
    }

    /// <summary>
    /// Loads field fname, replacing any previous one. A child load gets a bare root object, while a
    /// top-level load instantiates the FldDrawer prefab and links it back. The .fld Transform is
    /// optional but the .map asset is required; without it, false is returned after the root and
    /// model have been created. Chunks are parsed in file order, and init_fld builds the scene at
    /// the end.
    /// </summary>
    public bool LoadEx(string fname, bool is_child)
    {
        Term();

        m_data_path = fname;
        if(is_child)
        {
            m_root_obj = new GameObject(m_data_path);
        }
        else
        {
            m_root_obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/FldDrawer"));
            FLdDrawer fd = m_root_obj.GetComponent<FLdDrawer>();
            fd.m_fld = this;
        }
        m_resouce = Resources.Load(fname + ".fld", typeof(Transform));

        if (m_resouce != null)
        {
            m_fld_model = (Transform)UnityEngine.Object.Instantiate((Transform)m_resouce);
            init_model(m_fld_model);
        }
        // For fields whose path contains fire, SetMaterialColor accepts only black.
        if (fname.IndexOf("fire") != -1)
        {
            m_no_change_color = true;
        }

        TextAsset ta = Resources.Load(fname + ".map") as TextAsset;
        if (ta == null)
        {
            Debug.LogError(fname + "not found");
            return false;
        }

        System.IO.Stream stream = new System.IO.MemoryStream(ta.bytes);
        ChunkFile file = new ChunkFile(stream);

        // Each chunk is dispatched by its id string. The empty cases are recognised ids whose data
        // is not read, and unknown ids are logged.
        while (file.nextChunk())
        {
            switch (file.getIDString())
            {
            case "FHDR":
                break;

            // Placement records are read with fixed skips between fields. A block of 4 bytes per
            // placement is skipped before the id table, which is shared between m_obj_tbl and
            // m_map.tbl.
            case "FMAP":
                m_map = new FLD_MAP();
        		m_map.nobj = file.ReadInt32();
        		m_map.mobj = file.ReadInt32();
        		m_map.flag = file.ReadInt32();
				file.skip(8);
				m_map.merge_flg = file.ReadInt32() != 0;
				m_map_objs = new FLD_MAP_OBJ[m_map.mobj];
        		for(Int32 i = 0; i < m_map.mobj; ++i )
        		{
                    FLD_MAP_OBJ obj = new FLD_MAP_OBJ();
                    m_map_objs[i] = obj;
                    obj.pos = file.readPosition();
        			obj.id = file.ReadInt32();
                    obj.rot = file.readRotation();
        			obj.mdl_id = file.ReadInt16();
        			obj.common_id = file.ReadInt16();
                    obj.scl = file.readVector3();
        			obj.uid = file.ReadInt32();
        			obj.flag = file.ReadInt32();
        			obj.priority = file.ReadInt32();
					file.skip(4);
					file.skip(4);
					obj.seq_obj_id = file.ReadInt16();
        			obj.pmv_id  = file.ReadInt16();
        			obj.org_mdl_id = file.ReadInt16();
        			obj.org_seq_id = file.ReadInt16();
        			obj.org_pmv_id = file.ReadInt16();
        			obj.canim_id  = file.ReadInt16();
        			obj.canim_no = file.ReadInt16();
        			obj.btest = file.ReadInt16();
        		}
				file.skip(4*m_map.mobj);
                m_obj_tbl = new short[m_map.mobj];
        		for(Int32 i = 0; i < m_obj_tbl.Length; ++i)
        		{
                    m_obj_tbl[i] = file.ReadInt16();
        		}
                m_map.tbl = m_obj_tbl;

                m_map.obj = m_map_objs;
                break;

            // Model entries: the name length comes before the name, followed by display size, two
            // shape ids and a time value.
            case "FMDL":
                m_model_num = file.ReadInt32();
                file.skip(4);
                m_model_data = new FLD_MDL_DATA[m_model_num];
                for (int i = 0; i < m_model_num; ++i)
                {
                    FLD_MDL_DATA mdl_data = new FLD_MDL_DATA();
                    m_model_data[i] = mdl_data;
                    file.skip(12);
                    mdl_data.flag = file.ReadInt32();
                    file.skip(4);
                    mdl_data.common_id = file.ReadInt32();
                    Int32 _size = file.ReadInt32();
                    mdl_data.name = file.getString(_size);
                    file.skip(4);

                    mdl_data.display_size = file.ReadInt32();
                    mdl_data.shape_id1 = file.ReadInt32();
                    mdl_data.shape_id2 = file.ReadInt32();
                    mdl_data.time = file.ReadSingle();
                }
                break;

            case "FETC": 
                m_etc = new FLD_MAP_ETC();
                m_etc.bg_color = file.readColor();
                m_etc.fov = file.readFX32();
                m_etc.height = file.readFX32();
                m_etc.dist = file.readFX32();
                m_etc.limit_r = file.readFX32();
                m_etc.limit_l = file.readFX32();
                m_etc.limit_u = file.readFX32();
                m_etc.limit_d = file.readFX32();
                break;

            case "FLGT":
                break;

            case "FFOG": 
                break;

            // Sequence records of nine 16-bit fields, each followed by 2 skipped bytes.
            case "FSEQ":
                Int32 num = file.ReadInt32();
                m_seq_obj = new FLD_SEQ_OBJ[num];
                for (int i = 0; i < num; ++i)
                {
                    FLD_SEQ_OBJ seq_obj = new FLD_SEQ_OBJ();
                    m_seq_obj[i] = seq_obj;
                    seq_obj.obj_id = file.ReadInt16();
                    seq_obj.seq_id = file.ReadInt16();
                    seq_obj.grp_id = file.ReadInt16();
                    seq_obj.start_delay = file.ReadInt16();
                    seq_obj.repeat_delay = file.ReadInt16();
                    seq_obj.repeat_num = file.ReadInt16();
                    seq_obj._start_delay = file.ReadInt16();
                    seq_obj._repeat_num = file.ReadInt16();
                    seq_obj.cur_frame = file.ReadInt16();
                    file.skip(2);
                }
                break;

            // Each FSQD chunk appends one entry, so seq_id equals the chunk's position among FSQD
            // chunks.
            case "FSQD":
                if (m_seq_data == null)
                {
                    m_seq_data = new ArrayList();
                }

                FLD_SEQ_DATA seqd = new FLD_SEQ_DATA();
                seqd.ngrp = file.ReadInt32();
                seqd.grp = ReadMotion(file, seqd.ngrp, KEY_TYPE.SEQ);
                m_seq_data.Add(seqd);
                break;

            case "FPMV":
                Int32 npmv = file.ReadInt32();
                m_pmv_mot = ReadMotion(file, npmv, KEY_TYPE.PMV);
                break;

            case "FEMV":
                Int32 nemv = file.ReadInt32();
                m_emv_mot = ReadMotion(file, nemv, KEY_TYPE.EMV);
                break;

            // Offsets come first, then each palette animation is read at its offset. Only the
            // frame length of each palette frame is kept, and the palette bytes are skipped, with
            // a size chosen by FLG_PAM_256.
            case "FPAM":
                Int32 pam_count = file.ReadInt32();
                Int32[] pam_pos = new Int32[pam_count];
                m_pam_data = new FLD_PAM_DATA[pam_count];

                for(int i = 0; i < pam_count; ++i)
                {
                    pam_pos[i] = file.ReadInt32();
                    m_pam_data[i] = new FLD_PAM_DATA();
                }
                for (int i = 0; i < pam_count; ++i)
                {
                    file.fseek(pam_pos[i]);
                    FLD_PAM_DATA pam_data = m_pam_data[i];
                    pam_data._cur_frame = file.ReadInt16();
                    pam_data._cur_key = file.ReadInt16();
                    pam_data.nclut = file.ReadInt16();
                    pam_data.flag = file.ReadInt16();

                    pam_data.clut = new FLD_PAM[pam_data.nclut];
                    for (int j = 0; j < pam_data.nclut; ++j)
                    {
                        pam_data.clut[j] = new FLD_PAM();
                        pam_data.clut[j].frame = file.ReadInt16();
                        if (btst(pam_data.flag, FLG_PAM_256))
                        {
                            file.skip(32 * 16);
                        }
                        else
                        {
                            file.skip(32);
                        }
                    }
                }
                break;

            // Palette bindings: a name string and 16 skipped bytes, then the palette animation id,
            // event id and placement id.
            case "FPLP" :
                Int32 plp_count = file.ReadInt32();
                m_plp_data = new FLD_PLP_DATA[plp_count];
                for (int i = 0; i < plp_count; ++i)
                {
                    FLD_PLP_DATA plp = new FLD_PLP_DATA();
                    m_plp_data[i] = plp;
                    plp.pal_name = file.getString(-1);
                    file.skip(16);
                    plp.pam_id = file.ReadByte();
                    plp.event_id = file.ReadByte();
                    plp.obj_id = file.ReadInt16();
                    file.skip(4);
                }
                break;

            case "FPTX":
                break;

            case "FCRT":
                break;

            case "FCRS":
                break;

            case "FTEX":
                break;

            case "FTTL":
                break;

            // Event ranges: start is included and end is excluded, as SetEventAnimation uses them.
            // m_ean holds structs, so its elements need no allocation.
            case "FEAN":
                Int32 ean_count = file.ReadInt32();
                file.skip(4);

                m_ean = new FLD_EVENT_ANIM_DATA[ean_count];
                for (int i = 0; i < ean_count; ++i)
                {
                    m_ean[i].start = file.ReadInt16();
                    m_ean[i].end = file.ReadInt16();
                }
                break;

            case "FATB":
                break;

            case "FNAM":
                break;

            // All table counts come first, then the entries of every table follow in order.
            case "FCAN":
                Int32 ctbl_count = file.ReadInt32();
                m_canim = new FLD_COMMON_ANIM_TBL[ctbl_count];
                for (int i = 0; i < ctbl_count; ++i)
                {
                    FLD_COMMON_ANIM_TBL ctbl = new FLD_COMMON_ANIM_TBL();
                    m_canim[i] = ctbl;
                    ctbl.ndata = file.ReadInt32();
                    file.skip(4);
                    ctbl.data = new FLD_COMMON_ANIM_DATA[ctbl.ndata];
                }

                for (int i = 0; i < ctbl_count; ++i)
                {
                    FLD_COMMON_ANIM_TBL ctbl = m_canim[i];
                    ctbl.data = new FLD_COMMON_ANIM_DATA[ctbl.ndata];

                    for (int j = 0; j < ctbl.ndata; ++j)
                    {
                        FLD_COMMON_ANIM_DATA cdata = new FLD_COMMON_ANIM_DATA();
                        ctbl.data[j] = cdata;
                        cdata.mdl_id = file.ReadInt16();
                        cdata.seq_obj_id = file.ReadInt16();
                        cdata.pmv_id = file.ReadInt16();
                        cdata.pad = file.ReadInt16();
                    }
                }
                break;

            case "FSRA":
                Int32 sra_count = file.ReadInt32();
                m_sra_mot = ReadMotion(file, sra_count, KEY_TYPE.SRA);
                break;

            default:
                Debug.LogError("ChunkError:" + file.getIDString());
                break;
            }
        }
        // init_fld runs only after every chunk is read, because it needs placements, models,
        // palettes and sequence data together.
        init_fld();

        // 念の為アセットデータを解放
        Resources.UnloadAsset(ta);

        return true;
    }

    /// <summary>
    /// Writes a table entry and ignores ids outside the placement array. A value of -1 hides the
    /// object from accessors and updates.
    /// </summary>
    private void ChangeMapTable(short tbl_id, short obj_id)
    {
        if (tbl_id < 0 || tbl_id >= m_map_objs.Length)
        {
            return;
        }
        m_obj_tbl[tbl_id] = obj_id;
    }

    /// <summary>
    /// Reconciles a placement record with its Transform according to the dirty bits. FX32 bits copy
    /// the Transform's world position, local scale or world rotation into the record; otherwise ORG
    /// bits push the record into the local transform. All bits are cleared afterwards.
    /// </summary>
    private void fld_set_obj_matrix(FLD_MAP_OBJ obj)
    {
        Transform t = obj.model;
        if ((obj.dirty & FLD_OBJ_MODEL_DIRTY_POS_FX32) != 0)
        {
            obj.pos = t.position;
        }
        else if ((obj.dirty & FLD_OBJ_MODEL_DIRTY_POS_ORG) != 0)
        {
            t.localPosition = obj.pos;
        }

        if ((obj.dirty & FLD_OBJ_MODEL_DIRTY_SCL_FX32) != 0)
        {
            obj.scl = t.localScale;
        }
        else if ((obj.dirty & FLD_OBJ_MODEL_DIRTY_SCL_ORG) != 0)
        {
            t.localScale = obj.scl;
        }

        if ((obj.dirty & FLD_OBJ_MODEL_DIRTY_ROT_FX32) != 0)
        {
            obj.rot = t.rotation.eulerAngles;
        }
        else if ((obj.dirty & FLD_OBJ_MODEL_DIRTY_ROT_ORG) != 0)
        {
            t.localRotation = rotateXZY(obj.rot);
        }

        obj.dirty = 0;
    }

    /// <summary>
    /// materialの色を変える
    /// </summary>
    public void SetMaterialColor(Color color)
    {
        // The tint is stored for update_material_color and sra_func. With m_no_change_color set,
        // only a color whose RGB is all zero is accepted, for example (0, 0, 0, 1).
        if (!m_no_change_color)
        {
            m_color = color;
        }
        else
        {
            if (color.r == 0 && color.g == 0 && color.b == 0)
            {
                m_color = color;
            }
        }
    }

    /// <summary>
    /// meshの頂点カラーをcolorで上書き
    /// </summary>
    public void SetVertexColor(Color color)
    {
        // Overwrites every vertex color of every mesh under the root.
        MeshFilter[] mfs = m_root_obj.GetComponentsInChildren<MeshFilter>();

        foreach (MeshFilter mf in mfs)
        {
            Color[] v = mf.mesh.colors;
            for (int i = 0; i < v.Length; ++i)
            {
                v[i] = color;
            }
            mf.mesh.colors = v;
        }
    }

    /// <summary>
    /// MeshRendererを無効にし、GraphicsクラスのDrawMeshで直接描画する
    /// </summary>
    public void Draw()
    {
        // Disables each MeshRenderer and submits one Graphics.DrawMesh per submesh with that
        // renderer's material. Graphics.DrawMesh draws for a single frame, so this must be called
        // every frame to keep the field visible.
        MeshRenderer[] mmrs = m_root_obj.GetComponentsInChildren<MeshRenderer>();

        foreach (MeshRenderer mr in mmrs)
        {
            mr.enabled = false;

            MeshFilter filter = mr.gameObject.GetComponent<MeshFilter>();
           
            for (int i = 0; i < mr.materials.Length; ++i)
            {
                Graphics.DrawMesh(filter.mesh, mr.gameObject.transform.localToWorldMatrix, mr.materials[i], GS.m_cur_layer, GS.m_cur_camera, i);
            }
        }
    }

    /// <summary>
    /// meshだけのvisibleを変更
    /// </summary>
    /// <param name="sw"></param>
    public void SetVisible(bool sw)
    {
        // Toggles only the renderers and m_visible; animation and Update continue.
        MeshRenderer[]  mmrs = m_root_obj.GetComponentsInChildren<MeshRenderer>();

        foreach (MeshRenderer mr in mmrs)
        {
            mr.enabled = sw;
        }

        m_visible = sw;
    }

    public void SetActive(bool sw)
    {
        if (m_root_obj != null)
        {
            m_root_obj.SetActive(sw);
        }
    }

    /// <summary>
    /// Replaces obj's mesh with copies of its shared mesh placed at each position, with no rotation
    /// and unit scale.
    /// </summary>
    private void mesh_combine(GameObject obj, List<Vector3> pos_list)
    {
        // matrixで大きさや回転を表す為、特に変更しない倍率で固定する
        Vector3 scale = new Vector3(1.0f, 1.0f, 1.0f);

        CombineInstance[] combine = new CombineInstance[pos_list.Count];

        for (int i = 0; i < combine.Length; ++i)
        {
            combine[i].mesh = obj.GetComponent<MeshFilter>().sharedMesh;
            combine[i].transform = Matrix4x4.TRS(pos_list[i], Quaternion.identity, scale);
        }

        obj.gameObject.GetComponent<MeshFilter>().mesh = new Mesh();
        obj.gameObject.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
    }


    /// <summary>
    /// Tiles the first placement's mesh, and each of its child shape meshes, over an nx by ny area
    /// in 4-unit blocks centred on the origin. Sizes round up to multiples of 4: nx 10 becomes 12,
    /// giving x centres -4, 0 and 4.
    /// </summary>
    public void Expand(int nx, int ny, BgMap bg)
    {
        nx = (nx + 3) & ~3;
        ny = (ny + 3) & ~3;

        GameObject globj = m_map_objs[0].model.gameObject;

        List<Vector3> pos_list = new List<Vector3>();

        for (int yy = 0; yy < ny; yy += 4)
        {
            for (int xx = 0; xx < nx; xx += 4)
            {
                Vector3 v = new Vector3(xx + 2 - nx / 2, 0, -(yy + 2 - ny / 2));
                pos_list.Add(v);
            }
        }

        mesh_combine(globj, pos_list);
        for (int i = 0; i < globj.transform.childCount; ++i)
        {
            mesh_combine(globj.transform.GetChild(i).gameObject, pos_list);
        }
    }

    /// <summary>
    /// Clones the first placement's model once per 4 by 4 block in which any cell passes the test
    /// below. The clones are parented under that model and recorded in m_ext_obj so seq_func
    /// updates their shape weight. The temporary source clone is destroyed at the end.
    /// </summary>
    public void Expand_old(int nx, int ny, BgMap bg)
    {
        nx = (nx + 3) & ~3;
        ny = (ny + 3) & ~3;

        m_ext_obj = new List<Transform>();
        Transform org = (Transform)UnityEngine.Object.Instantiate(m_map_objs[0].model);
        for (int yy = 0; yy < ny; yy += 4)
        {
            for (int xx = 0; xx < nx; xx += 4)
            {
                bool found = false;
                for (int i = 0; i < 4; ++i)
                {
                    for (int j = 0; j < 4; ++j)
                    {
                        // Cells inside the grid pass when the second of their three attribute
                        // entries equals 9. Cells outside the grid pass according to bg.m_map_no.
                        int x = xx + i - bg.m_offset_x;
                        int y = yy + j - bg.m_offset_y;
                        if (x >= 0 && y >= 0 && x < FldObject.FLG_FLD_CALC_PALETTE && y < FldObject.FLG_FLD_CALC_PALETTE)
                        {
                            int ptr = y * FldObject.FLG_FLD_CALC_PALETTE * 3 + x * 3;
                            if (bg.m_attr[ptr + 1] == 9)
                            {
                                found = true;
                                break;
                            }
                        }
                        else
                        {
                            switch (bg.m_map_no)
                            {
                            case 27:
                                if (x >= 0)
                                {
                                    found = true;
                                }
                                break;
                            case 459:
                                if (x >= 0)
                                {
                                    found = true;
                                }
                                break;
                            case 443:
                                if (y < FldObject.FLG_FLD_CALC_PALETTE)
                                {
                                    found = true;
                                }
                                break;
                            default:
                                found = true;
                                break;
                            }
                        }
                    }
                    if (found)
                    {
                        break;
                    }
                }
                if (found)
                {
                    Transform obj = (Transform)UnityEngine.Object.Instantiate(org);
                    obj.parent = m_map_objs[0].model.transform;
                    Vector3 pos = obj.transform.localPosition;
                    obj.localScale = new Vector3(1.0001f, 1.0f, 1.0001f);
                    obj.localRotation = Quaternion.identity;
                    pos.x = xx + 2 - nx / 2;
                    pos.z = -(yy + 2 - ny / 2);
                    obj.localPosition = pos;
                    m_ext_obj.Add(obj);
                }
            }
        }
        destroy_obj(org.gameObject);
    }

    /// <summary>
    /// Restarts the sequence and PMV counters of every table entry and also resets the nested
    /// fields.
    /// </summary>
    public void ResetAnime()
    {
        for (int i = 0; i < m_map.mobj; ++i)
        {
            MapObjAnimReset(i);
            if (m_fld_out != null)
            {
                foreach (FLD_OUT fld_out in m_fld_out)
                {
                    fld_out.m_fld.ResetAnime();
                }
            }
        }
    }

    /// <summary>
    /// Start and end placement indices of one event animation, read from FEAN.
    /// </summary>
    private struct FLD_EVENT_ANIM_DATA
    {
        public Int16 start;
        public Int16 end;
    }

    void test()
    {
    }
}
