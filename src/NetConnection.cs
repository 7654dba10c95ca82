/*
 * Backs up and restores the local save files through a cloud service, one step at a time.
 * NoticeReceive records the request as the state and starts one coroutine for it. Update advances
 * that coroutine one step per call and clears it when done, while callers poll GetState for the
 * outcome. Requests must come in order: 2 authenticates and creates m_cloud, 28 compares
 * timestamps and sets m_isCloudNew and m_isLocalData, and 21 downloads or uploads according to
 * them. MakeSaveBinary packs the files into one checksummed binary and StoreSaveData unpacks it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using UnityEngine;
using System.IO;

public class NetConnection
{
    int connection_state;

    string m_cloudSaveName = "ROMASAGA2_SAVEDATA";
    UnityCloud m_cloud = null;
    IEnumerator m_cullentTask = null;
    bool m_isCloudNew;
    bool m_isLocalData;

    /// <summary>
    /// Files packed into the cloud binary, relative to Application.persistentDataPath;
    /// StoreSaveData unpacks them in this same order.
    /// </summary>
    static string[] m_saveFileList = 
    {
    "data0",
    };

    /// <summary>
    /// The magic must match exactly; the stored version may be at most m_saveBinaryVersion.
    /// </summary>
    const int m_saveBinaryMagic = 0x7C12A6DE;
    const int m_saveBinaryVersion = 1;

    public NetConnection()
    {
    }

    public void NoticeReceive(int request)
    {
        // The request number becomes the state before any task runs; other requests only set the
        // state.
        SetState(request);

        switch (request)
        {
        case 2:
            SetTask(CloudAuth());
            break;
        case 28:
            SetTask(CloudSyncFileCheck());
            break;
        case 21:
            SetTask(CloudSyncFile());
            break;
        default:
            break;
        }
    }
    private void SetTask(IEnumerator task)
    {
        // A task still running causes an error log and an editor pause, and is then replaced
        // without finishing.
        if (m_cullentTask != null)
        {
            Debug.LogError("override task");
            Debug.Break();
        }

        Debug.Log("SetTask " + task);
        // The activity indicator stays on until Update sees the task end.
        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
        Handheld.StartActivityIndicator();
        m_cullentTask = task;
    }

    //---------------------
    private bool CloudErrorCheck()
    {
        bool is_error;

        // A cloud error code takes precedence over the reachability check; SetState then maps
        // known codes, so 401 becomes 20 and 408 becomes 3.
        if (m_cloud != null && m_cloud.errorCode != 0)
        {
            SetState(m_cloud.errorCode);
            is_error = true;
        }
        else if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            SetState((int)HttpStatusCode.RequestTimeout);
            is_error = true;
        }
        else is_error = false;

        return is_error;
    }
    private IEnumerator CloudAuth()
    {
        if (m_cloud == null) m_cloud = UnityCloud.Create();

        // Authenticates only when not yet authorized; success ends in state 18, and still being
        // unauthorized with no error ends in 20.
        if (m_cloud.isAuthorized == false)
        {
            // The inner enumerator is pumped here, so each of its steps passes through this task's
            // Update calls.
            IEnumerator ie = m_cloud.Auth();
            while (ie.MoveNext()) yield return ie.Current;

            if (CloudErrorCheck() == false)
            {
                if (m_cloud == null || !m_cloud.isAuthorized)
                {
                    SetState((int)HttpStatusCode.Unauthorized);
                }
                else
                {
                    SetState(18);
                }
            }
        }
        else
        {
            SetState(18);
        }
    }
    private IEnumerator CloudSyncFileCheck()
    {
        // Also sets m_isLocalData when any save file exists; with no files the time stays
        // DateTime.MinValue.
        DateTime myTime = GetLastWriteDateTime();

        IEnumerator ie = m_cloud.IsNewer(m_cloudSaveName, myTime);
        while (ie.MoveNext()) yield return ie.Current;
        if (CloudErrorCheck()) yield break;

        // True only when the query succeeded and reported the cloud copy as newer.
        m_isCloudNew = m_cloud.isSucceeded && m_cloud.result;

        // 26 to download when the query succeeded and the cloud is newer or nothing is local; 25
        // when local data exists and the cloud is not newer, including a failed query; 27 when the
        // query failed with nothing local.
        if (m_cloud.isSucceeded || m_isLocalData)
        {
            if (m_isCloudNew || !m_isLocalData)
            {
                SetState(26);
            }
            else
            {
                SetState(25);
            }
        }
        else
        {
            SetState(27);
        }
    }
    private IEnumerator CloudSyncFile()
    {
        // m_isCloudNew from the check step decides the direction: a newer cloud copy is downloaded
        // and unpacked, otherwise the local files are uploaded.
        if (m_isCloudNew)
        {
            IEnumerator ie = m_cloud.Download(m_cloudSaveName);
            while (ie.MoveNext()) yield return ie.Current;
            if (CloudErrorCheck()) yield break;

            if (m_cloud.isSucceeded)
            {
                if (m_cloud.bytes != null)
                {
                    // An unpack failure gives state 23 through -2; on success Sys.readScratchpad
                    // is called with Work.savedata before state 19.
                    if (!StoreSaveData(m_cloud.bytes)) 
                    {
                        SetState(-2);
                    }
                    else
                    {
                        Sys.readScratchpad(0, 0, Work.savedata, 10133);
                        SetState(19);
                    }
                    // The downloaded bytes are cleared whether or not unpacking succeeded.
                    m_cloud.ClearBytes();
                }
                else
                {
                    SetState(27);
                }
            }
            else
            {
                SetState((int)HttpStatusCode.RequestTimeout);
            }
        }
        else
        {
            // With no local files the upload still sends a header and zero lengths.
            byte[] data = MakeSaveBinary();
            IEnumerator ie = m_cloud.Upload(m_cloudSaveName, data);
            while (ie.MoveNext()) yield return ie.Current;
            data = null;
            if (CloudErrorCheck()) yield break;

            if (!m_cloud.isSucceeded)
            {
                SetState((int)HttpStatusCode.RequestTimeout);
                yield break;
            }

            SetState(19);
        }
    }

    //ファイルをチェック
    private DateTime GetLastWriteDateTime()
    {
        DateTime ret = DateTime.MinValue;
        for (int i = 0, sz = m_saveFileList.Length; i < sz; i++)
        {
            string path = Application.persistentDataPath + "/" + m_saveFileList[i];
            if (File.Exists(path))
            {
                m_isLocalData = true;
                DateTime dt = File.GetLastWriteTime(path);
                if (ret < dt) ret = dt;
            }
        }
        return ret;
    }

    //
    private bool StoreSaveData(byte[] src)
    {
        // Expected layout: magic, version and total length, then each file as a length followed by
        // its bytes, then a checksum of every byte before it. Any mismatch returns false before
        // any file is written.
        bool ret = false;
        MemoryStream stream = new MemoryStream(src);
        BinaryReader reader = new BinaryReader(stream);

        //マジックコードバージョン取得
        if (reader.ReadInt32() == m_saveBinaryMagic && reader.ReadInt32() <= m_saveBinaryVersion)
        {
            //長さと自分で計算した長さが一致するか
            if (reader.ReadInt32() == src.Length)
            {
                //チェックサム
                int chkSum = 0;
                // pos is 12, just past the three header ints, where the first file's length
                // starts.
                long pos = stream.Seek(0, SeekOrigin.Current);//読み込んだヘッダ分を足す
                // Sums every byte except the last four, wrapping exactly as MakeSaveBinary's sum
                // does.
                for (int i = 0, sz = src.Length - 4; i < sz; i++) chkSum += src[i];
                stream.Seek(src.Length - 4, SeekOrigin.Begin);

                if (chkSum == reader.ReadInt32())
                {
                    //ファイル展開
                    for (int i = 0; i < m_saveFileList.Length; i++)
                    {
                        // Each file's length is read at pos, and a file of length 0 is not
                        // written.
                        stream.Seek(pos, SeekOrigin.Begin);
                        int len = reader.ReadInt32();
                        if (len > 0)
                        {
                            FileStream file = new FileStream(Application.persistentDataPath + "/" + m_saveFileList[i], FileMode.Create);
                            pos = stream.Seek(0, SeekOrigin.Current);
                            file.Write(src, (int)pos, len);
                            file.Close();
                            // pos moves past the written bytes, and the loop stops once it reaches
                            // the checksum in the last four bytes.
                            pos += len;
                        }
                        //終端チェック
                        if (pos >= src.Length - 4) break;
                    }
                    ret = true;
                }
            }
        }
        stream.Close();
        return ret;
    }

    private byte[] MakeSaveBinary()
    {
        // Size is four ints (magic, version, length, checksum) plus one length int per file plus
        // the file sizes; one 100-byte file gives 4 * (4 + 1) + 100 = 120 bytes.
        int chkSum = 0;

        //セーブファイル合計 + バイナリ情報(int×4 + ファイル毎の長さ)
        int len = 4 * (4 + m_saveFileList.Length);
        for (int i = 0, sz = m_saveFileList.Length; i < sz; i++)
        {
            string path = Application.persistentDataPath + "/" + m_saveFileList[i];
            if (File.Exists(path))
            {
                len += (int)(new FileInfo(path)).Length;
            }
        }
        byte[] array = new byte[len];
        MemoryStream stream = new MemoryStream(array);
        BinaryWriter writer = new BinaryWriter(stream);

        //マジックコードとバージョン番号
        writer.Write(m_saveBinaryMagic);
        writer.Write(m_saveBinaryVersion);
        // The total length is stored so StoreSaveData can compare it with the received size.
        writer.Write(len);

        //ファイル取り込み
        foreach (var f in m_saveFileList)
        {
            string path = Application.persistentDataPath + "/" + f;
            if (File.Exists(path))
            {
                var bytes = File.ReadAllBytes(path);
                writer.Write(bytes.Length);
                writer.Write(bytes);
            }
            else
            {
                // A missing file is written as length 0, so the layout keeps one entry per listed
                // file.
                writer.Write(0);
            }
        }

        //チェックサム
        for (int i = 0, sz = len - 4; i < sz; i++) chkSum += array[i];
        writer.Write(chkSum);

        stream.Close();

        return array;
    }

    public void Update()
    {
        if (m_cullentTask == null) return;
        // When the task finishes, the indicator stops and a new task may be set without the
        // override error.
        bool ret = m_cullentTask.MoveNext();
        if (!ret)
        {
            Handheld.StopActivityIndicator();
            m_cullentTask = null;
        }
    }
    public int GetState()
    {
        return connection_state;
    }

    //---------------------------------------------------------------------
    private void SetState(int state)
    {
        // Internal codes -1, -2, -10 and -11 and HTTP 401 and 408 map to fixed states; every other
        // value is stored unchanged.
        switch (state)
        {
        //処理終了
        case -1:
            connection_state = 24;
            break;
        //セーブデータ展開に失敗
        case -2:
            connection_state = 23;
            break;
        //セーブデータのデシリアライズ失敗
        case -10:
            connection_state = 22;
            break;
        //セーブデータの展開に失敗
        case -11:
            connection_state = 29;
            break;
        case (int)HttpStatusCode.Unauthorized:
            connection_state = 20;
            break;
        case (int)HttpStatusCode.RequestTimeout:
            connection_state = 3;
            break;
        default:
            connection_state = state;
            break;
        }
    }
}
