/*
 * Saves and restores a player's progress as leaderboard scores keyed by Facebook user id. There is
 * one table per level package, one for time-attack counts and one for purchases. Save methods pack
 * local records into a comma-separated string in the score's custom fields, with zero points. Sync
 * methods list the player's score from the matching table, parse that string, merge it into local
 * data keeping the better value, and report through the callback. Every save and sync request
 * returns without sending, and without a callback, when no Facebook user id is set.
 */
using System.Collections.Generic;

using PriveLio.Extentions;
using static PriveLio.Context;
using UnityEngine;
using Data;

public class PlaytomicLeaderboard : SingletonMonoBehaviour<PlaytomicLeaderboard>
{	
	/// <summary>
	/// One save request is sent per package; header packages and packages with no cleared level are
	/// skipped inside SavePackageLevelClearInfo.
	/// </summary>
	public void SaveAllPackageLevelClearInfo()
	{
		Package[] packages = DataContainer<Root>.Data.packageTables.packages;
		for( int i = 0; i < packages.Length; i++ )
		{
			SavePackageLevelClearInfo(packages[i]);
		}
	}
	
	/// <summary>
	/// The string has one entry per level, each ending in a comma. In a normal package, the first
	/// uncleared level ends the loop: for bests 5, 3, 0, 0 the result is "5,3,0,0,". When the name
	/// contains bonus, each uncleared level gets its own "0," and the loop goes on, so later
	/// cleared levels are kept.
	/// </summary>
	public void SavePackageLevelClearInfo(Package package)
	{
		if( string.IsNullOrEmpty(FB.UserId) ) return;
		
		if( package == null ) return;
		
		if( PackageHelper.IsHeader(package) ) return;
		
		if( PackageHelper.ClearCount(package) == 0 ) return;
		
		string allLevelRecordBest = string.Empty;
		string tableName = BMPlatform.appID + "_" + package.name;
		for( int i = 0; i < PackageHelper.LevelCount(package); i++ )
		{
			Data.Level level = package.levelTables.levels[i];
			if( level.record.best > 0 )
			{	
				allLevelRecordBest += level.record.best + ",";
			}
			else
			{
				if( package.name.Contains("bonus") )
				{
					allLevelRecordBest += "0," ;
				}
				else
				{
					// PadRight gives one space for this level and each later one, and each space
					// becomes "0,".
					allLevelRecordBest += string.Empty.PadRight(PackageHelper.LevelCount(package) - i).Replace(" ","0,") ;
					break;
				}
			}
		}
		
		PDictionary fieldsDiction = new PDictionary()
		{ 
			{"moveCount",allLevelRecordBest}
		};
	
		PlayerScore score = new PlayerScore()
		{
			playername = PlayerPrefs.GetString("MyFacebookName", string.Empty),
			playerid = FB.UserId,
			points = 0,
		  	table = tableName,
		  	fields = fieldsDiction,
			allowduplicates = false	
		};
		
		Playtomic.Leaderboards.Save(score, (PResponse response) =>
		{
			if (response.success)
			{			
			}
			else
			{
			}
		});
	}
	
	/// <summary>
	/// Each trial package is written as its name, a colon, then time=count pairs each ending in a
	/// comma, and finally a slash, e.g. "a:60=3,120=-1,/". SyncTrialPackageClearInfo parses this
	/// layout.
	/// </summary>
	public void SaveAllTrialPackageClearInfo()
	{
		if( string.IsNullOrEmpty(FB.UserId) ) return;
				
		Package[] packages = DataContainer<Root>.Data.packageTables.trialPackages;
		string allTrialPackageClearCountSum = string.Empty;
		string tableName = BMPlatform.appID + "_timeattack";
		for( int i = 0; i < packages.Length; i++ )
		{
			TimeAttack[] timeAttacks = packages[i].timeAttack;
			allTrialPackageClearCountSum += packages[i].name + ":";
			for( int j = 0; j < timeAttacks.Length; j++ )
			{
				allTrialPackageClearCountSum += timeAttacks[j].time + "=" + timeAttacks[j].record.count + ",";
			}
			allTrialPackageClearCountSum += "/";
		}
			
		PDictionary fieldsDiction = new PDictionary()
		{ 
			{"clearCount",allTrialPackageClearCountSum}
		};
	
		PlayerScore score = new PlayerScore()
		{
			playername = PlayerPrefs.GetString("MyFacebookName", string.Empty),
			playerid = FB.UserId,
			points = 0,
		  	table = tableName,
		  	fields = fieldsDiction,
			allowduplicates = false	
		};
		
		Playtomic.Leaderboards.Save(score, (PResponse response) =>
		{
			if (response.success)
			{			
			}
			else
			{
			}
		});
	}
	
