/*
 * Runs the main menu: a three-page scroll picker of play modes, with the current package mode on
 * the middle page, plus buttons leading to other scenes. Awake records the start positions of the
 * title and the two menu groups, and AnimateChangeScene tweens between those and fixed offsets, so
 * Awake must run before any animation. Entering registers blur handling, opens the notice page,
 * clears scene history and chains a gift check before a once-per-version update popup. Tapping an
 * off-centre mode page only scrolls to it; tapping the centred one starts play.
 */
using UnityEngine;
using System.Collections.Generic;

using PriveLio;
using PriveLio.Diagnostics;
using PriveLio.Store;

public class IntroSceneHandler : MonoBehaviour, IScrollPage, IHandlerBase, IGameScene 
{
    public GameObject   title;
    public GameObject   menuMain;
    public GameObject   menuPlay;

    /// <summary>
    /// Captured in Awake; every enter or leave animation starts or ends at these, and
    /// DoDataExchange snaps back to them.
    /// </summary>
    private Vector3 titleStartPos;
    private Vector3 menuMainStartPos;
    private Vector3 menuPlayStartPos;

	public GameObject[] effectStar;

	public TextMesh copyright;

	public tk2dTextMesh mode;
    public tk2dSprite subTitle;

	/// <summary>
	/// Parallel to the scroll pages: SetMode fills slots 0 to 2 and page-change handlers read the
	/// title by page index, so at least three entries are needed.
	/// </summary>
	public PlayMode[] playModes;

    public tk2dUIScrollPage	scrollPage;

	/// <summary>
	/// The swipe sound is skipped while OnEnterScene recentres the page, because
	/// isChangedPageSoundOn is false then.
	/// </summary>
	public void OnChangedPage(tk2dUIScrollPage _scrollPage, int pageIndex)
	{
        if (isChangedPageSoundOn)
            Sound.Play("sfx7-swape", 1.0f, 1.0f, false);
		mode.text	= playModes[pageIndex].title;
		mode.Commit();
	}

	/// <summary>
	/// Only the page whose index matches the scroll view's current index is activated; all others
	/// are deactivated.
	/// </summary>
	public void OnUpdatePage(tk2dUIScrollPage _scrollPage, GameObject page, int pageIndex)
	{
		if(_scrollPage.PageIndex == pageIndex)
		{
			page.GetComponent<PlayMode>().SetActive(true);
		}
		else
		{ 
			page.GetComponent<PlayMode>().SetActive(false);
		}
	}

    public void DoDataExchange()
    {
        title.transform.localPosition = titleStartPos;
        menuMain.transform.localPosition = menuMainStartPos;
        menuPlay.transform.localPosition = menuPlayStartPos;

        AnimateChangeScene(true);
		CPManager.OpenCPDialog();
    }

	/// <summary>
	/// Makes SetMode and SetTitle run on the first entry only, so the page-to-mode layout stays
	/// fixed for the component's lifetime.
	/// </summary>
	bool initialized = false;
    void Awake()
    {
        titleStartPos = title.transform.localPosition;
        menuMainStartPos = menuMain.transform.localPosition;
        menuPlayStartPos = menuPlay.transform.localPosition;

		copyright.text = "© 2013 PriveLio";
    }

    public void OnEnterScene(object param)
    {
		Messenger<bool>.AddListener("REQUEST_BLUR", OnRequestBlur);

		PoweruiManager.OpenURL(PoweruiManager.noticeURL, "notice", false);
    	Scene.ClearHistory();

		// ShowUpdatePopup is passed as the callback, so the update popup can only appear after any
		// gift popup has closed.
		GetGift(ShowUpdatePopup);

        if (!initialized)
        {
            initialized = true;

			SetMode();
            SetTitle();
        }
		// The flag is lowered around the change so returning to the menu recentres on page 1, the
		// current mode, without playing the swipe sound.
		isChangedPageSoundOn = false;
		scrollPage.ChangePage(1, false, 0.5f);
		isChangedPageSoundOn = true;

		mode.text	= playModes[scrollPage.PageIndex].title;
		mode.Commit();
    }

