// Stands in for the app's native plugin: bundle version and identifier (set from the app's settings), music and URL checks.
public static class NativeInterface{
	
	public static string bundleVersion="1.0";
	public static string bundleIdentifier="com.example.game";
	
	public static string GetBundleVersion(){
		return bundleVersion;
	}
	
	public static string GetBundleIdentifier(){
		return bundleIdentifier;
	}
	
	/// <summary>No other app plays music here.</summary>
	public static bool IsMusicPlaying(){
		return false;
	}
	
	/// <summary>No other app (such as KakaoTalk) is installed to open the URL.</summary>
	public static bool CanOpenURL(string url){
		return false;
	}
	
}