	/// <summary>
	/// Collects ids of held, non-consumable items, each followed by a comma; when there are none,
	/// no request is sent.
	/// </summary>
	public void SavePurchasedInfo()
	{
		if( string.IsNullOrEmpty(FB.UserId) ) return;
		
		string inventoryItemIds = string.Empty;
		string tableName = "purchase";
		
		List<PriveLio.InventoryItem> inventoryItems = PriveLio.Wallet.inventory;
		for( int i = 0; i < inventoryItems.Count; i++ )
		{
			if( inventoryItems[i] == null )
				continue;
			
			if( inventoryItems[i].count == 0 )
				continue;
				
			if( inventoryItems[i].consumable )
				continue;
				
			Debug.Log("inventoryItems : " + inventoryItems[i].id);
			inventoryItemIds += inventoryItems[i].id + ",";
		}
		
		if( inventoryItemIds == string.Empty ) return;
		
		PDictionary fieldsDiction = new PDictionary()
		{ 
			{"item", inventoryItemIds}
		};
	
		PlayerScore score = new PlayerScore()
		{
			playername = PlayerPrefs.GetString("MyFacebookName", string.Empty),
			playerid = FB.UserId,
			points = 0,
		  	table = tableName,
		  	fields = fieldsDiction,
			allowduplicates = false	
		};
		
		Playtomic.Leaderboards.Save(score, (PResponse response) =>
		{
			if (response.success)
			{			
			}
			else
			{
			}
		});
	}
	
	/// <summary>
	/// Header packages are skipped, so the callback runs once per content package that gets a
	/// reply.
	/// </summary>
	public void SyncAllPackageLevelClearInfo(System.Action<SYNC_MESSAGE, Data.Package> callback = null)
	{
		Debug.Log ("SyncAllPackageLevelClearInfo id : " + PlayerPrefs.GetString("MyFacebookId", string.Empty));
		Package[] packages = DataContainer<Root>.Data.packageTables.packages;
		for( int i = 0; i < packages.Length; i++ )
		{
			if( PackageHelper.IsHeader(packages[i]) )
				continue;
				
			SyncPackageLevelClearInfo(packages[i], callback);
		}
	}
	
	/// <summary>
	/// An empty score list means nothing is stored yet and is reported as unchanged; otherwise the
	/// first score's moveCount string is merged.
	/// </summary>
	public void SyncPackageLevelClearInfo(Data.Package package, System.Action<SYNC_MESSAGE, Data.Package> callback = null)
	{
		if( string.IsNullOrEmpty(FB.UserId) ) return;
		
		string tableName = BMPlatform.appID + "_" + package.name;
		PLeaderboardOptions options = new PLeaderboardOptions()
		{
		    table     = tableName,
			playerid = FB.UserId
		};

		Playtomic.Leaderboards.List(options, (List<PlayerScore> scores, int numscores, PResponse response) =>
		{
			if (response.success)
			{	
				if( scores.Count == 0 )
				{
					if( callback != null ) callback(SYNC_MESSAGE.SUCCESS_NOTCHANGED, package);
				}
				else
				{
					SyncLevelClearInfo(package, scores[0].fields["moveCount"].ToString(), callback);
				}
			}
			else
			{
				if( callback != null ) callback(SYNC_MESSAGE.FAIL, package);
				return;
			}
		});
	}
	
	/// <summary>
	/// The trailing comma leaves an empty last part, so "5,3,0,0," gives 5 parts and 4 levels. Zero
	/// means uncleared, and a lower nonzero best replaces a higher one.
	/// </summary>
	void SyncLevelClearInfo(Data.Package package, string _allLevelRecordBest, System.Action<SYNC_MESSAGE, Data.Package> callback = null)
	{		
		string[] bestLevels = _allLevelRecordBest.Split(',');
		int levels = bestLevels.Length - 1;
		Data.LevelTables levelTables = package.levelTables;
		int changedCount = 0;
		for( int i = 0; i < levels; i++ )
		{
			int bestLevel = System.Convert.ToInt32(bestLevels[i]);
			if( bestLevel == 0 && levelTables.levels[i].record.best == 0 )
			{
				continue;
			}
			else if( levelTables.levels[i].record.best == 0 || bestLevel > 0 && bestLevel < levelTables.levels[i].record.best )
			{
				levelTables.levels[i].record.best = bestLevel;
				levelTables.levels[i].SaveContext();
				if( i + 1 < package.levelTables.levels.Length )
				{
					levelTables.levels[i + 1].record.locked = false;
					levelTables.levels[i + 1].SaveContext();
				}
				changedCount += 1;
			}
		}
		
		// Marks the objective as shown once the package is perfect, even when this merge changed
		// nothing.
		if( PackageHelper.IsPerfect(package) && !package.record.isShowObjective )
		{
			package.record.isShowObjective = true;
			package.SaveContext();
		}
		
		if( changedCount > 0 )
		{
			package.SyncStatistics();
			if( callback != null ) callback(SYNC_MESSAGE.SUCCESS_CHANGED, package);
		}
		else
		{
			if( callback != null ) callback(SYNC_MESSAGE.SUCCESS_NOTCHANGED, package);
		}
	}
	
