/*
 * Loads a tiled background map from a chunked ".bg" file, builds meshes and materials for its
 * layers, and draws those layers each frame together with placed map objects, field models, mask
 * maps and an optional scroll map. Load(string) clears the previous state, opens the file and runs
 * LoadSync until loading ends; LoadSync is a state machine that does one step per call, moving
 * from header and layer chunks to objects, textures, layer setup, masks and the scroll map. Calls
 * such as TBoxSet, SetMaskVisible, SpecialObjectInit, SpecialInit and ColorChange that arrive
 * before loading ends are queued as DelayCommand entries and replayed in order when loading
 * completes. Static floor, battle-map and jump tables are filled once by InitMapData and shared by
 * all instances. Many methods compare m_map_no with fixed floor numbers to apply per-map
 * visibility, priority and effect changes.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A BgMap can own further BgMap instances: mask maps, the scroll map, treasure-box maps and object
/// sub-maps. Each is loaded through the same Load/LoadSync path, and this object's Term releases
/// them along with its own resources.
/// </summary>
public class BgMap {
    /// <summary>
    /// Builds the shared vertex and UV arrays, the materials, the ring of meshes and the two index
    /// buffers for one layer. Vertex 0 is a sentinel placed far off screen, and each chip owns four
    /// vertices starting at index 1, so chip (row i, column j) uses indices (i*m_xsize+j)*4+1 to
    /// +4. MakePolygon and DrawLayerEx build their indices with the same formula. Example: a 3x2
    /// chip map needs 3*2*4+1 = 25 vertices.
    /// </summary>
    public void init_layer(int layer_no) {
		BgMap.Layer layer = m_layers[layer_no];
        // A layer with no chips (including a ".fld" layer, which LAYER later sets to zero) gets no
        // meshes or materials. Layer.set_priority and SetMode return early when m_mtl is null, and
        // DrawLayerEx returns on m_nchip == 0.
        if (layer.m_nchip == 0) {
            return;
        }

		Vector3[] vertices    = new Vector3[m_xsize * m_ysize * 4 + 1];
		Vector2[] vertices_uv = new Vector2[m_xsize * m_ysize * 4 + 1];
		Vector2[] vertices_v2 = new Vector2[m_xsize * m_ysize * 4 + 1];

        // The layer keeps its own copy of the map-wide geometry because the Layer methods
        // (get_tid, DrawLayerEx, MakePolygon) read only the layer's own fields and have no
        // reference back to this BgMap.
        layer.m_nx = m_nx;
        layer.m_ny = m_ny;
        layer.m_chip_w = m_chip_w;
        layer.m_chip_h = m_chip_h;
        layer.m_ntex = m_ntex;
        layer.m_xsize = m_xsize;
        layer.m_ysize = m_ysize;
        layer.m_offset_x = m_offset_x;
        layer.m_offset_y = m_offset_y;
        layer.m_color_tex_num = m_color_tex_num;
        layer.m_color_tex = m_color_tex;
        layer.m_color_tex_size = m_color_tex_size;
        layer.m_color_tex_pitch = m_color_tex_pitch;
        int num = 1;
        // The y coordinate of the bottom edge of row 0, so rows run downward from the top of the
        // map in a y-up mesh space. Example: m_ysize 4 and m_chip_h 36 give 108, so row 0 spans y
        // 108..144 and row 3 spans 0..36.
        int num2 = m_ysize * m_chip_h - m_chip_h;
        // num3 is the z value shared by every vertex in a row. It starts at 1, is lowered by 0.001
        // for every whole 36 units of m_init_y (integer division), and is lowered again by 0.001
        // per row. Example: m_init_y 72 gives 0.998 before the loop and 0.997 for row 0.
        float num3 = 1f;
        float num4 = 0f;
        float num5 = 0f;
        vertices[0].Set(-1000000f, -1000000f, 0f);
        num3 -= 0.001f * (float)(m_init_y / 36);
        // num6 and num7 widen each quad to the right and downward. They are 0 here, so quads meet
        // exactly. num8 pulls every UV half a pixel in from the chip's edges, so sampling stays
        // inside that chip's own pixels.
        float num6 = 0f;
        float num7 = 0f;
        float num8 = 0.5f;
        for (int i = 0; i < m_ysize; i++) {
            num3 -= 0.001f;
            for (int j = 0; j < m_xsize; j++) {
                // Empty cells (-1) still get vertices, built from chip 0. Emptiness only matters
                // when index lists are built: MakePolygon and DrawLayerEx skip -1 cells, so these
                // vertices are never referenced.
                int num9 = (int)layer.m_map[i * m_xsize + j];
                if (num9 == -1) {
                    num9 = 0;
                }
                // Splits the chip number into a column and row in the chip sheet, which is m_nx
                // chips wide and m_ny tall. Example: with m_nx = m_ny = 8, chip 75 gives column 3
                // and a raw row of 9, which becomes page 1, row 1.
                int num10 = num9 % m_nx;
                int num11 = num9 / m_nx;
                int num12 = num11 / m_ny;
                num11 %= m_ny;
				// Corners are written bottom-left, top-left, top-right, bottom-right. The meshes
				// are drawn with MeshTopology.Quads, which consumes four indices per chip in this
				// order.
				vertices[num + 0].Set(num4 + (float)(j * m_chip_w), num5 + (float)(num2 - i * m_chip_h) - (float)num7, num3);
				vertices[num + 1].Set(num4 + (float)(j * m_chip_w), num5 + (float)(num2 - i * m_chip_h) + (float)m_chip_h, num3);
				vertices[num + 2].Set(num4 + (float)(j * m_chip_w + m_chip_w) + (float)num6, num5 + (float)(num2 - i * m_chip_h) + (float)m_chip_h, num3);
				vertices[num + 3].Set(num4 + (float)(j * m_chip_w + m_chip_w) + (float)num6, num5 + (float)(num2 - i * m_chip_h) - (float)num7, num3);
                // Position of the chip inside its colour texture. Colour textures are tiled every
                // m_color_tex_pitch chips, and get_tid picks which colour texture holds the cell.
                // Example: pitch 16 puts column 20 at column 4 of the second texture across.
                int num13 = j % m_color_tex_pitch;
                int num14 = i % m_color_tex_pitch;

				// uv holds colour-texture coordinates and uv2 holds chip-sheet coordinates. Both
				// are in pixel units, not normalized, with the half-pixel inset applied on every
				// side.
				vertices_v2[num + 0].Set((float)(num13 * m_chip_w) + num8, (float)(num14 * m_chip_h + m_chip_h) - num8);
				vertices_v2[num + 1].Set((float)(num13 * m_chip_w) + num8, (float)(num14 * m_chip_h) + num8);
				vertices_v2[num + 2].Set((float)(num13 * m_chip_w + m_chip_w) - num8, (float)(num14 * m_chip_h) + num8);
				vertices_v2[num + 3].Set((float)(num13 * m_chip_w + m_chip_w) - num8, (float)(num14 * m_chip_h + m_chip_h) - num8);
				vertices_uv[num + 0].Set((float)(num10 * m_chip_w) + num8, (float)(num11 * m_chip_h + m_chip_h) - num8);
				vertices_uv[num + 1].Set((float)(num10 * m_chip_w) + num8, (float)(num11 * m_chip_h) + num8);
				vertices_uv[num + 2].Set((float)(num10 * m_chip_w + m_chip_w) - num8, (float)(num11 * m_chip_h) + num8);
				vertices_uv[num + 3].Set((float)(num10 * m_chip_w + m_chip_w) - num8, (float)(num11 * m_chip_h + m_chip_h) - num8);
                num += 4;
            }
        }
        // One material is created per colour texture. Each pairs that colour texture with the
        // first chip-sheet texture m_tex[0]; when m_attr_no is 0 the SetAlphaTextureAho variant is
        // used instead of SetAlphaTexture. Depth testing is set to Always, so draw order comes
        // from render queue priority.
        layer.m_mtl = new Material[m_color_tex_num];
        for (int k = 0; k < m_color_tex_num; k++) {
            Material material = ShaderUtil.CreateMaterial(ShaderUtil.Type.TEXTURE_2D_ALPHA);
            ShaderUtil.SetDepthTest(material, UnityEngine.Rendering.CompareFunction.Always);
            ShaderUtil.SetTexture(material, m_color_tex[k]);
            if (m_attr_no == 0) {
                ShaderUtil.SetAlphaTextureAho(material, m_tex[0]);
            } else {
                ShaderUtil.SetAlphaTexture(material, m_tex[0]);
            }
            layer.m_mtl[k] = material;
        }
        // Two meshes per colour texture all share the same vertex and UV data. Layer.DrawMesh2
        // takes them in turn, so successive draws in a frame get different Mesh objects.
        layer.m_meshes = new Mesh[m_color_tex_num * 2];
        for (int l = 0; l < layer.m_meshes.Length; l++) {
            layer.m_meshes[l] = GS.MeshNew();
			layer.m_meshes[l].vertices = vertices;
			layer.m_meshes[l].uv       = vertices_v2;
			layer.m_meshes[l].uv2      = vertices_uv;
        }
        // Two index buffers per colour texture, each sized for a 960x540 view plus a two-chip
        // margin at four indices per chip. m_chip_w is used for both dimensions. Example: a chip
        // width of 36 gives (26+2)*(15+2)*4 = 1904 entries. DrawLayerEx alternates between the two
        // sets each call.
        layer.m_triangles = new int[m_color_tex_num][];
        layer.m_triangles2 = new int[m_color_tex_num][];
        for (int m = 0; m < m_color_tex_num; m++) {
            layer.m_triangles[m] = new int[(960 / m_chip_w + 2) * (540 / m_chip_w + 2) * 4];
            layer.m_triangles2[m] = new int[(960 / m_chip_w + 2) * (540 / m_chip_w + 2) * 4];
        }
    }

    /// <summary>
    /// Releases everything the previous load created, so one BgMap can be reused; Load calls it
    /// first. Every owned array is null-checked and then nulled, and the lists are cleared, so a
    /// second call only empties lists that are already empty.
    /// </summary>
    public void Term() {
        m_command_list.Clear();
        if (m_scroll_bg != null) {
            m_scroll_bg.Term();
            m_scroll_bg = null;
        }
        if (m_bg_masks != null) {
            for (int i = 0; i < m_bg_masks.Length; i++) {
                m_bg_masks[i].Term();
            }
            m_bg_masks = null;
            m_mask_num = 0;
        }
        if (m_tex != null) {
            for (int j = 0; j < m_tex.Length; j++) {
                Util.Destroy(m_tex[j]);
            }
            m_tex = null;
        }
        if (m_color_tex != null) {
            for (int k = 0; k < m_color_tex.Length; k++) {
                if (m_color_tex[k] != null) {
                    Util.Destroy(m_color_tex[k]);
                    m_color_tex[k] = null;
                }
            }
            m_color_tex = null;
        }
        if (m_tbox_obj != null) {
            for (int l = 0; l < m_tbox_obj.Length; l++) {
                if (m_tbox_obj[l] != null) {
                    m_tbox_obj[l].Term();
                }
            }
            m_tbox_obj = null;
        }
        if (m_layers != null) {
            for (int m = 0; m < m_layers.Length; m++) {
                m_layers[m].Term();
                m_layers[m] = null;
            }
            m_layers = null;
        }
        // Object sub-maps (m_bg) and SSObjects are terminated through their objects. The sprites'
        // shared textures come from m_obj_texture, which is destroyed separately below.
        foreach (MapObject mapObject in m_objects) {
            if (mapObject.m_sprite != null) {
                mapObject.m_sprite.Term();
            }
            if (mapObject.m_bg != null) {
                mapObject.m_bg.Term();
            }
            if (mapObject.m_ssobj != null) {
                mapObject.m_ssobj.Term();
            }
        }
        m_objects.Clear();
        foreach (FldObject fldObject in m_fld_list) {
            fldObject.Term();
        }
        m_fld_list.Clear();
        foreach (Texture2D obj in m_obj_texture) {
            Util.Destroy(obj);
        }
        m_obj_texture.Clear();
        m_event = null;
    }

    public bool IsLoadEnd() {
        return m_load_state == LoadState.END;
    }

    private IEnumerator LoadThread() {
        yield return null;
    }

    /// <summary>
    /// Advances loading by one step and returns true only once the state is END. The run order is
    /// ATTR, then BG, which hands off to OBJ (and OBJ_BG) at an MDOR chunk and resumes reading
    /// chunks afterwards, then TEX, ALPHA, LAYER, MASK if masks exist, SCROLL and END. This differs
    /// from the order the enum declares its members.
    /// </summary>
    public bool LoadSync() {
        bool result;
        switch (m_load_state) {
            // When an attribute number was given, its floor entry names the .atr file;
            // GetFloorInfo is called with flag false, so no party-data remapping applies. With
            // attr_no -1 the goto runs the BG step in this same call.
            case LoadState.ATTR:
                m_load_state = LoadState.BG;
                if (m_attr_no != -1) {
                    m_info = GetFloorInfo(m_attr_no, false);
                    LoadAttr("map/" + m_info.data_name);
                    m_map_no = m_attr_no;
                } else {
                    goto case LoadState.BG;
                }
                result = false;
                break;
            case LoadState.BG:
                // Index of the next layer to fill. It is local to this call, so it counts from 0
                // each time the BG step runs.
                int num = 0;
                while (m_file.nextChunk()) {
                    string idString = m_file.getIDString();
                    if (idString != null) {
                        int key;
                        // The chunk-ID lookup table is built on first use and kept in a static
                        // field, so all instances share it.
                        if (dh == null) {
                            dh = new Dictionary<string, int>(4) {
                                {
                                    "MHDR",
                                    0
                                },
                                {
                                    "MLAY",
                                    1
                                },
                                {
                                    "MLAN",
                                    2
                                },
                                {
                                    "MDOR",
                                    3
                                }
                            };
                        }
                        if (dh.TryGetValue(idString, out key)) {
                            switch (key) {
                                case 0:
                                    // MHDR must come before any MLAY chunk, because it allocates
                                    // m_layers and sets m_xsize and m_ysize, which size each
                                    // layer's map.
                                    m_width = m_file.ReadInt32();
                                    m_height = m_file.ReadInt32();
                                    m_chip_w = m_file.ReadInt32();
                                    m_chip_h = m_file.ReadInt32();
                                    m_tex_w = m_file.ReadInt32();
                                    m_tex_h = m_file.ReadInt32();
                                    m_ntex = m_file.ReadInt32();
                                    m_nlayer = m_file.ReadInt32();
                                    m_nchip = m_file.ReadInt32();
                                    m_color_tex_num = m_file.ReadInt32();
                                    m_color_tex_size = m_file.ReadInt32();
                                    m_mask_num = m_file.ReadInt32();
                                    // Worked values: a colour texture size of 576 gives a pitch of
                                    // 16 chips; a map width of 1000 with chip width 36 gives
                                    // m_xsize (1000+35)/36 = 28; a sheet width of 288 gives m_nx =
                                    // 8 chips per row.
                                    m_color_tex_pitch = m_color_tex_size / 36;
                                    m_layers = new BgMap.Layer[m_nlayer];
                                    m_color_tex = new Texture2D[m_color_tex_num];
                                    m_nx = m_tex_w / m_chip_w;
                                    m_ny = m_tex_h / m_chip_h;
                                    m_xsize = (m_width + m_chip_w - 1) / m_chip_w;
                                    m_ysize = (m_height + m_chip_h - 1) / m_chip_h;
                                    Debug.Log("bg_size(" + m_width + "," + m_height + ")");
                                    break;
                                case 1:
                                    m_layers[num] = new BgMap.Layer();
                                    m_layers[num].m_nchip = m_file.ReadInt32();
                                    m_layers[num].m_x = m_file.ReadInt32();
                                    m_layers[num].m_y = m_file.ReadInt32();
                                    m_layers[num].m_width = m_file.ReadInt32();
                                    m_layers[num].m_height = m_file.ReadInt32();
                                    // Rounds the layer height up to a multiple of 36. Example: 100
                                    // becomes 135/36*36 = 108. DrawLayerEx and DrawSubBg place
                                    // layers using this rounded height.
                                    m_layers[num].m_height = (m_layers[num].m_height + 35) / 36 * 36;
                                    // The chip map is stored row-major as int16 values. A layer
                                    // whose chip count is zero keeps m_map null and reads no cell
                                    // data.
                                    if (m_layers[num].m_nchip > 0) {
                                        m_layers[num].m_map = new short[m_ysize * m_xsize];
                                        for (int i = 0; i < m_ysize; i++) {
                                            for (int j = 0; j < m_xsize; j++) {
                                                m_layers[num].m_map[i * m_xsize + j] = m_file.ReadInt16();
                                            }
                                        }
                                    }
                                    num++;
                                    break;
                                case 2:
                                    // MLAN supplies one name per layer in order, so every layer
                                    // slot must already have been created by its MLAY chunk.
                                    Debug.Log("nlayer=" + m_layers.Length);
                                    for (int k = 0; k < m_layers.Length; k++) {
                                        m_layers[k].m_name = m_file.readString();
                                    }
                                    break;
                                case 3:
                                    // MDOR stores the object count and returns with the file left
                                    // just after this count, so OBJ reads the object records
                                    // straight from the same stream. The remaining chunks are read
                                    // when OBJ sets the state back to BG.
                                    m_obj_num = m_file.ReadInt32();
                                    m_load_state = BgMap.LoadState.OBJ;
                                    m_load_num = 0;
                                    return false;
                            }
                            continue;
                        }
                    }
                    // Chunks with a null ID or an ID not in the table are logged, and the loop
                    // moves on to the next chunk.
                    Debug.Log(m_file.getIDString());
                }
                m_load_state = LoadState.TEX;
                result = false;
                break;
            case LoadState.OBJ: {
                // Builds one object per call. m_load_num keeps the position across calls, and the
                // loop body returns after the first object it adds.
                for (int i = m_load_num; i < m_obj_num; i++) {
                    BgMap.MapObject mapObject = new BgMap.MapObject();
                    // A type value of 0 marks a plain object; any other value marks a door.
                    int num4 = m_file.ReadInt32();
                    mapObject.m_id = -1;
                    // m_door_y adds to the Y term in Draw's door priority formula. Maps 19 and 89
                    // use 56 instead of 72.
                    mapObject.m_door_y = 72;
                    if (m_attr_no == 19 || m_attr_no == 89) {
                        mapObject.m_door_y = 56;
                    }
                    mapObject.m_x = m_file.ReadInt32();
                    mapObject.m_y = m_file.ReadInt32();
                    mapObject.m_name = m_file.readString();
                    if (num4 == 0) {
                        mapObject.m_type = BgMap.ObjectType.ETC;
                        // Objects whose name contains "eye_" get m_no_check, which removes them
                        // from DoorOpen's first nearest-object search.
                        if (mapObject.m_name.IndexOf("eye_") != -1) {
                            mapObject.m_no_check = true;
                        }
                    } else {
                        mapObject.m_type = BgMap.ObjectType.DOOR;
                    }
                    // Reuses an already loaded texture with the same name. The loop does not stop
                    // at a match, so the last matching index wins.
                    for (int num5 = 0; num5 < m_obj_texture.Count; num5++) {
                        if (m_obj_texture[num5].name == mapObject.m_name) {
                            mapObject.m_id = num5;
                        }
                    }
                    // With no cached texture, a PNG under common/ is loaded and cached. If there
                    // is none, the name is loaded as a BgMap sub-map instead. m_init_y passes the
                    // object's y to that sub-map so init_layer lowers its depth accordingly.
                    if (mapObject.m_id == -1) {
                        string fname = "common/" + mapObject.m_name + ".png";
                        if (Util.IsFileExists(fname)) {
                            Texture2D texture2D = Util.LoadTexture(fname);
                            texture2D.filterMode = FilterMode.Point;
                            texture2D.wrapMode = TextureWrapMode.Clamp;
                            texture2D.name = mapObject.m_name;
                            mapObject.m_id = m_obj_texture.Count;
                            m_obj_texture.Add(texture2D);
                        } else {
                            fname = "common/" + mapObject.m_name;
                            mapObject.m_bg = new BgMap();
                            mapObject.m_bg.m_init_y = mapObject.m_y;
                            // Load runs the sub-map to completion through WaitLoad. OBJ_BG then
                            // only sees LoadSync return true and builds the sub-map's polygons
                            // before the next object.
                            if (mapObject.m_bg.Load(fname, -1)) {
                                m_wait_bg = mapObject.m_bg;
                                mapObject.m_type = BgMap.ObjectType.ETC_BG;
                            } else {
                                // When the sub-map fails to load, the object is not added, the
                                // counter still advances, and the loop moves to the next record
                                // within this same call.
                                mapObject.m_bg = null;
                                m_load_num++;
                                continue;
                            }
                        }
                    }
                    // Only texture-backed objects get a sprite, at priority 2601. Sub-map objects
                    // are drawn through DrawSubBg instead.
                    if (mapObject.m_bg == null) {
                        mapObject.m_sprite = new Util.Sprite(false);
                        mapObject.m_sprite.SetTexture(m_obj_texture[mapObject.m_id]);
                        mapObject.m_sprite.SetPriority(2601);
                    }
                    m_objects.Add(mapObject);
                    // Records the file's object index of the template that SpecialInit and SetAttr
                    // later clone through set_ashiato.
                    if (mapObject.m_name.IndexOf("ashiato_snow") != -1) {
                        m_ashiato_obj = i;
                    }
                    m_load_num++;
                    if (m_wait_bg != null) {
                        m_load_state = LoadState.OBJ_BG;
                    }
                    return false;
                }
                // With all records read, the state returns to BG, which goes on reading the chunks
                // that follow.
                m_load_num = 0;
                m_load_state = LoadState.BG;
                result = false;
                }
                break;
            case LoadState.OBJ_BG:
                // The waiting sub-map's polygons are built only once its own LoadSync reports
                // completion; until then the state stays OBJ_BG.
                if (m_wait_bg.LoadSync()) {
                    for (int num6 = 0; num6 < m_wait_bg.m_nlayer; num6++) {
                        m_wait_bg.m_layers[num6].MakePolygon();
                    }
                    m_wait_bg = null;
                    m_load_state = BgMap.LoadState.OBJ;
                }
                result = false;
                break;
            case LoadState.TEX: {
                for (int i = m_load_num; i < m_color_tex_num; i++) {
                    string name = m_fname + "_" + i + ".jpg";
                    if (m_fname.IndexOf("d11b2_mask") != -1) {
                        name = "map/d11b2_mask2_0.jpg";
                    }
                    m_color_tex[i] = Util.LoadTexture(name);
                    m_color_tex[i].filterMode = FilterMode.Point;
                    m_color_tex[i].wrapMode = TextureWrapMode.Clamp;
                    m_load_num++;
                    return false;
                }
                // The chip-sheet array is allocated here, just before the ALPHA step fills it.
                m_tex = new Texture[m_ntex];
                m_load_num = 0;
                m_load_state = LoadState.ALPHA;
                result = false;
                }
                break;
            case LoadState.ALPHA: {
                for (int i = m_load_num; i < m_ntex; i++) {
                    // Loads one chip-sheet image per call, named with a two-digit index such as
                    // "_00.png". The index texture that Image builds from the bytes is stored.
                    string name2 = m_fname + string.Format("_{0:00}.png", i);
                    byte[] data = Util.falloc(name2);
                    Image image = new Image(data, "alpha", true);
                    m_tex[i] = image.m_index_tex;
                    m_load_num++;
                    return false;
                }
                m_load_state = BgMap.LoadState.LAYER;
                result = false;
                }
                break;
            case LoadState.LAYER: {
                // num8 is the priority of the current layer and num9 the highest priority seen so
                // far. num8 is not reset between layers, so a layer whose name is not in the table
                // keeps the previous layer's priority. Example: "bg2" then "floor" both get 2800.
                int num8 = 2560;
                int num9 = num8;
                for (int num10 = 0; num10 < m_layers.Length; num10++) {
                    // A layer whose name contains ".fld" after its first character stands for a
                    // field model, not tiles, so its tile geometry is never built.
                    int num11 = m_layers[num10].m_name.IndexOf(".fld");
                    if (num11 <= 0) {
                        init_layer(num10);
                    }
                    // SetMode(0) and set_priority(2600) are the defaults. Both return early on
                    // layers without materials.
                    m_layers[num10].SetMode(0);
                    m_layers[num10].set_priority(2600);
                    string m_name = m_layers[num10].m_name;
                    int priority;
                    if (m_name != null) {
                        if (di == null) {
                            di = new Dictionary<string, int>(5) {
                                {
                                    "bg-2",
                                    0
                                },
                                {
                                    "bg-1",
                                    1
                                },
                                {
                                    "bg1",
                                    2
                                },
                                {
                                    "bg2",
                                    3
                                },
                                {
                                    "bg3",
                                    4
                                }
                            };
                        }
                        if (di.TryGetValue(m_name, out priority)) {
                            switch (priority) {
                                case 0:
                                    num8 = 2580;
                                    break;
                                case 1:
                                    num8 = 2590;
                                    break;
                                case 2:
                                    num8 = 2600;
                                    break;
                                case 3:
                                    num8 = 2800;
                                    break;
                                case 4:
                                    num8 = 2602;
                                    // A "bg3" layer switches to the alpha-clip shader with depth
                                    // writes enabled.
                                    m_layers[num10].SetMode(1);
                                    break;
                            }
                        }
                    }
                    m_layers[num10].set_priority(num8);
                    if (num8 > num9) {
                        num9 = num8;
                    }
                    if (num11 > 0) {
                        m_layers[num10].m_nchip = 0;
                        FldObject fldObject = new FldObject();
                        string text = m_layers[num10].m_name.Substring(0, num11);
                        // The static depth-write switch is changed only around this one Load and
                        // then restored, so other field models keep the previous setting.
                        bool depth_write = FldObject.m_depth_write;
                        if (text.IndexOf("_funsui") != -1 || text.IndexOf("d18b1_a01") != -1) {
                            FldObject.m_depth_write = true;
                        }
                        if (text.IndexOf("f05out_snow") != -1) {
                            fldObject.m_is_fix_pos = true;
                        }
                        fldObject.Load("fld/" + text);
                        FldObject.m_depth_write = depth_write;
                        // Field models are scaled by 36 and rotated -90 degrees about X.
                        fldObject.m_root_obj.transform.localScale = new Vector3(36f, 36f, 36f);
						fldObject.m_root_obj.transform.localRotation = Quaternion.Euler(new Vector3(-90f, 0f, 0f));
                        // Field models stack just above the highest layer priority seen so far.
                        // Example: with a maximum of 2600, the first model gets 2602 and the next
                        // 2603.
                        fldObject.SetPriority(num9 + 2);
                        num9++;
                        // Only the exact layer name "sea_a01.fld" expands the model over the map's
                        // chip size and sets m_has_sea.
                        if (m_layers[num10].m_name == "sea_a01.fld") {
                            fldObject.Expand(m_xsize, m_ysize, this);
                            m_has_sea = true;
                        }
                        // "f05out_snow" models end up at priority 2890 and, because m_is_fix_pos
                        // was set above, SetPosEx does not move them.
                        if (text.IndexOf("f05out_snow") != -1) {
                            fldObject.SetPriority(2890);
                        }
                        m_fld_list.Add(fldObject);
                    }
                }
                m_load_num = 0;
                if (m_mask_num > 0) {
                    m_bg_masks = new BgMap[m_mask_num];
                    m_load_state = BgMap.LoadState.MASK;
                } else {
                    m_load_state = BgMap.LoadState.SCROLL;
                }
                result = false;
                }
                break;
            case LoadState.MASK: {
                int i = m_load_num;
                while (i < m_mask_num) {
                    BgMap bgMap = new BgMap();
                    bgMap.Load(m_fname + "_mask" + (i + 1), -1);
                    bgMap.WaitLoad();
                    for (int l = 0; l < bgMap.m_nlayer; l++) {
                        bgMap.m_layers[l].MakePolygon();
                    }
                    m_bg_masks[i] = bgMap;
                    m_load_num++;
                    return false;
                }
                m_load_state = LoadState.SCROLL;
                result = false;
                }
                break;
            case LoadState.SCROLL:
                if (Util.IsFileExists(m_fname + "_sc.bg")) {
                    m_scroll_bg = new BgMap();
                    m_scroll_bg.Load(m_fname + "_sc", -1);
                    m_scroll_bg.WaitLoad();
                }
                // END is set before SetPos and the replay because both check IsLoadEnd. Replayed
                // commands must act now, not queue themselves again.
                m_load_state = BgMap.LoadState.END;
                SetPos(0, 0);
                // Commands replay in the order they were issued. Codes 0 to 4 match the
                // DelayCommand values used by TBoxSet, SetMaskVisible, SpecialObjectInit,
                // SpecialInit and ColorChange, and each boxed argument is cast back to the type
                // that call stored.
                foreach (BgMap.DelayCommand delayCommand in m_command_list) {
                    int cmd = delayCommand.m_cmd;
                    switch (cmd) {
                        case 0:
                            TBoxSet((int)delayCommand.m_arg1, (int)delayCommand.m_arg2, (int)delayCommand.m_arg3, (bool)delayCommand.m_arg4);
                            break;
                        case 1:
                            SetMaskVisible((int)delayCommand.m_arg1, (int)delayCommand.m_arg2, (bool)delayCommand.m_arg3);
                            break;
                        case 2:
                            SpecialObjectInit((Core.People[])delayCommand.m_arg1);
                            break;
                        case 3:
                            SpecialInit();
                            break;
                        case 4:
                            ColorChange((int)delayCommand.m_arg1, (int)delayCommand.m_arg2, (int)delayCommand.m_arg3);
                            break;
                    }
                }
                m_command_list.Clear();
                m_file = null;
                break;
        }
        // The result depends only on the final state, so a step that reaches END in this call
        // already reports true.
        if (m_load_state == BgMap.LoadState.END) {
            result = true;
        } else {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Runs LoadSync repeatedly on the calling thread and returns only once it reports END.
    /// </summary>
    public void WaitLoad() {
        while (!LoadSync()) {
        }
    }

    /// <summary>
    /// Reads the ".atr" attribute file. ATHD gives the map offset in chips, ATEV gives eight-byte
    /// events (two int16 values and an int32), and ATCO gives a 12288-byte grid of 64x64 cells with
    /// 3 bytes each. Every path returns false.
    /// </summary>
    public bool LoadAttr(string fname) {
        byte[] array = Util.falloc(fname + ".atr");
        if (array == null) {
            Debug.Log(fname + ".atr not found");
            return false;
        }
        Stream input = new MemoryStream(array);
        ChunkFile chunkFile = new ChunkFile(input);
        while (chunkFile.nextChunk()) {
            string idString = chunkFile.getIDString();
            if (idString != null) {
                if (idString == "ATHD") {
                    m_offset_x = (int)chunkFile.ReadInt16();
                    m_offset_y = (int)chunkFile.ReadInt16();
                    Debug.Log("ofs_x=" + m_offset_x);
                    Debug.Log("ofs_y=" + m_offset_y);
                    continue;
                }
                if (idString == "ATEV") {
                    // Example: a 24-byte ATEV chunk holds 3 events. If every event value is 0, the
                    // whole array is dropped and m_event stays null.
                    int num = (int)chunkFile.getSize() / 8;
                    if (num > 0) {
                        m_event = new BgMap.MapEvent[num];
                        bool flag = true;
                        for (int i = 0; i < num; i++) {
                            BgMap.MapEvent mapEvent = new BgMap.MapEvent();
                            mapEvent.m_x = chunkFile.ReadInt16();
                            mapEvent.m_y = chunkFile.ReadInt16();
                            mapEvent.m_val = chunkFile.ReadInt32();
                            if (mapEvent.m_val != 0) {
                                flag = false;
                            }
                            m_event[i] = mapEvent;
                        }
                        if (flag) {
                            m_event = null;
                        }
                    }
                    continue;
                }
                if (idString == "ATCO") {
                    m_attr = chunkFile.ReadBytes(12288);
                    continue;
                }
            }
            Debug.Log(chunkFile.getIDString());
        }
        return false;
    }

    /// <summary>
    /// Copies a cell's three attribute bytes into dst. Cells are 3 bytes wide and rows 64 cells
    /// wide. Example: x 2, y 1 reads bytes 198 to 200. There is no range check here, unlike isWall,
    /// and dst is left untouched when no attributes are loaded.
    /// </summary>
    public void GetAttr(int x, int y, int[] dst) {
        if (m_attr == null) {
            return;
        }
        int num = y * 64 * 3 + x * 3;
        dst[0] = (int)m_attr[num];
        dst[1] = (int)m_attr[num + 1];
        dst[2] = (int)m_attr[num + 2];
    }

    /// <summary>
    /// Writes the low byte of each dst value back into the grid. When footprint handling is active,
    /// it also refreshes footprint objects for that one cell through set_ashiato2.
    /// </summary>
    public void SetAttr(int x, int y, int[] dst) {
        if (m_attr != null) {
            int num = y * 64 * 3 + x * 3;
            m_attr[num] = (byte)dst[0];
            m_attr[num + 1] = (byte)dst[1];
            m_attr[num + 2] = (byte)dst[2];
            if (m_ashiato_obj != -1) {
                set_ashiato2(x, y);
            }
        }
    }

    /// <summary>
    /// Without attribute data nothing counts as a wall. With data, any cell outside the 64x64 grid
    /// is a wall, and inside it a cell is a wall when both top bits of its first byte are set.
    /// Example: 0xC5 is a wall, 0x80 is not.
    /// </summary>
    public bool isWall(int x, int y) {
        if (m_attr == null) {
            return false;
        }
        if (x < 0 || x >= 64 || y < 0 || y >= 64) {
            return true;
        }
        int num = (int)m_attr[y * 64 * 3 + x * 3];
        return (num & 192) == 192;
    }

    /// <summary>
    /// The jump table holds 4-byte records. The first two bytes form a little-endian value whose
    /// low 9 bits are compared with m_map_no, and the last two bytes are the x and y returned.
    /// Example: bytes 0x2C and 0x01 give 300. When no record matches, both outputs are 0.
    /// </summary>
    public void GetJumpPos(ref int x, ref int y) {
        for (int num = 0; num < m_map_jump_data.Length / 4; num++) {
            int num2 = (int)(m_map_jump_data[num * 4] + m_map_jump_data[num * 4 + 1] * 256 & 511);
            if (num2 == m_map_no) {
                x = (int)m_map_jump_data[num * 4 + 2];
                y = (int)m_map_jump_data[num * 4 + 3];
                return;
            }
        }
        x = 0;
        y = 0;
    }

    /// <summary>
    /// Resolves a floor number to a map file and loads it. The number can be replaced through
    /// m_jump_id and party data, and the file name can be replaced through m_overwrite_id or flag
    /// 120 on floor 52. num keeps the number passed in, which becomes the attribute number; only
    /// case 151 updates it as well.
    /// </summary>
    public bool Load(int no) {
        int num = no;
        string text = null;
        m_attr = null;
        // The low 9 bits of party-data entry 680 pick which remapping applies below.
        int num2 = Work.partydata[680] & 511;
        switch (m_jump_id) {
            case 175:
                if (num2 == 136) {
                    no = 467;
                    text = "m19y1f1b";
                } else if (num2 == 137) {
                    no = 474;
                    text = "m20y1f1b";
                } else {
                    no = 200;
                    text = "m06y1f1b";
                }
                break;
            case 142:
                if (num2 == 76) {
                    no = 447;
                }
                break;
            case 151:
                if (num2 == 180) {
                    no = 411;
                    num = no;
                }
                break;
            case 161:
                if (num2 == 100) {
                    no = 463;
                }
                break;
            case 166:
                if (num2 == 117) {
                    no = 121;
                    text = "m16y1f1b";
                }
                break;
        }
        // m_jump_id and, further down, m_overwrite_id are cleared once read, so each affects only
        // the next Load.
        m_jump_id = 0;
        Map.m_aho_mizu = false;
        // Map.m_aho_mizu is set for floor 220 and for floors 901 to 910, and cleared for all
        // others.
        if (no == 220 || (no >= 901 && no <= 910)) {
            Map.m_aho_mizu = true;
        }
        // GetFloorInfo is called with flag true, so it can remap the number again using party data
        // before looking up the entry.
        m_info = GetFloorInfo(no, true);
        if (text == null) {
            text = m_info.data_name;
        }
        if (m_overwrite_id > 0) {
            switch (no) {
                case 1:
                    text = "m01out3b";
                    break;
                case 249:
                    text = "m22outb";
                    break;
                case 254:
                    text = "m23outc";
                    break;
            }
            m_overwrite_id = 0;
        }
        // Floor 52 takes its file from flag 120: 6-7, 8-9 and 10-12 choose the first three
        // variants, and any other value chooses "m04out4".
        if (no == 52 && Main.core != null) {
            int state = Main.core.get_flag_atai(120);
            if (state >= 6 && state <= 7) {
                text = "m04out";
            } else if (state >= 8 && state <= 9) {
                text = "m04out2";
            } else if (state >= 10 && state <= 12) {
                text = "m04out3";
            } else {
                text = "m04out4";
            }
        }
        // Load(string) runs to completion, so SpecialInit below acts immediately instead of being
        // queued. m_map_no is overwritten after loading with the possibly remapped number,
        // replacing the value set in the ATTR step.
        bool result = Load("map/" + text, num);
        m_map_no = no;
        SpecialInit();
        return result;
    }

    /// <summary>
    /// Copies a w x h block starting at (sx, sy) out of a row-major pixel array. When the block
    /// reaches the source edge, fewer rows and columns are copied, but the destination keeps the
    /// requested width as its row stride. The uncopied pixels stay at their default of all zeros.
    /// </summary>
    private Color32[] GetTextureRect(Color32[] src, int src_w, int src_h, int sx, int sy, int w, int h) {
        Color32[] array = new Color32[w * h];
        int num = w;
        if (sy + h >= src_h) {
            h = src_h - sy;
        }
        if (sx + w >= src_w) {
            w = src_w - sx;
        }
        for (int i = 0; i < h; i++) {
            Array.Copy(src, src_w * (i + sy) + sx, array, num * i, w);
        }
        return array;
    }

    /// <summary>
    /// Always loads and appends a new texture, even if one with that name is already cached, and
    /// returns its index. FindMapObjTexture returns the first texture with a given name.
    /// </summary>
    private int CreateMapObjTexture(string name) {
        string fname = "common/" + name + ".png";
        Texture2D texture2D = Util.LoadTexture(fname);
        texture2D.filterMode = FilterMode.Point;
        texture2D.wrapMode = TextureWrapMode.Clamp;
        texture2D.name = name;
        m_obj_texture.Add(texture2D);
        return m_obj_texture.Count - 1;
    }

    /// <summary>
    /// Returns null when no texture has that name, and SetTexture receives that null as it is.
    /// </summary>
    private Texture2D FindMapObjTexture(string name) {
        for (int i = 0; i < m_obj_texture.Count; i++) {
            if (m_obj_texture[i].name == name) {
                return m_obj_texture[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Creates a plain object at (0, 0), using a cached texture of the same name or loading one
    /// from common/. The sprite gets priority 2601. The object is not added to m_objects; the
    /// caller does that.
    /// </summary>
    private MapObject CreataMapObj(string name) {
        MapObject mapObject = new MapObject();
        mapObject.m_id = -1;
        mapObject.m_x = 0;
        mapObject.m_y = 0;
        mapObject.m_name = name;
        mapObject.m_type = ObjectType.ETC;
        for (int i = 0; i < m_obj_texture.Count; i++) {
            if (m_obj_texture[i].name == mapObject.m_name) {
                mapObject.m_id = i;
            }
        }
        if (mapObject.m_id == -1) {
            mapObject.m_id = CreateMapObjTexture(mapObject.m_name);
        }
        mapObject.m_sprite = new Util.Sprite(false);
        mapObject.m_sprite.SetTexture(m_obj_texture[mapObject.m_id]);
        mapObject.m_sprite.SetPriority(2601);
        return mapObject;
    }

    /// <summary>
    /// Resets the per-map flags that Term does not touch. Load calls it right after Term.
    /// </summary>
    private void init() {
        m_disp_fld = true;
        m_map_no = -1;
        m_ashiato_obj = -1;
        m_fld_offset_x = 0;
        m_loop = false;
        m_color = Color.white;
        m_event_state = 0;
        m_map_color = Color.white;
    }

    /// <summary>
    /// Steps run in order: Term, init, the state reset, then the file read. Names are accepted with
    /// or without ".bg". File names containing "btl_" shift field models 6 pixels left. A missing
    /// file logs an error and returns false. Otherwise the whole load runs synchronously before
    /// true is returned.
    /// </summary>
    public bool Load(string fname, int attr_no = -1) {
        Term();
        init();
        m_load_state = BgMap.LoadState.ATTR;
        m_load_num = 0;
        m_fname = fname;
        if (fname.IndexOf("btl_") != -1) {
            m_fld_offset_x = -6;
        }
        byte[] array;
        if (fname.IndexOf(".bg") != -1) {
            array = Util.falloc(fname);
        } else {
            array = Util.falloc(fname + ".bg");
        }
        if (array == null) {
            Debug.LogError(fname + " not found");
            return false;
        }
        m_attr_no = attr_no;
        Stream input = new MemoryStream(array);
        m_file = new ChunkFile(input);
        WaitLoad();
        return true;
    }

    /// <summary>
    /// Before loading ends this does nothing; LoadSync calls it once when it reaches END.
    /// </summary>
    public void SetPos(int xpos, int ypos) {
        if (IsLoadEnd()) {
            SetPosEx(xpos, ypos, 0, 0);
        }
    }

    /// <summary>
    /// Centres an m_draw_w x m_draw_h view on (xpos, ypos), after adding the map offset in pixels.
    /// Unless m_loop is set, the view is clamped inside the map, and m_draw_dx and m_draw_dy record
    /// how far clamping moved it. Example: width 1000, view 960, x 900 gives a left edge of 420,
    /// which is pulled back to 40, so m_draw_dx is 380.
    /// </summary>
    public void SetPosEx(int xpos, int ypos, int ofs_x, int ofs_y) {
        xpos += m_offset_x * m_chip_w;
        ypos += m_offset_y * m_chip_h;
        int num = xpos - m_draw_w / 2;
        int num2 = ypos - m_draw_h / 2;
        int num3 = xpos + m_draw_w / 2;
        int num4 = ypos + m_draw_h / 2;
        int num5 = num;
        int num6 = num2;
        if (!m_loop) {
            if (num < 0) {
                num = 0;
            }
            if (num2 < 0) {
                num2 = 0;
            }
            if (num3 > m_width) {
                num -= num3 - m_width;
                num3 = m_width;
            }
            if (num4 > m_height) {
                num2 -= num4 - m_height;
                // Only clamping at the bottom edge is passed on to the scroll map, through ofs_y;
                // clamping at the right edge does not change ofs_x.
                ofs_y += num4 - m_height;
                num4 = m_height;
            }
        }
        m_draw_x = num;
        m_draw_y = num2;
        m_draw_dx = num5 - num;
        m_draw_dy = num6 - num2;
        // Field models are placed in a centre-origin space. Map 322 instead wraps their position
        // every 576 pixels. Models marked m_is_fix_pos are left where they are.
        foreach (FldObject fldObject in m_fld_list) {
            if (!fldObject.m_is_fix_pos) {
                if (m_map_no == 322) {
                    fldObject.SetPositon(-(m_draw_x % 576), m_draw_y % 576, 10f);
                } else {
                    fldObject.SetPositon(-m_draw_x + m_width / 2 - 480 + m_fld_offset_x, m_draw_y - m_height / 2 + 270, 10f);
                }
            }
        }
        // The scroll map receives the unclamped centre minus the offsets. Its own SetPos adds its
        // own map offset and clamps to its own size.
        if (m_scroll_bg != null) {
            m_scroll_bg.SetPos(xpos - ofs_x, ypos - ofs_y);
        }
    }

    private void MakePolygon() {
        for (int i = 0; i < m_nlayer; i++) {
            m_layers[i].MakePolygon();
        }
    }

    /// <summary>
    /// Draws every layer of another BgMap at map pixel (x, y) in this view's centre-origin, y-up
    /// space. Example: with m_draw_x 0 and view width 960, x 100 becomes -380. Uses the index lists
    /// from Layer.MakePolygon, so the sub-map must have had MakePolygon run first.
    /// </summary>
    public void DrawSubBg(BgMap bg, int x, int y) {
        for (int i = 0; i < bg.m_layers.Length; i++) {
            BgMap.Layer layer = bg.m_layers[i];
            int xpos = -m_draw_x - m_draw_w / 2 + x;
            int ypos = m_draw_y - layer.m_height + m_draw_h / 2 - y;
            layer.DrawLayerAll((float)xpos, (float)ypos);
        }
    }

    /// <summary>
    /// m_mask_state controls a mask: 0 hides it, 1 fades alpha in at 4 per second (0 to 1 in a
    /// quarter second), 2 fades it out, and 3 pulses alpha between 0.5 and 1.0. Each layer is
    /// placed by its own m_x and m_y. m_layer_mask is not checked here, so a fading-out mask is
    /// still drawn until its alpha reaches 0.
    /// </summary>
    public void DrawMask(BgMap bg, int draw_x, int draw_y) {
        for (int i = 0; i < bg.m_layers.Length; i++) {
            if (bg.m_mask_state > 0) {
                BgMap.Layer layer = bg.m_layers[i];
                int xpos = -draw_x - m_draw_w / 2 + layer.m_x;
                int ypos = draw_y - layer.m_height + m_draw_h / 2 - layer.m_y;
                if (bg.m_mask_state == 1) {
                    layer.m_color.a += Time.deltaTime * 4f;
                } else if (bg.m_mask_state == 2) {
                    layer.m_color.a -= Time.deltaTime * 4f;
                } else if (bg.m_mask_state == 3) {
                    layer.m_color.a = (1f + Mathf.Sin(Time.time * 12f)) * 0.25f + 0.5f;
                }
                layer.m_color.a = Mathf.Clamp(layer.m_color.a, 0f, 1f);
                if (layer.m_color.a > 0f) {
                    layer.DrawLayerAll((float)xpos, (float)ypos);
                }
            }
        }
    }

    /// <summary>
    /// While loading, each call advances LoadSync one step and draws nothing. num and num2 keep the
    /// view origin used to draw masks; map 115 replaces them with the wrapped origin.
    /// </summary>
    public void Draw() {
        if (!IsLoadEnd()) {
            LoadSync();
            return;
        }
        int num = m_draw_x;
        int num2 = m_draw_y;
        if (m_event_state != 0) {
            SpecialEvent(1);
        }
        // For floor 353, SpecialInit sets m_clear_depth, which fills depth over the whole 960x540
        // screen at queue 2649 before anything else is drawn.
        if (m_clear_depth) {
            GS.FillRectZ(0, 0, 2649, 960, 540, 1f);
        }
        // Field-model visibility follows m_disp_fld every frame. The models are drawn only when a
        // current camera is set.
        foreach (FldObject fldObject in m_fld_list) {
            fldObject.SetVisible(m_disp_fld);
            if (GS.m_cur_camera != null)
            {
                fldObject.Draw();
            }
        }
        if (m_scroll_bg != null) {
            m_scroll_bg.Draw();
        }
        if (m_layers != null) {
            for (int i = 0; i < m_layers.Length; i++) {
                // Bit i of m_layer_mask enables layer i. The default of -1 enables every layer,
                // and only the first 32 layers can be selected.
                if ((m_layer_mask & (1 << i)) != 0) {
                    m_layers[i].DrawLayer(m_draw_x, m_draw_y, i, m_draw_w, m_draw_h);
                }
            }
            // In loop mode, when the view crosses a map edge, the layers are drawn a second time
            // from the opposite side. Example: width 1000, view 960, m_draw_x 200: the right edge
            // is 1160, so the second pass starts at 0 with an x offset of 800.
            if (m_loop) {
                int num3 = m_draw_x;
                int num4 = m_draw_y;
                int num5 = m_draw_x + m_draw_w;
                int num6 = m_draw_y + m_draw_h;
                bool flag = false;
                int num7 = 0;
                int num8 = 0;
                if (num3 < 0) {
                    flag = true;
                    num3 += m_width;
                    num5 = num3 + m_draw_w;
                } else if (num5 > m_width) {
                    flag = true;
                    num3 = num5 - m_width;
                    if (num3 < m_draw_w) {
                        num3 = 0;
                        num7 = m_draw_w - (num5 - m_width);
                    } else {
                        num3 -= m_draw_w;
                    }
                    num5 = num3 + m_draw_w;
                }
                if (num4 < 0) {
                    flag = true;
                    num4 += m_height;
                    num6 = num4 + m_draw_h;
                }
                if (num6 > m_height) {
                    flag = true;
                    num4 = num6 - m_height;
                    if (num4 < m_draw_h) {
                        num4 = 0;
                        num8 = num6 - m_height - m_draw_h;
                    } else {
                        num4 -= m_draw_h;
                    }
                    num6 = num4 + m_draw_h;
                }
                if (flag) {
                    for (int j = 0; j < m_layers.Length; j++) {
                        if ((m_layer_mask & (1 << j)) != 0) {
                            m_layers[j].DrawLayerEx(num3, num4, j, num5 - num3, num6 - num4, num7, num8);
                        }
                    }
                    if (m_map_no == 115) {
                        num = num3 + num7;
                        num2 = num4 + num8;
                    }
                }
            }
            // Objects are drawn in list order, each at its map position minus the view origin plus
            // m_dx and m_dy. Hidden objects are skipped.
            foreach (MapObject mapObject in m_objects) {
                if (!mapObject.m_visible) {
                    continue;
                }
                if (mapObject.m_type == BgMap.ObjectType.DOOR) {
                    if (!mapObject.m_opend) {
                        // A closed door's priority grows with its height on screen. Example: 180
                        // pixels below the view top gives 180*16/36 = 80; with m_door_y 72 that is
                        // 2650 + 152/4 = 2688.
                        int ypos = (mapObject.m_y - m_draw_y) * 16 / 36;
                        mapObject.m_sprite.SetPriority(2650 + (ypos + mapObject.m_door_y) / 4);
                        mapObject.m_sprite.SetFlip(1);
                        mapObject.m_sprite.Draw((float)(mapObject.m_x - m_draw_x + mapObject.m_dx), (float)(mapObject.m_y - m_draw_y + mapObject.m_dy));
                    }
                } else if (mapObject.m_type == BgMap.ObjectType.TBOX) {
                    DrawSubBg(mapObject.m_bg, mapObject.m_x, mapObject.m_y + mapObject.m_dy);
                } else if (mapObject.m_type == BgMap.ObjectType.ETC) {
                    mapObject.m_sprite.SetFlip(1);
                    if (mapObject.m_anim == 1) {
                        // Objects with m_anim 1 pulse their alpha between 0.7 and 1.0.
                        mapObject.m_sprite.SetAlphaf((1f + Mathf.Sin(Time.time * 4f)) * 0.5f * 0.3f + 0.7f);
                    }
                    mapObject.m_sprite.Draw((float)(mapObject.m_x - m_draw_x + mapObject.m_dx), (float)(mapObject.m_y - m_draw_y + mapObject.m_dy));
                } else if (mapObject.m_type == BgMap.ObjectType.ETC_BG) {
                    DrawSubBg(mapObject.m_bg, mapObject.m_x, mapObject.m_y);
                } else if (mapObject.m_type == BgMap.ObjectType.SSOBJ) {
                    // SSObjects take centre-origin, y-up coordinates, hence the 480 and 270 shifts
                    // and the sign flip on y.
                    float xpos2 = (float)(mapObject.m_x - m_draw_x + mapObject.m_dx - 480);
                    float ypos2 = (float)(-(float)(mapObject.m_y - m_draw_y + mapObject.m_dy) + 270);
                    mapObject.m_ssobj.SetPos(xpos2, ypos2);
                    mapObject.m_ssobj.Update();
                    mapObject.m_ssobj.Draw();
                }
            }
        }
        if (m_bg_masks != null) {
            if (m_map_no == 115) {
                // Map 115 needs at least two masks: mask 0 follows the wrapped origin and mask 1
                // the actual view.
                DrawMask(m_bg_masks[0], num, num2);
                DrawMask(m_bg_masks[1], m_draw_x, m_draw_y);
            } else {
                for (int k = 0; k < m_bg_masks.Length; k++) {
                    DrawMask(m_bg_masks[k], num, num2);
                }
            }
        }
    }

    /// <summary>
    /// Uses SetActive on every field model. Draw separately calls SetVisible from m_disp_fld each
    /// frame.
    /// </summary>
    public void SetFldVisible(bool sw) {
        foreach (FldObject fldObject in m_fld_list) {
            fldObject.SetActive(sw);
        }
    }

    /// <summary>
    /// Affects only the field models whose data path contains name as a substring.
    /// </summary>
    public void SetFldVisible(bool sw, string name) {
        foreach (FldObject fldObject in m_fld_list) {
            if (fldObject.m_data_path.IndexOf(name) != -1) {
                fldObject.SetActive(sw);
            }
        }
    }

    /// <summary>
    /// The object must have a sprite; the rectangle uses the sprite texture's size at the object's
    /// map position.
    /// </summary>
    public Rect GetObjectRect(int no) {
        MapObject mapObject = m_objects[no];
        return new Rect(mapObject.m_x, mapObject.m_y, mapObject.m_sprite.m_tex.width, mapObject.m_sprite.m_tex.height);
    }

    public MapObject GetMapObject(int no) {
        return m_objects[no];
    }

    /// <summary>
    /// Negative indices are ignored, and m_objects is checked for null.
    /// </summary>
    public void SetObjVisible(int no, bool sw) {
        if (no < 0) {
            return;
        }
        if (m_objects != null) {
            m_objects[no].m_visible = sw;
        }
    }

    public void RevObjVisible(int no) {
        if (no < 0) {
            return;
        }
        if (m_objects != null) {
            m_objects[no].m_visible = !m_objects[no].m_visible;
        }
    }

    /// <summary>
    /// opt 0 hides the mask, turning off its layers and DrawMask. Any other value shows all its
    /// layers and becomes m_mask_state (1 fade in, 2 fade out, 3 pulse). The priority is applied to
    /// layer 0 only.
    /// </summary>
    public void set_mask_visible(int no, int opt, int pri) {
        if (m_bg_masks != null) {
            BgMap bgMap = m_bg_masks[no];
            bgMap.m_layer_mask = ((opt != 0) ? -1 : 0);
            bgMap.m_mask_state = opt;
            bgMap.m_layers[0].set_priority(pri);
        }
    }

    /// <summary>
    /// Acts on the first mask whose file name contains name, then returns. Showing sets state 1
    /// with alpha starting at 0 when animated, otherwise at 1. Hiding sets state 2 with alpha
    /// starting at 1 when animated, otherwise at 0, so DrawMask fades or hides it.
    /// </summary>
    public void set_mask_visible(string name, bool sw, bool banim, int pri) {
        if (m_bg_masks != null) {
            foreach (BgMap bgMap in m_bg_masks) {
                if (bgMap.m_fname.IndexOf(name) != -1) {
                    bgMap.m_layer_mask = (sw ? -1 : 0);
                    bgMap.m_layers[0].set_priority(pri);
                    if (sw) {
                        bgMap.m_layers[0].m_color.a = (banim ? 0f : 1f);
                        bgMap.m_mask_state = 1;
                    } else {
                        bgMap.m_layers[0].m_color.a = (banim ? 1f : 0f);
                        bgMap.m_mask_state = 2;
                    }
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Substring match. Every matching object is changed, and the last match is returned, or null
    /// when none matches.
    /// </summary>
    private MapObject set_obj_visible(string name, bool sw) {
        MapObject result = null;
        foreach (MapObject mapObject in m_objects) {
            if (mapObject.m_name.IndexOf(name) != -1) {
                mapObject.m_visible = sw;
                result = mapObject;
            }
        }
        return result;
    }

    /// <summary>
    /// Same as set_obj_visible but requires the whole name to match exactly.
    /// </summary>
    private MapObject set_obj_visible_exact(string name, bool sw) {
        MapObject result = null;
        foreach (MapObject mapObject in m_objects) {
            if (mapObject.m_name == name) {
                mapObject.m_visible = sw;
                result = mapObject;
            }
        }
        return result;
    }

    /// <summary>
    /// Also sets each matching object's sprite priority, so every match must have a sprite.
    /// </summary>
    private void set_obj_visible_pri(string name, bool sw, int pri) {
        foreach (MapObject mapObject in m_objects) {
            if (mapObject.m_name.IndexOf(name) != -1) {
                mapObject.m_visible = sw;
                mapObject.m_sprite.SetPriority(pri);
            }
        }
    }

    /// <summary>
    /// Stages 1 to 3 swap the exit sprites' textures and stop their pulsing. Stage 2 also turns
    /// "ex_d_mask" objects into visible mask sprites at priority 2600. The textures must exist
    /// already; init_d27_exit creates them.
    /// </summary>
    private void d27_exit(int no) {
        if (no == 1) {
            foreach (MapObject mapObject in m_objects) {
                if (mapObject.m_name.IndexOf("exit_d27_up") != -1) {
                    mapObject.m_sprite.SetTexture(FindMapObjTexture("exit_d27_up_02"));
                    mapObject.m_anim = 0;
                    mapObject.m_sprite.SetAlphaf(1f);
                }
            }
        }
        if (no == 2) {
            foreach (MapObject mapObject2 in m_objects) {
                if (mapObject2.m_name.IndexOf("exit_d27_up") != -1) {
                    mapObject2.m_sprite.SetTexture(FindMapObjTexture("exit_d27_up_03"));
                    mapObject2.m_sprite.SetAlphaf(1f);
                    mapObject2.m_anim = 0;
                }
                if (mapObject2.m_name.IndexOf("exit_d27_down") != -1) {
                    mapObject2.m_sprite.SetTexture(FindMapObjTexture("exit_d27_down_02"));
                    mapObject2.m_sprite.SetAlphaf(1f);
                    mapObject2.m_anim = 0;
                }
                if (mapObject2.m_name.IndexOf("ex_d_mask") != -1) {
                    mapObject2.m_sprite.SetMaskMode();
                    mapObject2.m_visible = true;
                    mapObject2.m_sprite.SetPriority(2600);
                }
            }
        }
        if (no == 3) {
            foreach (MapObject mapObject3 in m_objects) {
                if (mapObject3.m_name.IndexOf("exit_d27_up") != -1) {
                    mapObject3.m_sprite.SetTexture(FindMapObjTexture("exit_d27_up_04"));
                }
            }
        }
    }

    /// <summary>
    /// Queued as command 1 until loading ends. On most maps a flag of 0 or more switches between
    /// mask maps: mask1 is shown for flag 0 and mask2 for any other value, and some maps invert
    /// this. Negative flags trigger object changes, usually chosen further by attr.
    /// </summary>
    public void SetMaskVisible(int flag, int attr, bool banim) {
        if (!IsLoadEnd()) {
            BgMap.DelayCommand item = new BgMap.DelayCommand(1, flag, attr, banim, 0);
            m_command_list.Add(item);
            return;
        }
        // Render priority used for every mask switched here.
        int pri = 2810;
        switch (m_map_no) {
            case 52:
                // Floor 52 swaps the two bridge objects: attr 8 shows "m04out4_hashi02" and hides
                // "_hashi01", and attr 10 does the reverse.
                if (flag == -1) {
                    if (attr == 8) {
                        set_obj_visible("m04out4_hashi02", true);
                        set_obj_visible("m04out4_hashi01", false);
                    }
                    if (attr == 10) {
                        set_obj_visible("m04out4_hashi02", false);
                        set_obj_visible("m04out4_hashi01", true);
                    }
                }
                break;
            case 330:
                if (flag >= 0) {
                    set_mask_visible("mask1", flag == 0, banim, pri);
                    set_mask_visible("mask2", flag != 0, banim, pri);
                }
                break;
            case 83:
                if (flag >= 0) {
                    set_mask_visible("mask1", flag == 0, banim, pri);
                }
                break;
            case 219:
                if (flag >= 0) {
                    set_mask_visible("mask1", flag == 0, banim, pri);
                    set_mask_visible("mask2", flag != 0, banim, pri);
                }
                break;
            case 294:
                if (flag >= 0) {
                    set_mask_visible("mask1", flag == 0, banim, pri);
                }
                break;
            case 69:
                if (flag >= 0) {
                    set_mask_visible("mask1", flag == 0, banim, pri);
                    set_mask_visible("mask2", flag != 0, banim, pri);
                }
                break;
            case 11:
                SetFldVisible(false);
                set_obj_visible("danro", true);
                break;
            case 20:
                if (flag >= 0) {
                    set_mask_visible("mask1", flag == 0, banim, pri);
                    set_mask_visible("mask2", flag != 0, banim, pri);
                }
                break;
            case 26:
                if (flag >= 0) {
                    set_mask_visible("mask1", flag == 0, banim, pri);
                    set_mask_visible("mask2", flag != 0, banim, pri);
                }
                break;
            case 35:
                if (flag == 0) {
                    set_mask_visible("mask1", false, banim, pri);
                    set_mask_visible("mask2", true, banim, pri);
                } else if (flag == 128) {
                    set_mask_visible("mask1", true, banim, pri);
                    set_mask_visible("mask2", false, banim, pri);
                } else if (flag == -2) {
                    foreach (MapObject mapObject in m_objects) {
                        if (mapObject.m_name.IndexOf("kaidan") != -1) {
                            mapObject.m_visible = true;
                        }
                        if (mapObject.m_name.IndexOf("iwa") != -1) {
                            mapObject.m_visible = false;
                        }
                    }
                }
                break;
            case 38:
                if (flag >= 0) {
                    // Floor 38 inverts the usual pattern: a non-zero flag shows mask1, and flag 0
                    // shows masks 2 to 4.
                    set_mask_visible("mask1", flag != 0, banim, pri);
                    set_mask_visible("mask2", flag == 0, banim, pri);
                    set_mask_visible("mask3", flag == 0, banim, pri);
                    set_mask_visible("mask4", flag == 0, banim, pri);
                }
                break;
            case 50:
                if (flag == -1) {
                    foreach (MapObject mapObject in m_objects) {
                        if (mapObject.m_name.IndexOf("kaidan") != -1) {
                            mapObject.m_visible = true;
                        }
                    }
                }
                break;
            case 2:
                if (flag == -1) {
                    foreach (MapObject mapObject in m_objects) {
                        if (mapObject.m_name.IndexOf("haka") != -1) {
                            mapObject.m_visible = true;
                        }
                    }
                }
                break;
            case 41:
                if (flag >= 0) {
                    set_mask_visible("mask1", flag == 0, banim, pri);
                    set_mask_visible("mask2", flag != 0, banim, pri);
                }
                break;
            case 43:
                if (flag == -1) {
                    SetObjVisible(4, false);
                }
                break;
            case 63:
                if (flag >= 0) {
                    set_mask_visible("mask1", flag == 0, banim, pri);
                    set_mask_visible("mask2", flag != 0, banim, pri);
                }
                break;
            case 73:
                if (flag >= 0) {
                    set_mask_visible("mask1", flag == 0, banim, pri);
                    set_mask_visible("mask2", flag != 0, banim, pri);
                }
                break;
            case 78:
                if (flag >= 0) {
                    set_mask_visible("mask1", flag == 0, banim, pri);
                    set_mask_visible("mask2", flag != 0, banim, pri);
                }
                break;
            case 88:
                if (flag >= 0) {
                    set_mask_visible("mask1", flag != 0, banim, pri);
                    set_mask_visible("mask2", flag == 0, banim, pri);
                }
                break;
            case 89:
                if (flag >= 0) {
                    set_mask_visible("mask1", flag == 0, banim, pri);
                    set_mask_visible("mask2", flag != 0, banim, pri);
                }
                break;
            case 112:
                if (flag >= 0) {
                    set_mask_visible("mask1", flag == 0, banim, pri);
                    set_mask_visible("mask2", flag != 0, banim, pri);
                }
                break;
            case 113:
                if (flag >= 0) {
                    set_mask_visible("mask1", flag != 0, banim, pri);
                    set_mask_visible("mask2", flag == 0, banim, pri);
                }
                break;
            case 137:
                if (flag == -2) {
                    foreach (MapObject mapObject in m_objects) {
                        if (mapObject.m_name.IndexOf("m20out") != -1) {
                            mapObject.m_visible = false;
                        }
                    }
                }
                break;
            case 142:
                if (flag >= 0) {
                    set_mask_visible("mask1", flag != 0, banim, pri);
                    set_mask_visible("mask2", flag == 0, banim, pri);
                }
                break;
            case 451:
                if (flag >= 0) {
                    set_mask_visible("mask1", flag != 0, banim, pri);
                    set_mask_visible("mask2", flag == 0, banim, pri);
                }
                break;
            case 193:
                if (flag >= 0) {
                    set_mask_visible("mask1", flag == 0, banim, pri);
                    set_mask_visible("mask2", flag != 0, banim, pri);
                }
                break;
            case 216:
                if (flag >= 0) {
                    set_mask_visible("mask1", flag == 0, banim, pri);
                    set_mask_visible("mask2", flag != 0, banim, pri);
                }
                break;
            case 217:
                if (flag >= 0) {
                    set_mask_visible("mask1", flag == 0, banim, pri);
                    set_mask_visible("mask2", flag == 0, banim, pri);
                    set_mask_visible("mask3", flag != 0, banim, pri);
                }
                break;
            case 175:
                if (flag >= 0) {
                    set_mask_visible("mask1", flag == 0, banim, pri);
                    set_mask_visible("mask2", flag == 0, banim, pri);
                    set_mask_visible("mask3", flag == 0, banim, pri);
                    set_mask_visible("mask4", flag == 0, banim, pri);
                    set_mask_visible("mask5", flag != 0, banim, pri);
                } else if (flag == -1) {
                    foreach (MapObject mapObject in m_objects) {
                        if (mapObject.m_name.IndexOf("ana_d07") != -1) {
                            mapObject.m_visible = true;
                        }
                    }
                }
                break;
            case 176:
                if (flag >= 0) {
                    set_mask_visible("mask1", flag == 0, banim, pri);
                    set_mask_visible("mask2", flag == 0, banim, pri);
                    set_mask_visible("mask3", flag != 0, banim, pri);
                } else {
                    set_obj_visible("door_d07b1a_etc", true);
                    m_objects[3].m_visible = true;
                }
                break;
            case 311:
                if (flag == -1) {
                    // Keeps only the second "door_iseki" object visible and hides every other
                    // match.
                    int num6 = 0;
                    foreach (MapObject mapObject in m_objects) {
                        if (mapObject.m_name.IndexOf("door_iseki") != -1) {
                            if (num6 != 1) {
                                mapObject.m_visible = false;
                            }
                            num6++;
                        }
                    }
                }
                break;
            case 310:
                if (flag == -1) {
                    int num7 = 0;
                    foreach (MapObject mapObject in m_objects) {
                        if (mapObject.m_name.IndexOf("door_iseki") != -1) {
                            // attr 27 hides the first "door_iseki" match and attr 31 hides the
                            // second.
                            if (attr == 27 && num7 == 0) {
                                mapObject.m_visible = false;
                            }
                            if (attr == 31 && num7 == 1) {
                                mapObject.m_visible = false;
                            }
                            num7++;
                        }
                    }
                }
                break;
            case 246:
                if (flag >= 0) {
                    set_mask_visible("mask1", flag == 0, banim, pri);
                    set_mask_visible("mask2", flag != 0, banim, pri);
                }
                break;
            case 247:
                if (flag >= 0) {
                    set_mask_visible("mask1", flag == 0, banim, pri);
                    set_mask_visible("mask2", flag != 0, banim, pri);
                }
                break;
            case 248:
                if (flag >= 0) {
                    set_mask_visible("mask1", flag != 0, banim, pri);
                    set_mask_visible("mask2", flag == 0, banim, pri);
                }
                break;
            case 265:
                if (flag == 0) {
                    set_mask_visible("mask1", false, banim, pri);
                    set_mask_visible("mask2", true, banim, pri);
                    set_mask_visible("mask3", true, banim, pri);
                } else if (flag == 128) {
                    set_mask_visible("mask1", true, banim, pri);
                    set_mask_visible("mask2", false, banim, pri);
                    set_mask_visible("mask3", false, banim, pri);
                } else if (flag == -1) {
                    foreach (MapObject mapObject in m_objects) {
                        if (mapObject.m_name.IndexOf("zou_d24") != -1) {
                            mapObject.m_visible = true;
                        }
                    }
                }
                break;
            case 266:
                if (flag >= 0) {
                    set_mask_visible("mask1", flag == 0, banim, pri);
                    set_mask_visible("mask2", flag != 0, banim, pri);
                }
                break;
            case 280:
                if (flag >= 0) {
                    set_mask_visible("mask1", flag == 0, banim, pri);
                    set_mask_visible("mask2", flag != 0, banim, pri);
                }
                break;
            case 260:
                if (flag >= 0) {
                    set_mask_visible("mask3", flag == 0, banim, pri);
                    set_mask_visible("mask4", flag != 0, banim, pri);
                }
                break;
            case 274:
                if (flag >= 0) {
                    set_mask_visible("mask1", flag != 0, banim, pri);
                    set_mask_visible("mask2", flag == 0, banim, pri);
                }
                break;
            case 288:
                if (flag == -1) {
                    foreach (MapObject mapObject in m_objects) {
                        if (mapObject.m_name.IndexOf("door_m31_etc") != -1) {
                            mapObject.m_visible = false;
                        }
                    }
                }
                break;
            case 139:
                if (flag >= 0) {
                    set_mask_visible("mask1", flag != 0, banim, pri);
                    set_mask_visible("mask2", flag == 0, banim, pri);
                    set_mask_visible("mask3", flag != 0, banim, pri);
                    set_mask_visible("mask4", flag == 0, banim, pri);
                    set_mask_visible("mask5", flag == 0, banim, pri);
                    set_mask_visible("mask6", flag == 0, banim, pri);
                } else if (flag == -2) {
                    foreach (MapObject mapObject in m_objects) {
                        if (mapObject.m_name.IndexOf("d21b1_a01") != -1) {
                            mapObject.m_visible = true;
                        }
                    }
                }
                break;
            case 140:
                if (flag >= 0) {
                    set_mask_visible("mask1", flag != 0, banim, pri);
                    set_mask_visible("mask2", flag == 0, banim, pri);
                }
                break;
            case 108:
                if (flag == -2) {
                    foreach (MapObject mapObject in m_objects) {
                        if (mapObject.m_name.IndexOf("ana_f07") != -1) {
                            mapObject.m_visible = true;
                        }
                        if (mapObject.m_name.IndexOf("iwa_f07") != -1) {
                            mapObject.m_visible = false;
                        }
                    }
                }
                break;
            case 341:
                if (flag >= 0) {
                    set_mask_visible("mask1", flag != 0, banim, pri);
                    set_mask_visible("mask2", flag == 0, banim, pri);
                    set_mask_visible("mask3", flag != 0, banim, pri);
                    set_mask_visible("mask4", flag == 0, banim, pri);
                }
                break;
            case 352:
                if (flag >= 0) {
                    set_mask_visible("mask1", flag == 0, banim, pri);
                    set_mask_visible("mask2", flag == 0, banim, pri);
                    set_mask_visible("mask3", flag != 0, banim, pri);
                }
                break;
            case 462:
                if (flag >= 0) {
                    set_mask_visible("mask1", flag == 0, banim, pri);
                    set_mask_visible("mask2", flag != 0, banim, pri);
                }
                break;
            case 3:
                // Floor 3 has no flag >= 0 guard, so any value other than 0, including negative
                // ones, hides mask1.
                set_mask_visible("mask1", flag == 0, banim, pri);
                break;
            case 92:
                if (flag >= 0) {
                    set_mask_visible("mask1", flag == 0, banim, pri);
                    set_mask_visible("mask2", flag != 0, banim, pri);
                }
                break;
            case 99:
                if (flag >= 0) {
                    set_mask_visible("mask1", flag == 0, banim, pri);
                    set_mask_visible("mask2", flag != 0, banim, pri);
                } else {
                    SetFldVisible(true);
                    set_obj_visible("m14", true);
                }
                break;
            case 282:
                if (flag == -2) {
                    set_obj_visible("etc01", false);
                }
                break;
            case 308:
                // Relies on file order: attr 14 swaps objects 0 and 3, and attr 13 swaps objects 1
                // and 2.
                if (attr == 14) {
                    m_objects[3].m_visible = true;
                    m_objects[0].m_visible = false;
                }
                if (attr == 13) {
                    m_objects[2].m_visible = true;
                    m_objects[1].m_visible = false;
                }
                break;
            case 312:
                if (flag >= 0) {
                    set_mask_visible("mask1", flag == 0, banim, pri);
                } else if (attr == 15) {
                    m_objects[1].m_visible = true;
                    m_objects[0].m_visible = false;
                }
                break;
            case 46:
                if (flag == -2) {
                    set_obj_visible("knife", true);
                }
                break;
            case 47:
                if (flag == -2) {
                    set_obj_visible("knife", true);
                }
                break;
            case 48:
                if (flag == -2) {
                    set_obj_visible("knife", true);
                }
                break;
            case 314:
                // Flag -3 passes attr as the stage number to d27_exit.
                if (flag == -3) {
                    d27_exit(attr);
                }
                break;
            case 315:
                if (flag == -1) {
                    if (attr == 32) {
                        set_obj_visible("sui01", true);
                        set_obj_visible("sui07", false);
                    }
                    if (attr == 52) {
                        set_obj_visible("sui02", true);
                        set_obj_visible("sui08", false);
                    }
                    if (attr == 53) {
                        set_obj_visible("sui03", true);
                        set_obj_visible("sui09", false);
                    }
                    if (attr == 34) {
                        set_obj_visible("sui04", true);
                    }
                    if (attr == 35) {
                        set_obj_visible("sui05", true);
                    }
                    if (attr == 33) {
                        set_obj_visible("sui06", true);
                    }
                }
                if (flag == -3) {
                    d27_exit(attr);
                }
                break;
            case 316:
                if (flag == -3) {
                    d27_exit(attr);
                }
                break;
            case 317:
                if (flag == -3) {
                    d27_exit(attr);
                }
                break;
            case 313:
                if (flag == -3) {
                    d27_exit(attr);
                }
                break;
            case 370:
                if (flag == -1) {
                    if (attr == 43) {
                        set_obj_visible("f03out2_etc1", false);
                        set_obj_visible("f03out2_etc2", true);
                    }
                    if (attr == 44) {
                        set_obj_visible("f03out2_etc2", false);
                        set_obj_visible("f03out2_etc3", true);
                    }
                    if (attr == 45) {
                        set_obj_visible("f03out2_etc3", false);
                    }
                }
                break;
            case 192:
                if (flag == -1) {
                    // Exactly one of objects 2 to 4 stays visible, picked by attr 48, 47 or 46;
                    // any other attr hides all three.
                    m_objects[4].m_visible = attr == 46;
                    m_objects[3].m_visible = attr == 47;
                    m_objects[2].m_visible = attr == 48;
                }
                break;
            case 45:
                if (flag == -2) {
                    set_obj_visible("door_d05_out_maingate", false);
                }
                break;
        }
    }

    /// <summary>
    /// Queued as command 2 until loading ends. Adjusts objects and the given people for a few
    /// floors, then places a treasure box for every person with object number 211 whose condition
    /// is not 255.
    /// </summary>
    public void SpecialObjectInit(Core.People[] people) {
        if (!IsLoadEnd()) {
            BgMap.DelayCommand item = new BgMap.DelayCommand(2, people, 0, 0, 0);
            m_command_list.Add(item);
            return;
        }
        switch (m_map_no) {
            case 43:
                // Floor 43 starts with objects 2 and 3 shown. People 6 and 7 then each choose one
                // pair: a condition of 255 keeps the default, and any other condition shows
                // objects 1 or 0 instead.
                SetObjVisible(1, false);
                SetObjVisible(3, true);
                SetObjVisible(0, false);
                SetObjVisible(2, true);
                for (int i = 0; i < people.Length; i++) {
                    if (people[i].people_ori_number == 6) {
                        if (people[i].people_condition == 255) {
                            SetObjVisible(1, false);
                            SetObjVisible(3, true);
                        } else {
                            SetObjVisible(1, true);
                            SetObjVisible(3, false);
                        }
                    }
                    if (people[i].people_ori_number == 7) {
                        if (people[i].people_condition == 255) {
                            SetObjVisible(0, false);
                            SetObjVisible(2, true);
                        } else {
                            SetObjVisible(0, true);
                            SetObjVisible(2, false);
                        }
                    }
                }
                break;
            case 924:
                for (int i = 0; i < people.Length; i++) {
                    // Marks these people with condition 255, so the treasure-box loop below skips
                    // them.
                    if (people[i].people_obj_no == 211 && people[i].people_ivent != 13325) {
                        people[i].people_condition = 255;
                    }
                }
                break;
            case 177:
                // Floor 177 hides both crystals and the "_ef" field models, then shows each one
                // again only while its person (0 or 1) does not have condition 255.
                set_obj_visible_exact("d07b1b_maseki_br", false);
                set_obj_visible_exact("d07b1b_maseki", false);
                SetFldVisible(false, "_ef");
                for (int i = 0; i < people.Length; i++) {
                    if (people[i].people_ori_number == 0) {
                        people[i].people_obj_no = 255;
                        if (people[i].people_condition != 255) {
                            set_obj_visible_exact("d07b1b_maseki", true);
                            SetFldVisible(true, "_ef");
                        }
                    }
                    if (people[i].people_ori_number == 1) {
                        people[i].people_obj_no = 255;
                        if (people[i].people_condition != 255) {
                            set_obj_visible_exact("d07b1b_maseki_br", true);
                        }
                    }
                }
                break;
        }
        for (int i = 0; i < people.Length; i++) {
            if (people[i].people_condition != 255) {
                if (people[i].people_obj_no == 211) {
                    // People positions are divided by 16 to give the cell coordinates that TBoxSet
                    // expects.
                    TBoxSet(0, people[i].people_x / 16, people[i].people_y / 16, people[i].people_direction != 0);
                }
            }
        }
    }

    /// <summary>
    /// Creates the six exit textures (appended even if already cached), hides "ex_d_mask", and
    /// starts the up and down exits pulsing with their first textures.
    /// </summary>
    private void init_d27_exit() {
        CreateMapObjTexture("exit_d27_up_01");
        CreateMapObjTexture("exit_d27_up_02");
        CreateMapObjTexture("exit_d27_up_03");
        CreateMapObjTexture("exit_d27_up_04");
        CreateMapObjTexture("exit_d27_down_01");
        CreateMapObjTexture("exit_d27_down_02");
        set_obj_visible("ex_d_mask", false);
        foreach (MapObject mapObject in m_objects) {
            if (mapObject.m_name.IndexOf("exit_d27_up") != -1) {
                mapObject.m_sprite.SetTexture(FindMapObjTexture("exit_d27_up_01"));
                mapObject.m_anim = 1;
            }
            if (mapObject.m_name.IndexOf("exit_d27_down") != -1) {
                mapObject.m_sprite.SetTexture(FindMapObjTexture("exit_d27_down_01"));
                mapObject.m_anim = 1;
            }
        }
    }

    /// <summary>
    /// m_ashiato_obj -2 hides every visible "hokori" object whose cell has 29 in attribute byte 1.
    /// Any other value other than -1 is the index of a footprint template: the template is hidden
    /// and cloned onto every cell whose bytes 0 and 1 are 64 and 4, unless an object already sits
    /// at that exact position.
    /// </summary>
    private void set_ashiato() {
        if (m_ashiato_obj == -2) {
            foreach (MapObject mapObject in m_objects) {
                if (mapObject.m_visible && mapObject.m_name.IndexOf("hokori") != -1) {
                    // Object pixels become grid cells by dividing by 36 and removing the map
                    // offset; clones go the other way. Example: cell (2, 3) with offsets (1, 0)
                    // gives pixel (108, 108).
                    int num = mapObject.m_x / 36 - m_offset_x;
                    int num2 = mapObject.m_y / 36 - m_offset_y;
                    int[] array = new int[3];
                    GetAttr(num, num2, array);
                    if (array[1] == 29) {
                        mapObject.m_visible = false;
                    }
                }
            }
        } else if (m_ashiato_obj != -1) {
            MapObject mapObject2 = m_objects[m_ashiato_obj];
            mapObject2.m_visible = false;
            for (int i = 0; i < 64; i++) {
                for (int j = 0; j < 64; j++) {
                    int[] array2 = new int[3];
                    GetAttr(j, i, array2);
                    int num3 = (j + m_offset_x) * 36;
                    int num4 = (i + m_offset_y) * 36;
                    if (array2[1] == 4 && array2[0] == 64 && find_object(num3, num4) == null) {
                        MapObject mapObject3 = mapObject2.Clone();
                        mapObject3.m_x = num3;
                        mapObject3.m_y = num4;
                        mapObject3.m_sprite.SetPriority(2601);
                        mapObject3.m_visible = true;
                        m_objects.Add(mapObject3);
                    }
                    int num5 = m_map_no;
                    // On floor 443, cells with bytes 0 and 1 equal to 224 and 0 reveal the "ana"
                    // object within 4 pixels and hide the "hibi" object near (-14, -19) from the
                    // cell.
                    if (num5 == 443 && array2[1] == 0 && array2[0] == 224) {
                        MapObject mapObject5;
                        MapObject mapObject4;
                        if ((mapObject4 = find_object2(num3, num4, "ana", 4)) != null) {
                            mapObject4.m_visible = true;
                        }
                        if ((mapObject5 = find_object2(num3 - 14, num4 - 19, "hibi", 4)) != null) {
                            mapObject5.m_visible = false;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same rules as set_ashiato, applied to the one cell just changed by SetAttr. The find_object
    /// check keeps repeated writes from stacking clones.
    /// </summary>
    private void set_ashiato2(int x, int y) {
        if (m_ashiato_obj == -2) {
            foreach (MapObject mapObject in m_objects) {
                if (mapObject.m_visible && mapObject.m_name.IndexOf("hokori") != -1) {
                    int num = mapObject.m_x / 36 - m_offset_x;
                    int num2 = mapObject.m_y / 36 - m_offset_y;
                    int[] array = new int[3];
                    GetAttr(num, num2, array);
                    if (array[1] == 29) {
                        mapObject.m_visible = false;
                    }
                }
            }
        } else if (m_ashiato_obj != -1) {
            MapObject mapObject2 = m_objects[m_ashiato_obj];
            mapObject2.m_visible = false;
            int[] array2 = new int[3];
            GetAttr(x, y, array2);
            int num3 = (x + m_offset_x) * 36;
            int num4 = (y + m_offset_y) * 36;
            if (array2[1] == 4 && array2[0] == 64 && find_object(num3, num4) == null) {
                MapObject mapObject3 = mapObject2.Clone();
                mapObject3.m_x = num3;
                mapObject3.m_y = num4;
                mapObject3.m_sprite.SetPriority(2601);
                mapObject3.m_visible = true;
                m_objects.Add(mapObject3);
            }
            int num5 = m_map_no;
            if (num5 == 443 && array2[1] == 0 && array2[0] == 224) {
                MapObject mapObject5;
                MapObject mapObject4;
                if ((mapObject4 = find_object2(num3, num4, "ana", 4)) != null) {
                    mapObject4.m_visible = true;
                }
                if ((mapObject5 = find_object2(num3 - 14, num4 - 19, "hibi", 4)) != null) {
                    mapObject5.m_visible = false;
                }
            }
        }
    }

    /// <summary>
    /// Queued as command 3 until loading ends. Applies each floor's starting visibility, priorities
    /// and effects. Afterwards any footprint mode runs set_ashiato.
    /// </summary>
    public void SpecialInit() {
        if (!IsLoadEnd()) {
            BgMap.DelayCommand item = new BgMap.DelayCommand(3, 0, 0, 0, 0);
            m_command_list.Add(item);
            return;
        }
        int pri = 2810;
        int num = 0;
        if (Main.core != null) {
            // A screen column in the range 0 to 63, taken from the core's gamen_x. Example: 160/16
            // + 7 = 17. Floors 307, 362 to 365, 192 and 260 choose their masks from it.
            num = (Main.core.gamen_x / 16 + 7 & 63);
        }
        switch (m_map_no) {
            case 454:
                m_event_state = 1;
                break;
            case 188:
                m_fld_list[0].SetPriority(2890);
                break;
            case 0:
                pri = 2602;
                if (Main.core != null) {
                    // Floor 0 shows each of masks 1 to 3 until its flag (132, 134 or 133) equals
                    // 15. Without a core, all three are shown.
                    set_mask_visible("mask1", Main.core.get_flag_atai(132) != 15, false, pri);
                    set_mask_visible("mask2", Main.core.get_flag_atai(134) != 15, false, pri);
                    set_mask_visible("mask3", Main.core.get_flag_atai(133) != 15, false, pri);
                } else {
                    set_mask_visible("mask1", true, false, pri);
                    set_mask_visible("mask2", true, false, pri);
                    set_mask_visible("mask3", true, false, pri);
                }
                break;
            case 2:
                foreach (MapObject mapObject in m_objects) {
                    if (mapObject.m_name.IndexOf("haka") != -1) {
                        mapObject.m_visible = false;
                    }
                }
                break;
            case 11:
                SetFldVisible(true);
                set_obj_visible("danro", false);
                break;
            case 35:
                foreach (MapObject mapObject in m_objects) {
                    if (mapObject.m_name.IndexOf("kaidan") != -1) {
                        mapObject.m_visible = false;
                    }
                    if (mapObject.m_name.IndexOf("iwa") != -1) {
                        // Floor 35 moves layer 1 of each "iwa" object's sub-map from priority 2602
                        // to 2800, so those objects must be sub-map objects. It also needs at
                        // least two masks, and shifts mask 1's first layer half a unit down.
                        mapObject.m_bg.m_layers[1].change_priority(2602, 2800);
                        mapObject.m_visible = true;
                    }
                    m_bg_masks[1].m_layers[0].m_aho_y = -0.5f;
                }
                break;
            case 50:
                foreach (MapObject mapObject in m_objects) {
                    if (mapObject.m_name.IndexOf("kaidan") != -1) {
                        mapObject.m_visible = false;
                    }
                }
                break;
            case 115:
                set_mask_visible("mask1", false, false, 2810);
                set_mask_visible("mask2", true, false, 2810);
                break;
            case 175:
                foreach (MapObject mapObject in m_objects) {
                    if (mapObject.m_name.IndexOf("ana_d07") != -1) {
                        mapObject.m_visible = false;
                        mapObject.m_sprite.SetPriority(2601);
                    }
                }
                break;
            case 307:
                set_mask_visible("mask1", true, false, 2810);
                set_mask_visible("mask2", true, false, 2810);
                set_mask_visible("mask3", true, false, 2810);
                set_mask_visible("mask4", true, false, 2810);
                // Floor 307 shows all four masks, then hides the one whose column band (1-7,
                // 19-25, 38-44 or 56-62) contains the column value.
                if (num >= 1 && num <= 7) {
                    set_mask_visible("mask1", false, false, 2810);
                }
                if (num >= 19 && num <= 25) {
                    set_mask_visible("mask2", false, false, 2810);
                }
                if (num >= 38 && num <= 44) {
                    set_mask_visible("mask3", false, false, 2810);
                }
                if (num >= 56 && num <= 62) {
                    set_mask_visible("mask4", false, false, 2810);
                }
                break;
            case 308:
                m_objects[3].m_visible = false;
                m_objects[3].m_sprite.SetPriority(2601);
                m_objects[2].m_visible = false;
                m_objects[2].m_sprite.SetPriority(2601);
                m_objects[1].m_visible = true;
                m_objects[1].m_sprite.SetPriority(2800);
                m_objects[0].m_visible = true;
                m_objects[0].m_sprite.SetPriority(2800);
                break;
            case 312:
                m_objects[1].m_visible = false;
                m_objects[1].m_sprite.SetPriority(2601);
                m_objects[0].m_visible = true;
                m_objects[0].m_sprite.SetPriority(2800);
                break;
            case 310:
                foreach (MapObject mapObject in m_objects) {
                    if (mapObject.m_name.IndexOf("door_iseki") != -1) {
                        mapObject.m_type = ObjectType.ETC;
                    }
                }
                break;
            case 353:
                m_clear_depth = true;
                break;
            case 362:
                if (num < 10) {
                    set_mask_visible("mask2", true, false, 2801);
                } else {
                    set_mask_visible("mask1", true, false, 2801);
                }
                break;
            case 363:
                if (num < 10) {
                    set_mask_visible("mask2", true, false, 2801);
                } else {
                    set_mask_visible("mask1", true, false, 2801);
                }
                break;
            case 364:
                if (num < 10) {
                    set_mask_visible("mask2", true, false, 2801);
                } else {
                    set_mask_visible("mask1", true, false, 2801);
                }
                break;
            case 192:
                if (num <= 10) {
                    set_mask_visible("mask2", true, false, 2801);
                } else {
                    set_mask_visible("mask1", true, false, 2801);
                }
                m_objects[4].m_visible = true;
                m_objects[3].m_visible = false;
                m_objects[2].m_visible = false;
                break;
            case 365:
                if (num < 20) {
                    set_mask_visible("mask1", false, false, 2801);
                    set_mask_visible("mask2", true, false, 2801);
                    m_disp_fld = false;
                } else {
                    set_mask_visible("mask1", true, false, 2801);
                    set_mask_visible("mask2", false, false, 2801);
                    m_disp_fld = true;
                }
                break;
            case 265:
                foreach (MapObject mapObject in m_objects) {
                    if (mapObject.m_name.IndexOf("zou_d24") != -1) {
                        mapObject.m_visible = false;
                    }
                }
                break;
            case 260:
                if (num < 20) {
                    set_mask_visible("mask1", false, false, 2801);
                    set_mask_visible("mask2", true, false, 2801);
                } else {
                    set_mask_visible("mask1", true, false, 2801);
                    set_mask_visible("mask2", false, false, 2801);
                }
                break;
            case 245:
                // Floor 245 adds nine paused, non-looping SSObjects with m_id 1 to 9. DoorOpen
                // unpauses them one at a time by id.
                for (int i = 1; i <= 9; i++) {
                    MapObject mapObject4 = new MapObject
                    {
                        m_type = ObjectType.SSOBJ,
                        m_ssobj = new SSObject()
                    };
                    mapObject4.m_ssobj.Load(string.Format("effect/dragon_{0:00}.ssb", i), true);
                    mapObject4.m_ssobj.SetPriority(2599);
                    mapObject4.m_ssobj.SetPause(true);
                    mapObject4.m_ssobj.SetLoop(false);
                    mapObject4.m_dx = 0;
                    mapObject4.m_dy = -12;
                    mapObject4.m_id = i;
                    m_objects.Add(mapObject4);
                }
                break;
            case 246:
                foreach (MapObject mapObject in m_objects) {
                    if (mapObject.m_name.IndexOf("ana_d25") != -1) {
                        mapObject.m_visible = false;
                    }
                }
                break;
            case 139:
                foreach (MapObject mapObject in m_objects) {
                    if (mapObject.m_name.IndexOf("d21b1_a01") != -1) {
                        mapObject.m_visible = false;
                    }
                }
                break;
            case 108:
                foreach (MapObject mapObject in m_objects) {
                    if (mapObject.m_name.IndexOf("ana_f07") != -1) {
                        mapObject.m_visible = false;
                    }
                }
                break;
            case 444:
                foreach (MapObject mapObject in m_objects) {
                    if (mapObject.m_name.IndexOf("ana_m26") != -1) {
                        mapObject.m_visible = false;
                    }
                }
                break;
            case 99:
                SetFldVisible(false);
                set_obj_visible("m14s1f1_dnr", false);
                break;
            case 52: {
                int state = Main.core.get_flag_atai(120);
                if (state < 6 || state > 12) {
                    set_obj_visible("m04out4_hashi01", state == 13 || state == 15);
                    set_obj_visible("m04out4_hashi02", false);
                    set_obj_visible("m04out4_hashi03", state == 14);
                }
                }
                break;
            case 282:
                set_obj_visible("etc01", true);
                break;
            case 46:
                set_obj_visible("knife", false);
                break;
            case 47:
                set_obj_visible("knife", false);
                break;
            case 48:
                set_obj_visible("knife", false);
                break;
            case 443: {
                // Floor 443 inserts the footprint template at the front of the list and points
                // m_ashiato_obj at index 0. This insertion shifts the index of every other object
                // by one.
                MapObject snowObject = CreataMapObj("ashiato_snow");
                m_objects.Insert(0, snowObject);
                m_ashiato_obj = 0;
                set_obj_visible_pri("ana1", false, 2602);
                set_obj_visible("hibi1", true);
                }
                break;
            case 314:
                init_d27_exit();
                break;
            case 315:
                set_obj_visible("sui", false);
                set_obj_visible("sui07", true);
                set_obj_visible("sui08", true);
                set_obj_visible("sui09", true);
                init_d27_exit();
                break;
            case 316:
                init_d27_exit();
                break;
            case 317:
                init_d27_exit();
                break;
            case 313:
                init_d27_exit();
                break;
            case 370:
                set_obj_visible("f03out2_etc2", false);
                set_obj_visible("f03out2_etc3", false);
                break;
            case 26:
                aho_door_init();
                break;
            case 92:
                aho_door_init();
                break;
            case 20:
                if (Main.core != null) {
                    int state = Main.core.get_flag_atai(132);
                    set_obj_visible("m01d1b1_yuka01", state != 15);
                    set_mask_visible("mask1", state != 15, false, 2810);
                    state = Main.core.get_flag_atai(134);
                    set_obj_visible("m01d1b1_yuka02", state != 15);
                    set_mask_visible("mask2", state != 15, false, 2810);
                    state = Main.core.get_flag_atai(135);
                    set_obj_visible("m01d1b1_yuka03", state != 15);
                    set_mask_visible("mask3", state != 15, false, 2810);
                }
                break;
            case 5:
                if (Main.core != null) {
                    set_obj_visible("a_tree", false);
                    // Floor 5 shows only "a_tree_NN", where NN is the core's tree count plus 1,
                    // and raises its "bg3" layers to 2800. A matching sub-map object must exist.
                    MapObject treeObject = set_obj_visible(string.Format("a_tree_{0:00}", Main.core.m_tree_count + 1), true);
                    foreach (BgMap.Layer layer in treeObject.m_bg.m_layers) {
                        if (layer.m_name.IndexOf("bg3") != -1) {
                            layer.set_priority(2800);
                        }
                    }
                }
                break;
            case 87:
                // -2 selects the "hokori" mode of set_ashiato instead of a footprint template.
                m_ashiato_obj = -2;
                break;
            case 425:
                set_obj_visible("etc_d22", false);
                foreach (FldObject fldObject in m_fld_list) {
                    fldObject.SetPriority(2599);
                }
                break;
            case 457:
                foreach (FldObject fldObject in m_fld_list) {
                    fldObject.SetPriority(2599);
                }
                break;
            case 142:
                set_obj_visible("etc_d21b", false);
                break;
            case 485:
                set_obj_visible("etc_m01", false);
                break;
            case 174:
                foreach (MapObject mapObject in m_objects) {
                    if (mapObject.m_name.IndexOf("nere_mask") != -1) {
                        mapObject.m_sprite.SetMaskMode();
                        mapObject.m_sprite.SetPriority(2600);
                    }
                }
                break;
            case 176:
                set_obj_visible("door_d07b1a_etc", false);
                m_objects[3].m_visible = false;
                break;
        }
        if (m_ashiato_obj != -1) {
            set_ashiato();
        }
    }

    /// <summary>
    /// Prepares the door pieces on floors 26 and 92, matched by exact names. The open pieces start
    /// hidden, and the three listed pieces become ETC with m_no_check, so DoorOpen's first search
    /// skips them. The closed pieces draw at 2800.
    /// </summary>
    private void aho_door_init() {
        foreach (MapObject mapObject in m_objects) {
            if (mapObject.m_name == "testu_a01_op_bg1") {
                mapObject.m_type = ObjectType.ETC;
                mapObject.m_visible = false;
                mapObject.m_no_check = true;
            }
            if (mapObject.m_name == "testu_a01_op_bg2") {
                mapObject.m_type = ObjectType.ETC;
                mapObject.m_no_check = true;
                mapObject.m_visible = false;
                mapObject.m_sprite.SetPriority(2800);
            }
            if (mapObject.m_name == "testu_a01_cl_bg2") {
                mapObject.m_type = ObjectType.ETC;
                mapObject.m_no_check = true;
                mapObject.m_sprite.SetPriority(2800);
            }
            if (mapObject.m_name == "testu_a01_cl_bg3") {
                mapObject.m_door_y = 64;
            }
        }
    }

    /// <summary>
    /// Switches the door pieces within 80 pixels of the door (6400 is 80 squared): the open pieces
    /// are shown when the door is open, and the closed front piece when it is shut.
    /// </summary>
    private void aho_door_open(MapObject door) {
        bool flag = door.m_opend;
        Debug.Log("door=" + door.m_name);
        foreach (MapObject mapObject in m_objects) {
            int num = mapObject.m_x - door.m_x;
            int num2 = mapObject.m_y - door.m_y;
            int num3 = num * num + num2 * num2;
            if (num3 < 6400) {
                if (mapObject.m_name == "testu_a01_op_bg1") {
                    mapObject.m_visible = flag;
                }
                if (mapObject.m_name == "testu_a01_op_bg2") {
                    mapObject.m_visible = flag;
                }
                if (mapObject.m_name == "testu_a01_cl_bg2") {
                    mapObject.m_visible = !flag;
                }
            }
        }
    }

    /// <summary>
    /// (x, y) are view-relative. Floor 245 starts the dragon effect whose row matches the map y.
    /// Floor 444 reveals its holes. On other floors the nearest checked object within 200 pixels
    /// (40000 is 200 squared) is opened, closed or toggled: opt -1 toggles, 0 closes, and other
    /// values open.
    /// </summary>
    public void DoorOpen(int x, int y, int opt) {
        int num = 40000;
        MapObject mapObject = null;
        if (m_map_no == 245) {
            int num2 = m_draw_y + y;
            int[] array = new int[]
            {
                353,
                533,
                605,
                641,
                713,
                749,
                785,
                857,
                965
            };
            // Map y must equal one of the nine rows exactly. The matching index plus 1 picks the
            // SSObject whose m_id was set by SpecialInit, and an already running effect is left
            // alone.
            for (int i = 0; i < 9; i++) {
                if (array[i] == num2) {
                    foreach (MapObject mapObject2 in m_objects) {
                        if (mapObject2.m_id == i + 1 && mapObject2.m_ssobj.m_pause) {
                            mapObject2.m_ssobj.SetPause(false);
                            mapObject2.m_ssobj.Update();
                        }
                    }
                    return;
                }
            }
            return;
        }
        if (m_map_no == 444) {
            foreach (MapObject mapObject3 in m_objects) {
                if (mapObject3.m_name.IndexOf("ana_m26") != -1) {
                    mapObject3.m_visible = true;
                }
            }
            return;
        }
        foreach (MapObject mapObject4 in m_objects) {
            if (!mapObject4.m_no_check) {
                int num3 = mapObject4.m_x - m_draw_x - x;
                int num4 = mapObject4.m_y - m_draw_y - y;
                int num5 = num3 * num3 + num4 * num4;
                if (num5 < num) {
                    num = num5;
                    mapObject = mapObject4;
                }
            }
        }
        if (mapObject == null) {
            return;
        }
        if (opt == -1) {
            mapObject.m_opend = !mapObject.m_opend;
        } else if (opt == 0) {
            mapObject.m_opend = false;
        } else if (m_map_no == 246) {
            mapObject.m_visible = true;
        } else {
            mapObject.m_opend = true;
        }
        if (m_map_no == 26 || m_map_no == 92) {
            aho_door_open(mapObject);
        } else {
            // Of the m_no_check objects within 200 pixels, the nearest ends up visible only while
            // the door is closed.
            MapObject mapObject5 = null;
            num = 40000;
            foreach (MapObject mapObject6 in m_objects) {
                if (mapObject6.m_no_check) {
                    int num6 = mapObject6.m_x - m_draw_x - x;
                    int num7 = mapObject6.m_y - m_draw_y - y;
                    int num8 = num6 * num6 + num7 * num7;
                    if (num8 < num) {
                        num = num8;
                        mapObject5 = mapObject6;
                    }
                }
                if (mapObject5 != null) {
                    mapObject5.m_visible = !mapObject.m_opend;
                }
            }
        }
        Debug.Log("Door:" + x + ":" + y + ":" + opt);
    }

    /// <summary>
    /// Exact pixel match; returns the first object at that position, or null.
    /// </summary>
    public MapObject find_object(int x, int y) {
        foreach (MapObject mapObject in m_objects) {
            if (mapObject.m_x == x && mapObject.m_y == y) {
                return mapObject;
            }
        }
        return null;
    }

    /// <summary>
    /// Matches when both axis distances are strictly less than dx and the name contains name;
    /// returns the first such object, or null.
    /// </summary>
    public MapObject find_object2(int x, int y, string name, int dx) {
        foreach (MapObject mapObject in m_objects) {
            if (Math.Abs(mapObject.m_x - x) < dx && Math.Abs(mapObject.m_y - y) < dx && mapObject.m_name.IndexOf(name) != -1) {
                return mapObject;
            }
        }
        return null;
    }

    /// <summary>
    /// Queued as command 4 until loading ends. Bits 32, 64 and 128 of param2 select red, green and
    /// blue. When all three are set and val is negative, the map darkens: -255 gives black;
    /// otherwise, for example, val -32 gives (183, 208, 240), with C# division truncating toward
    /// zero.
    /// </summary>
    public void ColorChange(int param1, int param2, int val) {
        if (!IsLoadEnd()) {
            BgMap.DelayCommand item = new BgMap.DelayCommand(4, param1, param2, val, 0);
            m_command_list.Add(item);
            return;
        }
        int num = 255;
        int num2 = 255;
        int num3 = 255;
        if ((param2 & 224) == 224 && val < 0) {
            if (val == -255) {
                int num4 = 0;
                num3 = num4;
                num2 = num4;
                num = num4;
            } else {
                num = 255 + 145 * val / 64;
                num2 = 255 + 95 * val / 64;
                num3 = 255 + 31 * val / 64;
            }
        } else {
            // In the other case, val is doubled and added to each selected channel, and each
            // channel is floored at 8 but not capped. Example: red only with val 20 gives 295, a
            // red factor of about 1.16.
            val *= 2;
            if ((param2 & 32) != 0) {
                num += val;
            }
            if ((param2 & 64) != 0) {
                num2 += val;
            }
            if ((param2 & 128) != 0) {
                num3 += val;
            }
            if (num < 8) {
                num = 8;
            }
            if (num2 < 8) {
                num2 = 8;
            }
            if (num3 < 8) {
                num3 = 8;
            }
        }
        m_map_color.r = (float)num / 255f;
        m_map_color.g = (float)num2 / 255f;
        m_map_color.b = (float)num3 / 255f;
        m_map_color.a = 1f;
        // On floor 141, an equal brightening of all three channels becomes a white overlay instead
        // of a tint. Example: 335 per channel gives alpha (1.314-1)*0.5, about 0.157.
        if (m_map_no == 141 && (num > 255 || num2 > 255 || num3 > 255) && num == num2 && num2 == num3) {
            m_map_color.a = (m_map_color.r - 1f) * 0.5f;
            m_map_color.r = 1f;
            m_map_color.g = 1f;
            m_map_color.b = 1f;
            GS.FillRect(0f, 0f, 2649, 960f, 540f, m_map_color);
        } else {
            SetColor(m_map_color);
        }
    }

    /// <summary>
    /// Sets alpha on every layer; m_layers must be non-null.
    /// </summary>
    public void SetAlpha(float a) {
        foreach (BgMap.Layer layer in m_layers) {
            layer.m_color.a = a;
        }
    }

    /// <summary>
    /// Pushes the colour to the layers, field models, treasure boxes, object sprites and object
    /// sub-maps; sub-maps repeat this on their own children.
    /// </summary>
    public void SetColor(Color color) {
        m_color = color;
        if (m_layers != null) {
            foreach (BgMap.Layer layer in m_layers) {
                layer.m_color = color;
            }
        }
        if (m_floor_list != null) {
            foreach (FldObject fldObject in m_fld_list) {
                fldObject.SetMaterialColor(color);
            }
        }
        if (m_tbox_obj != null) {
            for (int i = 0; i < m_tbox_obj.Length; i++) {
                if (m_tbox_obj[i] != null) {
                    m_tbox_obj[i].SetColor(color);
                }
            }
        }
        if (m_objects != null) {
            foreach (MapObject mapObject in m_objects) {
                if (mapObject.m_sprite != null) {
                    mapObject.m_sprite.SetColor(color);
                }
                if (mapObject.m_bg != null) {
                    mapObject.m_bg.SetColor(color);
                }
            }
        }
        // Mask maps take the colour only on floors 0, 26 and 3.
        if (m_map_no == 0 || m_map_no == 26 || m_map_no == 3) {
            foreach (BgMap bgMap in m_bg_masks) {
                bgMap.SetColor(color);
            }
        }
    }

    /// <summary>
    /// Queued as command 0 until loading ends. Places a closed or open treasure box at cell (x, y).
    /// The model set is chosen by the floor's tbox_type (0 without floor info). One closed and one
    /// open BgMap are shared by all boxes on the map.
    /// </summary>
    public void TBoxSet(int id, int x, int y, bool opend) {
        if (!IsLoadEnd()) {
            BgMap.DelayCommand item = new BgMap.DelayCommand(0, id, x, y, opend);
            m_command_list.Add(item);
            return;
        }
        string[] array = new string[]
        {
            "t_box_red_1",
            "t_box_bra_2",
            "t_box_blue_3",
            "t_box_green_4",
            "t_box_jewelry_5",
            "t_box_su_6"
        };
        int num = 0;
        if (m_info != null) {
            num = m_info.tbox_type;
        }
        if (m_tbox_obj == null) {
            // Slots 0 and 1 hold the closed and open models at priority 2601. Slots 2 and 3 are
            // created only on floors 37 and 213, at 2591; they are used for the box at x 32 on
            // floor 37 and at x 6 on floor 213.
            m_tbox_obj = new BgMap[4];
            for (int i = 0; i < 2; i++) {
                m_tbox_obj[i] = new BgMap();
                m_tbox_obj[i].Load("common/" + array[num] + ((i == 0) ? "_cl" : "_op"), -1);
                m_tbox_obj[i].WaitLoad();
                m_tbox_obj[i].MakePolygon();
                m_tbox_obj[i].m_layers[0].set_priority(2601);
                if (m_tbox_obj[i].m_nlayer == 2) {
                    m_tbox_obj[i].m_layers[1].set_priority(2801);
                }
            }
            if (m_map_no == 37 || m_map_no == 213) {
                for (int j = 0; j < 2; j++) {
                    m_tbox_obj[j + 2] = new BgMap();
                    m_tbox_obj[j + 2].Load("common/" + array[num] + ((j == 0) ? "_cl" : "_op"), -1);
                    m_tbox_obj[j + 2].WaitLoad();
                    m_tbox_obj[j + 2].MakePolygon();
                    m_tbox_obj[j + 2].m_layers[0].set_priority(2591);
                    if (m_tbox_obj[j + 2].m_nlayer == 2) {
                        m_tbox_obj[j + 2].m_layers[1].set_priority(2801);
                    }
                }
            }
        }
        BgMap bgMap = m_tbox_obj[opend ? 1 : 0];
        if (m_map_no == 37 && x == 32) {
            bgMap = m_tbox_obj[opend ? 3 : 2];
        }
        if (m_map_no == 213 && x == 6) {
            bgMap = m_tbox_obj[opend ? 3 : 2];
        }
        int num2 = x * 36 + m_offset_x * 36;
        int num3 = y * 36 + m_offset_y * 36;
        // A box already at that pixel is reused, so a later call with opend true swaps its model
        // in place instead of adding another object.
        MapObject mapObject = find_object(num2, num3);
        if (mapObject == null) {
            mapObject = new MapObject();
            mapObject.m_bg = bgMap;
            mapObject.m_type = ObjectType.TBOX;
            mapObject.m_name = array[num];
            m_objects.Add(mapObject);
        }
        mapObject.m_x = num2;
        mapObject.m_y = num3;
        mapObject.m_bg = bgMap;
        // Type 4 is drawn unshifted. Other types are raised by their height minus 36, so the
        // bottom 36 pixels sit on the cell. Example: height 72 gives m_dy -36.
        if (num == 4) {
            mapObject.m_dy = 0;
        } else {
            mapObject.m_dy = -bgMap.m_height + 36;
        }
    }

    /// <summary>
    /// FLOR holds a count followed by records of five int16 fields and two strings. FBTL holds a
    /// count followed by (int16 id, string) pairs. A later chunk of the same kind replaces the
    /// earlier table.
    /// </summary>
    public static void ReadFloorList() {
        byte[] array = Util.falloc("etc/floor_list.bin");
        Stream input = new MemoryStream(array);
        ChunkFile file = new ChunkFile(input);
        while (file.nextChunk()) {
            string idString = file.getIDString();
            if (idString != null) {
                if (idString == "FLOR") {
                    int num = file.ReadInt32();
                    m_floor_list = new BgMap.FloorInfo[num];
                    for (int i = 0; i < num; i++) {
                        BgMap.FloorInfo floorInfo = new BgMap.FloorInfo();
                        floorInfo.org_id = file.ReadInt16();
                        floorInfo.tbox_type = file.ReadInt16();
                        floorInfo.btl_id = file.ReadInt16();
                        floorInfo.btl_id_boss = file.ReadInt16();
                        floorInfo.name_id = file.ReadInt16();
                        floorInfo.data_name = file.readString();
                        floorInfo.disp_name = file.readString();
                        m_floor_list[i] = floorInfo;
                    }
                    continue;
                }
                if (idString == "FBTL") {
                    int num = file.ReadInt32();
                    m_btl_map_list = new BgMap.BtlMapList[num];
                    for (int j = 0; j < num; j++) {
                        BgMap.BtlMapList btlMapList = new BgMap.BtlMapList();
                        btlMapList.id = file.ReadInt16();
                        btlMapList.data_name = file.readString();
                        m_btl_map_list[j] = btlMapList;
                    }
                    continue;
                }
            }
        }
        file.Close();
    }

    /// <summary>
    /// Falls back to "map/btl_d01a" when no battle entry has the id.
    /// </summary>
    public static string GetBtlMapName(int id) {
        string result = "map/btl_d01a";
        foreach (BgMap.BtlMapList btlMapList in m_btl_map_list) {
            if (btlMapList.id == id) {
                result = "map/" + btlMapList.data_name;
                break;
            }
        }
        return result;
    }

    public static string[] GetFoorList() {
        string[] array = new string[m_floor_list.Length];
        for (int i = 0; i < array.Length; i++) {
            array[i] = m_floor_list[i].data_name;
        }
        return array;
    }

    /// <summary>
    /// Returns the org_id of the first entry whose data name matches, or 0 when none does.
    /// </summary>
    public static int GetFloorIndex(string name) {
        for (int i = 0; i < m_floor_list.Length; i++) {
            if (m_floor_list[i].data_name == name) {
                return (int)m_floor_list[i].org_id;
            }
        }
        return 0;
    }

    /// <summary>
    /// First moves numbers 494 to 499 to their replacements. When flag is set, it then applies
    /// remappings keyed by the low 9 bits of party-data entry 680; for example, 136 turns 474 into
    /// 467. Returns the first entry with that org_id, or entry 0.
    /// </summary>
    public static BgMap.FloorInfo GetFloorInfo(int no, bool flag = true) {
        switch (no) {
            case 494:
                no = 900;
                break;
            case 495:
                no = 942;
                break;
            case 496:
                no = 931;
                break;
            case 497:
                no = 901;
                break;
            case 498:
                no = 921;
                break;
            case 499:
                no = 911;
                break;
        }
        if (flag) {
            int num = Work.partydata[680] & 511;
            switch (num) {
                case 76:
                    if (no == 410) {
                        no = 447;
                    }
                    break;
                case 180:
                    if (no == 403) {
                        no = 411;
                    }
                    break;
                case 100:
                    if (no == 446) {
                        no = 463;
                    }
                    break;
                default:
                    switch (num) {
                        case 196:
                            switch (no) {
                                case 474:
                                    no = 200;
                                    break;
                                case 198:
                                    no = 197;
                                    break;
                            }
                            break;
                        case 136:
                            switch (no) {
                                case 407:
                                    no = 198;
                                    break;
                                case 408:
                                    no = 465;
                                    break;
                                case 474:
                                    no = 467;
                                    break;
                            }
                            break;
                        case 137:
                            switch (no) {
                                case 407:
                                    no = 479;
                                    break;
                                case 465:
                                    no = 479;
                                    break;
                                case 409:
                                    no = 480;
                                    break;
                                case 466:
                                    break;
                                case 467:
                                    no = 474;
                                    break;
                            }
                            break;
                        case 138:
                            switch (no) {
                                case 479:
                                    no = 407;
                                    break;
                                case 199:
                                    no = 408;
                                    break;
                                case 480:
                                    no = 409;
                                    break;
                            }
                            break;
                    }
                    break;
            }
        }
        foreach (BgMap.FloorInfo floorInfo in m_floor_list) {
            if ((int)floorInfo.org_id == no) {
                return floorInfo;
            }
        }
        return m_floor_list[0];
    }

    /// <summary>
    /// Same remapping as GetFloorInfo, but the key comes from a save slot. Slot 4 reads
    /// autodata[451+681]; slot n reads savedata[1+n*2533+450+681], so slot 1 reads index 3665.
    /// </summary>
    public static BgMap.FloorInfo GetFloorInfoSave(int no, int save_n, bool flag = true) {
        switch (no) {
            case 494:
                no = 900;
                break;
            case 495:
                no = 942;
                break;
            case 496:
                no = 931;
                break;
            case 497:
                no = 901;
                break;
            case 498:
                no = 921;
                break;
            case 499:
                no = 911;
                break;
        }
        if (flag) {
            int num = 0;
            int num2;
            if (save_n == 4) {
                num = 451;
                num2 = ((int)Work.autodata[num + 681] & 511);
            } else {
                num = 1 + save_n * 2533 + 450;
                num2 = ((int)Work.savedata[num + 681] & 511);
            }
            int num3 = num2;
            switch (num3) {
                case 76:
                    if (no == 410) {
                        no = 447;
                    }
                    break;
                case 180:
                    if (no == 403) {
                        no = 411;
                    }
                    break;
                case 100:
                    if (no == 446) {
                        no = 463;
                    }
                    break;
                default:
                    switch (num3) {
                        case 196:
                            switch (no) {
                                case 474:
                                    no = 200;
                                    break;
                                case 198:
                                    no = 197;
                                    break;
                            }
                            break;
                        case 136:
                            switch (no) {
                                case 407:
                                    no = 198;
                                    break;
                                case 408:
                                    no = 465;
                                    break;
                                case 474:
                                    no = 467;
                                    break;
                            }
                            break;
                        case 137:
                            switch (no) {
                                case 407:
                                    no = 479;
                                    break;
                                case 465:
                                    no = 479;
                                    break;
                                case 409:
                                    no = 480;
                                    break;
                                case 466:
                                    break;
                                case 467:
                                    no = 474;
                                    break;
                            }
                            break;
                        case 138:
                            switch (no) {
                                case 479:
                                    no = 407;
                                    break;
                                case 199:
                                    no = 408;
                                    break;
                                case 480:
                                    no = 409;
                                    break;
                            }
                            break;
                    }
                    break;
            }
        }
        foreach (BgMap.FloorInfo floorInfo in m_floor_list) {
            if ((int)floorInfo.org_id == no) {
                return floorInfo;
            }
        }
        return m_floor_list[0];
    }

    /// <summary>
    /// Must run before any floor lookup, GetBtlMapName or GetJumpPos, because they read the static
    /// tables filled here. The JUMP chunk's bytes become the jump table, and a later JUMP chunk
    /// replaces an earlier one.
    /// </summary>
    public static void InitMapData() {
        ReadFloorList();
        ChunkFile chunkFile = new ChunkFile(Util.fopen("etc/jump_data.bin"));
        while (chunkFile.nextChunk()) {
            string idString = chunkFile.getIDString();
            if (idString != null && idString == "JUMP") {
                m_map_jump_data = chunkFile.ReadBytes((int)chunkFile.getSize());
            }
        }
        chunkFile.Close();
    }

    /// <summary>
    /// Draw calls this once per frame while m_event_state is non-zero, and returning the state to 0
    /// ends the effect. Floor 425 fades object 0's sub-map in over 200 frames, alpha being
    /// state/200; its first branch runs only when the method is called with the state at 0.
    /// </summary>
    public void SpecialEvent(int opt) {
        switch (m_map_no) {
            case 425:
                if (m_event_state == 0) {
                    m_objects[0].m_visible = true;
                    m_objects[0].m_bg.SetAlpha(0f);
                    m_event_state = 1;
                } else {
                    m_objects[0].m_bg.SetAlpha((float)m_event_state / 200f);
                    m_event_state++;
                    if (m_event_state == 200) {
                        m_event_state = 0;
                    }
                }
                break;
            case 142:
                // Floors 142 and 485: the start removes the field models and shows objects 0 and
                // 1. From frame 61, object 0 fades as 1-(s-60)/120, for example 0.5 at frame 120,
                // and the state is held at 180, leaving it fully transparent.
                if (m_event_state == 0) {
                    foreach (FldObject fldObject in m_fld_list) {
                        fldObject.Term();
                    }
                    m_fld_list.Clear();
                    m_objects[0].m_visible = true;
                    m_objects[1].m_visible = true;
                    m_objects[0].m_sprite.SetAlphaf(1f);
                } else if (m_event_state > 60) {
                    m_objects[0].m_sprite.SetAlphaf(1f - (float)(m_event_state - 60) / 120f);
                    if (m_event_state == 180) {
                        m_event_state--;
                    }
                }
                m_event_state++;
                break;
            case 485:
                if (m_event_state == 0) {
                    foreach (FldObject fldObject2 in m_fld_list) {
                        fldObject2.Term();
                    }
                    m_fld_list.Clear();
                    m_objects[0].m_visible = true;
                    m_objects[1].m_visible = true;
                    m_objects[0].m_sprite.SetAlphaf(1f);
                } else if (m_event_state > 60) {
                    m_objects[0].m_sprite.SetAlphaf(1f - (float)(m_event_state - 60) / 120f);
                    if (m_event_state == 180) {
                        m_event_state--;
                    }
                }
                m_event_state++;
                break;
            case 174:
                // Floor 174 flashes white with alpha sin(4s degrees) over states 0 to 45, then
                // returns to 0.
                float num4 = Mathf.Sin(4f * (float)m_event_state * 3.14159274f / 180f) * 1f;
                GS.FillRect(0f, 0f, 2591, 960f, 540f, new Color(1f, 1f, 1f, num4));
                if (m_event_state == 45) {
                    m_event_state = 0;
                } else {
                    m_event_state++;
                }
                break;
            case 454:
                // Floor 454 counts from 1. From 356 the state advances twice per call while a
                // white overlay follows a sine of 4*(s-356) degrees; once it reaches 446 the state
                // returns to 0.
                if (m_event_state >= 356) {
                    float num5 = Mathf.Sin((float)(4 * (m_event_state - 356)) * 3.14159274f / 180f) * 1f;
                    GS.FillRect(0f, 0f, 2591, 960f, 540f, new Color(1f, 1f, 1f, num5));
                    m_event_state++;
                }
                if (m_event_state >= 446) {
                    m_event_state = 0;
                } else {
                    m_event_state++;
                }
                break;
            case 25:
                // Floor 25 covers a 320x540 strip in black at queue 5000 every frame. Its state
                // only increases, so the effect continues.
                GS.FillRect(0f, 0f, 5000, 320f, 540f, Color.black);
                m_event_state++;
                break;
        }
    }

    /// <summary>
    /// One ATEV record: two int16 coordinates and an int32 value.
    /// </summary>
    public class MapEvent {
        public short m_x;

        public short m_y;

        public int m_val;
    }

    public enum Mode {
        MODE_TILE,

        MODE_PIC
    }

    /// <summary>
    /// A call deferred until loading ends. m_cmd selects the method LoadSync replays, and the
    /// arguments are stored boxed in the order that method takes them.
    /// </summary>
    private class DelayCommand {
        public DelayCommand(int cmd, object arg1, object arg2, object arg3, object arg4) {
            m_cmd = cmd;
            m_arg1 = arg1;
            m_arg2 = arg2;
            m_arg3 = arg3;
            m_arg4 = arg4;
        }

        public int m_cmd;

        public object m_arg1;

        public object m_arg2;

        public object m_arg3;

        public object m_arg4;
    }

    /// <summary>
    /// ETC is a sprite, ETC_BG a loaded sub-map, DOOR a sprite drawn only while closed, SSOBJ an
    /// SSObject animation, and TBOX a shared treasure-box map.
    /// </summary>
    public enum ObjectType {
        ETC,

        ETC_BG,

        DOOR,

        SSOBJ,

        TBOX
    }

    public class MapObject {
        /// <summary>
        /// Copies the value fields and gives the copy its own sprite with the same texture, but
        /// without this sprite's priority or colour, which the caller sets. m_bg, m_ssobj, m_anim
        /// and m_door_y are not copied.
        /// </summary>
        public MapObject Clone() {
            BgMap.MapObject mapObject = new BgMap.MapObject {
                m_type = m_type,
                m_x = m_x,
                m_y = m_y,
                m_dx = m_dx,
                m_dy = m_dy,
                m_priority = m_priority,
                m_id = m_id,
                m_no_check = m_no_check,
                m_name = m_name,
                m_opend = m_opend,
                m_visible = m_visible
            };
            if (m_sprite != null) {
                mapObject.m_sprite = new Util.Sprite(false);
                mapObject.m_sprite.SetTexture(m_sprite.m_tex);
            }
            return mapObject;
        }

        public ObjectType m_type;

        public int m_x;

        public int m_y;

        /// <summary>
        /// Draw offsets added to m_x and m_y; TBoxSet uses m_dy to lift boxes.
        /// </summary>
        public int m_dx;

        public int m_dy;

        public int m_priority;

        public string m_name;

        public int m_id;

        /// <summary>
        /// Removes the object from DoorOpen's first search; its second search uses only these
        /// objects.
        /// </summary>
        public bool m_no_check;

        /// <summary>
        /// Set when the door is open; Draw skips open doors.
        /// </summary>
        public bool m_opend;

        public bool m_visible = true;

        public Util.Sprite m_sprite;

        public BgMap m_bg;

        public SSObject m_ssobj;

        public int m_anim;

        /// <summary>
        /// Y term added in Draw's door priority formula, set from 72, 56 or 64.
        /// </summary>
        public int m_door_y;
    }

    public class Layer {
        /// <summary>
        /// Takes the next mesh in the ring, wrapping after the last one, and gives it the quad
        /// indices. It builds a transform from the position plus m_aho_x and m_aho_y, with
        /// m_aho_scl on x and y, then queues the draw. The ring gives successive Graphics.DrawMesh
        /// calls in a frame different Mesh objects, since those draws are rendered later.
        /// </summary>
        public void DrawMesh2(float x, float y, int[] tri, Material mtl) {
            Mesh meshModel = this.m_meshes[m_mesh_idx++];
            if (m_mesh_idx == m_meshes.Length) {
                m_mesh_idx = 0;
            }

            meshModel.SetIndices(tri, MeshTopology.Quads, 0);
            // Matrix4x4 is a value type, so SetTRS changes a local copy and m_mtx stays as it is.
            Matrix4x4 mtx = m_mtx;
            mtx.SetTRS(new Vector3(x + m_aho_x, y + m_aho_y, 0f), Quaternion.identity, new Vector3(m_aho_scl, m_aho_scl, 1f));
            mtl.color = m_color;
            // With a current camera the mesh goes to layer 4 for that camera only; otherwise it
            // goes to layer 0 for every camera.
            if (GS.m_cur_camera != null) {
                Graphics.DrawMesh(meshModel, mtx, mtl, 4, GS.m_cur_camera);
            } else {
                Graphics.DrawMesh(meshModel, mtx, mtl, 0);
            }
        }

        public void Term() {
            if (m_meshes != null) {
                for (int i = 0; i < m_meshes.Length; i++) {
                    Util.Destroy(m_meshes[i]);
                }
                m_meshes = null;
            }
            if (m_mtl != null) {
                for (int j = 0; j < m_mtl.Length; j++) {
                    Util.Destroy(m_mtl[j]);
                }
                m_mtl = null;
            }
            m_vtx = null;
            m_uv = null;
            m_uv2 = null;
        }

        /// <summary>
        /// Priority is the material render queue, and with depth testing set to Always it decides
        /// which drawn parts end up in front.
        /// </summary>
        public void set_priority(int pri) {
            if (m_mtl == null) {
                return;
            }
            for (int i = 0; i < m_mtl.Length; i++) {
                if (m_mtl[i] != null) {
                    m_mtl[i].renderQueue = pri;
                }
            }
        }

        /// <summary>
        /// Changes only the materials currently at pri1.
        /// </summary>
        public void change_priority(int pri1, int pri2) {
            if (m_mtl == null) {
                return;
            }
            for (int i = 0; i < m_mtl.Length; i++) {
                if (m_mtl[i] != null && m_mtl[i].renderQueue == pri1) {
                    m_mtl[i].renderQueue = pri2;
                }
            }
        }

        /// <summary>
        /// Maps a cell to its colour texture. Textures per row are the layer width divided by the
        /// colour texture size, rounded up. Example: width 1000 and size 576 give 2; cell (20, 17)
        /// with pitch 16 is at block (1, 1), giving index 3.
        /// </summary>
        private int get_tid(int x, int y) {
            int num = (m_width + m_color_tex_size - 1) / m_color_tex_size;
            int num2 = x / m_color_tex_pitch;
            int num3 = y / m_color_tex_pitch;
            return num3 * num + num2;
        }

        public void DrawLayer(int xpos, int ypos, int z, int width, int height) {
            DrawLayerEx(xpos, ypos, z, width, height, 0, 0);
        }

        /// <summary>
        /// Draws the chips inside a pixel rectangle of the layer. It works out the inclusive cell
        /// range clamped to the map, counts the non-empty cells per colour texture, and for each
        /// texture in use fills quad indices into the index set not used by the previous call, then
        /// draws. ofs_x and ofs_y shift the result, which the wrapping pass in Draw relies on.
        /// </summary>
        public void DrawLayerEx(int xpos, int ypos, int z, int width, int height, int ofs_x, int ofs_y) {
            if (!m_visible) {
                return;
            }
            if (m_nchip == 0) {
                return;
            }
            int num = xpos;
            int num2 = ypos;
            int num3 = xpos + width;
            int num4 = ypos + height;
            int num5 = num / m_chip_w;
            int num6 = num3 / m_chip_w;
            int num7 = num2 / m_chip_h;
            int num8 = num4 / m_chip_h;
            num5 = Math.Max(0, num5);
            num7 = Math.Max(0, num7);
            num6 = Math.Min(num6, m_xsize - 1);
            num8 = Math.Min(num8, m_ysize - 1);
            // The view rectangle becomes a centre-origin, y-up translation, measured against the
            // layer's rounded height.
            xpos = -num - width / 2;
            ypos = num2 - m_height + height / 2;
            int[] array = new int[m_color_tex_num];
            for (int i = num7; i <= num8; i++) {
                for (int j = num5; j <= num6; j++) {
                    int num9 = (int)m_map[i * m_xsize + j];
                    if (num9 != -1) {
                        int key = get_tid(j, i);
                        array[key]++;
                    }
                }
            }
            // Alternates between m_triangles and m_triangles2 on each call.
            if (m_cur_triangles == m_triangles) {
                m_cur_triangles = m_triangles2;
            } else {
                m_cur_triangles = m_triangles;
            }
            for (int k = 0; k < m_color_tex_num; k++) {
                if (array[k] > 0) {
                    int[] array2 = m_cur_triangles[k];
                    int num10 = 0;
                    for (int i = num7; i <= num8; i++) {
                        for (int j = num5; j <= num6; j++) {
                            int num9 = (int)m_map[i * m_xsize + j];
                            if (num9 != -1) {
                                int num11 = get_tid(j, i);
                                int num12 = i * m_xsize + j;
                                // Logs the write position when it reaches the length of the buffer
                                // that init_layer sized for the 960x540 view.
                                if (num10 >= array2.Length) {
                                    Debug.Log(num10);
                                }
                                if (num11 == k) {
                                    array2[num10] = num12 * 4 + 1;
                                    array2[num10 + 1] = num12 * 4 + 1 + 1;
                                    array2[num10 + 2] = num12 * 4 + 2 + 1;
                                    array2[num10 + 3] = num12 * 4 + 3 + 1;
                                    num10 += 4;
                                }
                            }
                        }
                    }
                    // Unused slots are filled with 0, the sentinel vertex. Those quads collapse to
                    // a far-off point and cover nothing on screen.
                    while (num10 < array2.Length) {
                        array2[num10++] = 0;
                    }
                    // _Depth receives the layer's index in the map.
                    m_mtl[k].SetFloat("_Depth", (float)z);
                    ShaderUtil.SetDepthTest(m_mtl[k], UnityEngine.Rendering.CompareFunction.Always);
                    DrawMesh2((float)(xpos + ofs_x), (float)(ypos + ofs_y), array2, m_mtl[k]);
                }
            }
        }

        /// <summary>
        /// Mode 0 turns depth writes off. Mode 1 switches to the alpha-clip shader and turns depth
        /// writes on. Layers without materials are left unchanged.
        /// </summary>
        public void SetMode(int mode) {
            if (m_mtl == null) {
                return;
            }
            switch (mode) {
                case 0:
                    foreach (Material material in m_mtl) {
                        ShaderUtil.SetDepthWrite(material, false);
                    }
                    break;
                case 1:
                    foreach (Material material2 in m_mtl) {
                        material2.shader = ShaderUtil.GetShader(ShaderUtil.Type.TEXTURE_2D_ALPHA_CLIP);
                        ShaderUtil.SetDepthWrite(material2, true);
                    }
                    break;
            }
        }

        /// <summary>
        /// Draws the whole layer from m_triangles with no culling. Without MakePolygon, those
        /// arrays still hold the zero-filled buffers from init_layer, so nothing visible is drawn.
        /// </summary>
        public void DrawLayerAll(float xpos, float ypos) {
            if (!this.m_visible) {
                return;
            }
            for (int i = 0; i < this.m_color_tex_num; i++) {
                if (this.m_triangles[i] != null) {
                    this.DrawMesh2(xpos, ypos, this.m_triangles[i], this.m_mtl[i]);
                }
            }
        }

        /// <summary>
        /// Builds exact-size index lists covering every non-empty cell of the layer, one list per
        /// colour texture, and leaves the entry null for a texture with no cells. It needs m_map,
        /// so it applies only to layers that have chips.
        /// </summary>
        public void MakePolygon() {
            int i = 0;
            int j = 0;
            int xsize = this.m_xsize - 1;
            int ysize = this.m_ysize - 1;
            int[] array = new int[this.m_color_tex_num];
            this.m_triangles = new int[this.m_color_tex_num][];
            for (int k = j; k <= ysize; k++) {
                for (int l = i; l <= xsize; l++) {
                    int num = (int)this.m_map[k * this.m_xsize + l];
                    if (num != -1) {
                        int key = this.get_tid(l, k);
                        array[key]++;
                    }
                }
            }
            for (int m = 0; m < this.m_color_tex_num; m++) {
                if (array[m] > 0) {
                    int[] array2 = new int[array[m] * 4];
                    int num2 = 0;
                    for (int k = j; k <= ysize; k++) {
                        for (int l = i; l <= xsize; l++) {
                            int num = (int)this.m_map[k * this.m_xsize + l];
                            if (num != -1) {
                                int num3 = this.get_tid(l, k);
                                int num4 = k * this.m_xsize + l;
                                if (num3 == m) {
                                    array2[num2] = num4 * 4 + 1;
                                    array2[num2 + 1] = num4 * 4 + 1 + 1;
                                    array2[num2 + 2] = num4 * 4 + 2 + 1;
                                    array2[num2 + 3] = num4 * 4 + 3 + 1;
                                    num2 += 4;
                                }
                            }
                        }
                    }
                    this.m_triangles[m] = array2;
                }
            }
        }

        public int m_nchip;

        /// <summary>
        /// Position used by DrawMask to place a mask layer.
        /// </summary>
        public int m_x;

        public int m_y;

        public int m_width;

        /// <summary>
        /// Rounded up to a multiple of 36 when the layer is loaded.
        /// </summary>
        public int m_height;

        public int m_chip_w;

        public int m_chip_h;

        public int m_xsize;

        public int m_ysize;

        public int m_ntex;

        public int m_nx;

        public int m_ny;

        public int m_offset_x;

        public int m_offset_y;

        public int m_color_tex_num;

        public int m_color_tex_size;

        public int m_color_tex_pitch;

        public Texture2D[] m_color_tex;

        /// <summary>
        /// Chip numbers stored row-major, with -1 for an empty cell.
        /// </summary>
        public short[] m_map;

        public Vector3[] m_vtx;

        public Vector2[] m_uv;

        public Vector2[] m_uv2;

        public Mesh[] m_meshes;

        public Material[] m_mtl;

        public Matrix4x4 m_mtx = default(Matrix4x4);

        /// <summary>
        /// Next mesh in the ring used by DrawMesh2.
        /// </summary>
        public int m_mesh_idx;

        public int m_blend;

        public string m_name;

        public int[][] m_triangles;

        public int[][] m_triangles2;

        /// <summary>
        /// Whichever of m_triangles and m_triangles2 DrawLayerEx filled most recently.
        /// </summary>
        public int[][] m_cur_triangles;

        public Color m_color = Color.white;

        public bool m_visible = true;

        public int m_poly_num;

        /// <summary>
        /// Extra translation and scale applied by DrawMesh2; SpecialInit sets m_aho_y on floor 35.
        /// </summary>
        public float m_aho_x;

        public float m_aho_y;

        public float m_aho_scl = 1f;
    }

    public class FloorInfo {
        /// <summary>
        /// Floor number matched by GetFloorInfo; data_name is the map file's base name, and
        /// tbox_type indexes TBoxSet's model names.
        /// </summary>
        public short org_id;

        public short tbox_type;

        public short btl_id;

        public short btl_id_boss;

        public short name_id;

        public string data_name;

        public string disp_name;
    }

    public class BtlMapList {
        public short id;

        public string data_name;
    }

    /// <summary>
    /// Declaration order differs from run order; LoadSync's own transitions define the run order.
    /// </summary>
    private enum LoadState {
        ATTR,

        OBJ,

        OBJ_BG,

        BG,

        TEX,

        ALPHA,

        LAYER,

        MASK,

        SCROLL,

        END
    }

    /// <summary>
    /// -1 turns footprints off, -2 selects "hokori" mode, and any other value is the index in
    /// m_objects of the footprint template.
    /// </summary>
    public int m_ashiato_obj = -1;

    /// <summary>
    /// Bit i enables layer i in Draw; set_mask_visible uses 0 or -1 to hide or show a whole mask
    /// map.
    /// </summary>
    public int m_layer_mask = -1;

    public bool m_disp_fld = true;

    public Matrix4x4 m_mtx = default(Matrix4x4);

    /// <summary>
    /// Read and then cleared by Load(int) to pick an alternative floor.
    /// </summary>
    public static int m_jump_id;

    public static bool m_skip_same_map;

    public Color m_color = Color.white;

    public int m_draw_w = Util.SCREEN_W;

    public int m_draw_h = Util.SCREEN_H;

    public List<FldObject> m_fld_list = new List<FldObject>();

    public BgMap.Mode m_mode = BgMap.Mode.MODE_PIC;

    /// <summary>
    /// Set on object sub-maps so init_layer lowers their depth based on their y.
    /// </summary>
    public int m_init_y;

    public int m_fld_offset_x;

    /// <summary>
    /// Frame counter for SpecialEvent; 0 means no event runs.
    /// </summary>
    public int m_event_state;

    public bool m_clear_depth;

    public BgMap.FloorInfo m_info;

    public string m_fname;

    public int m_map_no;

    public int m_xsize;

    public int m_ysize;

    public int m_chip_w;

    public int m_chip_h;

    public int m_tex_w;

    public int m_tex_h;

    public int m_ntex;

    public int m_nlayer;

    public int m_nx;

    public int m_ny;

    public Texture[] m_tex;

    public Texture2D[] m_color_tex;

    public BgMap[] m_tbox_obj;

    public int m_color_tex_num;

    public int m_color_tex_size;

    public int m_color_tex_pitch;

    /// <summary>
    /// DrawMask's state for this map when it is used as a mask: 0 hidden, 1 fading in, 2 fading
    /// out, 3 pulsing.
    /// </summary>
    public int m_mask_state;

    public int m_mask_num;

    public BgMap[] m_bg_masks;

    public BgMap m_scroll_bg;

    public bool m_loop;

    public bool m_has_sea;

    public int m_width;

    public int m_height;

    public int m_nchip;

    public int m_mesh_idx;

    public BgMap.MapEvent[] m_event;

    /// <summary>
    /// 64x64 cells of 3 bytes each from ATCO; null when no attributes are loaded.
    /// </summary>
    public byte[] m_attr;

    /// <summary>
    /// Map offset in chips; SetPosEx multiplies it by the chip size, and TBoxSet and set_ashiato
    /// multiply it by 36.
    /// </summary>
    public int m_offset_x;

    public int m_offset_y;

    /// <summary>
    /// Top-left corner of the view in map pixels, set by SetPosEx.
    /// </summary>
    public int m_draw_x;

    public int m_draw_y;

    /// <summary>
    /// How far clamping moved the view from the requested centre.
    /// </summary>
    public int m_draw_dx;

    public int m_draw_dy;

    public Color m_map_color = Color.white;

    public static FloorInfo[] m_floor_list;

    public static BgMap.BtlMapList[] m_btl_map_list;

    public static byte[] m_map_jump_data;

    /// <summary>
    /// Chunk reader used during loading; set to null at END.
    /// </summary>
    private ChunkFile m_file;

    private int m_attr_no;

    private int m_obj_num;

    /// <summary>
    /// Sub-map whose polygons the OBJ_BG step is waiting to build.
    /// </summary>
    private BgMap m_wait_bg;

    private BgMap.LoadState m_load_state;

    /// <summary>
    /// Progress counter shared by the OBJ, TEX, ALPHA and MASK steps, reset to 0 between them.
    /// </summary>
    private int m_load_num;

    public BgMap.Layer[] m_layers;

    /// <summary>
    /// Calls issued before loading ends, replayed in order at END and then cleared; Term also
    /// clears it.
    /// </summary>
    private List<BgMap.DelayCommand> m_command_list = new List<BgMap.DelayCommand>();

    /// <summary>
    /// Non-zero makes the next Load(int) use an alternative file for floors 1, 249 and 254, then
    /// resets to 0.
    /// </summary>
    public static int m_overwrite_id = 0;

    public List<BgMap.MapObject> m_objects = new List<BgMap.MapObject>();

    /// <summary>
    /// Object textures found by name; the sprites share them, and Term destroys them.
    /// </summary>
    public List<Texture2D> m_obj_texture = new List<Texture2D>();

    private static Color s_map_color_evning = new Color(1f, 0.7f, 0.7f);

    private static Color32 s_map_color_night = new Color32(110, 160, 224, byte.MaxValue);

    private static Dictionary<string, int> dh;

    private static Dictionary<string, int> di;

    private static Dictionary<string, int> dj;

    private static Dictionary<string, int> dk;

    private static Dictionary<string, int> dl;
}
