using System;

namespace PriveLio.Game.Plugin
{
	public static class PlaytomicCloud
	{
		public static void LoadGameVariable(string name, Action<object> callback)
		{
			callback(null);
		}

		public static void SaveUserDataToCloud(Action<bool> callback)
		{
			callback(false);
		}

		public static void LoadUserDataFromCloud(Action<bool> callback)
		{
			callback(false);
		}
	}
}
