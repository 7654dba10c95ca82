/*
 * Builds and draws the field-screen overlay: a virtual pad, the dash, stop, menu and world
 * buttons, and a timed map-name banner. Initialize loads the textures and computes positions in a
 * 960x540 layout narrowed by the screen's aspect, then registers touch rectangles through SetRect.
 * Relase undoes all of this, including those rectangles. Draw and DrawPlace are meant to be called
 * every frame. Map-name state is static, so it is shared by all instances. initMap and initPrevMap
 * decide when the banner is re-checked and shown again. Pad input queries are forwarded to
 * UiVirtualPad.
 */
using UnityEngine;

public class UiField
{
	/// <summary>
	/// These are banner timings in seconds. DrawPlace fades in over the first 0.5, holds until 3.0
	/// in total, then fades out.
	/// </summary>
	private const float TIME_MAP_NAME_FADE_IN = 0.5f;
	private const float TIME_MAP_NAME_VISIBLE = 2.5f;
	private const float TIME_MAP_NAME_FADE_OUT = 0.5f;

	/// <summary>
	/// Keys under which SetRect registers touch rectangles with InputManager and Relase removes
	/// them. IsTouchDashButton tests DASH_BUTTON.
	/// </summary>
	public const string DASH_BUTTON = "dash";
	public const string MENU_BUTTON = "menu";
	public const string WORLD_BUTTON = "world";
	public const string STOP_BUTTON = "stop";

	private UiVirtualPad m_uiVirtualPad;
	private Texture2D m_textureDashButton;
	private Texture2D m_textureMenuButton;
	private Texture2D m_textureMapNameFlame;
	private Texture2D m_textureStopButton;
	private Texture2D m_textureStartButton;
	private Util.Sprite m_spriteDashButton;
	private Util.Sprite m_spriteMenuButton;
	private Util.Sprite m_spriteWorldButton;
	private Util.Sprite m_spriteMapNameFlame;
	private Util.Sprite m_spriteStopButton;
	private string m_nameDashButton;
	private string m_nameMenuButton;
	private string m_nameWorldButton;
	private string m_nameMap;
	private int m_offsetX;
	private int m_offsetY;
	private Vector2 m_positionDashButton;
	private Vector2 m_positionMenuButoon;
	private Vector2 m_positionWorldButton;
	private Vector2 m_positionMapNameFlame;
	/// <summary>
	/// Vertical offset of the stop button from the dash button, set to -100 in Initialize. Both
	/// Draw and the stop touch rectangle use it.
	/// </summary>
	private float m_positionStopButton;
	/// <summary>
	/// Finger currently holding the dash button, or -1 when none. Keeping it lets a press continue
	/// while that same finger stays on the button.
	/// </summary>
	private int m_touchDashButtonFingerID;
	private bool m_isVisibleDashButton;
	private bool m_isVisibleMenuButton;
	private bool m_isVisibleWorldButton;
	private bool m_isVisibleVirtualPad;
	private bool m_isVisibleAll;
	private bool m_isTouchDashButton;
	/// <summary>
	/// Grace timer for SetVisibleAll(false). Draw keeps drawing until 0.15 seconds of frame time
	/// have been subtracted.
	/// </summary>
	private float m_nonVisibleWait = 0.15f;

	/// <summary>
	/// Seconds since the current map-name banner started. DrawPlace resets it to 0 when it detects
	/// a new map id.
	/// </summary>
	private static float m_countTime;
	/// <summary>
	/// True while the banner is still being drawn. It is cleared once the banner has faded out or
	/// when there is nothing to show.
	/// </summary>
	private static bool ms_isDrawMap;
	/// <summary>
	/// When set, the next IsTouchDashButton call scans every current touch instead of only new
	/// presses, then clears the flag.
	/// </summary>
	public static bool BattleReturn = false;

