/*
 * Drives the about screen: Awake picks a subtitle sprite for the current puzzle mode, entering
 * subscribes to blur requests, shows the top menu overlay and prints the bundle version, and
 * leaving undoes both. Buttons play a click sound, then open the review popup, the tutorial scene
 * or a prefilled feedback mail.
 */
using UnityEngine;
using PriveLio;

public class AboutSceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
	public TextMesh version;
	public tk2dSprite subTitle;

	public void DoDataExchange()
	{
	}

	void Awake()
	{
		SetTitle();
	}

	public void OnEnterScene(object param)
	{
		// Paired with the removal in OnLeaveScene so the handler stops reacting once the scene is
		// left.
		Messenger<bool>.AddListener("REQUEST_BLUR", OnRequestBlur);

		Scene.ShowOverlay("TopMenuOverlay", "About");

		version.text = string.Format("v.{0}", NativeInterface.GetBundleVersion());
	}

	public void OnLeaveScene()
	{
		Messenger<bool>.RemoveListener("REQUEST_BLUR", OnRequestBlur);

		Scene.CloseOverlay("TopMenuOverlay");
	}

	void OnEscape()
	{
		Sound.Play("sfx3-btn-next", 1.0f, 1.0f, false);
		Scene.Back(null);
	}

	void OnRequestBlur(bool enable)
	{
		// The Black theme gets a dark grey tint at 0.86 alpha; every other theme gets plain black
		// at 0.75.
		if (BMThemeHelper.ThemeName == "Black")
		{
			Scene.SetBlur(Scene.SceneCamera, enable, new Color(0.12f, 0.12f, 0.12f, 0.86f));
		}
		else
		{
			Scene.SetBlur(Scene.SceneCamera, enable, new Color(0, 0, 0, 0.75f));
		}
	}

	void OnClick_Form_btn_ReviewApp()
	{
		Sound.Play("sfx3-btn-next", 1.0f, 1.0f, false);
		Scene.ShowPopup("ReviewPopup", null, null);
	}

	void OnClick_Form_btn_HowToPlay()
	{
		Sound.Play("sfx3-btn-next", 1.0f, 1.0f, false);
		Scene.ChangeTo("TutorialScene", null);
	}

	void OnClick_Form_btn_MailToUs()
	{
		Sound.Play("sfx3-btn-next", 1.0f, 1.0f, false);

		// Spaces are stripped from the app name, then every remaining space in the URL becomes %20
		// so the subject survives as one mailto parameter.
		string appName = Context.BMPlatform.appName.EN.Replace(" ", string.Empty);
		string subject = string.Format("[USERFEED] {0} v{1} {2} Support", appName, NativeInterface.GetBundleVersion(), Context.BMPlatform.storeType);
		string url = ("mailto:feedback@puzzle-support.example" + "?subject=" + subject).Replace(" ", "%20");

		Application.OpenURL(url);

        Debug.Log(url);
	}
    
    void SetTitle()
    {
        // Modes other than these three leave the sprite as it was.
        switch (PackageHelper.currentMode)
        {
            case PUZZLE_MODE.CLASSIC:
                subTitle.SetSprite("subtitle_classic2");
                break;
            case PUZZLE_MODE.BRIDGE:
                subTitle.SetSprite("subtitle_bridge");
                break;
            case PUZZLE_MODE.BRANCH:
                subTitle.SetSprite("subtitle_branch");
                break;
        }
    }
}
