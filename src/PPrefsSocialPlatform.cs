using System;

namespace UnityEngine.SocialPlatforms.PPrefs
{
	/// <summary>
	/// A game service kept in PlayerPrefs, for the editor.
	/// </summary>
	public class PPrefsSocialPlatform : ISocialPlatform
	{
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
			callback(false);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			callback(false);
		}

		public void ShowAchievementsUI()
		{
		}

		public void ShowLeaderboardUI()
		{
		}
	}
}
