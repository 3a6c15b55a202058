using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
#if UNITY_64
using System.Numerics;
#endif
using PriveLio;

namespace PriveLio.SocialAPI {
	public static class Kakao
	{
		private const string customURLScheme = "kakaolink";
		
		public static bool IsAvailable()
		{
			return NativeInterface.CanOpenURL(customURLScheme+":");
		}
		
        // For sending URL
		public static void SendURL(string URL, string message)
		{
			var dict = new Dictionary<string, string>();
			dict["msg"] = message;
			dict["url"] = URL;
	        dict["type"] ="link";
			
			OpenKakaoLinkWithParams(dict);
		}
		
        // For sending AppLink
        public static void SendAppLink(string URL, string message)
        {
            var dict = new Dictionary<string, string>();
            
            dict["msg"] = message;
            dict["url"] = URL;
            
            // add appname.
            dict["appname"] = Platform.Info.appName;
            
            // meta info
            ArrayList modemList = new ArrayList();
            
            // ios mode
            Hashtable ios = new Hashtable();
            ios["os"] = "ios";
            ios["devicetype"] = (BMTool.IsTablet()) ? "pad" : "phone";
            ios["intallurl"] = "https://itunes.apple.com/app/id"+Platform.Info.storeKey+"?mt=8";
            ios["excuteurl"] = "example://example";
			modemList.Add(ios);
            
            // android mode
            Hashtable android = new Hashtable();
            android["os"] = "android";
            android["devicetype"] = (BMTool.IsTablet()) ? "pad" : "phone";
            android["intallurl"] = "market://details?id="+NativeInterface.GetBundleIdentifier();
            android["excuteurl"] = "example://example";
			modemList.Add(android);
			
            Hashtable metaInfo = new Hashtable();
            metaInfo["metainfo"] = modemList;
			dict["metainfo"] = MiniJSON.jsonEncode(metaInfo);
           
	        dict["type"] = "app";
			
			OpenKakaoLinkWithParams(dict);
        }		
		
        // application url generate and open
		private static void OpenKakaoLinkWithParams(Dictionary<string, string> dict)
		{
			dict["appid"] = NativeInterface.GetBundleIdentifier();
			dict["appver"] = NativeInterface.GetBundleVersion();
			dict["apiver"] = "2.0";
			
			
			string url = "kakaolink://sendurl?";
			foreach( KeyValuePair<string, string> kvp in dict ) {
				url += kvp.Key + "="+WWW.EscapeURL(kvp.Value)+"&";
			}
			url = url.TrimEnd('&');
			Application.OpenURL(url);
		}
    }

}
