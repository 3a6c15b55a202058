// Stand-in for Unity's Application, PlayerPrefs, SystemInfo, Debug and the device enums.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum LogType { Error, Assert, Warning, Log, Exception }
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish,
		French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian,
		Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
	}

	public static class Application
	{
		static string data;
		public static string persistentDataPath
		{
			// Unlike Unity's read-only path, this one can be set. By default it is a folder in the
			// temp path named by the process id, created on each read.
			get { if (data == null) data = Path.Combine(Path.GetTempPath(), "game-data-" + Environment.ProcessId); Directory.CreateDirectory(data); return data; }
			set { data = value; }
		}
		public static bool isEditor { get { return false; } }
		/// <summary>
		/// Always Android and never the editor, whatever the host runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static NetworkReachability internetReachability { get; set; }
		public static int targetFrameRate { get; set; }
		public static List<string> openedURLs = new List<string>();
		public static bool quitRequested;
		/// <summary>
		/// OpenURL only records and logs the link, and Quit only sets quitRequested. Neither leaves
		/// the app, unlike Unity.
		/// </summary>
		public static void OpenURL(string url) { openedURLs.Add(url); Debug.Log("OpenURL " + url); }
		public static void Quit() { quitRequested = true; }
		public static void LoadLevelAdditive(string name) { SceneAssets.Build(name); }

		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		static LogCallback callback;
		public static void RegisterLogCallback(LogCallback handler) { callback = handler; }
		public static void RegisterLogCallbackThreaded(LogCallback handler) { callback = handler; }
		internal static void Log(string msg, string trace, LogType t) { if (callback != null) callback(msg, trace, t); }
		internal static void Reset()
		{
			openedURLs.Clear(); quitRequested = false; callback = null; targetFrameRate = -1;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
		static Application() { Reset(); }
	}

	public static class Debug
	{
		public static bool verbose;
		public static List<string> errors = new List<string>();
		static bool inside;
		static void Write(LogType t, object m, string trace)
		{
			string s = m == null ? "Null" : m.ToString();
			if (t == LogType.Error || t == LogType.Exception) errors.Add(trace == null ? s : s + "\n" + trace);
			if (verbose) Console.Error.WriteLine((t == LogType.Log ? "" : t + ": ") + s + (t == LogType.Exception ? "\n" + trace : ""));
			if (inside) return;
			inside = true;
			try { Application.Log(s, trace ?? "", t); } finally { inside = false; }
		}
		public static void Log(object m) { Write(LogType.Log, m, null); }
		public static void Log(object m, Object context) { Write(LogType.Log, m, null); }
		public static void LogWarning(object m) { Write(LogType.Warning, m, null); }
		public static void LogWarning(object m, Object context) { Write(LogType.Warning, m, null); }
		public static void LogError(object m) { Write(LogType.Error, m, null); }
		public static void LogError(object m, Object context) { Write(LogType.Error, m, null); }
		public static void LogException(Exception e) { Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace); }
		public static void LogException(Exception e, Object context) { LogException(e); }
		internal static void Reset() { errors.Clear(); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> d;
		static string from;
		/// <summary>
		/// Prefs sit in an XML file under persistentDataPath and reach it only through Save,
		/// whereas Unity also saves them when the app quits.
		/// </summary>
		static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.xml"); } }
		static Dictionary<string, object> D
		{
			get
			{
				string f = File;
				if (d != null && from == f) return d;
				d = new Dictionary<string, object>(); from = f;
				if (System.IO.File.Exists(f))
					using (var r = XmlReader.Create(f, new XmlReaderSettings { CheckCharacters = false }))
						foreach (var e in XDocument.Load(r).Root.Elements())
						{
							string k = (string)e.Attribute("k"), v = e.Value;
							d[k] = e.Name == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : e.Name == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
						}
				return d;
			}
		}
		public static void Save()
		{
			var root = new XElement("prefs");
			foreach (var kv in D)
				root.Add(new XElement(kv.Value is int ? "i" : kv.Value is float ? "f" : "s", new XAttribute("k", kv.Key),
					kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
			using (var w = XmlWriter.Create(File, new XmlWriterSettings { CheckCharacters = false, Indent = true }))
				root.Save(w);
		}
		internal static void Reset() { d = null; from = null; }
		static T Get<T>(string k, T def) { object v; return D.TryGetValue(k, out v) && v is T ? (T)v : def; }
		public static int GetInt(string k, int def = 0) { return Get(k, def); }
		public static float GetFloat(string k, float def = 0) { return Get(k, def); }
		public static string GetString(string k, string def = "") { return Get(k, def); }
		public static void SetInt(string k, int v) { D[k] = v; }
		public static void SetFloat(string k, float v) { D[k] = v; }
		public static void SetString(string k, string v) { D[k] = v ?? ""; }
		public static bool HasKey(string k) { return D.ContainsKey(k); }
		public static void DeleteKey(string k) { D.Remove(k); }
		public static void DeleteAll() { D.Clear(); }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			// A hash of the data path, so it changes with persistentDataPath, unlike Unity's,
			// which comes from the device.
			get { return Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(Path.GetFullPath(Application.persistentDataPath)))).ToLowerInvariant(); }
		}
		public static string deviceModel { get { return "StandIn Phone"; } }
	}
}
