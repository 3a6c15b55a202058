// Stand-in for Unity's Social API; the default platform is a local stand-in for the device's game service that records what it is sent.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void Authenticate(ILocalUser user, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	public class Local : ISocialPlatform
	{
		class User : ILocalUser
		{
			internal Local p;
			internal bool auth;
			public bool authenticated { get { return auth; } }
			public void Authenticate(Action<bool> callback) { p.Authenticate(this, callback); }
		}
		readonly User user;
		public readonly List<KeyValuePair<string, long>> scores = new List<KeyValuePair<string, long>>();
		public readonly List<KeyValuePair<string, double>> progress = new List<KeyValuePair<string, double>>();
		public string lastShownUI;
		public int shownUICount;
		public Local() { user = new User { p = this }; }
		public ILocalUser localUser { get { return user; } }
		public void Authenticate(ILocalUser u, Action<bool> callback) { user.auth = true; if (callback != null) callback(true); }
		public void ReportScore(long score, string board, Action<bool> callback) { scores.Add(new KeyValuePair<string, long>(board, score)); if (callback != null) callback(true); }
		public void ReportProgress(string id, double value, Action<bool> callback) { progress.Add(new KeyValuePair<string, double>(id, value)); if (callback != null) callback(true); }
		public void ShowAchievementsUI() { lastShownUI = "achievements"; shownUICount++; }
		public void ShowLeaderboardUI() { lastShownUI = "leaderboard"; shownUICount++; }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static ISocialPlatform active;
		/// <summary>
		/// This stub creates a Local on first use and keeps it; Unity instead picks the platform's
		/// own service for the default (Game Center on iOS).
		/// </summary>
		public static ISocialPlatform Active { get { return active ?? (active = new Local()); } set { active = value; } }
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ReportProgress(string id, double progress, Action<bool> callback) { Active.ReportProgress(id, progress, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
		internal static void Reset() { active = new Local(); }
	}
}