	public	void	OnLeaveScene()
	{
		Messenger<bool>.RemoveListener("REQUEST_BLUR", OnRequestBlur);

		if(PoweruiManager.isDisplayed)
			PoweruiManager.UiClose();
	}

    /// <summary>
    /// Escape first closes an open web UI; only when none is shown does it ask to quit.
    /// </summary>
    void OnEscape()
    {
        if(PoweruiManager.isDisplayed)
        {
            PoweruiManager.UiClose();
        }
        else
        {
            PriveLio.Platform.SystemAlert("IDM_QUIT", "IDM_QUIT_CONFIRM", "IDM_YES", "IDM_NO", (bool isOK) =>
            {
                if(isOK) Application.Quit();
            });
        }
    }

	void OnRequestBlur(bool enable)
	{
		if (BMThemeHelper.ThemeName == "Black")
		{
			Scene.SetBlur(Scene.SceneCamera, enable, new Color(0.12f, 0.12f, 0.12f, 0.86f));
		}
		else
		{
			Scene.SetBlur(Scene.SceneCamera, enable, new Color(0, 0, 0, 0.75f));
		}
	}

	/// <summary>
	/// Linear search over the scroll view's pages; when the item is absent it falls back to index
	/// 0.
	/// </summary>
	int GetPageIndex(GameObject item)
	{
		for(int i = 0; i < scrollPage.customPages.Length; i++)
		{
			if(scrollPage.customPages[i] == item)
				return i;
		}
		Debugger.Assert(true, "GetPageIndex : item is not found");
		return	0;
	}

	/// <summary>
	/// Two-step tap: an off-centre page is scrolled into place in 0.25 s and nothing else happens;
	/// a tap on the centred page stores turn mode and starts play.
	/// </summary>
	void OnClick_turns(tk2dUIItem item)
	{
		int idx		= GetPageIndex(item.gameObject);
		if(scrollPage.PageIndex != idx)
		{ 
			scrollPage.ChangePage(idx, true, 0.25f); 
			return; 
		}

        Sound.Play("sfx3-btn-next", 1.0f, 1.0f, false);

        DataContainer<Data.Root>.Data.options.record.isTurnMode = true;
        DataContainer<Data.Root>.Data.options.SaveContext();

        PlayMode playMode = item.GetComponent<PlayMode>();
        Debug.Log(playMode.mode);

        AnimateChangeScene(false);

		// Picking the current package mode opens the package list. Another mode maps to a keyword
		// and opens the first "funny_packages" entry whose name contains it, e.g. BRANCH selects
		// the first name containing "branch".
		if (playMode.puzzleMode == PackageHelper.currentMode)
		{
            Scene.ChangeTo("PackageScene", null);
		}
		else
		{
			string packageType = string.Empty;
			switch(playMode.puzzleMode)
			{
			case PUZZLE_MODE.CLASSIC:	packageType	= "classic";	break;
			case PUZZLE_MODE.BRANCH:	packageType	= "branch";		break;
            case PUZZLE_MODE.BRIDGE:	packageType	= "bridge";		break;
			// For any other mode the method ends without changing scene.
			default:
				Debugger.Assert(true, "PUZZLE MODE is empty"); 
				return;
			}

			var packages	= PackageHelper.GetPackagesByGroupID("funny_packages");
			for(int i = 0; i < packages.Count; i++)
			{
				if(packages[i].name.Contains(packageType))
				{
					DataContainer<Data.Root>.Data.currentPackage	= packages[i];
					Scene.ChangeTo("LevelScene", null);
					return;
				}
			}
			// Reached only when no package name matched; the scene stays unchanged.
			Debugger.Assert(true, "Does not belong to funny packages");
		}
	}

