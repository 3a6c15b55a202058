using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PriveLio;
using PriveLio.SocialAPI;
using PriveLio.Game.Plugin;
using PriveLio.Store;
using PriveLio.Diagnostics;

public class PlatformTest : MonoBehaviour {
	
	public GameObject quad;
	
	void Awake() {
		Debugger.Application.RegisterLogCallback(logHandler, true);	
		Debug.Log("PlatformTest.Awake : "+Time.realtimeSinceStartup);
	}
	
	void Start() {
		Debug.Log("PlatformTest.Start : "+Time.realtimeSinceStartup);
		Platform.InitSocialPlatform(false, delegate( bool success ) {
			Debug.Log("Authentication Success:"+success);
		});
	}
	
	void Update () 
	{
	}
	
	void logHandler(string logString , string stackTrace, LogType type) {
		DebugStreamer.message = (Time.time+":"+type.ToString()+"] "+logString+"\n");
	}
	
	void OnGUI () {
		float p=150;
		GUI.BeginGroup(new Rect(Screen.width-p, 0, p, 800));
		
		if(GUILayout.Button("SystemAlert")) {
			Platform.SystemAlert("title", "msg", "ok", "cancel", delegate ( bool ok ) {
				Debug.Log("SystemAlert : "+ok);
			});
		}
		if(GUILayout.Button("Take a photo")) {
			
			Context.Etcetera.TakePhoto(delegate ( Texture2D photo ) {
				if(photo!=null) {
					Debug.Log("Photo : "+photo.width+" / "+photo.height);
					quad.renderer.sharedMaterial.mainTexture = photo;
					quad.SetActive(true);
				}
			});
		}		
		if(GUILayout.Button("Photo Chooser")) {
			
			Context.Etcetera.ChoosePhotoAlbum(delegate ( Texture2D photo ) {
				if(photo!=null) {
					Debug.Log("Photo : "+photo.width+" / "+photo.height);
					quad.renderer.sharedMaterial.mainTexture = photo;
					quad.SetActive(true);
				}
			});
		}	
		if(GUILayout.Button("CrossPromotion")) {
#if UNITY_IPHONE
			PoweruiManager.OpenURL(PoweruiManager.bannerURL, "banner", false);
#elif UNITY_ANDROID
			PoweruiManager.OpenURL(PoweruiManager.bannerAndroidURL, "banner", false);
#endif
		}
		if(GUILayout.Button("CrossPromotionInterstital")) {
#if UNITY_IPHONE
			PoweruiManager.OpenURL(PoweruiManager.interstitialURL, "interstitial", false);
#elif UNITY_ANDROID
			PoweruiManager.OpenURL(PoweruiManager.interstitialAndroidURL, "interstitial", false);
#endif		
		}
		if(GUILayout.Button("notice")) {
#if UNITY_IPHONE
			PoweruiManager.OpenURL(PoweruiManager.noticeURL, "notice", false);
#elif UNITY_ANDROID
			PoweruiManager.OpenURL(PoweruiManager.noticeAndroidURL, "notice", false);
#endif
		}		
		if(GUILayout.Button("qna")) {
			PoweruiManager.OpenURL(PoweruiManager.qnaURL, "qna", false);
		}	
		if(GUILayout.Button("coupon")) {
			PoweruiManager.OpenURL(PoweruiManager.couponURL, "coupon", false);
		}	
		if(GUILayout.Button("leaderboard")) {
#if UNITY_IPHONE
			PoweruiManager.OpenURL(PoweruiManager.leaderboardURL, "leaderboard", false);
#elif UNITY_ANDROID
			PoweruiManager.OpenURL(PoweruiManager.leaderboardAndroidURL, "leaderboard", false);
#endif
		}	
		
		if(GUILayout.Button("Playtomic Load Variable")) {
			PlaytomicCloud.LoadGameVariable("adinterstitial", delegate ( object result ) {
				if(result!=null) {
					Debug.Log(result.GetType().FullName);
					Debug.Log(result.ToString());
				}
			});
		}
		if(GUILayout.Button("Playtomic Save")) {
			
			PlaytomicCloud.SaveUserDataToCloud(delegate ( bool success ) {
				Debug.Log("PlaytomicCloud.SaveUserDataToCloud : "+success);
			});
		}
		if(GUILayout.Button("Playtomic Load")) {
			PlaytomicCloud.LoadUserDataFromCloud(delegate ( bool success ) {
					Debug.Log("PlaytomicCloud.LoadUserDataFromCloud: "+success);
			});
		}
		if(GUILayout.Button("Leaderboard")) {
			Platform.ShowLeaderboardUI(null);
		}
		if(GUILayout.Button("Achievement")) {
			Platform.ShowAchievementUI(null);
		}
		if(GUILayout.Button("KakaoAvail?")) {
			Debug.Log("KakaoAvail:"+Kakao.IsAvailable());
		}
		if(GUILayout.Button("KakaoLink")) {
			Kakao.SendURL("http://www.gamestudio.example","Try This");			
		}
		if(GUILayout.Button("KakaoApp")) {
			Kakao.SendAppLink("http://www.gamestudio.example","Try This");			
		}
		if(GUILayout.Button("Create Banner")) {
#if UNITY_IPHONE
			AdMobHelper.CreateBanner(true, false);
#endif		
		}
		if(GUILayout.Button("Destroy Banner")) {
#if UNITY_IPHONE
			AdMobHelper.DestroyBanner(false);
#elif UNITY_ANDROID
			AdMobHelper.SetBannerVisibility(false);
#endif
		}		
		if(GUILayout.Button("Interstitial Banner")) {
			AdMobHelper.LoadInterstitial(delegate ( bool success ) {
				if(success) {
					AdMobHelper.ShowInterstitial(delegate() {
						Debug.Log("interstital ad closed");
					});
				}
			});
		}
		
		if(GUILayout.Button("Banner Height In Pixel")) {
			Debug.Log("GetBannerHeightInPixel: "+AdMobHelper.GetBannerHeightInPixel());
		}	
		
		if(GUILayout.Button("Flurry LogEvent")) {
			string eventName = "Test_Event";
			Dictionary<string,string> param = new Dictionary<string,string>();
			param.Add("param1","value1");
			param.Add("param2","value2");
			FlurryHelper.logEvent(eventName, param, false);
			
			eventName = "Test_Event_Timed";
			param = new Dictionary<string,string>();
			param.Add("param3","value3");
			param.Add("param4","value4");
			FlurryHelper.logEvent(eventName, param, true);
			
		}		
		if(GUILayout.Button("Flurry LogError")) {
			FlurryHelper.logError("Flurry ErrorLog Test", "this is a message");
		}
		
		if(GUILayout.Button("IsRich?")) {
			Debug.Log("UncleBill.IsRich? "+UncleBill.IsRich);
		}
		
		if(GUILayout.Button("Random Purchase")) {
			ShopItem[] shopItems = Context.UncleBill.shopItems;
			ShopItem item = shopItems[UnityEngine.Random.Range(0,shopItems.Length)];
			Debug.Log("UncleBill.AskForBuy Item : "+item.id);
			UncleBill.AskForBuy(item.GetPriceID(), item.consumable, delegate(bool success) {
				Debug.Log("UncleBill.AskForBuy Item : "+item.id+"  Result:"+success);
			});
		}			
		
		if(GUILayout.Button("Facebook Login")) {
			FB.Login("email", delegate(FBResult result) {
				// Check to see the user is logged in and display the profile of their account
				if(FB.IsLoggedIn) {
					Debug.Log(FB.UserId);
				} else { 
					Debug.Log("User cancelled login");
				}
			});
		}		
		
		if(GUILayout.Button("Facebook Post Screen Capture")) {
			StartCoroutine(TakeScreenshot());
		}
		if(GUILayout.Button("Facebook Send Request")) {
			FB.AppRequest(
						"Friend Smash is smashing! Check it out.",
						(string[])null,
						string.Empty,
						(string[])null,
						null,
						string.Empty,
						string.Empty, null);	
		}		

		if(GUILayout.Button("Facebook Like this game")) {
			Boaster.FacebookLikePage("https://www.facebook.com/ExampleGamePage", delegate(bool success) {
					Debug.Log("like result : "+success);
			});
		}
		
		GUI.EndGroup();	
	}
	
	private IEnumerator TakeScreenshot(){
	    yield return new WaitForEndOfFrame();
	    
	    var width = Screen.width;
    	var height = Screen.height;
	    var tex = new Texture2D( width, height, TextureFormat.RGB24, false );
	    // Read screen contents into the texture
	    tex.ReadPixels( new Rect(0f, 0f, width , height), 0, 0 );
	    tex.Apply();
	
	    byte[] screenshot = tex.EncodeToPNG();
	    Destroy(tex);
		
	    var wwwForm = new WWWForm();
		wwwForm.AddBinaryData("image", screenshot, "InteractiveConsole.png");
	
		FB.API("me/photos", Facebook.HttpMethod.POST, LogCallback, wwwForm); 
	}
	
	private void LogCallback(FBResult response) {
		Debug.Log(response.Text);
	}
	
	
}