	/// <summary>
	/// ボタン類の初期化
	/// </summary>
	public void Initialize()
	{
		// The dash texture doubles as the initialized flag. A second call does nothing, and Relase
		// nulls it so Initialize can run again.
		if (m_textureDashButton == null)
		{
			float ratio = 1.0f;
			float ratio2 = 1.0f;
			float aspect = 1.0f;
			// aspect rescales the real height to 540. ratio2 becomes the rescaled width divided by
			// 960, averaged with 1 and capped at 1. For example, a 720x540 screen gives (0.75 + 1)
			// / 2 = 0.875, while any wider screen caps at 1. A zero dimension leaves the default
			// of 1.
			if (Screen.height > 0)
				aspect = (float)540 / Screen.height;
			if (Screen.width > 0)
				ratio2 = ((float)Screen.width * aspect / 960) + (1 - (((float)Screen.width * aspect / 960))) * 0.5f;
			ratio2 = ratio2 > 1 ? 1 : ratio2;
			ratio = ratio2;
			// The pad receives the same ratio so that it moves inward on narrow screens too.
			m_uiVirtualPad = new UiVirtualPad();
			m_uiVirtualPad.initialize(ratio);

			m_textureMenuButton = Util.LoadTexture("menu/btn/menu_world.png");
			m_textureMenuButton.wrapMode = TextureWrapMode.Clamp;
			m_textureMapNameFlame = Util.LoadTexture("menu/btn/chimei.png");
			m_textureMapNameFlame.wrapMode = TextureWrapMode.Clamp;
			m_textureDashButton = Util.LoadTexture("menu/btn/dash.png");
			m_textureDashButton.wrapMode = TextureWrapMode.Clamp;
			m_textureStopButton = Util.LoadTexture("menu/btn/pause_stop.png");
			m_textureStopButton.wrapMode = TextureWrapMode.Clamp;
			m_textureStartButton = Util.LoadTexture("menu/btn/pause_start.png");
			m_textureStartButton.wrapMode = TextureWrapMode.Clamp;

			m_spriteMenuButton = new Util.Sprite(false);
			m_spriteMenuButton.SetPriority(4500);
			m_spriteMenuButton.SetTexture(m_textureMenuButton);
			m_spriteMenuButton.SetScale(0.5f);
			m_spriteMenuButton.SetFlip(Util.FLIP_HORIZONTAL);
			// The world button reuses the menu texture, so the two sprites differ only in position
			// and label.
			m_spriteWorldButton = new Util.Sprite(false);
			m_spriteWorldButton.SetPriority(4500);
			m_spriteWorldButton.SetTexture(m_textureMenuButton);
			m_spriteWorldButton.SetScale(0.5f);
			m_spriteWorldButton.SetFlip(Util.FLIP_HORIZONTAL);
			m_spriteMapNameFlame = new Util.Sprite(false);
			m_spriteMapNameFlame.SetPriority(4500);
			m_spriteMapNameFlame.SetTexture(m_textureMapNameFlame);
			m_spriteMapNameFlame.SetScale(0.5f);
			m_spriteMapNameFlame.SetFlip(Util.FLIP_HORIZONTAL);
			m_spriteDashButton = new Util.Sprite(false);
			m_spriteDashButton.SetPriority(4500);
			m_spriteDashButton.SetTexture(m_textureDashButton);
			m_spriteDashButton.SetScale(0.5f);
			m_spriteDashButton.SetFlip(Util.FLIP_HORIZONTAL);
			m_spriteStopButton = new Util.Sprite(false);
			m_spriteStopButton.SetPriority(4500);
			m_spriteStopButton.SetTexture(m_textureStopButton);
			m_spriteStopButton.SetScale(0.5f);
			m_spriteStopButton.SetFlip(Util.FLIP_HORIZONTAL);


			m_positionStopButton = -100;
			

			m_offsetX = 20;
			m_offsetY = 20;
			// Textures are drawn at half scale, so width/2 and height/2 are their on-screen sizes.
			// The dash button sits 20 above the bottom of the 540-high layout.
			m_positionDashButton.y = 540 - m_textureDashButton.height / 2 - m_offsetY;
			// Bit 1 of MODE picks the side. When clear, the button sits at the left, pushed right
			// by the margin 960 - 960*ratio. When set, it sits at the right, inside 960*ratio. For
			// example, ratio 0.875 gives a left x of 20 + 120 = 140. The pad takes the opposite
			// side.
			if ((Work.partydata[(int)Work.UserData.MODE] >> 1 & 0x01) != 1)
			{
				m_positionDashButton.x = m_offsetX + (960 - 960 * ratio);
			}
			else
			{
				m_positionDashButton.x = 960 * ratio - m_textureDashButton.width / 2 - m_offsetX;
			}
			// The menu button sits at the top right and the world button at the top left, both
			// inset by the same margin. The map-name frame is centred on x 480 using a quarter of
			// its texture width, which is half its drawn width.
			m_positionMenuButoon.x = 960 * ratio - m_textureMenuButton.width / 2 - m_offsetX; ;
			m_positionMenuButoon.y = m_offsetY;
			m_positionWorldButton.x = m_offsetX + (960 - 960 * ratio);
			m_positionWorldButton.y = m_offsetY;
			m_positionMapNameFlame.x = 480 - m_textureMapNameFlame.width * 0.25f;
			m_positionMapNameFlame.y = m_offsetY;
			Debug.Log("dash:," + m_positionDashButton.x + "," + m_positionDashButton.y);
			m_touchDashButtonFingerID = -1;
			m_isVisibleDashButton = true;

			m_isVisibleWorldButton = true;
			// The world button starts hidden when exit_ivent is 0xffff. WorldButtonSpecial can
			// hide it as well.
			if (Main.core.exit_ivent == 0xffff)
			{
				m_isVisibleWorldButton = false;
			}
			WorldButtonSpecial();
			m_isVisibleMenuButton = true;
			// Setting these static flags makes the next DrawPlace re-evaluate the current floor.
			ms_isInitVisibleMap = true;
			ms_isDrawMap = true;
			m_isVisibleAll = true;
			// Because the wait is 0, the first Draw after initialization skips drawing and arms
			// the 0.15-second timer.
			m_nonVisibleWait = 0.0f;
			// The virtual pad is shown only when bit 0 of MODE is clear.
			m_isVisibleVirtualPad = ((Work.partydata[(int)Work.UserData.MODE] & 0x01) == 0) ? true : false;
			m_nameDashButton = MsgDataManager.GetMenuMsg(4, 202);
			m_nameMenuButton = MsgDataManager.GetMenuMsg(4, 201);
			m_nameWorldButton = MsgDataManager.GetMenuMsg(4, 200);
			// SetRect must come after the positions above are computed, since it reads them.
			SetRect();
		}
	}

