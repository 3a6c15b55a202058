// Stand-in for Unity's AndroidJavaClass/AndroidJavaObject: a plain device that answers the java.util.Locale calls from .NET globalization.
using System;
using System.Globalization;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal object v;
		internal AndroidJavaObject(object value) { v = value; }
		static CultureInfo Culture(string n) { try { return new CultureInfo(n); } catch (CultureNotFoundException) { return CultureInfo.InvariantCulture; } }
		static string Lang(CultureInfo c)
		{
			if (c.TwoLetterISOLanguageName == "iv") return "English";
			var n = Culture(c.TwoLetterISOLanguageName).EnglishName;
			return n.StartsWith("Unknown") || n.StartsWith("Invariant") ? "English" : n;
		}
		internal static object Answer(object target, string m, object[] args)
		{
			var c = target as CultureInfo;
			if (target as string == "java/util/Locale" || target as string == "java.util.Locale")
				switch (m)
				{
					case "getDefault":
						var cur = CultureInfo.CurrentUICulture;
						return new AndroidJavaObject(cur.Name == "" ? Culture("en-US") : cur);
					case "US": return new AndroidJavaObject(Culture("en-US"));
					case "ENGLISH": return new AndroidJavaObject(Culture("en"));
				}
			else if (c != null)
				switch (m)
				{
					case "getDisplayLanguage": return Lang(c);
					case "getLanguage": return c.Name == "" ? "en" : c.TwoLetterISOLanguageName;
					case "getCountry": return c.Name.Contains("-") ? c.Name.Substring(c.Name.IndexOf('-') + 1) : "";
					case "toString": return c.Name.Replace('-', '_');
				}
			// Any other class, method or field logs a warning and gives null (a default value
			// through As), unlike Unity, which reaches Java through JNI.
			Debug.LogWarning("AndroidJavaObject: no answer for " + target + "." + m);
			return null;
		}
		static T As<T>(object o) { return o is T ? (T)o : default(T); }
		public T Call<T>(string m, params object[] args) { return As<T>(Answer(v, m, args)); }
		public void Call(string m, params object[] args) { Answer(v, m, args); }
		/// <summary>
		/// Releases nothing, unlike Unity's, which frees the Java reference.
		/// </summary>
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
		public T CallStatic<T>(string m, params object[] args) { return Call<T>(m, args); }
		public void CallStatic(string m, params object[] args) { Call(m, args); }
		public T GetStatic<T>(string field) { return Call<T>(field); }
	}
}
