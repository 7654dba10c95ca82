/*
 * A Unity test viewer. It loads a field map and walks a two-part character sprite across it tile
 * by tile, checking for walls. Each frame it draws the map, monsters and effects, and an IMGUI
 * debug menu swaps maps, world maps, battle backgrounds, monsters and effects. Awake sets the
 * display, and Start loads map 0 and the sprites. Update either shows the world map or runs a
 * movement step at up to 30 Hz and then calls Draw, while OnGUI runs the menu state machine. The
 * menu and frame code share m_bg, m_btl_bg, m_world, m_monster, m_eff, m_cur_ssobj and
 * m_listbox_anim.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections.Generic;
using Sony.NP;

public class Simple : MonoBehaviour {

	/// <summary>
	/// Facing values stored in m_dir. Its initial -1 matches none of them, so the sprite keeps the
	/// UV set in Start until an arrow key is pressed.
	/// </summary>
	private const int DIR_UP=0;
	private const int DIR_DOWN=1;
	private const int DIR_LEFT=2;
	private const int DIR_RIGHT=3;
	
	private UT_FPS fps=new UT_FPS();
	BgMap m_btl_bg;
	FldObject m_fld=new FldObject();
	BgMap m_bg=new BgMap();
	BgMap m_world;
	int m_world_state;
	FldObject m_fld_world_open=new FldObject();
	FldObject m_fld_world_close=new FldObject();
	public bool m_disp_fld;
	public bool m_disp_bg;
	public GameObject m_spr;
	public int framerate;
	public int vsynccount;
	/// <summary>
	/// m_tx,m_ty is the target tile and m_cx,m_cy the tile last reached. m_x,m_y is the pixel
	/// position that moves between them. A new step is accepted only when current equals target.
	/// </summary>
	int m_tx,m_ty;
	int m_cx,m_cy;
	int m_dir=-1;
	int m_x;
	int m_y;
	KeyCode m_soft_key;
	int m_anim_frame;
	Util.Sprite m_chara;
	Util.Sprite m_chara2;

	List<SSObject> m_eff1=new List<SSObject>();
	List<SSObject> m_eff2=new List<SSObject>();
	List<SSObject> m_eff3=new List<SSObject>();

	List<Monster> m_monster=new List<Monster>();
	float m_time;
	UnityEngine.Texture m_tex;
	public int m_ofx_x;
	public int m_ofx_y;
	public int m_width;
	public int m_height;
	public int m_test_y;
	Camera m_render_camera;
	List<UnityEngine.Mesh> m_test_mesh=new List<UnityEngine.Mesh>();
	
	DebugMenu.ListBox m_listbox;
	DebugMenu.ListBox m_listbox_world;
	DebugMenu.ListBox m_listbox_btl_bg;
	DebugMenu.ListBox m_listbox_mons;
	DebugMenu.ListBox m_listbox_anim;
	DebugMenu.ListBox m_listbox_effect;
	
	public SSObject m_cur_ssobj;

	public int m_bg_x;
	public int m_bg_y;
	public int m_debug_x;
	public int m_debug_y;
	bool m_disable_wall;
	SSObject m_eff;
	Util.Sprite m_s1;
	Util.Sprite m_s2;
	int m_anim_id;
	int m_test_i;
	byte[] dummy;
	Util.GuiButton m_btn;
	
	/// <summary>
	/// Builds a prefab path from the number, so 7 gives "monster/m007/Prefab/m007". It instantiates
	/// the prefab and parents it under the scene object named "View".
	/// </summary>
	GameObject CreateMonster(int no)
	{
		GameObject view=GameObject.Find("View");
		string path = string.Format("monster/m{0:000}/Prefab/m{0:000}",no);
		Debug.Log("Load Monster "+path);
		GameObject go=(GameObject)Instantiate(Resources.Load(path));
		go.transform.parent=view.transform;
		return go;
	}

	/// <summary>
	/// framerate and vsynccount are the inspector-set public fields, applied before Start runs.
	/// </summary>
	void Awake()
	{
		Screen.SetResolution(960,540,false);
		Application.targetFrameRate=framerate;
		QualitySettings.vSyncCount=vsynccount;
	}
	

	void InitDebugMenu()
	{
		m_listbox=new DebugMenu.ListBox();
		m_listbox.AddItems(BgMap.GetFoorList());

		// Items 0 to 3 are commands and items 4 onward are map names wld_01 to wld_18. The
		// WORLD_SELECT branch of OnGUI relies on this split at index 3.
		m_listbox_world=new DebugMenu.ListBox();
		m_listbox_world.AddItem("OFF");
		m_listbox_world.AddItem("OPEN");
		m_listbox_world.AddItem("CLOSE");
		m_listbox_world.AddItem("STOP");
		for(int i=0;i<18;i++)
		{
			m_listbox_world.AddItem(string.Format("wld_{0:00}",1+i));
		}

		m_listbox_btl_bg=new DebugMenu.ListBox();
		m_listbox_btl_bg.AddItem("OFF");
		for(int i=0;i<BgMap.m_btl_map_list.Length;i++)
		{
			m_listbox_btl_bg.AddItem(BgMap.m_btl_map_list[i].data_name);
		}

		m_listbox_mons = new DebugMenu.ListBox();
		m_listbox_mons.AddItem("OFF");
		// Item i is "m" plus i in three digits, and item 0 is OFF. The selected index therefore
		// equals the monster number passed to Monster.Load.
		for(int i=1;i<400;i++)
		{
			m_listbox_mons.AddItem(string.Format("m{0:000}",i));
		}

	}

	/// <summary>
	/// Rebuilt each time the Effect menu opens, from the first column of every row in effect.csv.
	/// The leading OFF shifts each name's index up by one.
	/// </summary>
	void InitEffectList()
	{
		CSVFile csv=new CSVFile();
		csv.Read(Util.fopen("effect/effect.csv"));
		m_listbox_effect=new DebugMenu.ListBox();
		m_listbox_effect.AddItem("OFF");
		for(int i=0;i<csv.m_nrow;i++)
		{
			m_listbox_effect.AddItem(csv.m_cells[i][0]);
		}
	}

	void Start()
	{
		// Map data must be initialised before InitDebugMenu, because the map listbox reads BgMap's
		// floor list.
		Util.Init();
		BgMap.InitMapData();
		
		InitDebugMenu();

		m_bg.Load(0);
		// WaitLoad must finish before m_chip_w and the map size are read below.
		m_bg.WaitLoad();


		int tilesize=m_bg.m_chip_w;


		if(m_fld!=null && m_fld.m_root_obj!=null)
		{
			m_fld.m_root_obj.transform.localScale=new Vector3(tilesize,tilesize,tilesize);
			m_fld.m_root_obj.transform.localRotation=Quaternion.Euler(new Vector3(-90,0,0));
		}

		// Starts at the map's centre tile; a 1152-pixel-wide map with 36-pixel chips gives tile
		// 16. SetPlayerPos then replaces this with the map's jump position.
		m_tx=m_bg.m_width/2/tilesize;
		m_ty=m_bg.m_height/2/tilesize;
		m_cx=m_tx;
		m_cy=m_ty;
		m_x=m_tx*tilesize;
		m_y=m_ty*tilesize;
		SetPlayerPos();
		m_chara=new Util.Sprite(true);
		m_chara.Load("032.gif");
		m_chara.SetSize(26,16);
		m_chara.SetPriority(2650);
		m_chara.SetUV(0,10);
		m_chara.SetScale(2.25f);

		// The second sprite shares the first one's texture and palette. m_chara takes the 16-row
		// strip at v=10, and m_chara2 the 10-row strip above it at v=0.
		m_chara2=new Util.Sprite(true);
		m_chara2.SetTexture(m_chara.m_tex);
		m_chara2.SetPalette(m_chara.m_palette);
		m_chara2.SetSize(26,10);
		m_chara2.SetPriority(2650);
		m_chara2.SetUV(0,0);
		m_chara2.SetScale(2.25f);

		m_s1=new Util.Sprite(true);
		m_s1.Load("032.gif");
		m_s2=new Util.Sprite(true);
		m_s2.Load("030.gif");

		m_s1.SetScale(5);
		m_s2.SetScale(5);
		
		m_width=960;
		m_height=540;
		
	}

	/// <summary>
	/// GetJumpPos takes the tile by ref and may replace it. Copying target into current leaves no
	/// step in progress, and the pixel position is snapped to that tile.
	/// </summary>
	private void SetPlayerPos()
	{
		m_bg.GetJumpPos(ref m_tx,ref m_ty);
		m_cx=m_tx;
		m_cy=m_ty;
		m_x=m_tx*m_bg.m_chip_w;
		m_y=m_ty*m_bg.m_chip_w;
	}

	/// <summary>
	/// Two-phase walk cycle driven by m_anim_frame, which Update raises once per moving step.
	/// Frames 0 to 4 return 0 and frames 5 to 7 return 1. At 8 or more the counter resets to 0 but
	/// 1 is still returned that call.
	/// </summary>
	int anim_step()
	{
		if(m_anim_frame<=4)
		{
			return 0;
		}
		else if(m_anim_frame<8)
		{
		}
		else
		{
			m_anim_frame=0;
		}
		return 1;
	}
	void Draw()
	{
		
		// m_eff is recreated as an empty object whenever it is null. So after the first Draw it is
		// non-null, even after the effect menu picks OFF.
		if(m_eff==null)
		{
			m_eff=new SSObject();
		}
		
		
		foreach(Monster m in m_monster)
		{
			// N queues the next two animation indices after the current one on every monster.
			if(Input.GetKeyDown(KeyCode.N))
			{
				int ncur = m.m_cur_anim_idx;
				m.AddNextAnim(ncur+1);
				m.AddNextAnim(ncur+2);
			}
			m.Update();	
			m.Draw();
			
		}

		foreach(SSObject obj in m_eff1)
		{
			obj.Update();
			obj.Draw();
		}

		foreach(SSObject obj in m_eff2)
		{
			obj.Update();
			obj.Draw();
		}
		if(m_eff!=null)
		{
			m_eff.Update();
			m_eff.Draw();
		}
		int px=m_x;
		int py=m_y;
		// With a battle background loaded, only it is drawn after monsters and effects. The field
		// map, character and GS flush/swap are skipped.
		if(m_btl_bg!=null)
		{
			m_btl_bg.Draw();
			return;
		}
		else
		{
			// The map scrolls to the player's pixel position, offset 18 pixels down.
			m_bg.SetPos(px,py+18);
			
			m_chara.SetDepthTest(CompareFunction.LessEqual);
			m_chara2.SetDepthTest(CompareFunction.LessEqual);
			// Depth falls as the player's row rises, so sprites lower on screen win the LessEqual
			// test. For m_y=360 with the other terms 0, depth = 1 - 10*0.00001 = 0.9999.
			m_chara.SetDepth(1.0f-(m_y+m_test_y+m_bg.m_offset_y*36)/36*0.00001f);
			m_chara2.SetDepth(1.0f-(m_y+m_test_y+m_bg.m_offset_y*36)/36*0.00001f);
			
			if(m_fld!=null)
			{
				m_fld.SetPriority(5000);
				if(m_disp_fld)
				{
					m_fld.SetActive(true);
				}
				else
				{
					m_fld.SetActive(false);
				}
			}
			if(m_disp_bg)
			{
				m_bg.Draw();
			}
			
		    // The character sits at screen centre plus tuning offsets and the map's draw delta.
		    // The upper half copies the lower half's flip and is drawn 22 pixels higher.
		    m_chara.Draw(m_width / 2 + m_ofx_x + m_bg.m_draw_dx,m_height / 2 +m_ofx_y + m_bg.m_draw_dy);
			m_chara2.m_flip=m_chara.m_flip;
			m_chara2.Draw(m_width / 2 + m_ofx_x + m_bg.m_draw_dx,m_height / 2 +m_ofx_y -22 + m_bg.m_draw_dy);

		}
		GS.FlushText();
		GS.SwapBuffer();
		
	}

	
	/// <summary>
	/// Starts from half the screen height, then shrinks the orthographic size in 0.01 steps until
	/// 959 pixels project to more than 960 screen pixels.
	/// </summary>
	void SetCameraSize()
	{
		Camera.main.orthographicSize=Util.SCREEN_H/2;
		
		int b=960 * Screen.height / 540;
		float step=0.01f;
		while((int)(0.5f+(960-1) * Camera.main.projectionMatrix.m00 * Screen.width / 2)<=960)
		{
			Camera.main.orthographicSize-=step;
		}

	}
	
	void Update ()
	{
		// Reset every frame to half the screen height for one unit per pixel.
		Camera.main.orthographicSize=Util.SCREEN_H/2;

		DebugMenu.ClearDebugStrings();
		Util.m_debug_x=m_debug_x;
		Util.m_debug_y=m_debug_y;
		// World map mode draws the map centred and shows the open or close frame for m_world_state
		// 1 or 2. It then returns, so no movement runs and Draw is not called.
		if(m_world!=null)
		{
			m_world.SetPos(m_world.m_width/2-18,m_world.m_height/2-18);
			m_world.Draw();
			m_fld_world_open.SetVisible(false);
			m_fld_world_close.SetVisible(false);
			switch(m_world_state)
			{
				case 1:
					m_fld_world_open.SetVisible(true);
					break;
				case 2:
					m_fld_world_close.SetVisible(true);
					break;
				case 3:
					break;
			}
			return;
		}
		
		const int W=18;
		int tilesize=m_bg.m_chip_w;
		m_time+=Time.deltaTime;
		// Frames shorter than 1/30 s only redraw. Movement and animation advance at most about 30
		// times a second, whatever the render rate.
		if(m_time<1.0f/30) 
		{
			Draw();
			return;
		}
		m_time=0;
		
		fps.Update(Time.deltaTime);

		int x;
		int y;
		
		// The else-if chain takes one direction per step, keyboard or soft key. A new target tile
		// is set only when the previous step has finished, and with collision off walls are
		// ignored. Facing changes even when the move is blocked.
		if(Input.GetKey(KeyCode.LeftArrow)||m_soft_key==KeyCode.LeftArrow)
		{
			if(m_cx==m_tx && m_cy==m_ty)
			{
				if(!m_bg.isWall(m_tx-1,m_ty)|| m_disable_wall)
				{
					m_tx--;
				}
			}
			m_dir=DIR_LEFT;
		}
		else if(Input.GetKey(KeyCode.RightArrow)||m_soft_key==KeyCode.RightArrow)
		{
			if(m_cx==m_tx && m_cy==m_ty)
			{
				
				if(!m_bg.isWall(m_tx+1,m_ty)|| m_disable_wall)
				{
					m_tx++;
				}
			}
			m_dir=DIR_RIGHT;

		}
		else if(Input.GetKey(KeyCode.UpArrow)||m_soft_key==KeyCode.UpArrow)
		{
			if(m_cx==m_tx && m_cy==m_ty)
			{
				if(!m_bg.isWall(m_tx,m_ty-1)|| m_disable_wall)
				{
					m_ty--;
				}
			}
			m_dir=DIR_UP;
		}
		else if(Input.GetKey(KeyCode.DownArrow)||m_soft_key==KeyCode.DownArrow)
		{
			if(m_cx==m_tx && m_cy==m_ty)
			{
				if(!m_bg.isWall(m_tx,m_ty+1)|| m_disable_wall)
				{
					m_ty++;
				}
			}
			m_dir=DIR_DOWN;
		
		}

		// Each step moves W=18 pixels toward the target, so a 36-pixel tile takes two steps. From
		// m_x=360 with the target at tile 11, the steps give 378 and then 396, and only 396 is
		// aligned and sets m_cx=11. The tile size must be a multiple of W for alignment to be
		// reached.
		x = m_tx-m_cx;
		int sx = W;
		if(x!=0)
		{
			m_x+=x<0?-sx:sx;
			m_anim_frame++;
		}
		if((m_x%tilesize)==0)
		{
			m_cx=m_x/tilesize;
		}
			
		y = m_ty-m_cy;
		int sy = W;
		if(y!=0)
		{
			m_y+=y<0?-sy:sy;
			m_anim_frame++;
		}
		if((m_y%tilesize)==0)
		{
			m_cy=m_y/tilesize;
		}

		// Up uses column 26 and down column 0, and each alternates by flipping the lower sprite on
		// phase 1. Left uses columns 52 and 78 by phase, and right uses the same frames flipped.
		m_chara.SetFlip(0);
		if(m_dir==DIR_UP)
		{
			m_chara.SetUV(26,10);
			m_chara2.SetUV(26,0);
			if(anim_step()!=0)
				m_chara.SetFlip(2);
		}
		if(m_dir==DIR_DOWN)
		{
			m_chara.SetUV(0,10);
			m_chara2.SetUV(0,0);
			if(anim_step()!=0)
				m_chara.SetFlip(2);
		}
		if(m_dir==DIR_LEFT)
		{
			int step = anim_step();
			m_chara.SetUV(52+26*step,10);
			m_chara2.SetUV(52+26*step,0);
		}
		if(m_dir==DIR_RIGHT)
		{
			int step = anim_step();
			m_chara.SetFlip(2);
			m_chara.SetUV(52+26*step,10);
			m_chara2.SetUV(52+26*step,0);
		}
		Draw();
	}
	
	
	/// <summary>
	/// Assigns, rather than adds, a half-pixel offset to the projection's translation. Repeated
	/// frames therefore do not accumulate the shift.
	/// </summary>
	void OnPreRender()
	{
		Matrix4x4 mtx=Camera.main.projectionMatrix;
		mtx.m03 = 0.5f/Screen.width;
		mtx.m13 = 0.5f/Screen.height;
		Camera.main.projectionMatrix=mtx;
	}

	public void OnPostRender()
	{
	}
	
	/// <summary>
	/// With repeat set, returns true on every frame the button is held, not just on release.
	/// </summary>
	public bool Button(int x,int y,int w,int h,string str,bool repeat)
	{
		Rect r = new Rect(x,y,w,h);
		if(repeat)
		{
			return GUI.RepeatButton(r,str);
		}
		else
		{
			return GUI.Button(r,str);
		}
	}
	
	/// <summary>
	/// Same scale-and-rotate setup Start gives m_fld, with the scale fixed at 36.
	/// </summary>
	void fld_transform_init(FldObject fld,int pri)
	{
		fld.m_root_obj.transform.localScale=new Vector3(36,36,36);
		fld.m_root_obj.transform.localRotation=Quaternion.Euler(new Vector3(-90,0,0));
		fld.SetPriority(pri);
	}

	enum MenuMode
	{
		NONE,
		TOP,
		MAP_SELECT,
		WORLD_SELECT,
		BTL_BG_SELECT,
		MONSTER_SELECT,
		EFFECT_SELECT,
		/// <summary>
		/// EXIT steps to EXIT2 and then to NONE over two OnGUI calls, so the Menu button returns
		/// only after both.
		/// </summary>
		EXIT,
		EXIT2,
	};
	MenuMode m_menu_mode=MenuMode.NONE;
	
	void OnGUI()
	{
		DebugMenu.DrawDebugStrings();
		GUI.skin.verticalScrollbar.fixedWidth=36;
		GUI.skin.verticalScrollbarThumb.fixedWidth=36;
		GUI.skin.button.alignment=TextAnchor.MiddleCenter;
		
		switch(m_menu_mode)
		{
		case MenuMode.NONE:
			if(GUI.Button(new Rect(0,0,60,40),"Menu"))
				m_menu_mode=MenuMode.TOP;

			GUILayout.BeginArea(new Rect(Screen.width-100,0,Screen.width,Screen.height));
			GUILayout.BeginVertical(GUI.skin.box);
			GUILayout.Label(fps.ToString());
			
			GUILayout.Label("("+m_cx+","+m_cy+")");
			GUILayout.Label(m_listbox.GetCurrentItem()+":"+m_bg.m_map_no);
			GUILayout.EndVertical();
			GUILayout.EndArea();
			break;
		case MenuMode.TOP:
			GUILayout.BeginVertical(GUI.skin.box);
		    int y = 0;
			// Buttons stack 42 pixels apart, and releasing the right mouse button leaves any
			// submenu.
			if(GUI.Button(new Rect(0,y,100,40), "Back"))
				m_menu_mode=MenuMode.EXIT;
			y+=42;
			if(GUI.Button(new Rect(0,y,100,40), "MapSelect"))
				m_menu_mode=MenuMode.MAP_SELECT;
			y+=42;
			if(GUI.Button(new Rect(0,y,100,40), "Collision:"+(m_disable_wall?"OFF":"ON"))== true)
				m_disable_wall=!m_disable_wall;
			y+=42;
			if(GUI.Button(new Rect(0,y,100,40), "WorldMap"))
				m_menu_mode=MenuMode.WORLD_SELECT;
			y+=42;
			if(GUI.Button(new Rect(0,y,100,40), "BattleBG"))
				m_menu_mode=MenuMode.BTL_BG_SELECT;
			y+=42;
			if(GUI.Button(new Rect(0,y,100,40), "Monster"))
				m_menu_mode=MenuMode.MONSTER_SELECT;
			y+=42;
			if(GUI.Button(new Rect(0,y,100,40), "Effect"))
			{	
				InitEffectList();
				m_menu_mode=MenuMode.EFFECT_SELECT;
			}

			// Each button toggles one of bits 0 to 7 of the map's layer mask with XOR.
			for(int i=0;i<8;i++)
			{
			y+=42;
			if(GUI.Button(new Rect(0,y,100,40), "Layer"+i+((m_bg.m_layer_mask&(1<<i))!=0?":ON":":OFF")))
				m_bg.m_layer_mask^=(1<<(i & 0x1F));
			}
			GUILayout.EndVertical();
			if(Input.GetMouseButtonUp(1))
			{
				m_menu_mode=MenuMode.EXIT;
			}
			break;
		case MenuMode.MAP_SELECT:
			if(GUI.Button(new Rect(0,0,100,40), "Back"))
				m_menu_mode=MenuMode.EXIT;
			
			if(m_listbox.Update()==true)
			{
				// A floor with org_id 0, other than "m01out1", is loaded by file name. Any other
				// floor is loaded by id. SetPlayerPos then moves the player to the new map's jump
				// position.
				uint idx = (uint)BgMap.m_floor_list[m_listbox.m_selected].org_id;
				if(idx==0 && m_listbox.m_items[m_listbox.m_selected]!="m01out1")
				{
					m_bg.Load("map/"+m_listbox.m_items[m_listbox.m_selected],-1);
				}
				else
				{
					m_bg.Load((int)BgMap.m_floor_list[m_listbox.m_selected].org_id);
				}
				m_bg.WaitLoad();
				SetPlayerPos();
			}
			if(Input.GetMouseButtonUp(1))
			{
				m_menu_mode=MenuMode.EXIT;
			}
			break;
		case MenuMode.BTL_BG_SELECT:
			if(GUI.Button(new Rect(0,0,100,40), "Back"))
				m_menu_mode=MenuMode.EXIT;
			
			if(m_listbox_btl_bg.Update()==true)
			{
				// Item 0 terminates and clears the battle background. Any other item loads and
				// centres a new one, and Draw then shows only that.
				if (m_listbox_btl_bg.m_selected == 0)
				{
					if(m_btl_bg!=null)
					{
						m_btl_bg.Term();
						m_btl_bg=null;
					}
				}
				else
				{
					m_btl_bg=new BgMap();
					m_btl_bg.Load("map/"+m_listbox_btl_bg.m_items[m_listbox_btl_bg.m_selected],-1);
					m_btl_bg.WaitLoad();
					m_btl_bg.SetPos(m_btl_bg.m_width/2,m_btl_bg.m_height/2);
				}
			}
			if(Input.GetMouseButtonUp(1))
			{
				m_menu_mode=MenuMode.EXIT;
			}
			break;
		case MenuMode.WORLD_SELECT:
			if(GUI.Button(new Rect(0,0,100,40), "Back"))
				m_menu_mode=MenuMode.EXIT;
			
			if(m_listbox_world.Update()==true)
			{
				// Items 1 to 3 set the frame state and restart both frame animations. Items 4 and
				// up load a world map with both frame objects, turning depth write on only while
				// they load. Item 0 tears the world map down.
				if(m_listbox_world.m_selected!=0)
				{
					if (m_listbox_world.m_selected <=3)
					{
						m_world_state=(int)(m_listbox_world.m_selected);
						m_fld_world_open.ResetAnime();
						m_fld_world_close.ResetAnime();
					}
					else
					{
						m_world=new BgMap();
						m_world.Load("map/"+m_listbox_world.m_items[m_listbox_world.m_selected],-1);
						FldObject.m_depth_write=true;
						m_fld_world_open.Load("fld/wld_waku_open");
						m_fld_world_close.Load("fld/wld_waku_close");
						FldObject.m_depth_write=false;
						m_world_state=1;
						fld_transform_init(m_fld_world_open,5000);
						fld_transform_init(m_fld_world_close,5000);
					}
				}
				else if(m_world!=null)
				{
					m_world.Term();
					m_world=null;
					m_fld_world_open.Term();
					m_fld_world_close.Term();
				}
			}
			if(Input.GetMouseButtonUp(1))
			{
				m_menu_mode=MenuMode.EXIT;
			}
			break;

		case MenuMode.MONSTER_SELECT:
			if(GUI.Button(new Rect(0,0,100,40), "Back"))
				m_menu_mode=MenuMode.EXIT;
			
			if(m_listbox_mons.Update()==true)
			{
				// Every loaded monster is terminated first, so at most one monster exists. Its
				// animation list is "Normal Color", then the shared color animations, then the
				// monster's own.
				foreach(Monster m in m_monster)
				{
					m.Term();
				}
				m_monster.Clear();
				m_listbox_anim=null;
				if(m_listbox_mons.m_selected!=0)
				{
					Monster mon=new Monster();

					mon.Load(m_listbox_mons.m_selected);
					mon.SetPos(-200,-100);
					mon.SetPriority(10000);
					m_monster.Add(mon);
					m_cur_ssobj = mon;

					m_listbox_anim = new DebugMenu.ListBox();
					m_listbox_anim.AddItem("Normal Color");

					for(int i=0;i<Monster.m_color_anim.m_anime.Length;i++)
					{
						m_listbox_anim.AddItem(Monster.m_color_anim.m_anime[i].m_name);
					}
					for(int i=0;i<mon.m_anime.Length;i++)
					{
						m_listbox_anim.AddItem(mon.m_anime[i].m_name);
					}
				}
			}
			if(Input.GetMouseButtonUp(1))
			{
				m_menu_mode=MenuMode.EXIT;
			}
			break;
		
		case MenuMode.EFFECT_SELECT:
			if(GUI.Button(new Rect(0,0,100,40), "Back"))
				m_menu_mode=MenuMode.EXIT;
			
			if(m_listbox_effect.Update()==true)
			{
				// The effect's list has no leading entry, so the selected index goes straight to
				// Play.
				if(m_eff!=null)
				{
					m_eff.Term();
					m_eff=null;
				}
				m_listbox_anim=null;
				if(m_listbox_effect.m_selected!=0)
				{
					m_eff=new SSObject();

					m_eff.Load("effect/"+m_listbox_effect.GetCurrentItem()+".ssb",true);
					m_eff.SetPriority(10000);
					m_cur_ssobj=m_eff;

					m_listbox_anim = new DebugMenu.ListBox();
					for(int i=0;i<m_eff.m_anime.Length;i++)
					{
						m_listbox_anim.AddItem(m_eff.m_anime[i].m_name);
					}
				}
			}
			if(Input.GetMouseButtonUp(1))
			{
				m_menu_mode=MenuMode.EXIT;
			}
			break;
		case MenuMode.EXIT:
			m_menu_mode=MenuMode.EXIT2;
			break;
		case MenuMode.EXIT2:
			m_menu_mode=MenuMode.NONE;
			break;
		}

		if(m_listbox_anim!=null)
		{
			if(GUI.Button(new Rect(Screen.width-200,100,200,40), "LOOP:"+(m_cur_ssobj.m_loop?"ON":"OFF")))
			{
				m_cur_ssobj.m_loop=!m_cur_ssobj.m_loop;
			}
			
			// An effect follows the first monster's m_null_b node, placed at the node position
			// plus the monster position.
			if(m_monster.Count>0 && m_eff!=null)
			{
				SSObject.NodePos p = m_monster[0].m_null_b;
				if(p!=null)
				{
					m_eff.SetPos(p.m_pos+m_monster[0].m_pos);
				}
			}
			
			m_listbox_anim.m_height=320;
			m_listbox_anim.SetRect(Screen.width-200,140,200,1024);
			
			if(m_listbox_anim.Update()==true)
			{
				if(m_eff==m_cur_ssobj)
				{
					m_cur_ssobj.Play(m_listbox_anim.m_selected);
				}
				else
				{
				// ofs counts the color animations plus "Normal Color". With 3 color animations ofs
				// is 4, so selection 2 plays color animation 2 and selection 5 plays monster
				// animation 1.
				int ofs = Monster.m_color_anim.m_anime.Length+1;
				if(m_listbox_anim.m_selected<ofs)
				{
					m_monster[0].PlayColorAnim(m_listbox_anim.m_selected);
				}
				else
				{
					m_cur_ssobj.Play(m_listbox_anim.m_selected-ofs);
				}
				}
			}
			// Shows the current frame against the end frame minus one.
			GUI.Label(new Rect(Screen.width-40,Screen.height-40,40,40),string.Format("{0,3}",m_cur_ssobj.GetCurFrame())+"/"+(m_cur_ssobj.GetEndFrame()-1));
		}
		
	}
}
