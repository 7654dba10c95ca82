/*
 * Asks the user whether to quit, using a static state counter. SystemInit loads the dialog texts
 * and arms state 0. Create then spawns one host object. Its Update opens the native dialog, polls
 * the answer, fades to black and quits, and time is frozen while the dialog is open.
 */
using UnityEngine;

public class ApplicationQuit : MonoBehaviour {
	private static string s_title;
	private static string s_message;
	private static string s_yes;
	private static string s_no;
	public static bool s_disable=false;
	private static int s_quitStatus=-1;
	private static int s_fadeCount;

	//こいつを一番最初に1フレームだけ実行する
	public static void SystemInit(){
		s_title=MsgDataManager.GetMenuMsg(4,800);
		s_message=MsgDataManager.GetMenuMsg(4,801);
		s_yes=MsgDataManager.GetMenuMsg(4,803);
		s_no=MsgDataManager.GetMenuMsg(4,802);
		s_quitStatus=0;
	}
	
	//アプリケーションを終了するかどうか問いかけるダイアログを表示
	public static void OpenQuitDialog()
	{
		using (AndroidJavaClass plugin=new AndroidJavaClass("com.evvator.unityandroidaccessor.UnityAndroidDialog"))
		plugin.CallStatic("ShowDialog",s_title,s_message,s_yes,s_no);
	}
	
	//ダイアログの入力結果を返す
	//-1→ダイアログ未表示
//	0→選択されていない
//	1→YESが選ばれている
// 2→NOが選ばれている
	public static int GetQuitDialogResult(){
		int value=0;
		using (AndroidJavaClass plugin=new AndroidJavaClass("com.evvator.unityandroidaccessor.UnityAndroidDialog"))
		value=plugin.GetStatic<int>("m_result");

		return value;
	}
	
	public static void ForceQuit(){
		s_quitStatus=5;
		Application.Quit();
	}
	
	public static void Create()
	{
		// Runs only at state 0, so nothing happens before SystemInit (state -1) or while a dialog
		// is active.
		if((s_quitStatus==0)&&(s_disable==false))
		{
		new GameObject().AddComponent<ApplicationQuit>();
		s_quitStatus=1;
		}
	}
	
	void Update () {
		switch(s_quitStatus){
		case 1:
			OpenQuitDialog();
			//ダイアログが表示されている間は時間停止
			Time.timeScale=0;
			s_quitStatus++;
			break;
		case 2:
			// A result of 0 leaves the state at 2, so polling repeats each frame.
			switch(GetQuitDialogResult())
			{
			case 1:	//"YES"が押された場合
				s_quitStatus++;
				break;
			case 2:	//"NO"が押された場合
				Time.timeScale=1;
				s_quitStatus=0;
				// State 0 lets Create open the dialog again later.
				Destroy(this.gameObject);
				break;
			}
			break;		
		case 3:
			Time.timeScale=1;
			s_fadeCount=0;
			s_quitStatus++;
			break;
		case 4:	//フェードアウト
			// Worked example: count 0 gives 0, count 15 gives 255, and count 16 gives 272, which
			// goes to full black and state 5.
			int alpha=(int)(255f*(float)s_fadeCount/15f);
			if(alpha<=255)
			Sys.drawFade(0,0,0,alpha);
			else
			{
			Sys.drawFade(0,0,0,255);
			s_quitStatus++;
			}
			s_fadeCount++;
			break;
		case 5:
			Sys.drawFade(0,0,0,255);
			//------終わり------
			Application.Quit();
			break;
		}
	}
}
