using UnityEngine;
using System.Collections.Generic;

namespace PriveLio
{
	public static class WWWPriveLio
	{
		/// <summary>
		/// The parameters as an escaped query string: "a=1&b=2".
		/// </summary>
		public static string GetParametar(Dictionary<string, string> parameters)
		{
			List<string> pairs = new List<string>();
			foreach (KeyValuePair<string, string> pair in parameters)
				pairs.Add(WWW.EscapeURL(pair.Key) + "=" + WWW.EscapeURL(pair.Value));
			return string.Join("&", pairs.ToArray());
		}
	}
}
