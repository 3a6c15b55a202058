/*
 * Boots the app. Awake sets up the social platform (a PlayerPrefs-backed one in the editor), then
 * Platform, then PackageHelper. Start applies the saved theme and the scene and input settings,
 * opens the tutorial or intro scene, and shows a banner ad. A wallet callback registered in Start
 * removes the banner when a non-consumable item changes while UncleBill.IsRich holds.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.PPrefs;
using PriveLio;
using Data;
using PriveLio.Store;

public class Director : MonoBehaviour {
	public AudioClip buttonPressSound;

	void Awake() {
		if(Application.isEditor)
			Social.Active = Singleton<PPrefsSocialPlatform>.Instance;

		Platform.Init();
		
		PackageHelper.Init(Context.BMPlatform.appID);
	}

	void Start () {
		Application.targetFrameRate = 60;

		//Theme
		string themeName = PlayerPrefs.GetString("themeName", "Black");
		// Only the first letter is upper-cased, so a saved "black" becomes "Black"; a name the
		// theme helper does not know falls back to "Black".
		themeName = char.ToUpper(themeName[0]) + themeName.Substring(1);
		if(BMThemeHelper.ContainsTheme(themeName)) {
			BMThemeHelper.ThemeName = themeName;
		}
		else {
			BMThemeHelper.ThemeName = "Black";
		}

		Scene.allowOverLap = false;
		Scene.SceneChangeTime = 0.6f;
		Input.multiTouchEnabled = false;
		Scene.EnableAndroidEscapeEvent = true;

		Wallet.itemChangedCallback += new System.Action<InventoryItem, int>(OnMsgItemChange);

		if(DataContainer<Data.Root>.Data.options.record.isFirstLaunch) {
			Scene.ChangeTo("TutorialScene", 0.0f);
		} else {
			Scene.ChangeTo("IntroScene", 0.0f);
		}

		AudioListener.volume = DataContainer<Data.Root>.Data.options.record.sfx ? 1.0f : 0.0f;

		ShowBanner();
	}

	void ShowBanner() {
		if(!UncleBill.IsRich) {
			AdMobHelper.CreateBanner(true);
		}
	}

	void OnMsgItemChange(InventoryItem item, int count) {
		if(UncleBill.IsRich) {
			if(!item.consumable) {
				if(AdMobHelper.IsBannerVisible) {
					AdMobHelper.DestroyBanner(false);
				}
			}
		}
	}
}
