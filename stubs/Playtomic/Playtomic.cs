// Stands in for the Playtomic game server's leaderboards: an in-memory store, cleared on Engine.onReset.
// Save keeps one score per table and player (allowduplicates true adds another); List answers a table's
// scores, those of options.playerid when it is set. GameVars answers the variables the server is set up with
// (GameVars.vars, none unless set). Every call answers success.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PDictionary:Dictionary<string,object>{
	public PDictionary(){}
	public PDictionary(IDictionary<string,object> from):base(from){}
}

public class PlayerScore{
	public string playername;
	public string playerid;
	public long points;
	public string table;
	public PDictionary fields=new PDictionary();
	public bool allowduplicates;
	
	public PlayerScore Copy(){
		PlayerScore copy=(PlayerScore)MemberwiseClone();
		copy.fields=new PDictionary(fields);
		return copy;
	}
}

public class PLeaderboardOptions{
	public string table;
	public string playerid;
}

public class PResponse{
	public bool success;
	public int errorcode;
}

public static class Playtomic{
	
	public static class Leaderboards{
		
		static readonly List<PlayerScore> scores=new List<PlayerScore>();
		
		static Leaderboards(){
			Engine.onReset+=scores.Clear;
		}
		
		public static void Save(PlayerScore score,Action<PResponse> callback){
			if(!score.allowduplicates){
				scores.RemoveAll(s=>s.table==score.table && s.playerid==score.playerid);
			}
			scores.Add(score.Copy());
			if(callback!=null){
				callback(new PResponse{success=true});
			}
		}
		
		public static void List(PLeaderboardOptions options,Action<List<PlayerScore>,int,PResponse> callback){
			List<PlayerScore> found=scores.FindAll(s=>s.table==options.table
				&& (string.IsNullOrEmpty(options.playerid) || s.playerid==options.playerid)).ConvertAll(s=>s.Copy());
			callback(found,found.Count,new PResponse{success=true});
		}
		
	}
	
	public static class GameVars{
		
		public static readonly Dictionary<string,object> vars=new Dictionary<string,object>();
		
		static GameVars(){
			Engine.onReset+=vars.Clear;
		}
		
		public static void Load(Action<Dictionary<string,object>,PResponse> callback){
			callback(new Dictionary<string,object>(vars),new PResponse{success=true});
		}
		
	}
	
}
