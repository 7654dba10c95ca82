/*
 * Image loaded from PNG data with a palette; getPalette returns a Palette sharing this image's
 * palette array, so setEntry edits it in place and marks the image dirty.
 */
using UnityEngine;

public class PalettedImage : Image {

	public PalettedImage() : base() {}
	
	//PNGファイルの読み込み処理
	public PalettedImage(byte[] data, string name):base(data, name, false){
		
	}
	public static PalettedImage createPalettedImage(byte[] data, string name){
	    return new PalettedImage(data, name);
	}

	/// <summary>
	/// パレットの取得
	/// </summary>
	/// <returns>パレットデータ</returns>
	public Palette getPalette()
	{
	    return new Palette(){m_pal = m_palette , m_img = this};
	}
}
