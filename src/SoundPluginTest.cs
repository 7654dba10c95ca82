/*
 * Creates a native sound system through SdLibAPI, passes it the Android asset manager, copies a
 * bank from Resources into unmanaged memory, plays the sound at SoundIndex and raises its volume.
 * Update logs once the sound no longer exists. Pausing suspends the system and resuming restores
 * it. Quitting stops the sound, removes the bank, frees its memory and releases the system, in
 * that order.
 */
using System;
using UnityEngine;
using System.Runtime.InteropServices;

public class SoundPluginTest : MonoBehaviour
{
	// 初期化済みフラグ
	bool m_isInitialized = false;
	IntPtr m_akbBin = IntPtr.Zero;

	// サウンドバンクのID
	int m_bankID = 0;
	
	// 鳴らすサウンドのIndex
	public int SoundIndex;
	// サウンドのID
	private int m_soundID;

	bool InitializePlugin ()
	{
		// Repeat calls return true without creating the system again.
		if (m_isInitialized == true)
		{
			return true;
		}

		int result = SdLibAPI.SdSoundSystem_Create (string.Empty);
		// A negative result means creation failed; the flag stays false, so a later call tries
		// again.
		if (result < 0)
		{
			return false;
		}

		// AssetManagerをセットする
		AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		// Takes the current activity's AssetManager and hands its raw JNI reference to the native
		// library, so this path depends on the Android player.
		AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject assets = obj_Activity.Call<AndroidJavaObject>("getAssets");
		SdLibAPI.SdSoundSystem_SetAssetManagerFromJava(assets.GetRawObject());

		m_isInitialized = true;

		return true;
	}

	void FinalizePlugin ()
	{
		if (m_isInitialized == false)
		{
			return;
		}

		SdLibAPI.SdSoundSystem_Release ();

		m_isInitialized = false;
	}

	void RegisterBank (string resourceID)
	{	
		TextAsset textAsset = Resources.Load (resourceID) as TextAsset;
		if(textAsset == null)
		{
			return;
		}

		// The bank bytes are copied into unmanaged memory, which stays in m_akbBin until
		// UnregisterBank frees it after removing the bank.
		IntPtr pData = Marshal.AllocHGlobal (textAsset.bytes.Length);
		Marshal.Copy (textAsset.bytes, 0, pData, textAsset.bytes.Length);
		int bankID = SdLibAPI.SdSoundSystem_AddData (pData);
		m_akbBin = pData;
		m_bankID = bankID;
	}

	void RegisterStreamBank (string resourceID)
	{
		string path = string.Empty;
		path = resourceID+".bytes";
		// Stream banks are opened by path with ".bytes" appended, and no memory is allocated, so
		// m_akbBin is left untouched.
		int bankID = SdLibAPI.SdSoundSystem_AddStreamDataFromPath (path);
		m_bankID = bankID;
	}

	void UnregisterBank ()
	{
		// A bank ID of 0 means no bank is registered.
		if (m_bankID != 0)
		{
			SdLibAPI.SdSoundSystem_RemoveData (m_bankID);
			m_bankID = 0;
		}
		
		if (IntPtr.Zero != m_akbBin)
		{
			Marshal.FreeHGlobal(m_akbBin);
			m_akbBin = IntPtr.Zero;
		}
	}

	int PlaySound (int soundIndex)
	{
		int soundID = SdLibAPI.SdSoundSystem_CreateSound (m_bankID, soundIndex);
		// A sound ID of 0 means creation failed, and 0 is passed back to the caller.
		if (soundID == 0)
		{
			return 0;
		}

		SdLibAPI.SdSoundSystem_SoundCtrl_Start (soundID, 0);
		return soundID;
	}


	void Start ()
	{
		// プラグインを初期化するのはシーンの最初のうち１回だけのはず。
		InitializePlugin ();

		// Assetにあるバンクを登録する
		RegisterBank("FF4Bat1.akb");
		
		// サウンドを再生し、ハンドルを返す
		int soundID = PlaySound (SoundIndex);
		
		// サウンドの再生に失敗した場合は、長さ0のサウンドが登録されている事が多い
		if (SdLibAPI.SdSoundSystem_SoundCtrl_IsExist (soundID) == 0)
		{
			return;
		}
		
		// サウンド終了のために、サウンドIDを保持する
		m_soundID = soundID;
		
		// ボリュームを上げる（テスト用）
		SdLibAPI.SdSoundSystem_SoundCtrl_SetVolume (soundID, 1.0f, 0);
	}

	/// <summary>
	/// Once the sound has ended, the check fails on every later frame, so the message repeats each
	/// frame.
	/// </summary>
	void Update () {
		// サウンドが終了したかどうかをデバッグ出力
		if(SdLibAPI.SdSoundSystem_SoundCtrl_IsExist (m_soundID) == 0)
			UnityEngine.Debug.Log("Sound End");
	}

	public void OnApplicationPause (bool pause)
	{
		// バックグランドに以降したら音を止める
		if (pause == true) {
			SdLibAPI.SdSoundSystem_Suspend();	// 一時停止
		} else {
			SdLibAPI.SdSoundSystem_Resume();	// 再開
		}
	}
	
	public void OnApplicationQuit()
	{
		SdLibAPI.SdSoundSystem_SoundCtrl_Stop(m_soundID, 0);
		UnregisterBank ();
		FinalizePlugin ();
	}
}
