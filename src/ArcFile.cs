using System.IO;

/// <summary>
/// The data archive "data" in StreamingAssets, kept as a plain folder: each archived file is a
/// file of that folder under its own name ("032.gif", "etc/floor_list.bin" ...).
/// </summary>
public class ArcFile
{
	private string m_path;

	public ArcFile(string path)
	{
		m_path = path;
	}

	public bool IsFileExist(string fname)
	{
		return File.Exists(m_path + "/" + fname);
	}

	/// <summary>
	/// null when the file is not in the archive.
	/// </summary>
	public Stream Open(string fname)
	{
		if (!IsFileExist(fname)) {
			return null;
		}
		return new FileStream(m_path + "/" + fname, FileMode.Open, FileAccess.Read);
	}

	/// <summary>
	/// The whole file, or null when it is not in the archive.
	/// </summary>
	public byte[] ReadFile(string fname)
	{
		if (!IsFileExist(fname)) {
			return null;
		}
		return File.ReadAllBytes(m_path + "/" + fname);
	}

	/// <summary>
	/// 0 when the file is not in the archive.
	/// </summary>
	public int GetSize(string fname)
	{
		if (!IsFileExist(fname)) {
			return 0;
		}
		return (int)new FileInfo(m_path + "/" + fname).Length;
	}
}
