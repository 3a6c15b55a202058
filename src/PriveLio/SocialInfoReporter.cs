using UnityEngine;
using System;
#if UNITY_64
using System.Numerics;
#endif

namespace PriveLio {
public class SocialInfoReporter {
	// Store reporting score in PlayerPrefs to restore after connecting to the leaderboard
	// True if the platform answered success before returning; callback gets its answer whenever it comes
	public static bool ReportScore (long score, string key, Action<bool> callback = null) {
		// If key is null, no return
		if(string.IsNullOrEmpty(key)){
			return false;
		}
		
		bool retVal = false;
		string prefixKey = "sync_lb_"+key;
		// Offline score registration
		if (!UnityEngine.Social.localUser.authenticated) {
			UnityEngine.PlayerPrefs.SetFloat(prefixKey, score);
			UnityEngine.PlayerPrefs.Save();
			return false;
		}
		
		UnityEngine.Social.ReportScore(score, key, (bool success) => {
	                // handle success or failure
	                if(success == true) {
	                    if (UnityEngine.PlayerPrefs.HasKey(prefixKey)){
		                    UnityEngine.PlayerPrefs.DeleteKey(prefixKey);
	                    }
	                    retVal = true;
	                }else if(success == false) {
	                    UnityEngine.PlayerPrefs.SetFloat(prefixKey, score);
	                    UnityEngine.PlayerPrefs.Save();
	                    retVal = false;                            
	                }              
	                if(callback != null) callback(success);
	            }
		);
		return retVal;
	}
	
	/// <summary>
	/// Synchronize the stored LeaderBoards when connected
	/// </summary>
	public static void SyncLeaderBoard () {
		
		// If not logged in, just return
		if (!UnityEngine.Social.localUser.authenticated) 
			return;
		
		// Synchronize scores stored offline
		for (int i = 0; i < Context.SocialPlatformBase.leaderboards.Length; i++) {
			string lbId = Context.SocialPlatformBase.leaderboards[i].id;
			string prefixKey = "sync_lb_"+lbId;
			
			if( UnityEngine.PlayerPrefs.HasKey(prefixKey) ) {
				long score = (long)UnityEngine.PlayerPrefs.GetFloat(prefixKey);
				ReportScore(score, lbId, (bool success) => {
					if(success) {
						Debug.Log("LeaderBoard Report "+prefixKey+" Success.");
					}else{
						Debug.Log("LeaderBoard Report "+prefixKey+" Fail.");
					}
				});
			}
		}
	}
	
	// Reporting progress, store reporting progress in PlayerPrefs and restore after logging in
	// True if the platform answered success before returning; callback gets its answer whenever it comes
	public static bool ReportProgress (float progress, string id, Action<bool> callback = null) {
		// If key is null, no return
		if(string.IsNullOrEmpty(id)){
			return false;
		}
		bool retVal = false;
		string prefixKey = "sync_ac_"+id;
		
		// Offline score registration
		if (!UnityEngine.Social.localUser.authenticated) {
			UnityEngine.PlayerPrefs.SetFloat(prefixKey, progress);
			UnityEngine.PlayerPrefs.Save();
			return false;
		}
		
		UnityEngine.Social.ReportProgress(id, progress, (bool success) => {
	                if(success == true) {
	                    if (UnityEngine.PlayerPrefs.HasKey(prefixKey)){
		                    UnityEngine.PlayerPrefs.DeleteKey(prefixKey);
	                    }
	                    retVal = true;
	                }else if(success == false) {
	                    UnityEngine.PlayerPrefs.SetFloat(prefixKey, progress);
	                    UnityEngine.PlayerPrefs.Save();
	                    retVal = false;                          
	                }              
	                if(callback != null) callback(success);
	            }
		);
		return retVal;
	}
	
	/// <summary>
	/// Synchronize the stored Achievements when connected
	/// </summary>
	public static void SyncAchievements () {
		
		// If not logged in, just return
		if (!UnityEngine.Social.localUser.authenticated) 
			return;
		
		// Synchronize progress stored offline
		for (int i = 0; i < Context.SocialPlatformBase.achievements.Length; i++) {
			string acId = Context.SocialPlatformBase.achievements[i].id;
			string prefixKey = "sync_ac_"+acId;
			
			if( UnityEngine.PlayerPrefs.HasKey(prefixKey) ) {
				float score = UnityEngine.PlayerPrefs.GetFloat(prefixKey);
				ReportProgress(score, acId, (bool success) => {
					if(success) {
						Debug.Log("Achievement Progress "+prefixKey+" Success.");
					}else{
						Debug.Log("Achievement Progress "+prefixKey+" Fail.");
					}
				});
			}
		}
	}
}
}
