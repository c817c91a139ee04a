// Part of the stand-in for the Unity engine: Time, Debug, Application, Screen, ScreenCapture, PlayerPrefs,
// Resources and TextAsset, driven by the host's frames and by environment settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	/// <summary>Follows the host's Engine.Step calls; no clock is read.</summary>
	public static class Time
	{
		internal static double exactTime, realtime;
		static float scale = 1;
		public static float time { get { return (float)exactTime; } }
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get { return (float)realtime; } }
		public static int frameCount { get; private set; }
		public static float timeScale { get { return scale; } set { if (value < 0) throw new ArgumentException("Time.timeScale can't be negative"); scale = value; } }

		internal static void Advance(float dt)
		{
			frameCount++;
			deltaTime = dt * scale;
			exactTime += deltaTime;
			realtime += dt;
		}
		internal static void ResetClock()
		{
			exactTime = realtime = 0;
			deltaTime = 0;
			frameCount = 0;
			scale = 1;
		}
	}

	/// <summary>Every line goes to Console.Out; warnings start "Warning: ", errors "Error: ".</summary>
	public static class Debug
	{
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
		public static void Log(object message) { Engine.Write(Text(message)); }
		public static void LogWarning(object message) { Engine.Write("Warning: " + Text(message)); }
		public static void LogError(object message) { Engine.Write("Error: " + Text(message)); }
		/// <summary>
		/// The context object is ignored here. In Unity it links the console message to that
		/// object.
		/// </summary>
		public static void LogError(object message, Object context) { LogError(message); }
		/// <summary>The exception and its stack trace (without the frames of the reflection call that ran the script).</summary>
		public static void LogException(Exception exception)
		{
			var lines = new List<string>(exception.ToString().Split('\n'));
			lines.RemoveAll(l => l.Contains(" System.Reflection.") || l.Contains(" InvokeStub_"));
			Engine.Write("Error: " + string.Join("\n", lines));
		}
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, tvOS = 31 }
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish,
		French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian,
		Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian,
		Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	/// <summary>
	/// Settings (read on every access): UNITY_PERSISTENT_DATA_PATH, UNITY_SYSTEM_LANGUAGE (a SystemLanguage name, default
	/// English), UNITY_PLATFORM (a RuntimePlatform name, default LinuxPlayer).
	/// </summary>
	public static class Application
	{
		static string Setting(string name) { return Environment.GetEnvironmentVariable(name); }
		static T EnumSetting<T>(string name, T fallback) where T : struct { return Enum.TryParse(Setting(name), true, out T v) && Enum.IsDefined(typeof(T), v) ? v : fallback; }

		/// <summary>The folder for saves (created if missing).</summary>
		public static string persistentDataPath
		{
			get
			{
				string p = Setting("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "FootballGame");
				Directory.CreateDirectory(p);
				return p;
			}
		}
		public static SystemLanguage systemLanguage { get { return EnumSetting("UNITY_SYSTEM_LANGUAGE", SystemLanguage.English); } }
		public static RuntimePlatform platform { get { return EnumSetting("UNITY_PLATFORM", RuntimePlatform.LinuxPlayer); } }
		/// <summary>
		/// Always false in this stub. In Unity it is true while the game runs inside the Editor.
		/// </summary>
		public static bool isEditor { get { return false; } }

		/// <summary>The last address OpenURL was given (null if none).</summary>
		public static string LastURL { get; private set; }

		/// <summary>
		/// Only records the address in LastURL and logs it. Unity hands the address to the system
		/// so that a browser or another app opens it.
		/// </summary>
		public static void OpenURL(string url) { LastURL = url; Debug.Log("OpenURL: " + url); }
		internal static void ResetRecords() { LastURL = null; }

		public static int loadedLevel { get { return Engine.activeScene; } }
		public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return SceneManagement.SceneManager.LoadSceneAsync(levelName); }
	}

	/// <summary>A 1080x1920 portrait phone screen; the host may change the size.</summary>
	public static class Screen
	{
		/// <summary>
		/// Width and height can be set so the host can change the screen size. In Unity both are
		/// read-only and change only through Screen.SetResolution or the device itself.
		/// </summary>
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
		internal static void ResetDefaults() { width = 1080; height = 1920; }
	}

	public static class ScreenCapture
	{
		/// <summary>The file the last capture wrote.</summary>
		public static string LastPath { get; private set; }
		/// <summary>Writes a blank PNG of the screen's size times superSize (a relative name goes under persistentDataPath).</summary>
		public static void CaptureScreenshot(string filename, int superSize = 1)
		{
			string path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename);
			int s = Math.Max(1, superSize);
			// The file is written at once and holds only a blank transparent image of that size.
			// Unity saves the rendered frame instead.
			File.WriteAllBytes(path, Png.Blank(Screen.width * s, Screen.height * s));
			LastPath = path;
		}
	}

	/// <summary>Blank (transparent) PNG files and reading a PNG's size.</summary>
	internal static class Png
	{
		static uint[] table;
		internal static byte[] Blank(int width, int height)
		{
			width = Math.Max(1, width); height = Math.Max(1, height);
			var data = new MemoryStream();
			using (var z = new ZLibStream(data, CompressionLevel.Fastest, true))
			{
				var row = new byte[width * 4 + 1];
				for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var header = new byte[13];
			BigEndian(header, 0, width); BigEndian(header, 4, height);
			header[8] = 8; header[9] = 6;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", data.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		internal static bool Size(byte[] data, out int width, out int height)
		{
			width = height = 0;
			if (data == null || data.Length < 24 || data[0] != 137 || data[1] != 80 || data[2] != 78 || data[3] != 71) return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
		static void BigEndian(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] body)
		{
			var b = new byte[body.Length + 12];
			BigEndian(b, 0, body.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, b, 4);
			body.CopyTo(b, 8);
			BigEndian(b, body.Length + 8, (int)Crc(b, 4, body.Length + 4));
			s.Write(b, 0, b.Length);
		}
		static uint Crc(byte[] b, int start, int count)
		{
			if (table == null)
			{
				table = new uint[256];
				for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; table[n] = c; }
			}
			uint crc = 0xFFFFFFFF;
			for (int i = start; i < start + count; i++) crc = table[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFF;
		}
	}

	/// <summary>Kept in persistentDataPath/PlayerPrefs.json, written on every change; read again when that path changes or after Engine.Reset.</summary>
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { WriteIndented = true, NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals };
		static Store store;
		static string storePath;

		/// <summary>
		/// Unity keeps PlayerPrefs in a platform-specific store (for example the registry on
		/// Windows or a plist on macOS), not in a JSON file under persistentDataPath.
		/// </summary>
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		static Store Data
		{
			get
			{
				string path = FilePath;
				if (store != null && path == storePath) return store;
				storePath = path;
				store = new Store();
				if (File.Exists(path))
				{
					try { store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path), options) ?? new Store(); }
					catch (Exception e) { Debug.LogWarning("PlayerPrefs: unreadable " + path + " (" + e.Message + "); starting empty"); }
				}
				return store;
			}
		}
		static void Write() { File.WriteAllText(storePath, JsonSerializer.Serialize(store, options)); }
		static void Set<T>(Dictionary<string, T> into, string key, T value)
		{
			Store d = Data;
			d.Ints.Remove(key); d.Floats.Remove(key); d.Strings.Remove(key);
			into[key] = value;
			// The whole store is saved to disk on every change. Unity writes PlayerPrefs only on
			// PlayerPrefs.Save or when the application quits.
			Write();
		}
		internal static void Forget() { store = null; storePath = null; }

		public static void SetInt(string key, int value) { Set(Data.Ints, key, value); }
		public static void SetString(string key, string value) { Set(Data.Strings, key, value ?? ""); }
		public static int GetInt(string key, int defaultValue = 0) { return Data.Ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Data.Strings.TryGetValue(key, out string v) ? v : defaultValue; }
		public static bool HasKey(string key) { Store d = Data; return d.Ints.ContainsKey(key) || d.Floats.ContainsKey(key) || d.Strings.ContainsKey(key); }
		public static void DeleteKey(string key) { Store d = Data; if (d.Ints.Remove(key) | d.Floats.Remove(key) | d.Strings.Remove(key)) Write(); }
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		internal TextAsset(byte[] bytes) { data = bytes; }
		/// <summary>The bytes as UTF-8 (a byte order mark dropped).</summary>
		public string text { get { return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); } }
		public override string ToString() { return text; }
	}

	/// <summary>
	/// Reads the Resources folder next to the running assembly (AppContext.BaseDirectory/Resources). A text file
	/// (.txt .csv .json .xml .bytes ...) is a TextAsset, an image (.png .jpg) a Texture2D (its size read from the
	/// PNG header) or a Sprite when one is asked for; every asset is named after the path it was loaded with.
	/// The same asset is returned for the same path. Names match case-insensitively; null where nothing is.
	/// </summary>
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] textTypes = { ".txt", ".csv", ".json", ".xml", ".bytes", ".html", ".htm", ".yaml", ".fnt" };
		static readonly string[] imageTypes = { ".png", ".jpg", ".jpeg" };
		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			if (string.IsNullOrEmpty(path)) return null;
			string[] parts = path.Replace('\\', '/').Trim('/').Split('/');
			string dir = Root;
			for (int i = 0; i < parts.Length - 1; i++) { dir = Child(dir, parts[i]); if (dir == null) return null; }
			if (!Directory.Exists(dir)) return null;
			var files = new List<string>(Directory.GetFiles(dir));
			files.Sort(StringComparer.Ordinal);
			foreach (string f in files)
				if (string.Equals(Path.GetFileNameWithoutExtension(f), parts[parts.Length - 1], StringComparison.OrdinalIgnoreCase))
				{
					Object o = Make(f, string.Join("/", parts), type);
					if (o != null) return o;
				}
			return null;
		}

		static string Child(string dir, string name)
		{
			string exact = Path.Combine(dir, name);
			if (Directory.Exists(exact) || !Directory.Exists(dir)) return Directory.Exists(exact) ? exact : null;
			foreach (string d in Directory.GetDirectories(dir)) if (string.Equals(Path.GetFileName(d), name, StringComparison.OrdinalIgnoreCase)) return d;
			return null;
		}
		static Object Make(string file, string name, Type type)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			bool text = Array.IndexOf(textTypes, ext) >= 0, image = Array.IndexOf(imageTypes, ext) >= 0;
			bool sprite = image && type == typeof(Sprite);
			if (text ? !type.IsAssignableFrom(typeof(TextAsset)) : image ? !sprite && !type.IsAssignableFrom(typeof(Texture2D)) : true) return null;
			string key = file + (sprite ? "|sprite" : "");
			if (cache.TryGetValue(key, out Object cached) && cached) return cached;
			Object o;
			if (text) o = new TextAsset(File.ReadAllBytes(file)) { name = name };
			else
			{
				var tex = new Texture2D(8, 8) { name = name };
				tex.LoadImage(File.ReadAllBytes(file));
				o = sprite ? Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : tex;
			}
			cache[key] = o;
			return o;
		}
	}
}
