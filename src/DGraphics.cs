/*
 * Keeps the drawing state for one Image: colour, blend operation and ratios, flip mode, a render
 * texture, a camera and a matrix. setRenderMode stores the blend settings and passes them to
 * Util.SetBlend. Later setColor calls then use the stored source ratio as the alpha of opaque
 * colours. The static helpers turn ints into a Color32, and c32toint packs a Color32 back into an
 * int.
 */
using UnityEngine;

public class DGraphics
{

    public Image m_img;

    public RenderTexture m_rt;

    public Color32 m_color = new Color32(255, 255, 255, 255);

    public Camera m_camera;

    public Matrix4x4 m_mtx;

    public int m_flip_mode;

    public const int FLIP_NONE = 0;
    public const int FLIP_VERTICAL = 1;
    public const int FLIP_HORIZONTAL = 2;

    public string m_name;



    public const int OP_REPL = 0;
    public const int OP_ADD = 1;


    public int m_blend_op;
    /// <summary>
    /// Starts at 255, so opaque colours keep full alpha until setRenderMode changes it.
    /// </summary>
    public int m_src_alpha = 255;
    public int m_dst_alpha;
    public bool m_debug;




    public DGraphics(Image img, string name)
    {
        m_name = name;
        m_img = img;
    }

    public void dispose()
    {
        // m_rt is set to null afterwards, so a second call finds nothing to destroy.
        if (m_rt != null)
        {

            Util.Destroy(m_rt);
        }
        m_rt = null;
    }



    public void unlock(bool sw)
    {

    }

    public void setFlipMode(int mode)
    {
        m_flip_mode = mode;
    }


    public void setRenderMode(int op, int srcRatio, int dstRatio)
    {
        m_src_alpha = srcRatio;
        m_dst_alpha = dstRatio;
        m_blend_op = op;

        // The fields above keep the values that setColor reads later.
        Util.SetBlend(op, srcRatio, dstRatio);

    }

    public void drawLine(int x1, int y1, int x2, int y2)
    {


    }

    public void drawRect(int x, int y, int w, int h)
    {


    }

    public static Color32 getColorOfRGB(int r, int g, int b)
    {
        // The byte casts keep only the low 8 bits, so 300 becomes 44 and 256 becomes 0.
        return new Color32((byte)r, (byte)g, (byte)b, 255);
    }

    public static Color32 getColorOfRGB(int r, int g, int b, int a)
    {
        return new Color32((byte)r, (byte)g, (byte)b, (byte)a);
    }

    public void drawImage(Image img, int dx, int dy, int sx, int sy, int w, int h)
    {

    }


    public void fillArc(int a, int b, int c, int d, int e, int f)
    {


    }

    public void drawImage(Image img, int x, int y)
    {


    }

    public void drawScaledImage(Image img, int dx, int dy, int width, int height,
                  int sx, int sy, int swidth, int sheight)
    {

    }

    public void copyArea(int x, int y, int w, int h, int dx, int dy)
    {


    }

    public void setColor(Color32 color)
    {
        // Only an alpha of exactly 255 is replaced. After setRenderMode(OP_ADD, 128, 0), an opaque
        // colour is stored with alpha 128, but an alpha of 254 is kept.
        if (color.a == 255)
        {
            color.a = (byte)m_src_alpha;
        }
        m_color = color;

    }


    public void fillRect(int x, int y, int w, int h)
    {



    }


    public void setClip(int x, int y, int w, int h)
    {



    }


    public void drawString(string s, int x, int y)
    {
    }

    public void setOrigin(int x, int y)
    {
    }

    public void setFont(Font f)
    {


    }

    public int c32toint(Color32 c)
    {

        // Packs the colour as ARGB. When alpha is 255 the sign bit is set, so opaque white gives
        // -1.
        return (c.a << 24 | (c.r) << 16 | (c.g) << 8 | (c.b));
    }

    public int[] getRGBPixels(int x, int y, int w, int h, int[] s, int a)
    {
        return null;


    }

    public void drawChars(char[] p, int x, int y, int offset, int len)
    {


    }

    public void ClearRect(int x, int y, int w, int h)
    {


    }


}
