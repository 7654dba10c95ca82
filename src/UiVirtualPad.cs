/*
 * Implements an on-screen joystick. A touch that starts outside every registered button becomes
 * the pad finger. Dragging it away from its start point picks one of four directions, and lifting
 * it without moving 35 away counts as a select. PadControl must run every frame: it resets the
 * key, lets InputSelect watch for a second finger, then updates or starts tracking. GetPadKey and
 * IsInputSelect report that frame's results.
 */
using UnityEngine;

class UiVirtualPad
{
	public const int KEY_UP = 0;
	public const int KEY_RIGHT = 1;
	public const int KEY_DOWN = 2;
	public const int KEY_LEFT = 3;
	public const int KEY_SELECT = 10;

	/// <summary>
	/// These equal the literal thresholds in PadControl: 35 selects a direction, and 50 caps the
	/// cursor travel.
	/// </summary>
	private const int CURSOR_MAX_RADIUS = 35;
	private const int BASE_MAX_RADIUS = 50;
	private Texture2D[] m_texture;
	private Util.Sprite[] m_sprite;
	private bool[] m_isVisible;

	int m_buttonId;
	int m_buttonId2;
	/// <summary>
	/// m_pos is the pad's position as a fraction of the layout. m_drawPos is that position in
	/// 960x540 units. m_padPos is the cursor's current offset from the base.
	/// </summary>
	Vector2 m_pos;
	Vector2 m_drawPos;
	Vector2 m_padPos;
	private int m_fingerId;
	private Vector2 m_touchStartPos;

	private float m_scale;
	private bool m_is_init;
	private bool m_isMove;

	/// <summary>
	/// Second finger used for selecting while the pad finger is held. It is -1 when none.
	/// </summary>
	private int m_fingerIdSelect;

	public UiVirtualPad()
	{
	}

	public void initialize(float raito = 1.0f)
	{
		if (m_texture == null)
		{
			m_scale = 0.4f;
			m_texture = new Texture2D[KEY_SELECT];
			m_sprite = new Util.Sprite[KEY_SELECT];
			m_isVisible = new bool[KEY_SELECT];
			m_texture[0] = Util.LoadTexture("menu/btn/pad_cursor.png");
			m_texture[1] = Util.LoadTexture("menu/btn/pad_cursor_yellow.png");
			m_texture[2] = Util.LoadTexture("menu/btn/pad_parts_a0.png");
			m_texture[3] = Util.LoadTexture("menu/btn/pad_parts_b0.png");
			m_texture[4] = Util.LoadTexture("menu/btn/pad_parts_a1.png");
			m_texture[5] = Util.LoadTexture("menu/btn/pad_parts_b1.png");
			m_texture[6] = Util.LoadTexture("menu/btn/pad_parts_a2.png");
			m_texture[7] = Util.LoadTexture("menu/btn/pad_parts_b2.png");
			m_texture[8] = Util.LoadTexture("menu/btn/pad_parts_a3.png");
			m_texture[9] = Util.LoadTexture("menu/btn/pad_parts_b3.png");
			// Even indexes hold the off images, which are shown by default. Each odd index holds
			// the highlighted image for the even index before it, matching sprite_name.
			for (int i = 0; i < KEY_SELECT; i++)
			{
				m_texture[i].wrapMode = TextureWrapMode.Clamp;
				m_sprite[i] = new Util.Sprite(false);
				m_sprite[i].SetPriority(4500);
				m_sprite[i].SetTexture(m_texture[i]);
				m_sprite[i].SetScale(m_scale);
				m_sprite[i].SetFlip(Util.FLIP_HORIZONTAL);
				m_isVisible[i] = (i%2)==0 ? true : false;
			}

			// Bit 1 of MODE puts the pad at 86% of the width when clear and at 3% when set. This
			// is the opposite side from UiField's dash button.
			if ((Work.partydata[(int)Work.UserData.MODE] >> 1 & 0x01) != 1)
			{
				m_pos.x = 0.86f;
			}
			else
			{
				m_pos.x = 0.03f;
			}
			m_pos.y = 0.8f;
			m_padPos.x = 0;
			m_padPos.y = 0;
			// The narrow-screen margin 960 - 960*raito is weighted by (0.5 - x)*2. At x 0.86 the
			// weight is -0.72, which moves the pad left. At 0.03 it is 0.94, which moves it right.
			// For example, raito 0.875 gives a margin of 120 and x = 825.6 - 86.4 = 739.2.
			float ratio = ((960 - (960 * raito)) * ((0.5f-m_pos.x)*2));
			m_drawPos.x = 960 * m_pos.x + ratio;
			m_drawPos.y = 540 * m_pos.y;
			m_fingerId = -1;
			m_buttonId = -1;
			m_is_init = true;
			m_isMove = false;
		}
	}

	public void initPad()
	{
	}

	public void Draw()
	{
		for (int i = 0; i < KEY_SELECT; i++)
		{
			if (!m_isVisible[i])
				continue;
			// Only the two cursor images follow the drag offset; the direction images stay at the
			// base position.
			if (i == (int)sprite_name.cursorOff || i == (int)sprite_name.cursorOn)
			{
				m_sprite[i].Draw(m_drawPos.x + m_padPos.x, m_drawPos.y + m_padPos.y);
			}
			else
			{
				m_sprite[i].Draw(m_drawPos.x, m_drawPos.y);
			}
		}
	}
	public void InputSelect()
	{
		m_buttonId2 = -1;
		// This runs only while the pad finger is held. A new touch that starts outside the buttons
		// becomes the select finger. Lifting that finger reports KEY_SELECT through m_buttonId2
		// for one call only.
		if (m_fingerId >= 0)
		{
			if (m_fingerIdSelect >= 0)
			{
				if (!InputManager.is_touch_finger(m_fingerIdSelect))
				{
					m_buttonId2 = KEY_SELECT;
					m_fingerIdSelect = -1;
				}
			}
			else
			{
				int[] finger = InputManager.is_touch_down_list();
				if (finger.Length > 0)
				{
					foreach (int i in finger)
					{
						Vector2 startPos = InputManager.get_finger_pos(i);
						if (InputManager.get_button_id_positoon(startPos.x, startPos.y) >= 0)
							continue;
						m_fingerIdSelect = i;
						break;
					}
				}
			}
		}
		else
		{
			m_fingerIdSelect = -1;
		}
	}