	/// <summary>
	/// ボタン類の描画
	/// </summary>
	public void Draw()
	{
		if (m_textureDashButton == null)
			return;
		// When hidden, drawing continues while the timer counts down, then stops. When shown again
		// after the timer has run out, one frame is skipped while the timer is re-armed to 0.15.
		if (!m_isVisibleAll)
		{
			if (m_nonVisibleWait > 0)
			{
				m_nonVisibleWait -= Time.deltaTime;
			}
			else
			{
				return;
			}
		}
		else
		{
			if (m_nonVisibleWait <= 0)
			{
				m_nonVisibleWait = 0.15f;
				return;
			}
			else
			{
				m_nonVisibleWait = 0.15f;
			}
		}
		if (m_isVisibleVirtualPad)
			m_uiVirtualPad.Draw();
		if (m_isVisibleDashButton == true)
		{
			float x = 0.0f;
			// In the mode with bit 1 set, the stop button moves 44 to the right. SetRect applies
			// the same 44 so that the touch area matches the drawing.
			if ((Work.partydata[(int)Work.UserData.MODE] >> 1 & 0x01) == 1)
				x = 44.0f;

			m_spriteStopButton.Draw(m_positionDashButton.x + x, m_positionDashButton.y + m_positionStopButton);
			m_spriteDashButton.Draw(m_positionDashButton.x, m_positionDashButton.y);
			// Each label is centred on its sprite. The dash label uses scale 1, while the menu and
			// world labels use 0.7.
			StringDrawOnTexture(m_nameDashButton, m_spriteDashButton, (int)m_positionDashButton.x, (int)m_positionDashButton.y,1,1);
		}
		if (m_isVisibleMenuButton == true)
		{
			m_spriteMenuButton.Draw(m_positionMenuButoon.x, m_positionMenuButoon.y);
			StringDrawOnTexture(m_nameMenuButton, m_spriteMenuButton, (int)m_positionMenuButoon.x, (int)m_positionMenuButoon.y, 0.7f,1);
		}
		if (m_isVisibleWorldButton == true)
		{
			m_spriteWorldButton.Draw(m_positionWorldButton.x, m_positionWorldButton.y);
			StringDrawOnTexture(m_nameWorldButton, m_spriteWorldButton, (int)m_positionWorldButton.x, (int)m_positionWorldButton.y, 0.7f,1);
		}

	}

