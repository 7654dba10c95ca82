/*
 * Loads menu textures one category at a time, on demand, and draws them through a shared ring of
 * 12 sprites. Create(id) loads the file list for one category once and builds the sprite ring the
 * first time it runs. Draw takes the next sprite in the ring, points it at the requested texture
 * and draws it. Release destroys all textures and sprites so that Create can load them again.
 * Because sprites are reused in rotation, the thirteenth Draw call reuses the sprite that the
 * first call used.
 */
using UnityEngine;

public class MenuTextureManager{
	public enum TEXTURE_ID{
		ITEM  = 0,
		SKILL = 1,
		JINKEI = 2,
		MAX
	};
	
	static string[] ITEM_FILENAME = {
		"menu/item/item_00.png", "menu/item/item_01.png", "menu/item/item_02.png", "menu/item/item_03.png", "menu/item/item_04.png",
		"menu/item/item_05.png", "menu/item/item_06.png", "menu/item/item_07.png", "menu/item/item_10.png", "menu/item/item_11.png",
		"menu/item/item_12.png", "menu/item/item_13.png", "menu/item/item_14.png", "menu/item/item_15.png", "menu/item/item_16.png",
		"menu/item/item_17.png", "menu/item/item_20.png", "menu/item/item_21.png", "menu/item/item_22.png", "menu/item/item_23.png",
	};
	
	static string[] SKILL_FILENAME = {
		"menu/skill/skill_00.png", "menu/skill/skill_01.png", "menu/skill/skill_02.png", "menu/skill/skill_03.png", "menu/skill/skill_04.png",
		"menu/skill/skill_10.png", "menu/skill/skill_11.png", "menu/skill/skill_12.png", "menu/skill/skill_13.png", "menu/skill/skill_14.png",
		"menu/skill/skill_15.png", "menu/skill/skill_20.png", "menu/skill/skill_21.png", "menu/skill/skill_22.png", "menu/skill/skill_23.png",
	};
	
	static string[] JINKEI_EFFECT_FILENAME = {
		"menu/speed/speed_00.png", "menu/speed/speed_01.png", "menu/speed/speed_02.png",  "menu/speed/speed_10.png", "menu/speed/speed_11.png", "menu/speed/speed_12.png",
	};
	
	/// <summary>
	/// Row order must match the TEXTURE_ID values, because Create and Draw index this table by the
	/// numeric id.
	/// </summary>
	static string[][] FILENAME_TABLE= {
		ITEM_FILENAME, //TEXTURE_ID.ITEM == 0
		SKILL_FILENAME,//TEXTURE_ID.SKILL == 1
		JINKEI_EFFECT_FILENAME,
	};
	
	//ここから最適化関連
	const int MAX_SPRITE = 12;
	
	/// <summary>
	/// Holds one array per TEXTURE_ID, which stays null until Create loads it, and a slot inside
	/// stays null when its file fails to load.
	/// </summary>
	static Texture2D[][] m_menuTextureTbl = new Texture2D[(int)TEXTURE_ID.MAX][];
	static Util.Sprite[] m_spriteTbl = null;
	static int m_index;
	
	static Texture2D CreateTexture(string filename){
		Texture2D texture = null;
		texture = Util.LoadTexture(filename);
		// A failed load returns null, and Create then logs the file name and leaves that slot
		// empty.
		if(texture == null)
			return null;
		texture.wrapMode = TextureWrapMode.Repeat;
		return texture;
	}
	
	static Util.Sprite CreateSprite(){
		Util.Sprite sprite = new Util.Sprite(false);
		sprite.SetFlip(1);
		return sprite;
	}
	
	static Util.Sprite GetSprite(){
		if(m_spriteTbl==null)
			return null;
		
		// Wraps the cursor, so after index 11 is handed out the next call returns index 0.
		if(MAX_SPRITE<=m_index)
			m_index=0;
		
		return m_spriteTbl[m_index++];
	}
	
	public static void Create(int id){
		// An id that is already loaded returns at once, so calling Create again does not reload
		// the files.
		if(m_menuTextureTbl[id]!=null)
			return;
		
		//メニュー画像生成
		m_menuTextureTbl[id] = new Texture2D[FILENAME_TABLE[id].Length];
		for(int i=0,max=FILENAME_TABLE[id].Length;i<max;i++){
			Texture2D texture = CreateTexture(FILENAME_TABLE[id][i]);
			if(texture==null)
				Debug.Log(FILENAME_TABLE[id][i]+" is failure");
			else{//成功したときに格納
				m_menuTextureTbl[id][i] = texture;
			}
		}
		
		//Sprite クラスの生成
		//一度だけ生成
		if(m_spriteTbl==null){
			m_index = 0;
			m_spriteTbl = new Util.Sprite[MAX_SPRITE];
			for(int i=0;i<MAX_SPRITE;i++)
				m_spriteTbl[i] = CreateSprite();
		}
	}
	
	public static void Draw(int id,int no,int x,int y,int render=3000,float scale=1f){
		if((int)TEXTURE_ID.MAX <= id)//IDの上限チェック
			return;
		// Draw does nothing for a category that has not been created or that has been released.
		if(m_menuTextureTbl[id]==null)//nullチェック
			return;
		
		//Sprite 最適化
		Util.Sprite sprite = GetSprite();//次のSpriteを返す(呼び出すたびに取る番号が変わる)
		sprite.SetTexture(m_menuTextureTbl[id][no]);//どのID,どの画像か変えるときにテクスチャだけ指定してやればいい
		sprite.SetPriority(render);//レイヤーを弄ることで重なり順を変えれる
		sprite.SetScale(scale);
		sprite.Draw(x,y);//描画
	}
	
	//解放処理
	public static void Release(){
		for(int i=0,max=m_menuTextureTbl.Length;i<max;i++){//テクスチャ解放処理
			if(m_menuTextureTbl[i]!=null){
				for(int j=0;j<m_menuTextureTbl[i].Length;j++){
					if(m_menuTextureTbl[i][j]!=null){
						Util.Destroy(m_menuTextureTbl[i][j]);
						m_menuTextureTbl[i][j] = null;
					}
				}
			}
			// Clearing the row lets Create load that category again after Release.
			m_menuTextureTbl[i] = null;
		}
		
		if(m_spriteTbl!=null){//Sprite 解放
			for(int i=0;i<MAX_SPRITE;i++){
				m_spriteTbl[i].Term();
				m_spriteTbl[i] = null;
			}
			// Setting the table to null makes the next Create build a fresh sprite ring with the
			// cursor reset to 0.
			m_spriteTbl = null;
		}
	}
}
