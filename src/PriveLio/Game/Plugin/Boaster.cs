using UnityEngine;
using System;

namespace PriveLio.Game.Plugin
{
	public static class Boaster
	{
		/// <summary>
		/// Opens the Facebook page for the player to like; answers true once it is open.
		/// </summary>
		public static void FacebookLikePage(string url, Action<bool> callback)
		{
			Application.OpenURL(url);
			if (callback != null)
				callback(true);
		}
	}
}
