/*
 * Loads a hint table and a script table from a chunked binary resource and uses them to set and
 * query record flags held by Main.core. Init must run before the other methods, which read the
 * arrays it fills. FlagCheck finds every script row with a given id and, for each hint it names,
 * sets the flag given by that hint's flag id and mask. IsOpen reads the same flag for one hint.
 * Both lookups are binary searches, so each table is expected in ascending id order.
 */
using System.Collections.Generic;

/// <summary>
///入手リストや手がかり情報を管理する
/// </summary>
public class RecordData {
  static hdata_t[] m_hdata;
  static sdata_t[] m_sdata;
  static Dictionary<string, int> fv;
  
  public RecordData() {
  }

  //==========================================================================================
  //ヒント二分探索
  static int get_hint_data( int id ) {
    // Lower-bound search that keeps the first index whose id is not below the target. With ids 3,
    // 5, 8 and id 5, mid 1 sets max to 1, mid 0 moves min to 1, and index 1 matches; id 6 stops at
    // 8 and gives -1.
    int min = 0;
    int max = m_hdata.Length - 1;
    while( min < max ) {
      int mid = ( min + max ) >> 1;
      if( m_hdata[mid].m_hint_id < id ) {
        min = mid + 1;
      } else {
        max = mid;
      }
    }

    if( m_hdata[min].m_hint_id == id ) {
      return min;
    }
    return -1;
  }

  //==========================================================================================
  //SCP二分探索
  static int get_scp_data( int id ) {
    int min = 0;
    int max = m_sdata.Length - 1;
    while( min < max ) {
      int mid = ( min + max ) >> 1;
      if( m_sdata[mid].m_scp_id < id ) {
        min = mid + 1;
      } else {
        max = mid;
      }
    }

    if( m_sdata[min].m_scp_id == id ) {
      // Steps back over earlier rows with the same script id, so FlagCheck starts at the first of
      // them.
      if( min > 0 ) {
        while( ( m_sdata[min - 1].m_scp_id == id ) && ( min > 0 ) ) {
          min--;
        }
      }
      return min;
    }
    return -1;
  }

  //********************************************************************
  //以下外部に公開
  //********************************************************************

  //==========================================================================================
  public static void Init() {
    int len;

    // Chunks with other IDs are skipped; an HTBL row is read as 6 bytes and an STBL row as 4, in
    // field order.
    ChunkFile chunkFile = new ChunkFile( Util.fopen( "etc/story_record.bin" ) );
    while( chunkFile.nextChunk() ) {
      switch( chunkFile.getIDString() ) {
        case "HTBL":
          len = chunkFile.ReadInt32();
          m_hdata = new hdata_t[len];
          for( int i = 0; i < len; i++ ) {
            m_hdata[i].m_hint_id = chunkFile.ReadUInt16();
            m_hdata[i].m_flag_id = chunkFile.ReadByte();
            m_hdata[i].m_flag_val = chunkFile.ReadByte();
            m_hdata[i].m_text_id = chunkFile.ReadUInt16();
          }
          break;
        case "STBL":
          len = chunkFile.ReadInt32();
          m_sdata = new sdata_t[len];
          for( int i = 0; i < len; i++ ) {
            m_sdata[i].m_scp_id = chunkFile.ReadUInt16();
            m_sdata[i].m_hint_id = chunkFile.ReadUInt16();
          }
          break;
      }
    }
    chunkFile.Close();
  }

  //==========================================================================================
  //SCPチェック
  public static void FlagCheck( int scp_id ) {
    int idx = get_scp_data( scp_id );
    if( idx != -1 ) {
      // The length test runs first, so the scan stops at the table's end; hint ids with no HTBL
      // row are skipped.
      while( ( m_sdata.Length > idx ) && ( m_sdata[idx].m_scp_id == scp_id ) ) {
        int idx2 = get_hint_data( m_sdata[idx].m_hint_id );
        if( idx2 != -1 ) {
          int index = m_hdata[idx2].m_flag_id;
          // Example: m_flag_val 0x35 gives mask 3; the low four bits are not used here.
          int mask = ( m_hdata[idx2].m_flag_val >> 4 ) & 15;	//上位4ビットをビットマスクとして利用
          Main.core.set_record_flag( index, mask, true );
        }
        idx++;
      }
    }
  }

  //==========================================================================================
  public static bool IsOpen( int hint_id ) {
    int idx = get_hint_data( hint_id );
    bool b = false;
    if( idx != -1 ) {
      int index = m_hdata[idx].m_flag_id;
      int mask = ( m_hdata[idx].m_flag_val >> 4 ) & 15;	//上位4ビットをビットマスクとして利用
      b = Main.core.get_record_flag( index, mask );
    }

    return b;
  }

  struct hdata_t {
    public ushort m_hint_id;
    public byte m_flag_id;
    public byte m_flag_val;
    public ushort m_text_id;
  }

  struct sdata_t {
    public ushort m_scp_id;
    public ushort m_hint_id;
  }
}
