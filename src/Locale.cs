using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// English texts by key, from the Resources table "Strings" (one "KEY=text" a line, \n for a line
/// break). A key with no text is its own text.
/// </summary>
public static class Locale
{
	static Dictionary<string, string> strings;

	public static string GetString(string key)
	{
		if (strings == null)
		{
			strings = new Dictionary<string, string>();
			TextAsset asset = Resources.Load("Strings") as TextAsset;
			StringReader reader = new StringReader(asset == null ? string.Empty : asset.text);
			for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
			{
				int split = line.IndexOf('=');
				if (split > 0)
					strings[line.Substring(0, split)] = line.Substring(split + 1).Replace("\\n", "\n");
			}
		}

		string text;
		return key != null && strings.TryGetValue(key, out text) ? text : key;
	}
}
