using UnityEngine;
using System;
using System.Collections.Generic;

namespace PriveLio.Game.Plugin
{
	/// <summary>
	/// The game's variables and a backup of the wallet on the Playtomic server, kept per device.
	/// </summary>
	public static class PlaytomicCloud
	{
		const string table = "userdata";

		/// <summary>
		/// The variable's value, null when the server has none or fails.
		/// </summary>
		public static void LoadGameVariable(string name, Action<object> callback)
		{
			Playtomic.GameVars.Load((Dictionary<string, object> vars, PResponse response) => {
				object value = null;
				if (response.success)
					vars.TryGetValue(name, out value);
				callback(value);
			});
		}

		public static void SaveUserDataToCloud(Action<bool> callback)
		{
			string items = string.Empty;
			foreach (InventoryItem item in Wallet.inventory)
				items += item.id + "=" + item.count + ",";

			PlayerScore score = new PlayerScore() {
				playerid = SystemInfo.deviceUniqueIdentifier,
				table = table,
				fields = new PDictionary() { { "wallet", items } },
				allowduplicates = false
			};
			Playtomic.Leaderboards.Save(score, (PResponse response) => callback(response.success));
		}

		/// <summary>
		/// Raises each consumable item of the wallet to its count in the backup (purchases come back
		/// only through the store's restore); false when there is no backup.
		/// </summary>
		public static void LoadUserDataFromCloud(Action<bool> callback)
		{
			PLeaderboardOptions options = new PLeaderboardOptions() { table = table, playerid = SystemInfo.deviceUniqueIdentifier };
			Playtomic.Leaderboards.List(options, (List<PlayerScore> scores, int count, PResponse response) => {
				if (!response.success || scores.Count == 0)
				{
					callback(false);
					return;
				}
				foreach (string entry in scores[0].fields["wallet"].ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
				{
					string[] pair = entry.Split('=');
					int missing = Convert.ToInt32(pair[1]) - Wallet.GetItemCount(pair[0]);
					if (missing > 0 && Wallet.Get(pair[0]).consumable)
						Wallet.Gain(pair[0], missing);
				}
				callback(true);
			});
		}
	}
}