	public void DrawPlace()
	{
		// This static switch is set by SetVisibleMapName. While it is false, neither the floor
		// check nor the banner runs, and a pending ms_isInitVisibleMap stays set.
		if (!m_isVisibleMapName)
			return;
		// The floor check runs once after each initMap or Initialize. Floor 11, and any floor
		// whose name_id is 0, show no banner. A floor change is reported to RecordAssist before
		// the map comparison. Moving to another floor of the same map only updates m_floorId.
		if (ms_isInitVisibleMap)
		{
			ms_isInitVisibleMap = false;
			int floorId = Work.partydata[(int)Work.UserData.FLOOR] & 511;
			if (floorId == 11)
			{
				ms_isDrawMap = false;
				return;
			}
			BgMap.FloorInfo floorInfo = BgMap.GetFloorInfo(floorId, true);
			int mapId = floorInfo.name_id;
			if (mapId == 0)
			{
				ms_isDrawMap = false;
				return;
			}
			Debug.Log("マップID" + mapId + " フロアID:" + floorId);
			Debug.Log("前マップID" + m_cullentMapId);
			if (m_floorId != floorId)
			{
				RecordAssist.MapChangeFlagCheck(mapId, floorId);
			}
			if (m_cullentMapId == mapId)
			{
				m_floorId = floorId;
				ms_isDrawMap = false;
				return;
			}
			else
			{
				// A different map id restarts the banner, with the timer at 0 and alpha at 1.
				m_cullentMapId = mapId;
				m_floorId = floorId;
				m_countTime = 0;
				m_mapNameAlpha = 1;
				ms_isDrawMap = true;
			}
		}
		if (ms_isDrawMap)
		{
			m_nameMap = MsgDataManager.GetMenuMsg(1, m_cullentMapId);
			// An empty message for the map id cancels the banner.
			if (m_nameMap.Length == 0)
			{
				ms_isDrawMap = false;
				return;
			}
			m_countTime += Time.deltaTime;
			// During fade-in the a factors cancel, so alpha is sin(PI*t). For example, t = 0.25
			// gives about 0.71 and t = 0.5 gives 1. Between 0.5 and 3.0 neither branch runs, and
			// alpha keeps its last value.
			if (m_countTime <= TIME_MAP_NAME_FADE_IN)
			{
				float a = TIME_MAP_NAME_FADE_IN;
				float t = m_countTime;
				m_mapNameAlpha = Mathf.Sin(Mathf.PI * a * (t / a));
				if (m_mapNameAlpha >= 0.9999f)
				{
					m_mapNameAlpha = 1.0f;
				}
			}
			// Fade-out starts at 3.0 seconds, with alpha = cos(PI*t) and t measured from that
			// point. For example, t = 0.25 gives about 0.71. The banner ends on the first frame
			// where alpha is 0 or below, near t = 0.5.
			if (m_countTime >= TIME_MAP_NAME_VISIBLE + TIME_MAP_NAME_FADE_IN)
			{
				float a = TIME_MAP_NAME_FADE_IN / 1.0f;
				float t = m_countTime - (TIME_MAP_NAME_VISIBLE + TIME_MAP_NAME_FADE_IN);
				m_mapNameAlpha = Mathf.Cos(Mathf.PI * a * (t / a));
				if (m_mapNameAlpha <= 0)
				{
					ms_isDrawMap = false;
					m_mapNameAlpha = 0;
					return;
				}
			}
			m_spriteMapNameFlame.Draw(m_positionMapNameFlame.x, m_positionMapNameFlame.y);
			// The frame sprite and the text both use the current alpha; for the sprite it is
			// scaled to the 0–255 range.
			m_spriteMapNameFlame.SetAlpha((int)((255 * m_mapNameAlpha)));
			StringDrawOnTexture(m_nameMap, m_spriteMapNameFlame, (int)m_positionMapNameFlame.x, (int)m_positionMapNameFlame.y, 0.7f, m_mapNameAlpha);
		}
	}

	/// <summary>
	/// This is static, so the banner can be suppressed without an instance. DrawPlace checks it
	/// first.
	/// </summary>
	private static bool m_isVisibleMapName = true;
	public static void SetVisibleMapName(bool isVisible)
	{
		m_isVisibleMapName = isVisible;
	}

