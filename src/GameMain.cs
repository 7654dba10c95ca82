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
		DebugMenu.m_encount_off = false;
	}

	//初期化
	//一度だけのメソッド
	private void Start()
	{
		Application.backgroundLoadingPriority = ThreadPriority.High;
		Debug.Log("###backgroundLoadingPriority : " + Application.backgroundLoadingPriority);


		Camera cam = Camera.main;
		// The orthographic half-height equals half the screen height, so one unit is one pixel.
		cam.orthographicSize = Util.SCREEN_H / 2;

		Application.targetFrameRate = framerate;
		QualitySettings.vSyncCount = vsynccount;

		// Util, RecordData and the map data are initialised here, before StartGame creates Main.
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
			// m_screen_size holds width and height pairs, so the number of entries is half the
			// array length.
			if(m_screen_size_idx >= (m_screen_size.Length / 2)){
				m_screen_size_idx = 0;
			}
			Screen.SetResolution(m_screen_size[m_screen_size_idx * 2], m_screen_size[m_screen_size_idx * 2 + 1], false);
		}
	}





	//毎フレーム処理
	private void Update()
	{
		// Debug strings are cleared before the frame's update adds new ones.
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

	// This must run after m_main.update, so the text queued this frame is drawn before SwapBuffer
	// recycles the previous slot.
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
		Rect rect = new Rect(x, y, w, h);
		bool ret;
		if(repeat){
			ret = GUI.RepeatButton(rect, str);
		}else{
			ret = GUI.Button(rect, str);
		}

		return ret;
	}

	void OnApplicationPause(bool pauseStatus)
	{
		// Sound is paused when the app goes to the background and resumed when it returns.
		if(pauseStatus){
			SoundManager.Pause();
		}else{
			SoundManager.Resume();
		}
	}

    public void OnApplicationQuit()
    {
		// Sound resources are released on quit.
		SoundManager.Release();
    }
}
