/*
 * Loads a fixed set of menu icon textures and draws them through a pool of 20 reusable sprites.
 * Initialize must run before any Draw. Update resets the pool cursor, so each frame shows at most
 * 20 icons and further Draw calls that frame are dropped. Release destroys the textures and the
 * sprites.
 */
using UnityEngine;

public class MenuIcon{
	/// <summary>
	/// Each value is the index of its path in m_FileNameTexture, so Item22 (8) loads item_22.png,
	/// and Max equals the texture count of 10.
	/// </summary>
	public enum Icon{
		Item00 = 0,
		Item01,
		Item02,
		Item03,
		Item04,
		Item05,
		Item06,
		Item07,
		Item22,
		Skill04,
		Max,
	}
	
	private static int MaxTexture = 10;
	private static int MaxIcon    = 20;
	private static int m_Index = 0;
	
	static Texture2D[] m_Texture = new Texture2D[MaxTexture];
	static Util.Sprite[] m_Sprite = new Util.Sprite[MaxIcon];
	
	static string[] m_FileNameTexture = {
		"menu/item/item_00.png",
		"menu/item/item_01.png",
		"menu/item/item_02.png",
		"menu/item/item_03.png",
		"menu/item/item_04.png",
		"menu/item/item_05.png",
		"menu/item/item_06.png",
		"menu/item/item_07.png",
		"menu/item/item_22.png",
		"menu/skill/skill_04.png",
	};
	
	public static void Initialize(){
		for(int i = 0; i < MaxTexture; i++){
			m_Texture[i] = Util.LoadTexture(m_FileNameTexture[i]);
		}
		for(int i = 0; i < MaxIcon; i++){
			m_Sprite[i] = new Util.Sprite(false);
			m_Sprite[i].SetPriority(4500);
			m_Sprite[i].SetTexture(m_Texture[0]);
			m_Sprite[i].SetScale(0.5f);
			m_Sprite[i].SetFlip(1);
		}
		m_Index = 0;
	}
	
	public static void Release(){
		for(int i = 0; i < MaxTexture; i++){
			Util.Destroy(m_Texture[i]);
			m_Texture[i] = null;
		}
		for(int i = 0; i < MaxIcon; i++){
			m_Sprite[i].Term();
			m_Sprite[i] = null;
		}
	}
	
	public static void Update(){
		m_Index = 0;
	}
	
	public static void Draw(int Type, int x, int y){
		// The pool is used up for this frame until Update sets the cursor back to 0.
		if(MaxIcon <= m_Index)
			return;
		int i = m_Index;
		m_Sprite[i].SetTexture(m_Texture[Type]);
		m_Sprite[i].SetScale(0.5f);
		m_Sprite[i].Draw(x, y);
		++m_Index;
	}
	
	public static void Draw(int Type, Rect SpriteRect){
		if(MaxIcon <= m_Index)
			return;
		int i = m_Index;
		// Scales the texture to fill the rect, for example a 64x64 texture in a 32x48 rect gives
		// 0.5 by 0.75.
		float xScale = SpriteRect.width / m_Texture[Type].width;
		float yScale = SpriteRect.height / m_Texture[Type].height;
		m_Sprite[i].SetTexture(m_Texture[Type]);
		m_Sprite[i].SetScale(xScale, yScale);
		m_Sprite[i].Draw(SpriteRect.x, SpriteRect.y);
		++m_Index;
	}
	
}
