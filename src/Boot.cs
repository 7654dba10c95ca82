/*
 * Makes sure storage write permission is held and the main OBB file is present before changing to
 * the CheckLVL scene. Start calls Start2 at once when permission is held. Otherwise a dialog's
 * callback requests permission and sets proc to 1, so Update calls Start2 on a later frame. Start2
 * starts a fetch if no main OBB is found, and Update then polls until the file appears and asks
 * for a restart.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class Boot : MonoBehaviour {
	bool downloader_exec = false;
	public Text text;
	public Text btntext;

	GameObject end_btn;
	GameObject detail_btn;

// OBB DLチェック
	private void Start () {
		end_btn = GameObject.Find ("EndButton");
		detail_btn = GameObject.Find ("DetailButton");
		end_btn.SetActiveRecursively(false);
		detail_btn.SetActiveRecursively(false);
		if (UniAndroidPermission.IsPermitted(AndroidPermission.WRITE_EXTERNAL_STORAGE)) {
			Debug.Log ("WRITE_EXTERNAL_STORAGE:true");
			proc = 2;
			Start2 ();
		} else {
			Debug.Log ("WRITE_EXTERNAL_STORAGE:false");
			PlatformDialog.SetButtonLabel ("Confirm", null);
			PlatformDialog.Show (
				"Authorizing \"Storage\"", 
				"Used when saving add-on game data and save data to USB storage (SD Card).\nWhen playing the game, authorize \"Storage\".",
				PlatformDialog.Type.SubmitOnly, 
				(() => {
					Debug.Log ("### Dialog END");
					proc = 1;
					UniAndroidPermission.RequestPremission(AndroidPermission.WRITE_EXTERNAL_STORAGE, null, null);
				}),
				null);
		}
	}

	/// <summary>
	/// 0 waits for the dialog, 1 runs Start2 once and moves to 2, and 2 polls for the downloaded
	/// file.
	/// </summary>
	int proc = 0;
	void Start2() {
		string dir = GooglePlayDownloader.GetExpansionFilePath();
		string obb = GooglePlayDownloader.GetMainOBBPath (dir);
		if (obb == null) {
			GooglePlayDownloader.FetchOBB ();
			downloader_exec = true;
			text.text = "Downloading...";
			detail_btn.SetActiveRecursively(true);
		} else {
			Debug.Log ("###OBB DL済");
			Util.SceneChange("CheckLVL");	// SceneChange
		}
	}

	void Update() {
		switch (proc) {
		case 0:
			break;
		
		// WRITE_EXTERNAL_STORAGE 承認待ち
		case 1:
			Start2();
			proc = 2;	
			break;

		// DL
		case 2:
			string dir = GooglePlayDownloader.GetExpansionFilePath();
			// With no expansion path yet, this frame is skipped and the poll runs again next
			// frame.
			if (dir == null) {
				return;
			}
			string obb = GooglePlayDownloader.GetMainOBBPath (dir);
			if (downloader_exec && (obb != null)) {
				text.text = "Data Downloaded,Please restart.";
				detail_btn.SetActiveRecursively(false);
				end_btn.SetActiveRecursively(true);
				downloader_exec = false;
			}
			break;
		}
	}

	void OnGUI () {
		if (downloader_exec) {
			
			// 解像度より比率を算出 (基準960x540)
			float rate_x = 0f;
			float rate_y = 0f;
			float gap_y = 0f;
			// This is the height a 16:9 area of the screen's width would take; on a taller screen
			// the width sets the scale and the spare height is split above and below, so 1920x1200
			// gives rate 2 and gap_y 60.
			float temp = (float)Screen.width / 16f * 9f;
			if (temp < (float)Screen.height) {
				rate_x = (float)Screen.width / 960f;
				rate_y = rate_x;
				gap_y = ((float)Screen.height - temp) / 2f;
			} else {
				rate_y = (float)Screen.height / 540f;
				rate_x = rate_y;
			}
			// 基準解像度をSceneEditorでのUI座標と同じにしている
			
			// NOWLOADING
			float x = 10;				// X
			float width = 960 - x * 2;	// W
			float height = 64;			// H
			float y = 540 - height - 10; // Y
			if( GUI.Button( new Rect( x*rate_x, y*rate_y + gap_y, width*rate_x, height*rate_y ), "" ) )
			{
				Debug.Log ("###START");
				GooglePlayDownloader.FetchOBB();
			}
			
		}
	}



}
