/*
 * Reports the total star count from the data root as the score on the first configured
 * leaderboard.
 */
using UnityEngine;

public class LeaderBoardReporter {
    public static void Report(int totalStars) {
        // Skips silently when the user is not signed in or when the leaderboard id is null or
        // empty; a failed report is not logged.
        if (!Social.localUser.authenticated)
            return;
        
        string id = PriveLio.Context.SocialPlatformBase.leaderboards[0].id;
        if( !string.IsNullOrEmpty(id) ) {
            Social.ReportScore(totalStars, id, delegate(bool success) {
                if(success) {
                    Debug.Log("LeaderBoard ReportScore Success.");
                }
            });
        }
    }
    
    public static void SyncLeaderBoard() {
        LeaderBoardReporter.Report( DataContainer<Data.Root>.Data.GetTotalStars() );
    }
}
