// The plain stand-in for Unity's engine: Resources.Load over the files under <project root>/Assets/Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_bytes;

		internal TextAsset(string name, byte[] bytes)
		{
			this.name = name;
			m_bytes = bytes;
		}

		public byte[] bytes { get { return (byte[])m_bytes.Clone(); } }

		// UTF-8, without a leading byte order mark.
		public string text
		{
			get
			{
				int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
			}
		}
	}

	// An asset's name is its path under Assets/Resources without the last extension, so
	// "Sound/BGM/x.akb" is the file "Sound/BGM/x.akb.bytes". By extension: .png/.jpg/.jpeg give a
	// Texture2D, .ttf/.otf/.fontsettings a Font, .prefab a GameObject (a text file naming one
	// component type per line, which the prefab carries), anything else a TextAsset. A missing
	// asset is null.
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) {
				return null;
			}
			foreach (string file in Candidates(path.Replace('\\', '/').TrimStart('/'))) {
				Object asset;
				if (!loaded.TryGetValue(file, out asset) || asset == null) {
					asset = Read(file);
					if (asset == null) {
						continue;
					}
					loaded[file] = asset;
				}
				GameObject go = asset as GameObject;
				if (systemTypeInstance == typeof(Transform) && go != null) {
					return go.transform;
				}
				if (systemTypeInstance.IsInstanceOfType(asset)) {
					return asset;
				}
			}
			return null;
		}

		// The files whose name without its last extension is the asset's, in name order.
		static List<string> Candidates(string path)
		{
			string dir = Path.GetDirectoryName(Path.Combine(Application.ProjectRoot, "Assets", "Resources", path));
			string stem = Path.GetFileName(path);
			List<string> files = new List<string>();
			if (stem.Length > 0 && Directory.Exists(dir)) {
				foreach (string f in Directory.GetFiles(dir)) {
					if (Path.GetFileNameWithoutExtension(f) == stem) {
						files.Add(f);
					}
				}
			}
			files.Sort(StringComparer.Ordinal);
			return files;
		}

		static Object Read(string file)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			string name = Path.GetFileNameWithoutExtension(file);
			if (ext == ".png" || ext == ".jpg" || ext == ".jpeg") {
				Texture2D tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
				if (!tex.LoadImage(File.ReadAllBytes(file))) {
					return null;
				}
				tex.name = name;
				return tex;
			}
			if (ext == ".ttf" || ext == ".otf" || ext == ".fontsettings") {
				return new Font(name);
			}
			if (ext == ".prefab") {
				GameObject go = new GameObject(name);
				go.MakeAsset();
				foreach (string line in File.ReadAllLines(file)) {
					string typeName = line.Trim();
					if (typeName.Length > 0 && !typeName.StartsWith("#")) {
						go.AddComponent(FindType(typeName, file));
					}
				}
				return go;
			}
			return new TextAsset(name, File.ReadAllBytes(file));
		}

		static Type FindType(string typeName, string file)
		{
			foreach (System.Reflection.Assembly asm in AppDomain.CurrentDomain.GetAssemblies()) {
				Type t = asm.GetType(typeName);
				if (t != null && typeof(Component).IsAssignableFrom(t)) {
					return t;
				}
			}
			throw new InvalidOperationException(file + ": no component type " + typeName);
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, Object> kv in loaded) {
				if (ReferenceEquals(kv.Value, assetToUnload)) {
					loaded.Remove(kv.Key);
					break;
				}
			}
		}

		public static void UnloadUnusedAssets() { }
	}
}
