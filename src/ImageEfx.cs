/*
 * Keeps a palette of up to 16 colours in 48-byte arrays for one graphic: pal is the working copy
 * and palbak a saved copy. The graphic is built lazily as an Image from file data with pal patched
 * in. Most palette changes discard the Image, so the next storeImage rebuilds it with the new
 * colours, while setPalette2 updates the existing Image in place. The type selects where data
 * comes from: types 0 and 1 read Main.effect.battledata, and the other types read Sys.file, with
 * ids for types 0 and 4 first mapped through lookup tables.
 */
using System;


public class ImageEfx
{
	public int type;
	public int id;
	public int palsize;
	public int keycol;
	public int palno;
	public byte[] pal;
	public byte[] palbak;
	public byte[] palorg;
	public Image img;

	public ImageEfx()
	{
		type = 0;
		id = -1;
		img = null;
		pal = new byte[48];
		palbak = new byte[48];
		palorg = new byte[48];
		palsize = 0;
		keycol = 0;
		palno = -1;
	}

	public void init(int _type, int _id, int palnum)
	{
		type = _type;
		id = _id;
		// Three bytes per colour, so 16 colours give 48, which fills the arrays.
		palsize = palnum * 3;
		keycol = 0;
		// Type 3 loads like type 2, but its keycol of -1 makes storeImage copy entry 0 as well.
		if(type==3)
		{
			type = 2;
			keycol = -1;
		}
	}
	public void dest()
	{
		killImage();
		id = -1;
		palno = -1;
	}
	public void killImage()
	{
		if( img != null)
		{
			img.dispose();
			img = null;
		}
	}
	//パレットコピー
	public void setPalette2(byte[] tbl, int ofs)
	{
		Array.Copy(tbl, ofs, pal, 0, palsize);
		Array.Copy(pal, 0, palbak, 0, palsize);
        if (img != null) {img.SetPalette(pal, palsize);}
	}

	//パレットコピー＆画像はクリアー
	public void setPalette(byte[] tbl,int ofs)
	{
		Array.Copy(tbl,ofs,pal,0,palsize);
		Array.Copy(pal, 0, palbak, 0, palsize);
		killImage();
	}

	//パレットストア
	public void pushPalette()
	{
		Array.Copy(pal,0,palbak,0,palsize);
	}

	//パレットストアから復帰、画像クリアー
	public void popPalette()
	{
		Array.Copy(palbak,0,pal,0,palsize);
		killImage();
	}

	//パレットローテート、画像クリアー
	public void rollPalette(int f,int s,int e)
	{
		int i;
		byte r,g,b;
		if(f==0)
		{
			r = pal[s*3+0];
			g = pal[s*3+1];
			b = pal[s*3+2];
			// Shifts the colours down one entry and moves entry s to e; with s=1 and e=3, colours
			// A,B,C at entries 1 to 3 become B,C,A.
			for(i=s*3;i<e*3;i++)pal[i] = pal[i+3];
			pal[e*3+0] = r;
			pal[e*3+1] = g;
			pal[e*3+2] = b;
		}else
		{
			r = pal[e*3+0];
			g = pal[e*3+1];
			b = pal[e*3+2];
			// Copies from high to low so that no colour is overwritten before it moves; A,B,C at
			// entries 1 to 3 become C,A,B.
			for(i=e*3-1;i>=s*3;i--)pal[i+3] = pal[i];
			pal[s*3+0] = r;
			pal[s*3+1] = g;
			pal[s*3+2] = b;	
		}
		killImage();
	}

	//デフォルトパレットにリセット
	public void resetPalette()
	{
		int i;
		if(type==0)
		{
			// Entries 0 to 15 of pal receive palsize bytes starting 13 bytes into the source data;
			// pal and palbak are both set.
			i = (int)(Main.effect.battledata[(Main.effect.monsscr_ofs)[id]] & 0xff) + 2;
		}else
		if(type==4)
		{
			i = (int)(Data.sd_tbl[id*2] & 0xff);
		}else
		{
			i = id;
		}
		if(type==0 || type==1)
			Array.Copy(Main.effect.battledata, Main.effect.battledata_info[i][1] + 13, pal, 0, palsize);
		else
			Array.Copy(Sys.file[i].binddata, Sys.file[i].offset + 13, pal, 0, palsize);

		Array.Copy(pal,0,palbak,0,palsize);
		killImage();
	}

	//画像データを転送
	public void storeImage()
	{
		int i;
		if(type==0)
		{
			i = (int)(Main.effect.battledata[(Main.effect.monsscr_ofs)[id]] & 0xff) + 2;
		}else
		if(type==4)
		{
			i = (int)(Data.sd_tbl[id*2] & 0xff);
		}else
		{
			i = id;
		}
		if(img == null)
		{
			if(type==0 || type==1)
				Array.Copy(Main.effect.battledata, Main.effect.battledata_info[i][1], Sys.tmpbuff, 0, (int)(Main.effect.battledata_info[i][0]));
			else
				Array.Copy(Sys.file[i].binddata, Sys.file[i].offset, Sys.tmpbuff, 0, Sys.file[i].size);

			if( id==176 || id == 94 || id == 224 )
			{
				
			}
			else
			{
				if(keycol==-1)
				{
					// With keycol -1 every colour is written; otherwise entry 0 of the file's
					// palette is kept and only entries 1 onward are patched. For ids 176, 94 and
					// 224, the file's own palette is used unchanged.
					Array.Copy(pal, 0, Sys.tmpbuff, 13, palsize);
				}else
				{
					Array.Copy(pal, 3, Sys.tmpbuff, 16, palsize-3);
				}
			}
			img = new Image( Sys.tmpbuff , DataName.file_tbl[i] );
			if(type==1)
			{
				// Matches the pure-green key that Image's BMP loader makes transparent.
				img.setTransparentColor(DGraphics.getColorOfRGB(0,255,0));
				img.setTransparentEnabled(true);
			}
		}
	}

	//パレットフェード
	public void fadePalette(int s,int n,int r,int g,int b)
	{
		fadePalette(s,n,r,g,b,0,0,0,255,255,255);
	}
	public void fadePalette(int s,int n,int r,int g,int b,int mr,int mg,int mb,int lr,int lg,int lb)
	{
		int i;
		for(i=s;i<s+n;i++)
		{
			// Offsets are added to palbak and not to pal, so repeated calls don't accumulate; for
			// example, red 200 + 80 clamps to lr = 255.
			int nr = (int)(palbak[i*3+0] & 0xff)+ r;
			if(nr < mr)nr = mr;if(nr > lr)nr = lr;
			int ng = (int)(palbak[i*3+1] & 0xff)+ g;
			if(ng < mg)ng = mg;if(ng > lg)ng = lg;
			int nb = (int)(palbak[i*3+2] & 0xff)+ b;
			if(nb < mb)nb = mb;if(nb > lb)nb = lb;
			pal[i*3+0] = (byte)nr;
			pal[i*3+1] = (byte)ng;
			pal[i*3+2] = (byte)nb;
		}
		killImage();
	}
}
