// Stands in for the Playtomic game server's leaderboards and GameVars: a store in memory, cleared on Engine.onReset;
// when the environment variable PLAYTOMIC_DATA names a file, the store is that JSON file
// ({"scores":[...],"vars":{...}}), read at first use and written on each Save, so it outlives the start.
// Save keeps one score per table and player (allowduplicates true adds another); List answers a table's
// scores, those of options.playerid when it is set. GameVars answers the variables the server is set up with
// (GameVars.vars: the file's "vars", none in memory unless set). Every call answers success.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
	
	static bool loaded;
	
	static Playtomic(){
		Engine.onReset+=()=>loaded=false;
	}
	
	// The file's scores and variables, read at the first use after a reset.
	static void Load(){
		if(loaded){
			return;
		}
		loaded=true;
		string file=Environment.GetEnvironmentVariable("PLAYTOMIC_DATA");
		if(string.IsNullOrEmpty(file) || !File.Exists(file)){
			return;
		}
		Hashtable store=(Hashtable)MiniJSON.jsonDecode(File.ReadAllText(file));
		foreach(Hashtable s in (ArrayList)store["scores"] ?? new ArrayList()){
			Leaderboards.scores.Add(new PlayerScore{
				playername=(string)s["playername"],playerid=(string)s["playerid"],points=Convert.ToInt64(s["points"]),table=(string)s["table"],
				fields=new PDictionary(((Hashtable)s["fields"]).Cast<DictionaryEntry>().ToDictionary(f=>(string)f.Key,f=>f.Value)),
				allowduplicates=(bool)s["allowduplicates"]
			});
		}
		foreach(DictionaryEntry v in (Hashtable)store["vars"] ?? new Hashtable()){
			GameVars.vars[(string)v.Key]=v.Value;
		}
	}
	
	static void Write(){
		string file=Environment.GetEnvironmentVariable("PLAYTOMIC_DATA");
		if(string.IsNullOrEmpty(file)){
			return;
		}
		ArrayList scores=new ArrayList();
		foreach(PlayerScore s in Leaderboards.scores){
			scores.Add(new Hashtable{{"playername",s.playername},{"playerid",s.playerid},{"points",s.points},{"table",s.table},{"fields",s.fields},{"allowduplicates",s.allowduplicates}});
		}
		File.WriteAllText(file,MiniJSON.jsonEncode(new Hashtable{{"scores",scores},{"vars",GameVars.vars}}));
	}
	
	public static class Leaderboards{
		
		internal static readonly List<PlayerScore> scores=new List<PlayerScore>();
		
		static Leaderboards(){
			Engine.onReset+=scores.Clear;
		}
		
		public static void Save(PlayerScore score,Action<PResponse> callback){
			Load();
			if(!score.allowduplicates){
				scores.RemoveAll(s=>s.table==score.table && s.playerid==score.playerid);
			}
			scores.Add(score.Copy());
			Write();
			if(callback!=null){
				callback(new PResponse{success=true});
			}
		}
		
		public static void List(PLeaderboardOptions options,Action<List<PlayerScore>,int,PResponse> callback){
			Load();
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
			Playtomic.Load();
			callback(new Dictionary<string,object>(vars),new PResponse{success=true});
		}
		
	}
	
}
