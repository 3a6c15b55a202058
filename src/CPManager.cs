/*
 * Coordinates cross-promotion content through static state, running its coroutines on the
 * singleton instance. The dialog flow runs at most once per 24 hours, tracked in PlayerPrefs. It
 * sends the app id, device id, bundle version, store and locale as a query, then shows a native
 * alert built from the first JSON entry. In the icon flow, each CPIconManager registers through
 * OpenCPIcon, and ShowCPIcon fetches the icon list. Each entry with a clickUrl goes to the
 * earliest registered icon still waiting. Icons must therefore register before the response is
 * parsed; entries left over after every icon is used are dropped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PriveLio;

public class CPManager : SingletonMonoBehaviour<CPManager> 
{
	public static CPManager instance;
	public static string cpDialogURL = "https://support.example/support/cross_promotion/cross_promotion_alert.php";
	public static string cpIconURL = "https://support.example/support/cross_promotion/cross_promotion_iconad.php";
	/// <summary>
	/// Refreshed from PlayerPrefs on every IsCPDialogShowTime call.
	/// </summary>
	public static System.DateTime cPDialogLastShowed;
	
	public static int count = 0;
	
	// List of Cross Promotion Icons
	public static List<GameObject> iconGOList = new List<GameObject>();
	public static List<Hashtable> iconADList = new List<Hashtable>();
	
	/// <summary>
	/// Set only after a parsed array arrives, so a failed request leaves ShowCPIcon free to try
	/// again.
	/// </summary>
	private static bool isDisplayADComplete = false;
	
    // Open Cross Promotion Dialog
	public static void OpenCPDialog(){
		if (IsCPDialogShowTime()) {
			Dictionary<string, string> postData = new Dictionary<string, string>();
			postData.Add("publickey", string.Format("{0}",Context.BMPlatform.appID));
			postData.Add("uuid", string.Format("{0}", SystemInfo.deviceUniqueIdentifier));
			postData.Add("version", string.Format("{0}",NativeInterface.GetBundleVersion()));
			postData.Add("store", string.Format("{0}",Context.BMPlatform.storeType.ToString()));
			postData.Add("locale", string.Format("{0}",GetApplicationSystemLanguage().ToString()));
			
			string url = cpDialogURL + "?data=" + WWWPriveLio.GetParametar(postData);
			// A static method cannot start a coroutine itself, so the request runs on the
			// singleton instance.
			SingletonMonoBehaviour<CPManager>.Instance.StartCoroutine(WaitForCPDialogRequest(url));
		}
	}
	
    // Return True if SHOW TIME is finished
	public static bool IsCPDialogShowTime() {
		if (PlayerPrefs.HasKey("cPDialogLastShowed")) {
			// The stored string comes from a culture-dependent DateTime ToString, and a value it
			// cannot parse throws a FormatException.
			cPDialogLastShowed = System.DateTime.Parse(PlayerPrefs.GetString("cPDialogLastShowed"));
			// Example: last shown at 10:00, now 11:00 the next day, which is 25 hours, so the
			// dialog is due; exactly 24 hours is not yet due.
			if ((System.DateTime.UtcNow - cPDialogLastShowed).TotalHours > 24) {
				return true;
			} else {
				return false;
			}
		} else {
			// With no record, as on first launch, the dialog is always due.
			return true;
		}
	}
	
    // Add Cross Promotion Icon in List
	public static void OpenCPIcon(GameObject iconGO){
		iconGOList.Add(iconGO);
	}
	
    // Get Android Language as SystemLanguage enum
    static SystemLanguage GetApplicationSystemLanguage() {
	    using (var javaLocale = new AndroidJavaClass("java/util/Locale"))
	    using (var defaultLocale = javaLocale.CallStatic<AndroidJavaObject>("getDefault"))
	    using (var us = javaLocale.GetStatic<AndroidJavaObject>("US"))
	    {
	        // The language name comes back in English, such as "Korean", and is then matched
	        // against the SystemLanguage names; any name with no match falls back to English.
	        var systemLanguage = defaultLocale.Call<string>("getDisplayLanguage", us);
	        SystemLanguage language;
			try {
	            language = (SystemLanguage)System.Enum.Parse(typeof(SystemLanguage), systemLanguage);
	        }catch {
	            language = SystemLanguage.English;
	        }
			return language;
		}
	}
    
	// Wait For Cross Promotion Dialog Request 
	// If received data is available, show Cross Promotion Dialog
	private static IEnumerator WaitForCPDialogRequest(string url){
		WWW www = new WWW(url);
		yield return www;
		if (www.error == null &&  www.text != string.Empty) {
			ArrayList item = MiniJSON.jsonDecode(www.text) as ArrayList;
			
			// Only the first entry of the array is used for the dialog.
			if( item != null && item.Count > 0 ) {
				Hashtable response = (Hashtable)item[0];
				
                // Displays native dialog box using parameter
				if (response.ContainsKey("clickUrl") && response["title"] != null && response["coment"] != null && response["clickUrl"] != null) {
					PriveLio.Platform.SystemAlert( response["title"].ToString(),response["coment"].ToString(),"ok","cancel",(bool ok)=>{
						if (ok == true){
							Application.OpenURL(WWW.UnEscapeURL(response["clickUrl"].ToString()));
						}
					});
 					// The time is recorded when the alert is shown, whichever button is pressed,
 					// and the 24-hour wait starts from it.
 					PlayerPrefs.SetString("cPDialogLastShowed", System.DateTime.UtcNow.ToString());
				}
			}
		}
		else {
			Debug.Log("Empty OR WWW Error: "+www.error);
		}
	}
	
	// Wait For Cross Promotion Icon Request
	// If received data is available, show Cross Promotion Icon
	private static IEnumerator WaitForCPIconRequest(){
		
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("publickey", string.Format("{0}",Context.BMPlatform.appID));
		dic.Add("uuid", string.Format("{0}", SystemInfo.deviceUniqueIdentifier));
		dic.Add("version", string.Format("{0}",NativeInterface.GetBundleVersion()));
		dic.Add("store", string.Format("{0}",Context.BMPlatform.storeType.ToString()));
		dic.Add("locale", string.Format("{0}",GetApplicationSystemLanguage().ToString()));
		
		string url = cpIconURL + "?data=" + WWWPriveLio.GetParametar(dic);
		WWW www = new WWW(url);
		yield return www;
		if (www.error == null &&  www.text != string.Empty) {
			ArrayList item = MiniJSON.jsonDecode(www.text) as ArrayList;
			
			// Even an empty array counts as complete and stops further fetches.
			if( item != null ) {
				IconADJsonParser(item);
				isDisplayADComplete = true;
			}
		}
		else {
			Debug.Log("Empty OR WWW Error: "+www.error);
		}
	}
	
    // Cross Promotion Icon Parser using ADIcon Json
	private static void IconADJsonParser(ArrayList items)
	{		
		for (int i=0; i < items.Count; i++)
		{
			Hashtable child = (Hashtable)items[i];						
			if (child != null)
			{
				// Entries without clickUrl are skipped and do not use up an icon.
				if (child.ContainsKey("clickUrl"))
				{	
					MakeCPIcon(child);
				}
			}
		}
		iconADList.Clear();
	}
	
    // Make a Cross Promotion Icon using child data
	private static void MakeCPIcon(Hashtable response)
	{
		// Icons are filled first-in first-out; with three entries and two icons, the third entry
		// is discarded.
		if(iconGOList.Count > 0)
		{
			iconGOList[0].SendMessage("SetCPIcon",response,SendMessageOptions.DontRequireReceiver);
			// Removing the icon ensures that each one receives at most one response.
			iconGOList.Remove(iconGOList[0]);
		}
	}
	
    // Set Cross Promotion Icon
	private static void SetIconAD(GameObject go)
	{
		if(iconADList.Count>0)
		{
			go.SendMessage("SetCPIcon",iconADList[0],SendMessageOptions.DontRequireReceiver);
			iconADList.Remove(iconADList[0]);
		}
	}
	
    // Open Cross Promotion Icon
	public static void ShowCPIcon () {
		if(!isDisplayADComplete){
			SingletonMonoBehaviour<CPManager>.Instance.StartCoroutine(WaitForCPIconRequest());
		}
	}
}
