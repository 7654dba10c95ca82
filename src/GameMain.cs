/*
 * Unity entry component that starts and steps the game. Start sets the frame rate, vsync and main
 * camera size, initializes Util, record data, map data and the debug map list, then creates and
 * starts Main. Update runs each frame: it clears debug strings, copies inspector values into Util
 * and DebugMenu, updates the FPS counter and delayed image deletion, steps Main, then flushes
 * batched text and swaps the GS release buffers. OnGUI drives a debug menu state machine, and
 * pause and quit are passed on to SoundManager.
 */
using UnityEngine;

public class GameMain : MonoBehaviour
{
	public int framerate;
	public int vsynccount;

	public int m_debug_x;
	public int m_debug_y;

	public bool m_test_overwrite;

	public Color m_color = Color.white;


	private UT_FPS	m_fps = new UT_FPS();

	private DebugMenu.ListBox m_listbox_map;
	private DebugMenu.ListBox m_listbox_skill;


	/// <summary>
	/// Width and height pairs cycled by the Q key in TestScreenSize.
	/// </summary>
	private int[] m_screen_size = new int[]{
		1136, 640,
		960, 540,
		1920, 1080,
		1280, 720,
		1024, 768,
	};


	enum MenuMode
	{
		NONE,
		TOP,
		MAP_SELECT,
		WAZA_SELECT,
		BATTLE,
		BATTLE_TEST,
		PARAM,
		PARAM_FLAGS,
		PARAM_RECORD_FLAGS,
		PARAM_EVENT,
		PARAM_BASIC,
		PARAM_ITEM,
		PARAM_SOUKO,
		PARAM_TBOX,
		PARAM_CHARA,
		EXIT,
		EXIT2,
	};
	Main m_main;
	private static SSObject m_nowloading;
	private static bool m_disp_now_loading = false ;
	public static bool m_disable_now_loading = false ;
	static float m_load_t;
	static int m_load_idx;
	static int[] m_load_tbl = {0, 2, 4, 1};


	public static void DispNowLoading( bool sw )
	{
	}



	private Material m_test_mtl;

	private int m_xx;
	private bool m_disp_pad;



	private void Awake()
	{
		// Runs before Start, so random encounters begin switched on at each launch.
		DebugMenu.m_encount_off = false;
	}

	//初期化
	//一度だけのメソッド
	private void Start()
	{
		Application.backgroundLoadingPriority = ThreadPriority.High;
		Debug.Log("###backgroundLoadingPriority : " + Application.backgroundLoadingPriority);


		Camera cam = Camera.main;
		cam.orthographicSize = Util.SCREEN_H / 2;

		Application.targetFrameRate = framerate;
		QualitySettings.vSyncCount = vsynccount;

		Util.Init();


		RecordData.Init();

		BgMap.InitMapData();

		m_listbox_map = new DebugMenu.ListBox();
		m_listbox_map.AddItems(BgMap.GetFoorList());



		StartGame();
	}
	private void StartGame()
	{
		m_main = new Main();
		m_main.start();
		Util.file_regist_on_boot();
	}




	private int m_screen_size_idx;
	private MenuMode m_menu_mode;
	//taking out the flicking by using Screen.SetResolution (int width,int height,fullscreen);
	private void TestScreenSize()
	{
		if(Input.GetKeyDown(KeyCode.Q)){
			m_screen_size_idx++;
			// The index wraps after the fifth pair: from 4, the next press goes back to 0, which
			// is 1136x640 windowed.
			if(m_screen_size_idx >= (m_screen_size.Length / 2)){
				m_screen_size_idx = 0;
			}
			Screen.SetResolution(m_screen_size[m_screen_size_idx * 2], m_screen_size[m_screen_size_idx * 2 + 1], false);
		}
	}





	//毎フレーム処理
	private void Update()
	{
		DebugMenu.ClearDebugStrings();



		if(Input.GetKeyDown(KeyCode.M)){
			DebugMenu.DumpMessageList();
		}






		Util.m_debug_x = m_debug_x;
		Util.m_debug_y = m_debug_y;



		DebugMenu.m_color = m_color;
		DebugMenu.m_test_map_overwrite = m_test_overwrite;




		m_fps.Update (Time.deltaTime);

		Image.DelayDelete();



			if(m_main != null) m_main.update();

	// FlushText draws the text queued during this frame's update, then SwapBuffer frees objects
	// from the previous frame and starts a new list; this pair ends every frame.
	GS.FlushText();
	GS.SwapBuffer();
	}




	bool m_debug_xx;
	private int m_font_id;




	public void OnPostRender()
	{
	}





	public bool Button(int x, int y, int w, int h, string str, bool repeat = false)
	{
		// With repeat, GUI.RepeatButton returns true on every GUI pass while the button is held;
		// otherwise the result is true only on the click.
		Rect rect = new Rect(x, y, w, h);
		bool ret;
		if(repeat){
			ret = GUI.RepeatButton(rect, str);
		}else{
			ret = GUI.Button(rect, str);
		}

		return ret;
	}

