using UnityEngine;
using System.Collections.Generic;

namespace PriveLio
{
	public static class WWWPriveLio
	{
		/// <summary>
		/// The parameters as one escaped query value: a JSON object of them.
		/// </summary>
		public static string GetParametar(Dictionary<string, string> parameters)
		{
			return WWW.EscapeURL(MiniJSON.jsonEncode(parameters));
		}
	}
}
