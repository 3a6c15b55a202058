// Stands in for the Facebook SDK (FB, FBResult, Facebook.HttpMethod): a local sign-in service.
// Login signs in one local user: FB.userId / FB.userName, by default the environment variables
// FB_USER_ID / FB_USER_NAME or "100000000000001" / "Local User" (first and last name split at the first space).
// API answers "me?fields=..." with that user's requested fields (id, name, first_name, last_name, picture),
// "me/photos" POST with a new photo id; AppRequest answers a new request id.
// The sign-in is kept on the device (PlayerPrefs key "FB.session", as the SDK keeps its token) until Logout;
// records are cleared on Engine.onReset; the settings stay.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Facebook{
	public enum HttpMethod{ GET, POST }
}

public delegate void FacebookDelegate(FBResult result);

public class FBResult{
	/// <summary>The answer's JSON; empty when Error is set.</summary>
	public string Text;
	public string Error;
	
	public FBResult(string text,string error=null){
		Text=text;
		Error=error;
	}
}

public static class FB{
	
	public static string userId=Environment.GetEnvironmentVariable("FB_USER_ID") ?? "100000000000001";
	public static string userName=Environment.GetEnvironmentVariable("FB_USER_NAME") ?? "Local User";
	static int photoCount, requestCount;
	
	static FB(){
		Engine.onReset+=delegate(){
			photoCount=0;
			requestCount=0;
		};
	}
	
	public static bool IsLoggedIn{ get{ return UserId!=string.Empty; } }
	public static string UserId{ get{ return PlayerPrefs.GetString("FB.session",string.Empty); } }
	
	public static void Login(string scope,FacebookDelegate callback=null){
		PlayerPrefs.SetString("FB.session",userId);
		PlayerPrefs.Save();
		Answer(callback,new Dictionary<string,object>{{"is_logged_in",true},{"user_id",userId}});
	}
	
	public static void Logout(){
		PlayerPrefs.DeleteKey("FB.session");
		PlayerPrefs.Save();
	}
	
	public static void API(string query,Facebook.HttpMethod method,FacebookDelegate callback,WWWForm formData=null){
		string[] parts=query.Split('?');
		if(!IsLoggedIn){
			Fail(callback,"not logged in");
		}else if(parts[0]=="me" && method==Facebook.HttpMethod.GET){
			int space=userName.IndexOf(' ');
			Dictionary<string,object> user=new Dictionary<string,object>{
				{"id",userId},
				{"name",userName},
				{"first_name",space<0?userName:userName.Substring(0,space)},
				{"last_name",space<0?string.Empty:userName.Substring(space+1)},
				{"picture",new Dictionary<string,object>{{"data",new Dictionary<string,object>{
					{"url",string.Empty},{"is_silhouette",true}}}}}
			};
			string fields=parts.Length>1 && parts[1].StartsWith("fields=")?parts[1].Substring(7):"id,name";
			Dictionary<string,object> answer=new Dictionary<string,object>();
			foreach(string field in fields.Split(',')){
				if(user.ContainsKey(field)){
					answer[field]=user[field];
				}
			}
			Answer(callback,answer);
		}else if(parts[0]=="me/photos" && method==Facebook.HttpMethod.POST){
			Answer(callback,new Dictionary<string,object>{{"id",(++photoCount).ToString()}});
		}else{
			Fail(callback,"unsupported request: "+query);
		}
	}
	
	public static void AppRequest(string message,string[] to=null,string filters="",string[] excludeIds=null,
		int? maxRecipients=null,string data="",string title="",FacebookDelegate callback=null){
		Answer(callback,new Dictionary<string,object>{{"request",(++requestCount).ToString()},{"to",to ?? new string[0]}});
	}
	
	static void Answer(FacebookDelegate callback,object answer){
		if(callback!=null){
			callback(new FBResult(JsonSerializer.Serialize(answer)));
		}
	}
	
	static void Fail(FacebookDelegate callback,string error){
		if(callback!=null){
			callback(new FBResult(string.Empty,error));
		}
	}
	
}