    /// <summary>
    /// Unlike the other mode pages, this one only scrolls and starts nothing when already centred.
    /// </summary>
    void OnClick_Update(tk2dUIItem item)
    {
        int idx = GetPageIndex(item.gameObject);
        if (scrollPage.PageIndex != idx)
        {
            scrollPage.ChangePage(idx, true, 0.25f);
        }
    }

	void OnClick_timeAttack(tk2dUIItem item)
	{
		int idx		= GetPageIndex(item.gameObject);
		if(scrollPage.PageIndex != idx)
		{ 
			scrollPage.ChangePage(idx, true, 0.25f); 
			return; 
		}

        Sound.Play("sfx3-btn-next", 1.0f, 1.0f, false);

        // Time attack stores isTurnMode false, the opposite of OnClick_turns.
        DataContainer<Data.Root>.Data.options.record.isTurnMode = false;
        DataContainer<Data.Root>.Data.options.SaveContext();

        AnimateChangeScene(false);
        Scene.ChangeTo("TimeAttackScene", null);
	}

    void OnClick_setting()
    {
        Sound.Play("sfx3-btn-next", 1.0f, 1.0f, false);

        AnimateChangeScene(false);
        Scene.ChangeTo("SettingScene", null);
    }

    void OnDownMenu(tk2dUIItem item)
    {
		item.GetComponent<MenuTooltip>().OnDown();
    }

    void OnUpMenu(tk2dUIItem item)
    {
		item.GetComponent<MenuTooltip>().OnUp();
    }

    void UIClose(string type)
    {
    }

	void PowerUIComplete(string uiType)
    {
		// Only an interstitial completion releases the scene's message lock.
		if (uiType == "interstitial")
		{
			Scene.UnlockWithMsg();
		}
    }

    void OnClick_achievement()
    {
        Sound.Play("sfx3-btn-next", 1.0f, 1.0f, false);

        AnimateChangeScene(false);
        Scene.ChangeTo("ObjectiveScene", null);
    }

    void OnClick_about()
    {
        Sound.Play("sfx3-btn-next", 1.0f, 1.0f, false);

        AnimateChangeScene(false);
        Scene.ChangeTo("AboutScene", null);
    }

    void OnClick_leaderBoard()
    {
        ShowLeaderBoardUI();
    }

    /// <summary>
    /// Running tweens are completed first so the new tween starts from a settled position. Offsets
    /// are title up 5 and menus down 10; entering jumps to the offset and eases back to the start,
    /// leaving eases from the start to the offset, each over 0.7 s.
    /// </summary>
    void AnimateChangeScene(bool isEnter)
    {
        Holoville.HOTween.HOTween.Complete(title.transform);
        Holoville.HOTween.HOTween.Complete(menuMain.transform);
        Holoville.HOTween.HOTween.Complete(menuPlay.transform);

        Vector3 aniTitle = titleStartPos;
        Vector3 aniMenuMain = menuMainStartPos;
        Vector3 aniMenuPlay = menuPlayStartPos;

        aniTitle.y += 5;
        aniMenuMain.y -= 10;
        aniMenuPlay.y -= 10;

        title.transform.localPosition = isEnter ? aniTitle : titleStartPos;
        Holoville.HOTween.HOTween.To(title.transform, 0.7f, new Holoville.HOTween.TweenParms().Prop("localPosition", isEnter ? titleStartPos : aniTitle).Ease(Holoville.HOTween.EaseType.EaseOutElastic, 0.1f, 0.5f));

        menuMain.transform.localPosition = isEnter ? aniMenuMain : menuMainStartPos;
        Holoville.HOTween.HOTween.To(menuMain.transform, 0.7f, new Holoville.HOTween.TweenParms().Prop("localPosition", isEnter ? menuMainStartPos : aniMenuMain).Ease(Holoville.HOTween.EaseType.EaseOutElastic, 0.1f, 0.5f));

        menuPlay.transform.localPosition = isEnter ? aniMenuPlay : menuPlayStartPos;
        Holoville.HOTween.HOTween.To(menuPlay.transform, 0.7f, new Holoville.HOTween.TweenParms().Prop("localPosition", isEnter ? menuPlayStartPos : aniMenuPlay).Ease(Holoville.HOTween.EaseType.EaseOutElastic, 0.1f, 0.5f));
    }

