/*
 * Decodes BMP or GIF bytes into a palette-indexed image: m_px holds one palette index per pixel,
 * and m_palette holds up to 256 colours. The indices are uploaded to an Alpha8 texture of the
 * image's size, and the colours to a 256x1 ARGB32 texture. The byte constructor picks a decoder
 * from the first byte, and the decoder fills m_width, m_height, m_px and m_palette before building
 * both textures. Replaced or disposed textures can be queued in the shared static m_delete_list,
 * and DelayDelete destroys them in one batch.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;


public class Image
{
    // 画像フォーマット
    public enum Format
    {
        FORMAT_NONE = 0,
        FORMAT_BMP = 1,
        FORMAT_GIF = 2,
    }

    public int m_width;
    public int m_height;

    public int m_width2;
    public int m_height2;

    /// <summary>
    /// Always allocated with 256 entries by the decoders and by createImage2, because the palette
    /// texture is 256 texels wide. An entry's alpha of 0 marks that index as transparent.
    /// </summary>
    public Color32[] m_palette;
    public bool m_dirty;
    public bool m_trans;

    /// <summary>
    /// Row-major palette indices, one byte per pixel, with row 0 at the top. Its length must be
    /// m_width * m_height for LoadRawTextureData on the Alpha8 texture.
    /// </summary>
    public byte[] m_px;

    public DGraphics m_g;

    public Texture2D m_index_tex;
    public Texture2D m_palette_tex;

    private GameObject m_obj;
    private string m_name;
    private Int16 m_delay_time;
    public Color32 m_trans_color = new Color32(0, 0, 0, 0);
    /// <summary>
    /// Index from the GIF graphic control block, or -1 when the GIF sets no transparent colour;
    /// InitFromGIF uses it to zero that entry's alpha.
    /// </summary>
    private int m_trans_color_idx = -1;
    /// <summary>
    /// When true, dispose queues the textures on m_delete_list instead of destroying them at once.
    /// </summary>
    public bool m_delay_delete = false;
    public int m_touch_flag = 0;

    public Image()
    {
    }

    public Image( int w, int h )
    {
        m_width = w;
        m_height = h;
    }

    /// <summary>
    /// An unrecognised first byte only logs an error and leaves the image with no pixels, palette
    /// or textures.
    /// </summary>
    public Image( byte[] data, string name, bool img_only = false )
    {
        Format f = GetFormat(data);
        m_name = name;
        m_dirty = true;

        switch ( f )
        {
            case Format.FORMAT_GIF:
                InitFromGIF(data, img_only);
                break;
            case Format.FORMAT_BMP:
                InitFromBMP(data);
                break;
            default:
                Debug.LogError("Image Format NONE");
                break;
        }
    }

    /// <summary>
    /// Writes size/3 colours from packed RGB bytes, so 48 bytes update entries 0 to 15. Alpha is
    /// left as it was, so transparency set by a decoder survives. Needs m_palette and m_palette_tex
    /// to exist already.
    /// </summary>
    public void SetPalette( byte[] data, int size )
    {
        for( int i=0; i<size/3; i++ )
        {
            m_palette[i].r = data[i * 3];
            m_palette[i].g = data[i * 3 + 1];
            m_palette[i].b = data[i * 3 + 2];
        }
        m_palette_tex.SetPixels32( m_palette );
        m_palette_tex.Apply( false, false );
    }

    /// <summary>
    /// データから形式を取得
    /// </summary>
    public static Format GetFormat( byte[] data )
    {
        // Only the first byte is checked: a leading 'G' is taken as GIF and a leading 'B' as BMP,
        // with no further validation.
        switch (data[0])
        {
            case (byte)'G':
                return Format.FORMAT_GIF;
            case (byte)'B':
                return Format.FORMAT_BMP;
            default:
                Debug.Log("Format Error"+data[0]);
                break;
        }

        return Format.FORMAT_NONE;
    }
    

  //--- GIF ----------------------------------
    
    /// <summary>
    /// データ読み込み(GIF)
    /// </summary>
    private void InitFromGIF(byte[] data, bool img_only)
    {
        // Reads the GIF header, the logical screen descriptor and the optional global colour
        // table, then walks the blocks until the first image descriptor or the trailer.
        BinaryReader b = new BinaryReader(new MemoryStream(data));

        byte[] gif = b.ReadBytes(3);
        byte[] version = b.ReadBytes(3);
        int w = b.ReadInt16();
        int h = b.ReadInt16();
        byte flg = b.ReadByte();

        int globalColoreFlag = (int)((flg & 0x80) >> 7);
        int globalColoreResol = (int)((flg & 0x70) >> 4) + 1;
        int sortFlag = (int)((flg & 0x08) >> 3);
        int globalColoreSize = (int)(flg & 0x07);
        
        int bkcol = (int)b.ReadByte();
        int aspect = (int)b.ReadByte();

        // The low three flag bits n give 2^(n+1) colours; for example, n = 7 gives 256 entries and
        // n = 3 gives 16.
        int globalColoreTableSize = (1 << (globalColoreSize + 1));

        // Entries that the file doesn't fill stay zeroed, which means black with alpha 0.
        m_palette = new Color32[256];
        if (globalColoreFlag != 0)
        {
            for (int i = 0; i < globalColoreTableSize; i++)
            {
                byte r = b.ReadByte();
                byte g = b.ReadByte();
                byte be = b.ReadByte();
                byte a = 0xFF;
                m_palette[i] = new Color32(r, g, be, a);
            }
        }

        //拡張ブロック
        bool isEnd = false;
        int blockSize;
        while ( ! isEnd )
        {
            // 0x21:拡張ブロック
            // 0x2C:構造ブロック 0x3B:終わり
            byte sig = b.ReadByte();
            switch (sig)
            {
                // 拡張ブロック
                case 0x21:
                    {
                        byte label = b.ReadByte();
                        blockSize = (int)b.ReadByte();
                        switch (label)
                        {
                            // Graphic Control
                            case 0xf9:
                                {
                                    // Reads the packed flags, the delay, the transparent index and
                                    // the block terminator; bit 0 of the flags says whether the
                                    // transparent index applies.
                                    flg = b.ReadByte();
                                    m_delay_time = b.ReadInt16();
                                    byte t_col = b.ReadByte();
                                    if ((flg & 0x01) != 0)
                                    {
                                        m_trans_color_idx = t_col;
                                    }
                                    b.ReadByte();
                                }
                                break;
                            // Application
                            case 0xff:
                                // Skips the application identifier, then one data sub-block, then
                                // the zero terminator.
                                b.ReadBytes(blockSize);
                                blockSize = (int)b.ReadByte();
                                if (blockSize != 0)
                                {
                                    b.ReadBytes(blockSize);
                                }
                                b.ReadByte();
                                break;
                            default:
                                b.ReadBytes(blockSize);
                                Debug.LogError("block error");
                                break;
                        }
                    }
                    break;
                // 構造ブロック
                case 0x2c:
                    int left = (int)b.ReadInt16();
                    int top = (int)b.ReadInt16();
                    // The final size comes from the image descriptor and not from the logical
                    // screen size read earlier.
                    m_width = (int)b.ReadInt16();
                    m_height = (int)b.ReadInt16();
                    flg = b.ReadByte();
                    if( ((flg >> 7) & 1) == 1)
                    {
                        // 2 << n equals 1 << (n + 1), the same size rule as the global table;
                        // these colours overwrite the matching global entries.
                        int c_size = 2 << ( flg & 7);
                        for ( int i=0; i < c_size; i++ )
                        {
                            byte r = b.ReadByte();
                            byte g = b.ReadByte();
                            byte be = b.ReadByte();
                            byte a = 0xFF;
                            m_palette[i] = new Color32( r, g, be, a ); 
                        }

                    }
                    if( (( flg >> 6) &1) != 0)
                    {
                        Debug.Log("interrase"); 
                    }
                    // The LZW minimum code size, passed to the decoder as the pixel bit depth.
                    int pixel_bits = (int)b.ReadByte();
                    LZWDecoder decode = new LZWDecoder(b.BaseStream);
                    m_px = decode.DecodeImageData(m_width, m_height, pixel_bits);
                    // The byte that follows the image is read, and the loop ends whatever it is,
                    // so only the first image frame is kept.
                    b.ReadByte();
                    isEnd = true;
                    break;
                // 終わり
                case 0x3b:
                    isEnd = true;
                    break;
                default:
                    Debug.Log("block error");
                    break;
            }
        }

        // Applied after all blocks are read, so a local colour table can't overwrite the zeroed
        // alpha.
        if (m_trans_color_idx != -1)
        {
            m_palette[m_trans_color_idx].a = 0;
        }
        reload_texture();
        // With img_only set, only the index texture is built and m_palette_tex stays null.
        if (!img_only)
        {
            reload_palette();
        }
    }

  //--- BMP ---------

    /// <summary>
    /// データ読み込み(BMP)
    /// </summary>
    private void InitFromBMP( byte[] data )
    {
        BinaryReader b = new BinaryReader( new MemoryStream( data ) );

        // The first four fields form the 14-byte file header, and header_size holds the value
        // stored at byte 10. The rest are read from the info header that follows it.
        Int16 magic_num     = b.ReadInt16();
        int   file_size     = b.ReadInt32();
        int   reserve       = b.ReadInt32();
        int   header_size   = b.ReadInt32();
        int   info_size     = b.ReadInt32();
        int   width         = b.ReadInt32();
        int   height        = b.ReadInt32();
        Int16 plane         = b.ReadInt16();
        Int16 color_bit     = b.ReadInt16();
        int   comp_type     = b.ReadInt32();
        int   compsize      = b.ReadInt32();
        int   depth         = b.ReadInt32();
        int   using_palette = b.ReadInt32();
        int   important     = b.ReadInt32();
        
        m_width  = width;
        m_height = height;

        m_px = new byte[ m_height * m_width ];

        switch( color_bit )
        {
            case 1:
                m_palette = new Color32[256];
        
                for( int i = 0; i < 2; i++ )
                {
                    byte blue  = b.ReadByte();
                    byte green = b.ReadByte();
                    byte red   = b.ReadByte();
                    byte alpha = b.ReadByte();

                    m_palette[ i ] = new Color32( red, green, blue, 0xFF );
                }
                
                // The colour table follows the headers, and pixel rows begin at header_size. Each
                // table entry is stored as blue, green, red and one unused byte, and that last
                // byte is replaced by 0xFF.
                b.BaseStream.Seek( header_size, SeekOrigin.Begin );

                // BMP rows are stored bottom-up, so the first row read fills h = m_height - 1.
                for( int h = m_height - 1; h >= 0; h-- )
                {
                    for( int w = 0; w < m_width; w += 8 )
                    {
                        // Each byte unpacks eight pixels, most significant bit first; for example,
                        // 0xA0 gives 1,0,1,0,0,0,0,0.
                        byte tex = b.ReadByte();

                        m_px[ h * m_width + w     ] = ( byte )( ( tex >> 7 ) & 0x01 );
                        m_px[ h * m_width + w + 1 ] = ( byte )( ( tex >> 6 ) & 0x01 );
                        m_px[ h * m_width + w + 2 ] = ( byte )( ( tex >> 5 ) & 0x01 );
                        m_px[ h * m_width + w + 3 ] = ( byte )( ( tex >> 4 ) & 0x01 );
                        m_px[ h * m_width + w + 4 ] = ( byte )( ( tex >> 3 ) & 0x01 );
                        m_px[ h * m_width + w + 5 ] = ( byte )( ( tex >> 2 ) & 0x01 );
                        m_px[ h * m_width + w + 6 ] = ( byte )( ( tex >> 1 ) & 0x01 );
                        m_px[ h * m_width + w + 7 ] = ( byte )(   tex        & 0x01 );
                    }
                }
                break;

            case 4:
                m_palette = new Color32[256];

                for( int i = 0; i < 16; i++ )
                {
                    byte blue  = b.ReadByte();
                    byte green = b.ReadByte();
                    byte red   = b.ReadByte();
                    byte alpha = b.ReadByte();

                    m_palette[ i ] = new Color32( red, green, blue, 0xFF );
                }

                b.BaseStream.Seek( header_size, SeekOrigin.Begin );
                
                for( int h = m_height - 1; h >= 0; h-- )
                {
                    for( int w = 0; w < m_width; w += 2 )
                    {
                        // データからパレットを取得
                        byte tex = b.ReadByte();

                        // High nibble first; for example, 0x3C gives indices 3 and 12.
                        m_px[ h * m_width + w ]     = ( byte )( ( tex >> 4 ) & 0x0F );
                        m_px[ h * m_width + w + 1 ] = ( byte )(   tex         & 0x0F );
                    }
                }
                break;

            case 8:
                m_palette = new Color32[256];

                // パレット読み込み
                for( int i = 0; i < 256; i++ )
                {
                    byte blue       = b.ReadByte();
                    byte green      = b.ReadByte();
                    byte red        = b.ReadByte();
                    byte alpha      = b.ReadByte();

                    m_palette[ i ] = new Color32( red, green, blue, 0xFF );
                }

                // データ取得
                b.BaseStream.Seek( header_size, SeekOrigin.Begin );
                
                
                for( int h = m_height - 1; h >= 0; h-- )
                {
                    for( int w = 0; w < m_width; w++ )
                    {
                        byte tex = b.ReadByte();

                        m_px[h * m_width + w] = tex;
                    }
                }
                
                break;

            default:
                Debug.LogError("Palette Error");
                break;
        }
        
        m_index_tex = new Texture2D( m_width, m_height, TextureFormat.Alpha8, false );
        m_index_tex.filterMode = FilterMode.Point;

        m_index_tex.LoadRawTextureData( m_px );
        m_index_tex.Apply( false, false );

        // transparent
        for( int i = 0; i < m_palette.Length; ++i )
        {
            // Pure green (0,255,0) is the colour key: every palette entry equal to it becomes
            // fully transparent.
            if( m_palette[ i ].r == 0 && m_palette[ i ].g == 255 && m_palette[ i ].b == 0 )
            {
                m_palette[ i ].a = 0;
            }
        }

        // The palette texture is always 256 wide; SetPixels32 needs exactly 256 colours, so every
        // palette above is allocated with 256 entries.
        m_palette_tex = new Texture2D( 256, 1, TextureFormat.ARGB32, false );
        m_palette_tex.filterMode = FilterMode.Point;

        m_palette_tex.SetPixels32( m_palette );
        m_palette_tex.Apply( false, false );
    }

    /// <summary>
    /// 透過色変更
    /// </summary>
    /// <param name="color">Color color.</param>
    public void setTransparentColor(Color32 color)
    {
        // Reapplies the current enabled state so that the new colour's alpha matches m_trans.
        m_dirty = true;
        m_trans_color = color;
        setTransparentEnabled(m_trans);
    }

    /// <summary>
    /// 透過色の有効化
    /// </summary>
    /// <param name="sw">If set to <c>true</c> sw.</param>
    public void setTransparentEnabled(bool sw)
    {
        m_dirty = true;
        m_trans = sw;
        // The alpha of m_trans_color serves as the on/off marker. Only m_trans_color and the flags
        // change here; the palette and the textures are not touched.
        if( sw )
        {
            m_trans_color.a = 0xff;
        }
        else
        {
            m_trans_color.a = 0x00;
        }
    }

  //-----------------------------------
    public static List<Texture2D> m_delete_list = new List<Texture2D>();
    
    /// <summary>
    /// The old texture is queued on the static m_delete_list rather than destroyed, and it is freed
    /// on the next DelayDelete.
    /// </summary>
    public void reload_texture()
    {
        if( m_index_tex != null )
        {
            m_delete_list.Add( m_index_tex );
        }
        
        m_index_tex = new Texture2D( m_width, m_height, TextureFormat.Alpha8, false );
        m_index_tex.filterMode = FilterMode.Point;
        m_index_tex.wrapMode = TextureWrapMode.Clamp;
        
        m_index_tex.LoadRawTextureData( m_px );
        m_index_tex.Apply( false, false );
    }
    public void reload_palette()
    {
        // Rebuilds from m_palette, which must hold exactly 256 colours for SetPixels32 on a 256x1
        // texture.
        if( m_palette_tex != null )
        {
            m_delete_list.Add( m_palette_tex );
        }
        
        m_palette_tex = new Texture2D( 256, 1, TextureFormat.ARGB32, false );
        
        m_palette_tex.filterMode = FilterMode.Point;
        m_palette_tex.wrapMode = TextureWrapMode.Clamp;
        m_palette_tex.SetPixels32( m_palette );
        m_palette_tex.Apply( false, false );
    }

    public void dispose()
    {
        if( m_index_tex != null )
        {
            // Each texture goes either to the deferred list or to immediate destruction, according
            // to m_delay_delete. After this, all texture, pixel and palette references are null.
            if( m_delay_delete )
            {
                m_delete_list.Add( m_index_tex );
            }
            else
            {
                Util.Destroy( m_index_tex );
            }
            m_index_tex = null;
        }
        if( m_palette_tex != null )
        {
            if( m_delay_delete )
            {
                m_delete_list.Add( m_palette_tex );
            }
            else
            {
                Util.Destroy( m_palette_tex );
            }
            m_palette_tex = null;
        }
        if( m_obj != null )
        {
            Util.Destroy( m_obj );
            m_obj = null;
        }
        if( m_g != null )
        {
            m_g.dispose();
            m_g = null;
        }

        m_palette   = null;
        m_px        = null;
    }

  //-----------------------------------

    public DGraphics getGraphics( string name )
    {
        // Created once and cached, so the name matters only on the first call; later calls return
        // the same instance whatever name they pass.
        if ( m_g == null ) {
            m_g = new DGraphics( this, "RT_" + name );
        }
        return m_g;
    }


    /// <summary>
    /// Sets only the size; no pixels, palette or textures are allocated.
    /// </summary>
    public static Image createImage( int w, int h )
    {
        return new Image( w, h );
    }
    public static Image createImage( int w, int h, int[] rgb, int a )
    {
        return new Image();
    }

    public static Image createImage2( int w, int h )
    {
        // Allocates everything at the given size with all indices 0 and all palette entries
        // zeroed; nothing is uploaded until Apply is called.
        Image image = new Image( w, h );
        image.m_palette = new Color32[ 256 ];
        image.m_palette_tex = new Texture2D( 256, 1, TextureFormat.ARGB32, false );
        image.m_palette_tex.filterMode = FilterMode.Point;
        image.m_px = new byte[w * h];
        image.m_index_tex = new Texture2D( w, h, TextureFormat.Alpha8, false );
        image.m_index_tex.filterMode = FilterMode.Point;
        return image;
    }
    
    
    /// <summary>
    /// Uploads the current m_px and the given palette, which needs 256 colours. The palette
    /// argument is not stored into m_palette.
    /// </summary>
    public void Apply( Color32[] palette )
    {
        m_index_tex.LoadRawTextureData( m_px );
        m_index_tex.Apply( false, false );
        m_palette_tex.SetPixels32( palette );
        m_palette_tex.Apply( false, false );
    }

    public static void DelayDelete()
    {
        // The list is static, so this destroys the queued textures of every Image at once and then
        // empties the list.
        foreach( Texture2D v in m_delete_list )
        {
            Util.Destroy(v);
        }
        m_delete_list.Clear();
    }
}
