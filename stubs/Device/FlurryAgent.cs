// Stands in for the Flurry analytics SDK: events are recorded in a list (cleared on Engine.onReset); errors are dropped.
using System.Collections.Generic;
using UnityEngine;

public static class FlurryAgent{
	
	public static readonly List<(string name,Dictionary<string,string> parameters,bool timed)> events=
		new List<(string,Dictionary<string,string>,bool)>();
	
	static FlurryAgent(){
		Engine.onReset+=delegate(){
			events.Clear();
		};
	}
	
	public static void LogEvent(string name,IDictionary<string,string> parameters=null,bool timed=false){
		events.Add((name,parameters==null?new Dictionary<string,string>():new Dictionary<string,string>(parameters),timed));
	}
	
	public static void LogError(string id,string message){
	}
	
}