	/// <summary>
	/// Map id and floor id from the last floor check, where -1 means none yet. Any real map id
	/// therefore counts as new. initPrevMap restores -1.
	/// </summary>
	static int m_cullentMapId = -1;
	static int m_floorId = -1;
	static bool ms_isInitVisibleMap = true;
	static float m_mapNameAlpha = 1.0f;
	/// <summary>
	/// Stops the current banner. It stays off until a later floor check finds a different map.
	/// </summary>
	public void MapNameEnableOff()
	{
		ms_isDrawMap = false;
	}
	/// <summary>
	/// ボタン類の開放
	/// </summary>
	public void Relase()
	{
		// UnityEngine.Object's bool conversion guards against a second release. Textures, sprites,
		// touch rectangles and the pad are all dropped together, so Initialize can rebuild
		// everything afterwards.
		if (m_textureDashButton)
		{
			Util.Destroy(m_textureDashButton);
			Util.Destroy(m_textureMenuButton);
			Util.Destroy(m_textureMapNameFlame);
			Util.Destroy(m_textureStopButton);
			Util.Destroy(m_textureStartButton);
			m_textureDashButton = null;
			m_textureMenuButton = null;
			m_textureMapNameFlame = null;
			m_textureStopButton = null;
			m_textureStartButton = null;
			m_spriteDashButton.Term();
			m_spriteMenuButton.Term();
			m_spriteWorldButton.Term();
			m_spriteMapNameFlame.Term();
			m_spriteStopButton.Term();
			m_spriteDashButton = null;
			m_spriteMenuButton = null;
			m_spriteWorldButton = null;
			m_spriteMapNameFlame = null;
			m_spriteStopButton = null;
			InputManager.remove_touch_rect(DASH_BUTTON);
			InputManager.remove_touch_rect(MENU_BUTTON);
			InputManager.remove_touch_rect(WORLD_BUTTON);
			InputManager.remove_touch_rect(STOP_BUTTON);
			m_uiVirtualPad.Release();
			m_uiVirtualPad = null;
		}
	}

	/// <summary>
	/// ワールドボタンの特殊処理
	/// </summary>
	public void WorldButtonSpecial()
	{
		// Like DrawPlace, this uses only the low 9 bits of FLOOR. It can only hide the world button,
		// never show it.
		int value = Work.partydata[(int)Work.UserData.FLOOR] & 511;
		BgMap.FloorInfo info = BgMap.GetFloorInfo(value, true);
		int mapId = info.name_id;
		// Only map id 2 is affected. There the button is hidden while flag 123 is below 3.
		if (mapId == 2)
		{
			if (Main.core.get_flag_atai(123) < 3)
			{
				m_isVisibleWorldButton = false;
			}
		}
	}

	/// <summary>
	/// Requests a floor re-check on the next DrawPlace. The banner appears only if the map id has
	/// changed since the last check.
	/// </summary>
	public static void initMap()
	{
		ms_isInitVisibleMap = true;
	}

	/// <summary>
	/// Forgets the last map and floor, so the next floor check treats the current map as new and
	/// shows its banner.
	/// </summary>
	public static void initPrevMap()
	{
		m_cullentMapId = -1;
		m_floorId = -1;
	}

	/// <summary>
	/// Registration is skipped when the menu key already exists, so repeated calls add no
	/// duplicates. It is also skipped before Initialize, since the rectangle sizes come from the
	/// textures. Each rectangle is the half-scale texture size at the drawn position, and the world
	/// button uses the menu texture's size.
	/// </summary>
	public void SetRect()
	{
		if (InputManager.is_register_rect(MENU_BUTTON))
			return;
		if (m_textureDashButton == null)
			return;
		int x = 0;
		if ((Work.partydata[(int)Work.UserData.MODE] >> 1 & 0x01) == 1)
			x = 44;

		InputManager.add_touch_rect((int)m_positionDashButton.x + x, (int)(m_positionDashButton.y + m_positionStopButton), m_textureStopButton.width / 2, m_textureStopButton.height / 2, STOP_BUTTON, true, true);
		InputManager.add_touch_rect((int)m_positionDashButton.x, (int)m_positionDashButton.y, m_textureDashButton.width / 2, m_textureDashButton.height / 2, DASH_BUTTON, true, true);
		InputManager.add_touch_rect((int)m_positionMenuButoon.x, (int)m_positionMenuButoon.y, m_textureMenuButton.width / 2, m_textureMenuButton.height / 2, MENU_BUTTON,true,true);
		InputManager.add_touch_rect((int)m_positionWorldButton.x, (int)m_positionWorldButton.y, m_textureMenuButton.width / 2, m_textureMenuButton.height / 2, WORLD_BUTTON, true, true);
	}

	public void InputSelect()
	{
		m_uiVirtualPad.InputSelect();
	}

	public void PadControl()
	{
		m_uiVirtualPad.PadControl();
	}

	public bool IsInputSelect()
	{
		return m_uiVirtualPad.IsInputSelect();
	}
	public int GetPadKey()
	{
		return m_uiVirtualPad.GetPadKey();
	}