	public bool IsInputSelect()
	{
		return (m_buttonId2 == KEY_SELECT);
	}

	public void PadControl()
	{
		m_buttonId = -1;
		// While the debug menu is active, no key is reported and tracking is frozen.
		if (DebugMenu.IsActive())
			return;
		InputSelect();
		if (m_fingerId >= 0)
		{
			Vector2 nowPos = InputManager.get_finger_pos(m_fingerId);
			
			//開始位置から角度と距離を算出する
			float distance = InputManager.GetDistance(m_touchStartPos, nowPos);
			float radian = InputManager.GetRadian(m_touchStartPos, nowPos);
			float maxRadius = 35;

			// The direction images are reset to off each frame before the current direction is
			// highlighted.
			for(int i=2;i<KEY_SELECT;i++)
			{
				m_isVisible[i] = (i % 2)==0 ? true : false;
			}
			// Within 35 of the start point the drag selects nothing. Beyond that, m_isMove stays
			// set for the rest of the touch, so releasing no longer counts as a select.
			if (distance >= maxRadius)
			{
				m_isMove = true;
				//移動方向を決める	ONが出ると範囲内
				float rad = radian * 180 / Mathf.PI;
				if (rad < 0.0f) rad += 360.0f;
				int padMax = 4;
				int addIdx = 360 / padMax;
				int plusIdx = -addIdx / 2;
				if ((plusIdx <= (rad-360) && 0>=(rad - 360))|| (0 <= rad && plusIdx + addIdx >= rad))
				{
					m_isVisible[5] = true;
					m_isVisible[4] = false;
					m_buttonId = 1;
				}
				else if (plusIdx + (addIdx * 2) >= rad)
				{
					m_isVisible[7] = true;
					m_isVisible[6] = false;
					m_buttonId = 2;
				}
				else if (plusIdx + (addIdx * 3) >= rad)
				{
					m_isVisible[9] = true;
					m_isVisible[8] = false;
					m_buttonId = 3;
				}
				else
				{
					m_isVisible[3] = true;
					m_isVisible[2] = false;
					m_buttonId = 0;
				}
			}

			//再計算
			maxRadius = 50;
			if (distance >= maxRadius)
			{
				distance = maxRadius;
				float reflesheRadius = radian + Mathf.PI;
				if (reflesheRadius > (Mathf.PI * 2))
				{
					reflesheRadius -= (Mathf.PI * 2);
				}
				m_touchStartPos.x = (nowPos.x + Mathf.Cos(reflesheRadius) * (distance + 0.1f));
				m_touchStartPos.y = (nowPos.y + Mathf.Sin(reflesheRadius) * (distance + 0.1f));
			}

			// The cursor offset is the clamped drag scaled by 0.4, so it moves at most 20 units.
			m_padPos.x = Mathf.Cos(radian) * distance	* m_scale;
			m_padPos.y = Mathf.Sin(radian) * distance	* m_scale;


			// On release, everything returns to the idle state. A touch that never got 35 away
			// reports KEY_SELECT as a tap.
			if (!InputManager.is_touch_finger(m_fingerId))
			{
				m_fingerId = -1;
				if (!m_isMove)
				{
					m_buttonId = KEY_SELECT;
				}
				for (int i = 0; i < KEY_SELECT; i++)
				{
					m_isVisible[i] = (i % 2) == 0 ? true : false;
				}
				m_padPos.x = 0;
				m_padPos.y = 0;
				m_is_init = true;
				m_isMove = false;
			}
		}
		else
		{
			// The first new touch that does not start on a registered button becomes the pad
			// finger, and its position becomes the drag origin.
			int[] finger = InputManager.is_touch_down_list();
			if (finger.Length > 0)
			{
				foreach (int i in finger)
				{
					Vector2 startPos = InputManager.get_finger_pos(i);
					if (InputManager.get_button_id_positoon(startPos.x, startPos.y) >= 0)
						continue;
					m_fingerId = i;
					m_touchStartPos = startPos;
					m_isVisible[(int)sprite_name.cursorOn] = true;
					m_isVisible[(int)sprite_name.cursorOff] = false;
					m_is_init = false;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Returns -1 for nothing, 0 to 3 for a direction, or KEY_SELECT for a tap. The value holds
	/// until the next PadControl.
	/// </summary>
	public int GetPadKey()
	{
		return m_buttonId;
	}

	/// <summary>
	/// Frees all ten textures and terminates all ten sprites.
	/// </summary>
	public void Release()
	{
		for (int i = 0; i < KEY_SELECT; i++)
		{
			Util.Destroy(m_texture[i]);
		}
		for (int i = 0; i < KEY_SELECT; i++)
		{
			m_sprite[i].Term();
		}
	}

	/// <summary>
	/// Indexes into the texture, sprite and visibility arrays. max equals KEY_SELECT's value of 10.
	/// </summary>
	enum sprite_name
	{
		cursorOff = 0,
		cursorOn,
		upOff,
		upOn,
		rightOff,
		rightOn,
		downOff,
		downOn,
		leftOff,
		leftOn,

		max,
	}
}
