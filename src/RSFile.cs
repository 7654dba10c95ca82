/*
 * Holds one shared file-access object whose methods do no disk I/O here and answer with fixed
 * results. Existence checks, opening, removal and lookups report false, reads and writes report
 * zero bytes, and creation and seeking report true. Free space reports -1. Callers reach it only
 * through getInstance, since the constructor is private.
 */
using System.IO;

/// <summary>
/// ファイル操作クラス
/// </summary>
public class RSFile {

  ////////////////////////// 各プラットフォームごとの実装に依存する部分 //////////////////////////

  private const bool HASHNAME = false;

  /// <summary>
  /// The mode values are bit flags: READ_WRITE is READ | WRITE, 1 | 2 = 3, so a mode can be tested
  /// against either bit with &amp;.
  /// </summary>
  public const int FILEMODE_READ = 0x00000001;
  public const int FILEMODE_WRITE = 0x00000002;
  public const int FILEMODE_READ_WRITE = 0x00000003;

  private long fileSize;
  private long m_fileSeek;
  private FileStream fin;
  private FileStream fout;

  //==========================================================================================
  // シングルトンインスタンス
  private static RSFile instance = null;

  //コンストラクタ
  private RSFile () {}


  /// <summary>
  /// The first call creates the instance and runs initialize, and every later call returns that
  /// same object. The bool from initialize is discarded.
  /// </summary>
  public static RSFile getInstance() {
    //one-time initialize
    if( instance == null ) {
      instance = new RSFile();
      instance.initialize();
    }
    return instance;
  }

  private bool initialize() {
    return true;
  }


  //==========================================================================================
  // フォルダの存在確認
  public bool isFile( string fileName ) {
    // Answers false for any name, so callers treat every file as absent.
    return false;
  }

  //==========================================================================================
  //一時フォルダにファイルオープン
  public bool fileOpen( string fileName, int openMode ) {
    // Ignores the name and the FILEMODE value and reports that the open failed.
    return false;
  }
  //==========================================================================================
  //一時フォルダファイルクローズ
  public void fileClose() {
  }
  //==========================================================================================
  //一時フォルダファイルリード
  public int fileRead( byte[] buf, int size ) {
    // Leaves buf untouched and reports zero bytes read.
    return 0;
  }
  //==========================================================================================
  //一時フォルダファイル書き込み
  public int fileWrite( byte[] buf, int off, int size ) {
    return 0;
  }
  //==========================================================================================
  //ファイルサイズ取得
  public int fileGetFileSize() {
    // The long field is narrowed to int; in the default unchecked context a size above
    // int.MaxValue keeps only its low 32 bits.
    return (int)fileSize;
  }

  //==========================================================================================
  public bool fileSeek(int distance) {
    fileSize = distance;
    return true;
  }







  //==========================================================================================
  //ファイル作成
  public bool fileCreate( string name ) { return true; }

  //==========================================================================================
  //ファイル削除
  public bool fileRemove( string name ) { return false; }

  //==========================================================================================
  //フリーサイズ取得
  public long getFreeSize() { return -1; }



  //==========================================================================================
  //ファイルクローズ
  public void close() {
  }
  private bool getCapability() {
    return false;
  }
  //==========================================================================================
  // 存在を確認したフォルダを取得
  public bool getFolder() {
    return false;
  }
  //==========================================================================================
  // 存在を確認したファイルを取得
  public bool getFile( string filename ) {
    return false;
  }
  //==========================================================================================
  // 存在を確認したファイルをオープン
  public bool getFileEntity( string filename, int mode ) {
    // Like getFile and getFolder, reports false whatever name and mode are passed.
    return false;
  }
}
