/*
 * Static front for profile login and cloud sync. Each Save and Sync call first checks IsLogin,
 * which requires a Facebook login and network access, then forwards the call to the
 * PlaytomicLeaderboard singleton. Profile id, first name and picture URL are kept in PlayerPrefs;
 * LogIn fills them from the Graph API, and Logout clears them.
 */
using JsonFx.Json;

using UnityEngine;
using Data;
using PriveLio.Extentions;
using PriveLio;

public static class FacebookSync
{
	public static void SaveAllPackageLevelClearInfo()
	{
		if( !IsLogin() ) return;
		
		SingletonMonoBehaviour<PlaytomicLeaderboard>.Instance.SaveAllPackageLevelClearInfo();
	}
	
	public static void SavePackageLevelClearInfo(Data.Package package)
	{
		if( !IsLogin() ) return;
		
		SingletonMonoBehaviour<PlaytomicLeaderboard>.Instance.SavePackageLevelClearInfo(package);
	}
	
	public static void SaveAllTrialPackageClearInfo()
	{
		if( !IsLogin() ) return;
		
		SingletonMonoBehaviour<PlaytomicLeaderboard>.Instance.SaveAllTrialPackageClearInfo();
	}
	
	public static void SavePurchasedInfo()
	{
		if( !IsLogin() ) return;
		
		SingletonMonoBehaviour<PlaytomicLeaderboard>.Instance.SavePurchasedInfo();
	}
	
	public static void SyncAllPackageLevelClearInfo(System.Action<SYNC_MESSAGE, Data.Package> callback = null)
	{
		// Unlike the other Sync calls here, this one returns without invoking the callback when
		// the check fails.
		if( !IsLogin() ) return;
		
		SingletonMonoBehaviour<PlaytomicLeaderboard>.Instance.SyncAllPackageLevelClearInfo(callback);
	}
	
	public static void SyncPackageLevelClearInfo(Data.Package package, System.Action<SYNC_MESSAGE, Data.Package> callback = null)
	{
		if( !IsLogin() ) 
		{
			if( callback != null ) callback( SYNC_MESSAGE.FAIL, package );
			return;
		}
		
		SingletonMonoBehaviour<PlaytomicLeaderboard>.Instance.SyncPackageLevelClearInfo(package, callback);
	}
	
	public static void SyncAllTrialPackageClearInfo(System.Action<bool> callback = null)
	{
		Debug.Log("SyncAllTrialPackageClearInfo : " + IsLogin());
		// Failing the check reports false right away, so the caller gets an answer without a
		// request.
		if( !IsLogin() )
		{
			if( callback != null ) callback( false );
			return;
		}
		
		SingletonMonoBehaviour<PlaytomicLeaderboard>.Instance.SyncAllTrialPackageClearInfo(callback);
	}
	
	public static void SyncPurchasedInfo(System.Action<bool> callback = null)
	{
		Debug.Log ("SyncPurchasedInfo : " + IsLogin ());
		if( !IsLogin() )
		{
			if( callback != null ) callback( false );
			return;
		}
		SingletonMonoBehaviour<PlaytomicLeaderboard>.Instance.SyncPurchasedInfo(callback);
	}
	
	public static bool IsLogin()
	{
		if( !FB.IsLoggedIn )
		{
			return false;
		}
		
		if( Application.internetReachability == NetworkReachability.NotReachable )
		{
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Only the three stored profile keys are cleared; no Facebook SDK call is made here.
	/// </summary>
	public static void Logout()
	{
		PlayerPrefs.SetString("MyFacebookId", string.Empty);
		PlayerPrefs.SetString("MyFacebookName", string.Empty);
		PlayerPrefs.SetString("MyFacebookPictureUrl", string.Empty);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Reports false at once when offline; otherwise SaveMyInfo reports the result later, from the
	/// API response.
	/// </summary>
	public static void LogIn(System.Action<bool> callback = null)
	{
		if( Application.internetReachability == NetworkReachability.NotReachable )
		{
			if( callback != null ) callback(false);
			return;
		}
		SaveMyInfo(callback);	
	}
	
    static void SaveMyInfo(System.Action<bool> callback = null)
	{
		if (!FB.IsLoggedIn)
		{
			if( callback != null ) callback(false);
			return;
		}
		// Requests id, names and picture for the current user. Only the first name is stored, and
		// success means the stored id is non-empty.
		FB.API("me?fields=id,first_name,last_name,picture", 
			Facebook.HttpMethod.GET, delegate (FBResult meResponse) {
			// The picture URL is read from the nested picture.data field of the parsed response.
			MyInfo meInfo = JsonReader.Deserialize<MyInfo>(meResponse.Text);
			PlayerPrefs.SetString("MyFacebookId",meInfo.id);
			PlayerPrefs.SetString("MyFacebookName",meInfo.first_name);
			PlayerPrefs.SetString("MyFacebookPictureUrl",meInfo.picture.data.url);
			PlayerPrefs.Save();
			Debug.Log ("MyFacebookId : " + PlayerPrefs.GetString("MyFacebookId") + " MyFacebookName : " + PlayerPrefs.GetString("MyFacebookName"));
			
			if( PlayerPrefs.GetString("MyFacebookId", string.Empty) == string.Empty )
			{
				if( callback != null ) callback(false);	
			}
			else
			{
				if( callback != null ) callback(true);
			}
		}
		);
	}
}
