/*
 * Plays background music and sound effects on Android through the native sdlib_android library.
 * SoundManager holds the static state and has to be initialized first: it creates the native
 * system, hands it the Java asset manager, builds a one-slot BGM list and an eight-slot SE list,
 * and copies every listed SE file into unmanaged memory. PlayBGM and PlaySE only queue a CSound in
 * a list. Each SoundManager.Update then walks both lists: a sound is loaded and started on its
 * first pass, gets its volume set on every pass while it plays, and is released once the native
 * side reports it gone. Whether another app is playing music is sampled at Initialize and Resume;
 * that flag mutes playing sounds and suppresses new SE.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using System.Collections;

/// <summary>
/// Thin P/Invoke layer over sdlib_android. Banks and sounds are addressed by integer IDs returned
/// from the native side, and 0 is reserved as the invalid value by the two constants below.
/// </summary>
public class SdLibAPI : MonoBehaviour
{
	//AKB基底クラスが使う無効値
	public const int INVALID_BANK_ID = 0;
	public const int INVALID_SOUND_ID = 0;

	//初期化/廃棄
	[DllImport("sdlib_android", EntryPoint="SdSoundSystem_Create")]
	public static extern int SdSoundSystem_Create(string config);
	/// <summary>
	/// SoundManager.Release calls this last, after the preloaded SE buffers have been freed.
	/// </summary>
	[DllImport("sdlib_android", EntryPoint="SdSoundSystem_Release")]
	public static extern void SdSoundSystem_Release();

//ネイティブのサスペンド/レジュームはトリガーが取れないのでUnityからトリガーを発生できるようにする
	[DllImport("sdlib_android", EntryPoint="SdSoundSystem_Suspend")]
	public static extern int SdSoundSystem_Suspend();

	/// <summary>
	/// SoundManager.Resume re-reads the other-audio flag just before calling this, so muting
	/// matches the state when the app returns.
	/// </summary>
	[DllImport("sdlib_android", EntryPoint="SdSoundSystem_Resume")]
	public static extern int SdSoundSystem_Resume();
	
	//AKBデータの追加/削除
	//AKB: CRI BANKファイルのデータを登録する
	[DllImport("sdlib_android", EntryPoint="SdSoundSystem_AddData")]
	public static extern int SdSoundSystem_AddData(IntPtr akb);

	[DllImport("sdlib_android", EntryPoint="SdSoundSystem_AddStreamDataFromPath")]
	public static extern int SdSoundSystem_AddStreamDataFromPath(string akbpath);

	//AKB: CRI BANKファイルのデータを削除する
	[DllImport("sdlib_android", EntryPoint="SdSoundSystem_RemoveData")]
    public static extern int SdSoundSystem_RemoveData(int bankID);
	
	//CRI BANKからサウンドオブジェクトを作る
	[DllImport("sdlib_android", EntryPoint="SdSoundSystem_CreateSound")]
	public static extern int SdSoundSystem_CreateSound(int bankID, int soundIndex);
	
	//サウンドオブジェクトの操作
	[DllImport("sdlib_android", EntryPoint="SdSoundSystem_SoundCtrl_Start")]
	public static extern int SdSoundSystem_SoundCtrl_Start(int soundID, int transTimeMSec);
	/// <summary>
	/// With a nonzero transTimeMSec the sound fades out over that many milliseconds. In that case
	/// CSound keeps the ID and waits for IsExist to reach zero.
	/// </summary>
	[DllImport("sdlib_android", EntryPoint="SdSoundSystem_SoundCtrl_Stop")]
	public static extern void SdSoundSystem_SoundCtrl_Stop(int soundID, int transTimeMSec);
	/// <summary>
	/// CSoundList.Update polls this through CSound.IsPlay on every pass to decide when to release a
	/// sound.
	/// </summary>
	[DllImport("sdlib_android", EntryPoint="SdSoundSystem_SoundCtrl_IsExist")]
	public static extern int SdSoundSystem_SoundCtrl_IsExist(int soundID);
	[DllImport("sdlib_android", EntryPoint="SdSoundSystem_SoundCtrl_SetPause")]
	public static extern void SdSoundSystem_SoundCtrl_SetPause(int soundID, int pauseOn, int transTimeMSec);
	[DllImport("sdlib_android", EntryPoint="SdSoundSystem_SoundCtrl_IsPaused")]
	public static extern int SdSoundSystem_SoundCtrl_IsPaused(int soundID);
	/// <summary>
	/// CSoundList.Update calls this on every pass with 0 or 1 and no transition time. Any other
	/// volume set on a playing sound is therefore overwritten on the next Update.
	/// </summary>
	[DllImport("sdlib_android", EntryPoint="SdSoundSystem_SoundCtrl_SetVolume")]
	public static extern void SdSoundSystem_SoundCtrl_SetVolume(int soundID, float volume, int transTimeMSec);
	[DllImport("sdlib_android", EntryPoint="SdSoundSystem_SoundCtrl_GetVolume")]
	public static extern float SdSoundSystem_SoundCtrl_GetVolume(int soundID);
	[DllImport("sdlib_android", EntryPoint="SdSoundSystem_SoundCtrl_SetPitch")]
	public static extern void SdSoundSystem_SoundCtrl_SetPitch(int soundID, float pitch, int transTimeMSec);
	[DllImport("sdlib_android", EntryPoint="SdSoundSystem_SoundCtrl_SetPanning")]
	public static extern void SdSoundSystem_SoundCtrl_SetPanning(int soundID, float panning, int transTimeMSec);
	[DllImport("sdlib_android", EntryPoint="SdSoundSystem_BankCtrl_IsLoop")]
	public static extern int SdSoundSystem_BankCtrl_IsLoop(int bankID, int soundID);

//AKB: ストリーミングファイルのパス指定
	[DllImport("sdlib_android",  EntryPoint = "SdSoundSystem_AddStreamDataFromFile")]
	public static extern int SdSoundSystem_AddStreamDataFromFile(string scdPath);
	//AKB: AssetManager渡し
   	[DllImport("sdlib_android", EntryPoint="SdSoundSystem_SetAssetManagerFromJava")]
    public static extern int SdSoundSystem_SetAssetManagerFromJava(IntPtr assetMgr); 

	/// <summary>
	/// Gets Android's AudioManager from the application context of Unity's current activity and
	/// asks whether any music stream is active. Each call goes through JNI, and it only works in
	/// the Android player. SoundManager stores the result in bOtherAppSound at Initialize and
	/// Resume instead of calling this every frame.
	/// </summary>
	public static bool SdSoundSystem_Util_IsOtherAudioPlaying()
	{
		AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = ajc.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject Context = currentActivity.Call<AndroidJavaObject>("getApplicationContext"); 
		AndroidJavaObject audioManager = Context.Call<AndroidJavaObject>("getSystemService", "audio");
		return audioManager.Call<bool>("isMusicActive");
	}
}


/// <summary>
/// Static tables that map the numbers used by Sound.setBgm and Sound.setSe to file names; the array
/// index is that number.
/// </summary>
internal class CSoundData
{

	/// <summary>
	/// Sound.setBgm indexes this directly, so the number must stay below the 50 entries (indices 0
	/// to 49). From index 38 on, the numeric prefix of a name no longer equals its index.
	/// </summary>
	public static string[] BGMFileName = new string[] {
"000_muon.akb",
"001_densetu.akb",
"002_yado.akb",
"003_mura1.akb",
"004_zenmetu.akb",

"005_harukanaru.akb",
"006_dun1.akb",
"007_ningyo.akb",
"008_ikoku.akb",
"009_dun3.akb",

"010_tinbotu.akb",
"011_lastdun.akb",
"012_namida.akb",
"013_pro4.akb",
"014_hunatabi.akb",

"015_syouri.akb",
"016_title.akb",
"017_hubuki.akb",
"018_dun2.akb",
"019_ihen.akb",

"020_pro1.akb",
"021_unga.akb",
"022_pro3.akb",
"023_jungle.akb",
"024_amazonesu.akb",

"025_mura2.akb",
"026_koutei.akb",
"027_abaron.akb",
"028_me.akb",
"029_kodaiiseki.akb",

"030_sunaarasi.akb",
"031_sakaba.akb",
"032_dasyutu.akb",
"033_kujinsi.akb",
"034_houkai.akb",

"035_lastbat.akb",
"036_densetu2.akb",
"037_event1.akb",
"040_event2.akb",
        // 037_event2 -> 040_event2
"038_event3.akb",
"039_ryu.akb",
"040_event2.akb",
"",
"042_sitieiyu.akb",

"043_pro5.akb",
"044_shout.akb",
"045_pro2.akb",
"046_epi.akb",
"047_rekidai.akb",

"048_end.akb",

    };

	/// <summary>
	/// Entry i is i written as three uppercase hex digits, so index 26 gives "01A.akb" and the last
	/// index, 215, gives "0D7.akb". SoundManager.Initialize preloads every entry, and Sound.setSe
	/// indexes this array by SE number.
	/// </summary>
	public static string[] SEFileName = new string[] {
		"000.akb",
                "001.akb",
        "002.akb",
               "003.akb",
          "004.akb",
             "005.akb",
                   "006.akb",
                      "007.akb",
                         "008.akb",
				         "009.akb",
         "00A.akb",
		 "00B.akb",
		 "00C.akb",
		 "00D.akb",
		 "00E.akb",
		 "00F.akb",
		 "010.akb",
		 "011.akb",
		 "012.akb",
		 "013.akb",
		 "014.akb",
		 "015.akb",
		 "016.akb",
		 "017.akb",
		 "018.akb",
		 "019.akb",
		 "01A.akb",
		 "01B.akb",
		 "01C.akb",
		 "01D.akb",
		 "01E.akb",
		 "01F.akb",
		 "020.akb",
		 "021.akb",
		 "022.akb",
		 "023.akb",
		 "024.akb",
		 "025.akb",
		 "026.akb",
		 "027.akb",
		 "028.akb",
		 "029.akb",
		 "02A.akb",
		 "02B.akb",
		 "02C.akb",
		 "02D.akb",
		 "02E.akb",
		 "02F.akb",
		 "030.akb",
		 "031.akb",
		 "032.akb",
		 "033.akb",
		 "034.akb",
		 "035.akb",
		 "036.akb",
		 "037.akb",
		 "038.akb",
		 "039.akb",
		 "03A.akb",
		 "03B.akb",
		 "03C.akb",
		 "03D.akb",
		 "03E.akb",
		 "03F.akb",
		 "040.akb",
		 "041.akb",
		 "042.akb",
		 "043.akb",
		 "044.akb",
		 "045.akb",
		 "046.akb",
		 "047.akb",
		 "048.akb",
		 "049.akb",
		 "04A.akb",
		 "04B.akb",
		 "04C.akb",
		 "04D.akb",
		 "04E.akb",
		 "04F.akb",
		 "050.akb",
		 "051.akb",
		 "052.akb",
		 "053.akb",
		 "054.akb",
		 "055.akb",
		 "056.akb",
		 "057.akb",
		 "058.akb",
		 "059.akb",
		 "05A.akb",
		 "05B.akb",
		 "05C.akb",
		 "05D.akb",
		 "05E.akb",
		 "05F.akb",
		 "060.akb",
		 "061.akb",
		 "062.akb",
		 "063.akb",
		 "064.akb",
		 "065.akb",
		 "066.akb",
		 "067.akb",
		 "068.akb",
		 "069.akb",
		 "06A.akb",
		 "06B.akb",
		 "06C.akb",
		 "06D.akb",
		 "06E.akb",
		 "06F.akb",
		 "070.akb",
		 "071.akb",
		 "072.akb",
		 "073.akb",
		 "074.akb",
		 "075.akb",
		 "076.akb",
		 "077.akb",
		 "078.akb",
		 "079.akb",
		 "07A.akb",
		 "07B.akb",
		 "07C.akb",
		 "07D.akb",
		 "07E.akb",
		 "07F.akb",
		 "080.akb",
		 "081.akb",
		 "082.akb",
		 "083.akb",
		 "084.akb",
		 "085.akb",
		 "086.akb",
		 "087.akb",
		 "088.akb",
		 "089.akb",
		 "08A.akb",
		 "08B.akb",
		 "08C.akb",
		 "08D.akb",
		 "08E.akb",
		 "08F.akb",
		 "090.akb",
		 "091.akb",
		 "092.akb",
		 "093.akb",
		 "094.akb",
		 "095.akb",
		 "096.akb",
		 "097.akb",
		 "098.akb",
		 "099.akb",
		 "09A.akb",
		 "09B.akb",
		 "09C.akb",
		 "09D.akb",
		 "09E.akb",
		 "09F.akb",
		 "0A0.akb",
		 "0A1.akb",
		 "0A2.akb",
		 "0A3.akb",
		 "0A4.akb",
		 "0A5.akb",
		 "0A6.akb",
		 "0A7.akb",
		 "0A8.akb",
		 "0A9.akb",
		 "0AA.akb",
		 "0AB.akb",
		 "0AC.akb",
		 "0AD.akb",
		 "0AE.akb",
		 "0AF.akb",
		 "0B0.akb",
		 "0B1.akb",
		 "0B2.akb",
		 "0B3.akb",
		 "0B4.akb",
		 "0B5.akb",
		 "0B6.akb",
		 "0B7.akb",
		 "0B8.akb",
		 "0B9.akb",
		 "0BA.akb",
		 "0BB.akb",
		 "0BC.akb",
		 "0BD.akb",
		 "0BE.akb",
		 "0BF.akb",
		 "0C0.akb",
		 "0C1.akb",
		 "0C2.akb",
		 "0C3.akb",
		 "0C4.akb",
		 "0C5.akb",
		 "0C6.akb",
		 "0C7.akb",
		 "0C8.akb",
		 "0C9.akb",
		 "0CA.akb",
		 "0CB.akb",
		 "0CC.akb",
		 "0CD.akb",
		 "0CE.akb",
		 "0CF.akb",
		 "0D0.akb",
		 "0D1.akb",
		 "0D2.akb",
		 "0D3.akb",
		 "0D4.akb",
		 "0D5.akb",
		 "0D6.akb",
		 "0D7.akb",
	};

}


/// <summary>
/// Bounded list of CSound entries driven by a three-state mode machine. Entries are kept in
/// insertion order, so index 0 is the oldest. An entry leaves the list only through the END case in
/// Update or through eviction in AddSound.
/// </summary>
public class CSoundList
{
	List<CSound> m_SoundList = new List<CSound>();
	/// <summary>
	/// Capacity of the list. When it is reached, AddSound evicts index 0 before adding.
	/// SoundManager uses 1 for BGM and 8 for SE.
	/// </summary>
	int m_Max;

	/// <summary>
	/// Clears the entries without calling Stop or Release on them.
	/// </summary>
	public void Initialize( int Max )
	{
		m_SoundList.Clear();
		m_Max = Max;
	}

	/// <summary>
	/// Makes one pass per call. A sound added by AddSound is loaded and started on the next pass,
	/// not at the moment it is added.
	/// </summary>
	public void Update()
	{
		for (int i = 0; i < m_SoundList.Count; i++)
		{
			CSound.MODE m = m_SoundList[i].GetMode();

			switch(m)
			{
			case CSound.MODE.INITIALIZE:
			{
				m_SoundList[i].Load();
				m_SoundList[i].Play();
				// The mode moves to PLAY whether or not Play created a sound; from then on, IsPlay
				// alone decides when the entry ends.
				m_SoundList[i].SetMode( CSound.MODE.PLAY );
				break;
			}
			case CSound.MODE.PLAY:
			{
				// Volume is reapplied on every pass, so a change of bOtherAppSound mutes or
				// restores all playing sounds within one Update.
				if( SoundManager.IsPlayOtherAudio() )
				{
					// 他のアプリで音楽ライブラリを再生中
					m_SoundList[i].SetVolume( 0.0f );
				}
				else
				{
					m_SoundList[i].SetVolume( 1.0f );
				}
				
				// The entry is marked END here but stays in the list until the next pass. Until
				// then it still counts toward m_Max and for IsPlaySound.
				if( !m_SoundList[i].IsPlay() )
				{
					// 再生終了
					m_SoundList[i].Stop();
					m_SoundList[i].Release();
					m_SoundList[i].SetMode( CSound.MODE.END );
				}
				break;
			}
			case CSound.MODE.END:
			{
				RemoveSound(i);
				// RemoveAt shifts later entries down, so i is stepped back to visit the entry that
				// moved into this slot.
				i--;
				break;
			}
			}
		}
	}

	public void Release()
	{

	}

	public void AddSound( string FileName, bool IsOverlap )
	{
		// With IsOverlap false a file already in the list, in any mode, is not added again unless it is fading out.
		if( IsPlaySound( FileName ) && !IsOverlap )
		{
			/* 追加しない */
			return;
		}

		// Eviction happens at once, not through END. For example, with the BGM list (max 1)
		// playing A, adding B stops and releases A here, and B starts on the next Update.
		if( m_Max <= m_SoundList.Count )
		{
			/* 最大数なので古いサウンドを停止 */
			m_SoundList[0].Stop();
			m_SoundList[0].Release();
			RemoveSound(0);
		}

		CSound Sound = new CSound();
		Sound.Initialize( FileName );
		m_SoundList.Add( Sound );
	}

	/// <summary>
	/// Stops and releases at once every entry with this name, in whatever mode, and marks it END so
	/// the next Update drops it.
	/// </summary>
	public void RemoveSound( string FileName )
	{
		for (int i = 0; i < m_SoundList.Count; i++)
		{
			if( m_SoundList[i].GetFileName() == FileName )
			{
				m_SoundList[i].Stop();
				m_SoundList[i].Release();
				m_SoundList[i].SetMode( CSound.MODE.END );
			}
		}
	}

	/// <summary>
	/// Only entries already in PLAY and not yet fading get a 1000 ms fade-out. Entries still in
	/// INITIALIZE are left alone and will start on the next Update. Faded entries end later, when
	/// IsPlay turns false.
	/// </summary>
	public void RemoveSoundAll()
	{
		for (int i = 0; i < m_SoundList.Count; i++)
		{
			if( m_SoundList[i].GetMode() == CSound.MODE.PLAY && !m_SoundList[i].IsFading() )
			{
				m_SoundList[i].Stop( 1000 );
			}
		}
	}

	void RemoveSound( int i )
	{
		m_SoundList.RemoveAt(i);	// リストから除外
	}

	/// <summary>
	/// Returns the first entry with this name, or null if there is none.
	/// </summary>
	public CSound GetSound( string FileName )
	{
		for (int i = 0; i < m_SoundList.Count; i++)
		{
			if( m_SoundList[i].GetFileName() == FileName )
			{
				return m_SoundList[i];
			}
		}
		return null;
	}	

	/// <summary>
	/// Positional access. The List indexer throws if Index is out of range, including on an empty
	/// list.
	/// </summary>
	public CSound GetSound( int Index )
	{
		return m_SoundList[Index];
	}

	/// <summary>
	/// Fading entries do not count. A sound being faded out by RemoveSoundAll can therefore be
	/// replaced by a new copy of the same file.
	/// </summary>
	private bool IsPlaySound( string FileName )
	{
		for (int i = 0; i < m_SoundList.Count; i++)
		{
			if( m_SoundList[i].GetFileName() == FileName && !m_SoundList[i].IsFading() )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Draws through GUI.Button, so it has to be called from an OnGUI method. The height grows 15
	/// pixels per entry: 3 entries give 40 + 45 = 85.
	/// </summary>
	public void DebugInfo( int x , int y )
	{
		int SizeY = 40 + m_SoundList.Count * 15;
		string InfoString = string.Empty;
		InfoString += "再生数:" + m_SoundList.Count;
		for (int i = 0; i < m_SoundList.Count; i++)
		{
			InfoString += "\n";
			InfoString += m_SoundList[i].GetFileName();
		}
		GUI.Button( new Rect( x , y , 240 , SizeY ) , InfoString );
	}
}

/// <summary>
/// One playable sound: a native bank built from a file's bytes, plus one sound object created from
/// the bank's first entry. CSoundList calls Initialize, then Load and Play, and later Stop and
/// Release.
/// </summary>
public class CSound
{
    string m_FileName;
    /// <summary>
    /// Unmanaged copy of the bank bytes, owned by this object. It is IntPtr.Zero when the bytes
    /// come from SoundManager's preloaded SE table, which frees those buffers itself.
    /// </summary>
    IntPtr m_Binary;
    int m_BankID;
    int m_SoundID;
    bool m_Fading;	// Stop with a fade time: the sound ends by itself, and it is not counted as playing
    public enum MODE { INITIALIZE , PLAY , END };
    MODE m_Mode;

	public CSound()
	{
	}

    public void Initialize( string aFileName )
    {
        m_FileName = aFileName;
        m_Binary = IntPtr.Zero;
        m_BankID = SdLibAPI.INVALID_BANK_ID;
        m_SoundID = SdLibAPI.INVALID_SOUND_ID;
		m_Mode = MODE.INITIALIZE;
    }
	
	public void Load()
	{
		// Preloaded SE data is looked up first, by the full resource path. BGM and any
		// unregistered file fall back to Resources.Load.
		IntPtr SeData = SoundManager.GetSeData( m_FileName );
		if( SeData != IntPtr.Zero )
		{
			m_Binary = IntPtr.Zero;
			m_BankID = SdLibAPI.SdSoundSystem_AddData(SeData);
			return;
		}
		
		// If the resource is missing, the bank ID stays INVALID_BANK_ID.
		TextAsset Data = Resources.Load( m_FileName ) as TextAsset;
		if( Data == null )
		{
			return;
		}

        byte[] binaryData = Data.bytes;
        // The bytes are copied to unmanaged memory so the native bank gets a fixed address. The
        // buffer is kept in m_Binary until Release.
        IntPtr bin = Marshal.AllocHGlobal(Data.bytes.Length);
        Marshal.Copy(binaryData, 0, bin, Data.bytes.Length);
        m_Binary = bin;
        m_BankID = SdLibAPI.SdSoundSystem_AddData(m_Binary);	
	}

	public void Release()
	{
		// RemoveData runs before FreeHGlobal, so the bank is gone before the memory it was built
		// from is freed.
		SdLibAPI.SdSoundSystem_RemoveData( m_BankID );
		if( m_Binary != IntPtr.Zero )
		{
			Marshal.FreeHGlobal(m_Binary);
			m_Binary = IntPtr.Zero;
		}
		m_BankID = SdLibAPI.INVALID_BANK_ID;
	}

	public void Play()
	{
        // Uses sound index 0 of the bank. An invalid result skips Start and leaves m_SoundID at 0.
        m_SoundID = SdLibAPI.SdSoundSystem_CreateSound(m_BankID, 0);
		if( m_SoundID == SdLibAPI.INVALID_SOUND_ID )
		{
			return;
		}
        SdLibAPI.SdSoundSystem_SoundCtrl_Start(m_SoundID, 0);
	}

	/// <summary>
	/// A TimeMSec of 0 stops at once and clears the ID. A positive time starts a fade and sets
	/// m_Fading, which nothing resets, so from then on the entry is skipped by IsPlaySound and
	/// RemoveSoundAll.
	/// </summary>
	public void Stop(int TimeMSec = 0)
	{
		SdLibAPI.SdSoundSystem_SoundCtrl_Stop(m_SoundID, TimeMSec);
		if( TimeMSec == 0 )
		{
			m_SoundID = SdLibAPI.INVALID_SOUND_ID;
		}
		else
		{
			m_Fading = true;
		}
	}

	public bool IsFading()
	{
		return m_Fading;
	}

	public bool IsPlay()
	{
       // Nonzero means the native sound still exists; after an immediate Stop the ID is invalid.
       if( SdLibAPI.SdSoundSystem_SoundCtrl_IsExist(m_SoundID) != 0 )
	   {
			return true;
	   }
      return false;		
	}

	public void SetVolume( float Volume )
	{
		SdLibAPI.SdSoundSystem_SoundCtrl_SetVolume( m_SoundID , Volume , 0 );
	}

	public void SetPitch( float Pitch )
	{
		SdLibAPI.SdSoundSystem_SoundCtrl_SetPitch( m_SoundID , Pitch , 500 );	// 半拍でピッチ変更
	}

	public string GetFileName()
	{
		return m_FileName;
	}

	public MODE GetMode()
	{
		return m_Mode;
	}

	public void SetMode( MODE Mode )
	{
		m_Mode = Mode;
	}
}


/// <summary>
/// Static facade over two CSoundList instances and the preloaded SE table. Initialize has to return
/// true before Update, PlayBGM, PlaySE or SetPitchBGM is called, since those use the lists without
/// null checks. StopBGM() and StopSE() do check for null.
/// </summary>
public class SoundManager
{

	public static CSoundList	m_SoundList_BGM;
	public static CSoundList	m_SoundList_SE;

	/// <summary>
	/// Maps a full resource path to an unmanaged IntPtr holding that file's bytes. It is filled in
	/// Initialize and freed in Release.
	/// </summary>
	public static Hashtable	m_regist_se;

	/// <summary>
	/// Returns the byte count so Initialize can total it, or 0 if the resource is missing; in that
	/// case nothing is stored. The managed asset is unloaded once copied, while the unmanaged copy
	/// lives until Release.
	/// </summary>
	public static int regist_sound( string name )
	{
		TextAsset Data = Resources.Load( name ) as TextAsset;
		if( Data == null )
		{
			return 0;
		}
		
        byte[] binaryData = Data.bytes;
        IntPtr bin = Marshal.AllocHGlobal(Data.bytes.Length);
        Marshal.Copy(binaryData, 0, bin, Data.bytes.Length);
		Resources.UnloadAsset( Data );
        m_regist_se[name] = bin;

		return binaryData.Length;
	}

	/// <summary>
	/// The Hashtable indexer gives null for a missing key. That maps to IntPtr.Zero, which
	/// CSound.Load treats as not registered.
	/// </summary>
	public static IntPtr GetSeData( string name )
	{
		object obj;

		obj = m_regist_se[name];
		if( obj == null )
		{
			return IntPtr.Zero;
		}

		return (IntPtr)obj;
	}
	
	public static bool Initialize()
	{
		bOtherAppSound = SdLibAPI.SdSoundSystem_Util_IsOtherAudioPlaying();
		Debug.Log("###SdSoundSystem_Util_IsOtherAudioPlaying Initialize : " + bOtherAppSound);

        // A negative result returns false right away, leaving the lists and the SE table unset.
        int ret = SdLibAPI.SdSoundSystem_Create(string.Empty);
        if (ret < 0)
        {
       		return false;
		}
		
		AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = ajc.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject assets = currentActivity.Call<AndroidJavaObject>("getAssets");
		
		// The native side receives the asset manager's raw JNI reference, and only after
		// SdSoundSystem_Create has succeeded.
		SdLibAPI.SdSoundSystem_SetAssetManagerFromJava(assets.GetRawObject());

		m_SoundList_BGM = new CSoundList();
		m_SoundList_BGM.Initialize( 1 );

		m_SoundList_SE = new CSoundList();
		m_SoundList_SE.Initialize( 8 );

		m_regist_se = new Hashtable();

		// Keys are built as "Sound/Battle_se/" plus the file name, the same string PlaySE builds,
		// so CSound.Load finds them. The logged size uses integer division: 1,500,000 bytes log as
		// 1464K.
		int se_len = 0;
		for( int i = 0; i < CSoundData.SEFileName.Length; i++ )
		{
			se_len += regist_sound( "Sound/Battle_se/" + CSoundData.SEFileName[i] );
		}
		Debug.Log("SE regist size = " + se_len/1024 + "K");

		return true;

	}


	
	/// <summary>
	/// Meant to run once per frame. Clearing m_FrameSEList ends the window in which PlaySE drops
	/// repeated requests for the same file. The BGM list is advanced before the SE list.
	/// </summary>
	public static void Update()
	{
		if (iOStimer > 0)
		{
			bOtherAppSound = SdLibAPI.SdSoundSystem_Util_IsOtherAudioPlaying();
			Debug.Log("###SdSoundSystem_Util_IsOtherAudioPlaying Update(" + iOStimer + ") : " + bOtherAppSound);
			iOStimer --;
		}

		m_FrameSEList.Clear();

		m_SoundList_BGM.Update();
		m_SoundList_SE.Update();


	}

	public static void Release()
	{
		// The table is set to null after freeing, so a second call does not free the same pointers
		// again.
		if (m_regist_se != null)
		{
			foreach (object value in m_regist_se.Values)
			{
				Marshal.FreeHGlobal((IntPtr)value);
			}
			m_regist_se = null;
		}

		m_SoundList_BGM.Release();
		m_SoundList_SE.Release();
		
		//音楽、効果音システム終了
		SdLibAPI.SdSoundSystem_Release();
	}
	
	/// <summary>
	/// 再生
	/// </summary>
	public static void PlayBGM( string FileName )
	{
		// StopBGM(string) builds the same prefixed string, so the names compare equal in
		// CSoundList.
		string str = "Sound/BGM/" + FileName;
		
		m_SoundList_BGM.AddSound( str , false );
	}
	/// <summary>
	/// 停止
	/// </summary>	
	public static void StopBGM( string FileName )
	{
		string str = "Sound/BGM/" + FileName;
		
		m_SoundList_BGM.RemoveSound( str );
	}

	/// <summary>
	/// Does nothing before Initialize; otherwise every playing BGM fades out over one second.
	/// </summary>
	public static void StopBGM()
	{
		if ( SoundManager.m_SoundList_BGM == null ) return;

		m_SoundList_BGM.RemoveSoundAll();
	}

	public static void SetPitchBGM( float Pitch  )
	{
		// Needs a BGM entry in the list; with an empty list, GetSound(0) throws.
		CSound Sound = m_SoundList_BGM.GetSound(0);
	
		Sound.SetPitch( Pitch );
	}

	/// <summary>
	/// Names of SE requested since the last Update, cleared at the start of each Update.
	/// </summary>
	public static List<String> m_FrameSEList = new List<string>();
	public static bool IsPlaySECurrentFrame( string FileName )
	{
		for( int i = 0 ; i < m_FrameSEList.Count ; i ++ )
		{
			if( m_FrameSEList[i] == FileName )
			{
				return true;
			}
		}
		return false;
	}

    /// <summary>
    /// Drops the request entirely while other audio is flagged, whereas BGM is still queued and
    /// only muted. Overlap is allowed, so the same SE can sound up to eight times at once across
    /// frames, with the oldest evicted beyond that.
    /// </summary>
    public static void PlaySE(string FileName)
    {
		// 他のアプリで音楽ライブラリを再生中は効果音を鳴らさない
		if ( IsPlayOtherAudio() )
		{
			return;
		}

		string str = "Sound/Battle_se/" + FileName;

		if ( IsPlaySECurrentFrame( str ) )
		{
			// このフレームで出した音なら鳴らさない
			return;
		}

		m_FrameSEList.Add( str );
		m_SoundList_SE.AddSound( str , true );
    }

	public static void StopSE()
	{
		if ( SoundManager.m_SoundList_SE == null ) return;

		m_SoundList_SE.RemoveSoundAll();
	}

	public static void Pause()
	{
		SdLibAPI.SdSoundSystem_Suspend();
	}
	
	public static void Resume()
	{
		bOtherAppSound = SdLibAPI.SdSoundSystem_Util_IsOtherAudioPlaying();
		
		Debug.Log("###SdSoundSystem_Util_IsOtherAudioPlaying Resume : " + bOtherAppSound);	
		
		SdLibAPI.SdSoundSystem_Resume();
	}

	/// <summary>
	/// Cached result of the Android music check, set at Initialize and Resume and read by
	/// CSoundList.Update and PlaySE.
	/// </summary>
	public static bool bOtherAppSound	= false;
	private static int iOStimer			= 0;

	public static bool IsPlayOtherAudio()
	{
		return bOtherAppSound;
	}
}
