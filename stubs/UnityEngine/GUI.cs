// Stand-in for Unity's immediate-mode GUI: OnGUI buttons answer labels pressed by the host (GUILayout.Press).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		/// <summary>
		/// Draws and clips nothing here, unlike Unity, where a group offsets and clips the controls
		/// inside it.
		/// </summary>
		public static void BeginGroup(Rect position) { }
		public static void EndGroup() { }
	}

	public static class GUILayout
	{
		public static List<string> lastButtons = new List<string>();
		static readonly List<string> seen = new List<string>();
		static readonly HashSet<string> pressed = new HashSet<string>(), next = new HashSet<string>();
		public static void Press(string label) { next.Add(label); }
		public static bool Button(string text) { seen.Add(text); return pressed.Contains(text); }
		internal static void Begin() { pressed.Clear(); pressed.UnionWith(next); next.Clear(); seen.Clear(); }
		internal static void End() { lastButtons.Clear(); lastButtons.AddRange(seen); pressed.Clear(); }
		internal static void Reset() { lastButtons.Clear(); seen.Clear(); pressed.Clear(); next.Clear(); }
	}
}
