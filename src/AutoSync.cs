/*
 * Runs a repeating cloud sync while the component is enabled: enabling starts a one-second tick
 * coroutine and disabling stops it. When the countdown runs out, it merges server level records,
 * time-attack counts and purchases into local data, then pushes the merged data back.
 */
using UnityEngine;
using System.Collections;
using Data;

public class AutoSync : MonoBehaviour 
{
	public const float SYNC_AUTO_TIME = 10;
	
	/// <summary>
	/// Static, so the countdown carries over across disable, re-enable and every instance.
	/// </summary>
	public static float syncRemainTime = SYNC_AUTO_TIME;

	void OnEnable()
	{
		StartAutoSync();
	}
	
	void OnDisable()
	{
		StopAutoSync();
	}
	
	/// <summary>
	/// Nothing starts when offline or not logged in. If no profile name is stored, profile info is
	/// fetched first, and the coroutine starts in the callback whatever the result.
	/// </summary>
	void StartAutoSync()
	{
		if( Application.internetReachability != NetworkReachability.NotReachable )
		{
			if( !FB.IsLoggedIn )
			{
				return;
			}
			
			if( PlayerPrefs.GetString("MyFacebookName", string.Empty) == string.Empty )
			{
				FacebookSync.LogIn( (bool login) =>
				{
					StartCoroutine("SyncAllPackageLevelClearInfo");
				});
			}
			else
			{
				StartCoroutine("SyncAllPackageLevelClearInfo");
			}
		}
	}
	
	void StopAutoSync()
	{
		StopCoroutine("SyncAllPackageLevelClearInfo");
	}
	
	/// <summary>
	/// Starting from 10, the value drops by one after each one-second wait and reaches 0 after ten
	/// waits. The sync fires on that check and resets the value to 10, so syncs repeat about every
	/// ten seconds.
	/// </summary>
	IEnumerator SyncAllPackageLevelClearInfo()
	{
		while (true)
		{
			Debug.Log( "syncRemainTime : " + syncRemainTime );
			if( syncRemainTime < 1  )
			{
				FacebookSync.SyncAllPackageLevelClearInfo( (SYNC_MESSAGE sync, Package _package) =>
				{
					if( sync == SYNC_MESSAGE.SUCCESS_CHANGED )
					{
						// Zeroing the cached total makes the next GetTotalStars recount it from
						// the level records.
						DataContainer<Root>.Data.SetTotalStars( 0 );
						Scene.CurrentScene().SendMessage("OnChangedStar", null, SendMessageOptions.DontRequireReceiver);
						FacebookSync.SavePackageLevelClearInfo(_package);	
					}
					else if( sync == SYNC_MESSAGE.SUCCESS_NOTCHANGED )
					{
						FacebookSync.SavePackageLevelClearInfo(_package);	
					}
				});
				
				FacebookSync.SyncAllTrialPackageClearInfo( (bool sync) =>
				{
					if( sync )
					{
						FacebookSync.SaveAllTrialPackageClearInfo();
					}
				});
				
				FacebookSync.SyncPurchasedInfo( (bool sync) =>
				{
					if( sync )
					{
						FacebookSync.SavePurchasedInfo();
					}
				});
				
				syncRemainTime = SYNC_AUTO_TIME;
			}
				
			yield return new WaitForSeconds( 1 );
			syncRemainTime -= 1;
		}
	}
}