	public void initPad()
	{
		m_uiVirtualPad.initPad();
	}

	public void SetOffset(int x, int y)
	{
		m_offsetX = x;
		m_offsetY = y;
	}

	public void SetVisibleDashButton(bool isVisible)
	{
		m_isVisibleDashButton = isVisible;
	}

	public void SetVisibleMenuButton(bool isVisible)
	{
		m_isVisibleMenuButton = isVisible;
	}

	public void SetVisibleWorldButton(bool isVisible)
	{
		m_isVisibleWorldButton = isVisible;
	}

	public void SetVisibleVirtualPad(bool isVisible)
	{
		m_isVisibleVirtualPad = isVisible;
	}

	public void SetVisibleAll(bool isVisible)
	{
		m_isVisibleAll = isVisible;
	}

	public void SetTouchDashButton(bool isTouch)
	{
		InputManager.set_enable_touch(UiButton.ID.DUSH, isTouch);
	}

	public void SetTouchMenuButton(bool isTouch)
	{
		InputManager.set_enable_touch(UiButton.ID.MENU, isTouch);
	}

	public void SetTouchWorldButton(bool isTouch)
	{
		InputManager.set_enable_touch(UiButton.ID.WORLD, isTouch);
	}

	public void ChangeTexturePause(int changeFlg)
	{
		if (changeFlg == 0)
			m_spriteStopButton.SetTexture(m_textureStopButton);
		else
			m_spriteStopButton.SetTexture(m_textureStartButton);
	}

	/// <summary>
	/// ダッシュボタンがスワイプ（タッチ）されているかどうかを取得する
	/// </summary>
	/// <returns>スワイプされていたらtrue</returns>
	public bool IsTouchDashButton()
	{
		// A held finger keeps the button pressed for as long as is_touch_button reports it. Once
		// that finger lets go, the id is reset and this call returns false; new presses are
		// examined on the next call.
		if (m_touchDashButtonFingerID >= 0)
		{
			if (InputManager.is_touch_button(DASH_BUTTON, m_touchDashButtonFingerID))
			{
				return true;
			}
			m_touchDashButtonFingerID = -1;
			return false;
		}

		// Normally only fingers that went down this frame can start a press. After BattleReturn,
		// fingers already on the screen also count, for that one call.
		int[] finger;
		if (BattleReturn)
		{
			finger = InputManager.GetTouchList();
			BattleReturn = false;
		}
		else
		{
			finger = InputManager.is_touch_down_list();
		}

		// The first listed finger inside the dash rectangle is remembered and wins.
		foreach (int f in finger)
		{
			if (InputManager.is_button_rect(DASH_BUTTON, f))
			{
				m_touchDashButtonFingerID = f;
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Centres the text on the sprite. Text width is the sum of glyph widths times scale, and text
	/// height is taken as fontSize times scale. For example, a 200-pixel texture at sprite scale
	/// 0.5 is 100 wide, and glyphs totalling 80 at scale 0.7 are 56 wide, giving an x offset of 50
	/// - 28 = 22. The global GS font scale is changed only for this call and then restored.
	/// </summary>
	void StringDrawOnTexture(string str, Util.Sprite sprite, int x, int y, float scale, float alpha = 1)
	{
		float x_org = GS.m_font_scale_x;
		float y_org = GS.m_font_scale_y;

		Texture2D texture = (Texture2D)sprite.m_tex;
		Font temp = GS.m_font[GS.m_font_id];
		//スプライトの表示サイズを取得
		int spriteWidth = (int)(texture.width * sprite.m_scale.x);
		int spriteHeight = (int)(texture.height * sprite.m_scale.y);
		//文字の描画サイズを計算
		int strWidht = 0;
		float totalWidth = 0;
		int str_size = (int)(temp.fontSize * scale);
		for (int i = 0, e = str.Length; i < e; i++)
		{
			CharacterInfo tempInfo;
			temp.GetCharacterInfo(str[i], out tempInfo);
			totalWidth += tempInfo.width;
		}
		strWidht = (int)(totalWidth * scale);
		//文字表示
		GS.m_font_scale_x = scale;
		GS.m_font_scale_y = scale;
		GS.DrawString(str, x + spriteWidth / 2 - strWidht / 2, y + spriteHeight / 2 - str_size / 2, 0, new Color32(0, 0, 0, (byte)(255 * alpha)), GS.FontEffect.SHADOW);
		GS.m_font_scale_x = x_org;
		GS.m_font_scale_y = y_org;
	}
}
