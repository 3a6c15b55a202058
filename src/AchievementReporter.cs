/*
 * Pushes clear and perfect achievement progress to Unity's Social API. It covers per-package
 * achievements and global ones tied to totals summed across packages. SyncSocial starts a
 * coroutine that polls each frame until the local user is authenticated, then runs SyncAchievement
 * followed by the leaderboard sync. Each report sends 100 percent progress, and only a successful
 * callback sets the matching record flag and saves it, so a failed report leaves the flag unset
 * and is tried again on the next sync. Passing isForced re-sends reports even when the flag is
 * already set.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AchievementReporter {
    /// <summary>
    /// An achievement unlocks when the summed count reaches its threshold: with count 10, a
    /// countClear of 12 sends the clear id, while a countPerfect of 8 skips the perfect one. A null
    /// or empty id skips that branch.
    /// </summary>
    public static void ReportProgressGlobal(Data.PackageAchievement achievement, int countClear, int countPerfect, bool isForced) { 
        if (achievement.clear != null && achievement.clear != string.Empty && achievement.count <= countClear ) {
            if(isForced || !achievement.record.isClear) {
                // The id is held in a local that the asynchronous callback captures, so the log
                // names the id that was reported.
                string id = achievement.clear;

                Social.ReportProgress (id, 100, delegate(bool success) {
                    Debug.Log("ReportProgressGlobal clear : " + id + "  Result : " + success.ToString());
                    if( success ) {
                        achievement.record.isClear = true;
                        achievement.SaveContext();
                    }
                    return;
                });
            }
        }
  
        if (achievement.perfect != null && achievement.perfect != string.Empty && achievement.count <= countPerfect ) {
            if(isForced || !achievement.record.isPerfect) {
                string id = achievement.perfect;
                Social.ReportProgress (id, 100, delegate(bool success) {
                    Debug.Log("ReportProgressGlobal perfect : " + id + "  Result : " + success.ToString());
                    if( success ) {
                        achievement.record.isPerfect = true;
                        achievement.SaveContext();
                    }
                    return;
                });
            }
        }
    }

    public static void ReportProgressPackage(Data.Package package, bool isForced) { 
        // Package-level criteria come from the level tables' IsClear and IsPerfect results rather
        // than from counts.
        if (package.clear != null && package.clear != string.Empty && package.levelTables.IsClear()) {
            if(isForced || !package.record.isClear) {
                string id = package.clear;
                Social.ReportProgress (id, 100, delegate(bool success) {
                    Debug.Log("ReportProgressPackage clear : " + id + "  Result : " + success.ToString());
                    if( success ) {
                        package.record.isClear = true;
                        package.SaveContext();
                    }
                    return;
                });
            }
        }
  
        if (package.perfect != null && package.perfect != string.Empty && package.levelTables.IsPerfect()) {
            if(isForced || !package.record.isPerfect) {
                string id = package.perfect;
                Social.ReportProgress (id, 100, delegate(bool success) {
                    Debug.Log("ReportProgressPackage perfect : " + id + "  Result : " + success.ToString());
                    if( success ) {
                        package.record.isPerfect = true;
                        package.SaveContext();
                    }
                    return;
                });
            }
        }
    }

    public static void SyncAchievement(bool isForced) {
        int countClear = 0;
        int countPerfect = 0;
        // Totals are accumulated from each package's record before any global achievement is
        // checked, and each package's own achievements are reported along the way.
        foreach (Data.Package package in DataContainer<Data.Root>.Data.packageTables.packages) {
            countClear += package.record.countClear;
            countPerfect += package.record.countPerfect;
            AchievementReporter.ReportProgressPackage(package, isForced);
        }
        
        // With no global achievements, only the package reports above are sent.
        if (DataContainer<Data.Root>.Data.packageTables.achievements == null || DataContainer<Data.Root>.Data.packageTables.achievements.Length <= 0)
            return;
        
        foreach (Data.PackageAchievement achievement in DataContainer<Data.Root>.Data.packageTables.achievements) {
            AchievementReporter.ReportProgressGlobal(achievement, countClear, countPerfect, isForced);
        }
    }

    public static void SyncSocial(bool isForced, Action funcEnd) {
        // funcEnd is handed to SafeCallback right after the coroutine starts, without waiting for
        // authentication or the reports.
        TaskManager.StartCoroutine(coSyncSocial(isForced)) ;
        PriveLio.Platform.SafeCallback( funcEnd );
    }
    
    private static IEnumerator coSyncSocial(bool isForced) {
        while( !Social.localUser.authenticated ) {
            yield return 0;
        }
        
        SyncAchievement(isForced);
        LeaderBoardReporter.SyncLeaderBoard();
    }
}