	public void SyncAllTrialPackageClearInfo(System.Action<bool> callback = null)
	{
		if( string.IsNullOrEmpty(FB.UserId) ) return;
		
		string tableName = BMPlatform.appID + "_timeattack";
		PLeaderboardOptions options = new PLeaderboardOptions()
		{
		    table     = tableName,
			playerid = FB.UserId
		};

		// Splitting on "/" leaves an empty last part after the final slash, which the loop skips.
		// The callback reports true even when no score exists.
		Playtomic.Leaderboards.List(options, (List<PlayerScore> scores, int numscores, PResponse response) =>
		{
			if (response.success)
			{
				if( scores.Count > 0 )
				{
					string allTrialPackageClearCountSum = scores[0].fields["clearCount"].ToString();
					string[] trialPackageClearInfos = allTrialPackageClearCountSum.Split('/');					
					for( int j = 0; j < trialPackageClearInfos.Length - 1; j++ )
					{
						SyncTrialPackageClearInfo(trialPackageClearInfos[j]);
					}
				}
				if( callback != null ) callback(true);
			}
			else
			{
				if( callback != null ) callback(false);
				return;
			}
		});
	}
	
	/// <summary>
	/// The text before ":" names the trial package, and names with no local match are ignored. The
	/// pairs after it are mapped by time as text. A local count is raised only when it is lower
	/// than the server count, so local 2 with server 3 becomes 3, and times the server lacks are
	/// left alone.
	/// </summary>
	void SyncTrialPackageClearInfo(string trialPackageClearInfo)
	{
		Data.Package package = PackageTablesExtentions.GetTrialPackageByName(DataContainer<Root>.Data.packageTables, trialPackageClearInfo.Split(':')[0]);
		if( package == null ) return;
		
		TimeAttack[] timeAttacks = package.timeAttack;
		string[] trialPackageClearCounts = trialPackageClearInfo.Split(':')[1].Split(',');
		Dictionary<string, int> serverTimeAttacks = new Dictionary<string, int>();
		for( int i = 0; i < trialPackageClearCounts.Length - 1; i++ )
		{
			serverTimeAttacks.Add(trialPackageClearCounts[i].Split('=')[0], System.Convert.ToInt32(trialPackageClearCounts[i].Split('=')[1]));
		}
		
		for( int i = 0; i < timeAttacks.Length; i++ )
		{
			if( !serverTimeAttacks.ContainsKey(timeAttacks[i].time.ToString()) )
				continue;
			
			if( timeAttacks[i].record.count == -1 && serverTimeAttacks[timeAttacks[i].time.ToString()] == -1 )
				continue;
			
			if( timeAttacks[i].record.count < serverTimeAttacks[timeAttacks[i].time.ToString()] )
			{
				timeAttacks[i].record.count = serverTimeAttacks[timeAttacks[i].time.ToString()];
				timeAttacks[i].SaveContext();
			}
		}
	}
	
	public void SyncPurchasedInfo(System.Action<bool> callback = null)
	{
		if( string.IsNullOrEmpty(FB.UserId) ) return;
		
		string tableName = "purchase";
		PLeaderboardOptions options = new PLeaderboardOptions()
		{
		    table     = tableName,
			playerid = FB.UserId
		};

		// Each listed id that the wallet lacks, or holds zero of, is granted one unit and the
		// wallet is saved immediately. The empty part after the last comma is skipped.
		Playtomic.Leaderboards.List(options, (List<PlayerScore> scores, int numscores, PResponse response) =>
		{
			if (response.success)
			{
				if( scores.Count > 0 )
				{
					string inventoryItemIds = scores[0].fields["item"].ToString();
					string[] important_item = inventoryItemIds.Split(',');
					for( int i = 0; i < important_item.Length - 1; i++ )
					{
						PriveLio.InventoryItem inventoryItem = PriveLio.Wallet.Get(important_item[i]);
						if( inventoryItem == null || inventoryItem.count == 0 )
						{
							PriveLio.Wallet.Gain(important_item[i], 1);
							PriveLio.Wallet.Save();
						}
					}
				}
				if( callback != null ) callback(true);
			}
			else
			{
				if( callback != null ) callback(false);
				return;
			}
		});
	}
}
