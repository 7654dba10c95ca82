// Stands in for the cloud-save plug-in UnityCloud. The cloud is the folder the setting
// UNITY_CLOUD_PATH names: a save is the file of its name there and its time is the file's time.
// Signing in happens on this machine and succeeds when that folder is set. No network is used.
// Each call is a task (IEnumerator) that the caller runs to its end, then reads the results.
using System;
using System.Collections;
using System.IO;

public class UnityCloud
{
	public bool isAuthorized;
	public bool isSucceeded;
	public bool result;
	public byte[] bytes;
	public int errorCode;

	public static UnityCloud Create()
	{
		return new UnityCloud();
	}

	static string Folder()
	{
		string dir = Environment.GetEnvironmentVariable("UNITY_CLOUD_PATH");
		return string.IsNullOrEmpty(dir) ? null : dir;
	}

	public IEnumerator Auth()
	{
		isAuthorized = Folder() != null;
		yield break;
	}

	// result: the cloud copy is newer than the time given. isSucceeded is false when there is
	// no cloud copy.
	public IEnumerator IsNewer(string name, DateTime time)
	{
		string path = Path.Combine(Folder(), name);
		isSucceeded = File.Exists(path);
		result = isSucceeded && File.GetLastWriteTime(path) > time;
		yield break;
	}

	public IEnumerator Download(string name)
	{
		string path = Path.Combine(Folder(), name);
		isSucceeded = File.Exists(path);
		bytes = isSucceeded ? File.ReadAllBytes(path) : null;
		yield break;
	}

	public IEnumerator Upload(string name, byte[] data)
	{
		Directory.CreateDirectory(Folder());
		File.WriteAllBytes(Path.Combine(Folder(), name), data);
		isSucceeded = true;
		yield break;
	}

	public void ClearBytes()
	{
		bytes = null;
	}
}