    bool isChangedPageSoundOn = false;

    /// <summary>
    /// An authenticated user gets a sync, then the leaderboard; otherwise the scene shows a
    /// blocking Loading message until authentication answers, and unblocks on either result.
    /// </summary>
    void ShowLeaderBoardUI()
    {
		if(Social.localUser.authenticated)
		{
			AchievementReporter.SyncSocial(true, () => {
				Social.ShowLeaderboardUI();
			});
		}
		else
		{
			Scene.BlockWithMsg("Loading", Scene.SceneCamera);

			Social.localUser.Authenticate ((bool success) => {
				Scene.UnBlock(Scene.SceneCamera);
				if (success)
				{
					AchievementReporter.SyncSocial(true, () => {
						Social.ShowLeaderboardUI();
						Social.localUser.Authenticate(null);
					});
				}
				else
				{
					Debug.LogWarning("SocialInit Fail");
				}
			});
		} 
    }

    /// <summary>
    /// The optional action runs once on every path: after the gift popup closes, when no gift is
    /// current, or when loading schedules fails.
    /// </summary>
    void GetGift(System.Action action = null)
    {
        PromotionPlanner.LoadSchedules((bool success) =>
        {
            if (success)
            {
                PromotionPlanner.Plan plan = PromotionPlanner.CurrentGift;

                if (plan != null)
                {
					Scene.ShowPopup("GiftPopup", plan, (object close) => {
						if(action != null) action();
					});
                }
                else
                {
                    if (action != null) action();
                }
            }
            else
            {
                if (action != null) action();
            }
        });
    }

    void ShowUpdatePopup()
    {
        // The stored version defaults to empty, so the first run and every bundle version change
        // save the new version and show the popup once.
        if (PlayerPrefs.GetString("UpdateVersion", string.Empty) != NativeInterface.GetBundleVersion())
        {
            PlayerPrefs.SetString("UpdateVersion", NativeInterface.GetBundleVersion());
            PlayerPrefs.Save();

			Scene.ShowPopup("UpdatePopup", null, null);
        }
    }
    
    void SetTitle()
    {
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
    
    /// <summary>
    /// The middle page gets the current mode and the outer pages get the other two in list order;
    /// e.g. current BRANCH leaves [CLASSIC, BRIDGE], so page 0 is CLASSIC and page 2 is BRIDGE.
    /// </summary>
    void SetMode()
    {
        var modeList = new List<PUZZLE_MODE>() { PUZZLE_MODE.CLASSIC, PUZZLE_MODE.BRANCH, PUZZLE_MODE.BRIDGE };
        modeList.Remove(PackageHelper.currentMode);
        
        playModes[1].mode = ConvertToPlayMode(PackageHelper.currentMode);
        playModes[0].mode = ConvertToPlayMode(modeList[0]);
        playModes[2].mode = ConvertToPlayMode(modeList[1]);
        
        foreach(PlayMode mode in playModes)
        {
            mode.Reset();
        }
    }
    
    PLAY_MODE ConvertToPlayMode(PUZZLE_MODE puzzleMode)
    {
        // Puzzle modes outside the three cases map to TIMEATTACK.
        PLAY_MODE mode = PLAY_MODE.TIMEATTACK;
        switch (puzzleMode)
        {
            case PUZZLE_MODE.CLASSIC:
                mode = PLAY_MODE.CLASSIC;
                break;
            case PUZZLE_MODE.BRIDGE:
                mode = PLAY_MODE.BRIDGE;
                break;
            case PUZZLE_MODE.BRANCH:
                mode = PLAY_MODE.BRANCH;
                break;
        }
        return mode;
    }
}
