using System;

namespace PriveLio.Game.Plugin
{
	public static class Boaster
	{
		public static void FacebookLikePage(string url, Action<bool> callback)
		{
			callback(false);
		}
	}
}
