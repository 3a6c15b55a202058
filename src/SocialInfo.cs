/*
 * Builds share messages from a caret-separated text table loaded from Resources and hands them to
 * the platform share call. The shareInfo property loads the table on first access and caches it in
 * _shareInfo. ShowShare logs the event, picks the content row whose id contains the source, fills
 * the # placeholders and appends a store link.
 */
using UnityEngine;
using System;
using System.Collections.Generic;  

using System.IO;

public static class SocialInfo
{
	public static ShareInfo _shareInfo ;

	public static void ShowShare( string[] param, string source = "unknown", string where = "result")
	{	
		PriveLio.FlurryLogSender.Log( string.Format( "BMLog_Share_{0}" , source ) );

		// An unmatched source is still logged above, but no share is shown.
		int  idx = GetIdx( source);
		if( idx < 0) return;
		string androidLink = null;
		
		string subject = null;
		string message = null;

		// Amazon store builds get the Amazon link; every other store type gets androidLink.
		if( PriveLio.Context.UncleBill.storeType == PriveLio.PlatformContext.StoreType.AmazonStore) {
			androidLink = shareInfo.amazonLink;
		}else {
			androidLink = shareInfo.androidLink;
		}
		subject = shareInfo.contentShares[ idx].title;
		message = shareInfo.contentShares[ idx].message;

		// Turns literal backslash-n sequences from the table text into real line breaks.
		message = message.Replace( "\\n", "\n");
		
		for( int i =0; i < param.Length; i++){
			// Example: the message "Scored #0 in #1" with param {"120","Bridge"} becomes "Scored
			// 120 in Bridge".
			message = message.Replace( ("#" + i), param[ i].ToString());
		}

		message = string.Format( "{0} {1}", message, androidLink);
		
		Debug.Log( "title : " + subject + ".... message : " + message);
		PriveLio.Context.Etcetera.ShowShare(  subject, message);
	}

	public static void test()
	{
		Debug.Log("social import txt : " + shareInfo.androidLink);

	}

	public static int GetIdx( string id)
	{	
		for( int i = 0; i < shareInfo.contentShares.Count; i++)
		{
			string _id = shareInfo.contentShares[ i].id;
			// This is a substring match and the first row wins, so a source that appears inside
			// several ids picks the earliest row.
			if( _id.Contains( id)){
				return i;
			}
		}

		return -1;
	}

	public static ShareInfo LoadShareInfo()
	{
		
		TextAsset tAsset = (TextAsset)Resources.Load( "shareTable");
		StringReader sr = new StringReader( tAsset.text);	
		
		ShareInfo shareInfo = new ShareInfo();
		string line = sr.ReadLine();
		// The do-while uses the first line before any null check, so the table needs at least one
		// line. A row whose first field contains "Link" supplies the Android, iOS and Amazon links
		// from fields 1 to 3. Any other row is read as id, title and message.
		do{
			string[] infos = line.Split( '^');
			if( infos[ 0].Contains( "Link")){
				shareInfo.androidLink =  infos[ 1].Trim();			
				shareInfo.iosLink =  infos[ 2].Trim();			
				shareInfo.amazonLink =  infos[ 3].Trim();			
			}else {
				shareInfo.contentShares.Add( new ShareInfo.ContentShare( infos[ 0], infos[ 1], infos[ 2] ));
			}
			
			line = sr.ReadLine();	
		}while( line != null);

		return shareInfo;
	}
	
	public static ShareInfo shareInfo{
		get{
			if( _shareInfo == null )
			{
				_shareInfo = LoadShareInfo();
			}
			return _shareInfo;
		}

		set{
			_shareInfo = value;			
		}
	}
}

public class ShareInfo
{
	public string androidLink;
	public string iosLink;
	public string amazonLink;
	public List< ContentShare> contentShares;
	
	public ShareInfo(){
		contentShares = new List< ContentShare>();
	}
	
	public class ContentShare
	{
		public string id;
		public string title;
		public string message;
		
		public ContentShare( string _id, string _title, string _message)
		{
			id = _id;
			title = _title;
			message = _message;
		}
	}
}