	// The editors of PARAM_FLAGS to PARAM_CHARA, in the order of MenuMode.
	static System.Func<bool>[] m_param_edit = {
		DebugMenu.FlagEdit, DebugMenu.RecordFlagEdit, DebugMenu.EventTest, DebugMenu.BasicEdit,
		DebugMenu.ItemEdit, DebugMenu.SoukoEdit, DebugMenu.TBoxFlagEdit, DebugMenu.CharaEdit,
	};

	// The debug menu, only in debug mode (as Main runs RSDebug only then).
	void OnGUI()
	{
		if(!Sys.DEBUGMODE) return;
		DebugMenu.DrawDebugStrings();

		switch(m_menu_mode)
		{
		case MenuMode.NONE:
			if(Button(0, 0, 60, 40, "Menu"))
				m_menu_mode = MenuMode.TOP;
			GUI.Label(new Rect(Screen.width-100, 0, 100, 40), m_fps.ToString());
			break;
		case MenuMode.TOP:
			if(Button(0, 0, 100, 40, "Back"))
				m_menu_mode = MenuMode.EXIT;
			if(Button(0, 42, 100, 40, "MapSelect"))
				m_menu_mode = MenuMode.MAP_SELECT;
			if(Button(0, 84, 100, 40, "Battle"))
				m_menu_mode = MenuMode.BATTLE;
			if(Button(0, 126, 100, 40, "Param"))
				m_menu_mode = MenuMode.PARAM;
			if(Button(0, 168, 100, 40, "Encount:"+(DebugMenu.m_encount_off?"OFF":"ON")))
				DebugMenu.m_encount_off = !DebugMenu.m_encount_off;
			if(Button(0, 210, 100, 40, "Collision:"+(DebugMenu.m_disalbe_collision?"OFF":"ON")))
				DebugMenu.m_disalbe_collision = !DebugMenu.m_disalbe_collision;
			break;
		case MenuMode.MAP_SELECT:
			if(Button(0, 0, 100, 40, "Back"))
				m_menu_mode = MenuMode.TOP;
			// Each 4-byte jump record's first two bytes are read little-endian and masked to 9
			// bits (& binds after + and *), so bytes 44 and 1 give 300, which is compared with the
			// floor's org_id.
			if(m_listbox_map.Update())
			{
				// The jump RSDebug's map page makes: the floor's first jump entry, entry 0 if it has none.
				int no = BgMap.m_floor_list[m_listbox_map.m_selected].org_id, n = Data.jump_data.Length / 4, j = 0;
				while(j < n && (Data.jump_data[j * 4] + Data.jump_data[j * 4 + 1] * 256 & 511) != no) j++;
				DebugMenu.m_debug_jump = true;
				Main.core.proc_change(1, 1);
				Main.core.work_a[0] = (j < n) ? j : 0;
				Main.core.map_jump_set_sub();
			}
			break;
		case MenuMode.BATTLE:
			if(DebugMenu.DebugBattle())
				m_menu_mode = MenuMode.TOP;
			break;
		case MenuMode.PARAM:
			if(Button(0, 0, 100, 40, "Back"))
				m_menu_mode = MenuMode.TOP;
			for(int i = 0; i < m_param_edit.Length; i++)
			{
				// Button i is labeled with the name of PARAM_FLAGS + i, such as PARAM_ITEM, and
				// opens that page.
				if(Button(0, 42 + i * 42, 200, 40, (MenuMode.PARAM_FLAGS + i).ToString()))
					m_menu_mode = MenuMode.PARAM_FLAGS + i;
			}
			break;
		// EXIT waits two GUI passes before going back to NONE, so the click that closed the menu
		// does not also land on the Menu button.
		case MenuMode.EXIT:
			m_menu_mode = MenuMode.EXIT2;
			break;
		case MenuMode.EXIT2:
			m_menu_mode = MenuMode.NONE;
			break;
		default:	// PARAM_FLAGS to PARAM_CHARA
			// PARAM_ITEM (11) minus PARAM_FLAGS (7) is 4, which selects ItemEdit; when the editor
			// returns true the menu goes back to PARAM.
			if(m_param_edit[m_menu_mode - MenuMode.PARAM_FLAGS]())
				m_menu_mode = MenuMode.PARAM;
			break;
		}
		// Recomputed on every GUI pass, so DebugMenu knows whether any menu page is open.
		DebugMenu.m_debug_menu_opened = m_menu_mode != MenuMode.NONE;
	}

	void OnApplicationPause(bool pauseStatus)
	{
		// Sound is paused while the application is paused and resumed when it comes back.
		if(pauseStatus){
			SoundManager.Pause();
		}else{
			SoundManager.Resume();
		}
	}

    public void OnApplicationQuit()
    {
		SoundManager.Release();
    }
}
