/*
 * Implements ISocialPlatform on PlayerPrefs. Authenticate signs the single LocalUser in at once.
 * ReportScore and ReportProgress write a value only when it beats the stored one, and both end in
 * Done, which saves PlayerPrefs and answers with the sign-in state. The Show methods only log the
 * stored values for the leaderboards and achievements listed in the app settings.
 */
using System;

namespace UnityEngine.SocialPlatforms.PPrefs
{
	/// <summary>
	/// A game service kept in PlayerPrefs, for the editor: the best score of each leaderboard
	/// ("PPrefsSocial.score.id") and the progress of each achievement ("PPrefsSocial.progress.id").
	/// Reports fail until the user has signed in.
	/// </summary>
	public class PPrefsSocialPlatform : ISocialPlatform
	{
		public const string ScoreKey = "PPrefsSocial.score.", ProgressKey = "PPrefsSocial.progress.";

		class LocalUser : ILocalUser
		{
			public bool authenticated { get; set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				if (callback != null)
					callback(true);
			}
		}

		LocalUser user = new LocalUser();

		public ILocalUser localUser
		{
			get { return user; }
		}

		public void Authenticate(ILocalUser localUser, Action<bool> callback)
		{
			localUser.Authenticate(callback);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			string key = ScoreKey + board;
			// Scores are kept as strings because PlayerPrefs holds no long; a missing key reads as
			// long.MinValue, so the first score is always higher. With "120" stored, a report of
			// 100 leaves it unchanged.
			if (user.authenticated && score > long.Parse(PlayerPrefs.GetString(key, long.MinValue.ToString())))
				PlayerPrefs.SetString(key, score.ToString());
			Done(callback);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			string key = ProgressKey + achievementID;
			// Progress is stored as a float with a default of 0, so a first report of 0 or less
			// writes nothing.
			if (user.authenticated && progress > PlayerPrefs.GetFloat(key, 0))
				PlayerPrefs.SetFloat(key, (float)progress);
			Done(callback);
		}

		void Done(Action<bool> callback)
		{
			PlayerPrefs.Save();
			// The answer is false while signed out, though PlayerPrefs was still saved.
			if (callback != null)
				callback(user.authenticated);
		}

		public void ShowAchievementsUI()
		{
			foreach (PriveLio.SocialPlatformContext.Entry entry in PriveLio.Context.SocialPlatformBase.achievements)
				Debug.Log("Achievement " + entry.id + " : " + PlayerPrefs.GetFloat(ProgressKey + entry.id, 0));
		}

		public void ShowLeaderboardUI()
		{
			foreach (PriveLio.SocialPlatformContext.Entry entry in PriveLio.Context.SocialPlatformBase.leaderboards)
				Debug.Log("Leaderboard " + entry.id + " : " + PlayerPrefs.GetString(ScoreKey + entry.id, "-"));
		}
	}
}
