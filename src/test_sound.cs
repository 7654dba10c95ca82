/*
 * Debug screen for SoundManager. It initializes on Start, updates it each frame and releases it on
 * quit. OnGUI buttons start and stop three named BGM files, stop all BGM, pause and resume, and
 * play three SE files. Both playing lists are drawn below the buttons.
 */
using UnityEngine;

public class test_sound : MonoBehaviour {

	void Start(){
		SoundManager.Initialize ();
	}

	void Update(){
		SoundManager.Update ();
	}
	
	public void OnApplicationQuit(){
		SoundManager.Release ();
	}

	/// <summary>
	/// Buttons form three columns at x 10, 170 and 330, with rows 50 pixels apart.
	/// </summary>
	void OnGUI(){
		if((GUI.Button ( new Rect (10f, 60f, 150f, 40f), "BGM 全停止" ))){
			// StopBGM with no argument stops all BGM; the named calls below stop one file each.
			SoundManager.StopBGM ();
		}
		if((GUI.Button ( new Rect (10f, 110f, 150f, 40f), "一時停止 停止" ))){
			SoundManager.Pause ();
		}
		if((GUI.Button ( new Rect (10f, 160f, 150f, 40f), "一時停止 解除" ))){
			SoundManager.Resume ();
		}

		if((GUI.Button ( new Rect (330f, 60f, 150f, 40f), "SE 1" ))){
			SoundManager.PlaySE ("027_hirameki.akb");
		}
		if((GUI.Button ( new Rect (330f, 110f, 150f, 40f), "SE 2" ))){
			SoundManager.PlaySE ("212_cursor.akb");
		}
		if((GUI.Button ( new Rect (330f, 160f, 150f, 40f), "SE 3" ))){
			SoundManager.PlaySE ("213_kettei.akb");
		}

		//プレイ中の音リストを表示
		SoundManager.m_SoundList_BGM.DebugInfo(10,360);
		SoundManager.m_SoundList_SE.DebugInfo(260,360);

		if((GUI.Button ( new Rect (170f, 60f, 150f, 40f), "BGM 1 開始" ))){
			SoundManager.PlayBGM ("033_kujinsi.akb");
		}
		if((GUI.Button ( new Rect (170f, 110f, 150f, 40f), "BGM 1 停止" ))){
			SoundManager.StopBGM ("033_kujinsi.akb");
		}
		if((GUI.Button ( new Rect (170f, 160f, 150f, 40f), "BGM 2 開始" ))){
			SoundManager.PlayBGM ("026_koutei.akb");
		}
		if((GUI.Button ( new Rect (170f, 210f, 150f, 40f), "BGM 2 停止" ))){
			SoundManager.StopBGM ("026_koutei.akb");
		}
		if((GUI.Button ( new Rect (170f, 260f, 150f, 40f), "BGM 3 開始" ))){
			SoundManager.PlayBGM ("021_unga.akb");
		}
		if((GUI.Button ( new Rect (170f, 310f, 150f, 40f), "BGM 3 停止" ))){
			SoundManager.StopBGM ("021_unga.akb");
		}
	}
}
