using UnityEngine;
using System.Collections.Generic;
using Data;
using PriveLio;
using System.Linq;

using Holoville.HOTween;
using Holoville.HOTween.Core;

public class PuzzlePlaySceneHandler : MonoBehaviour, IHandlerBase, IGameScene {
    public Camera camera;
    public PuzzleCtrl _puzzleCtrl;

    // Cache Game Objects
    public GameObject btnUndo;
    public GameObject btnPrevLevel;
    public GameObject btnReloadLevel;
    public GameObject btnNextLevel;
    public GameObject btnHint;
    public GameObject btnFBLike;

    public tk2dSprite btnPrevLevelIcon;
    public tk2dSprite btnNextLevelIcon;

    public TextMesh copyright;

	public RenderTextureCamera renderTextureCamera;
	
    bool showingFillAlert = false;

    Level level;
    Package package;
    Tweener puzzleTransition;

	void Awake(){
		_puzzleCtrl.onChangedData += OnPuzzleChangedData;
		_puzzleCtrl.onPuzzleClear += OnPuzzleClear;
		_puzzleCtrl.onChangedProgress += OnChangedProgress;
		_puzzleCtrl.onBrokenLink += OnBrokenLink;
		_puzzleCtrl.onChangeFillRate += OnChangeFillRate;
	}
	
	void Update() {
		if (camera.enabled == false) return;
    }

	public void DoDataExchange() {}

	public void OnEnterScene(object param) {
		Messenger<bool>.AddListener("REQUEST_BLUR", OnRequestBlur);
		
		Scene.ShowOverlay("TopPlayOverlay", "PuzzlePlayScene");

		LoadLevel();

        Refresh();

        if (PriveLio.Wallet.Get("Hint").count == 0 &&
            PlayerPrefs.GetInt("PuzzlePlaySceneHandler.ZeroHintCount", 1) < 3)
        {
            BottomMenuSetPosition(true);
        }
        else
        {
            BottomMenuSetPosition(false);
        }

        copyright.text = "© 2013 PriveLio";
    }

	public void OnLeaveScene()
    {
		Messenger<bool>.RemoveListener("REQUEST_BLUR", OnRequestBlur);

		Scene.CloseOverlay("TopPlayOverlay");
		
		CancelInvoke("ShowNotification");
	}

	void OnEscape()
    {
		Sound.Play("sfx3-btn-next");
		CancelInvoke("ShowNotification");
		Scene.Back();
	}

	void OnRequestBlur(bool enable) {
		if(BMThemeHelper.ThemeName == "Black") {
		    Scene.SetBlur(Scene.SceneCamera, enable, new Color(0.12f, 0.12f, 0.12f, 0.86f));
        } else { 
		    Scene.SetBlur(Scene.SceneCamera, enable, new Color(0f, 0f, 0f, 0.75f));
        }
	}

	private void OnClickReloadLevel() {
		Sound.Play("sfx3-btn-next");

		int levelCount = package.levelTables.levels.Length;
		int next_level_num = level.num;

		if(next_level_num >= 0 && next_level_num < levelCount)
			LoadLevel(level);
	}

	private void OnClickPrevLevel() {
		Sound.Play("sfx3-btn-next");

		int levelCount = package.levelTables.levels.Length;
		int next_level_num = level.num - 1;

		if(next_level_num >= 0 && next_level_num < levelCount)  {
			level = DataContainer<Root>.Data.currentPackage.levelTables.levels[next_level_num];
			LoadLevel(level);
            DataContainer<Root>.Data.currentLevel = level;
		}
	}

	private void OnClickNextLevel() {
		Sound.Play("sfx3-btn-next");

		int levelCount = package.levelTables.levels.Length;
		int next_level_num = level.num + 1;
        
		if(next_level_num >= 0 && next_level_num < levelCount) {
		    level = DataContainer<Root>.Data.currentPackage.levelTables.levels[next_level_num];
            DataContainer<Root>.Data.currentLevel = level;
			LoadLevel(level);
		}
	}

    private void OnClickHint() {
        Sound.Play("sfx3-btn-next");

        btnHint.GetComponent<HintCtrl>().OnBtnUseHint();
    }

	private void OnMsgLoadLevel() {
		Data.Level level = DataContainer<Root>.Data.currentLevel;
		if(level == null) return;

        LoadLevel(level);
	}

	public void LoadLevel(Level level, float time = 0) {
		Invoke("LoadLevel", time);
	}

	private void LoadLevel() {
        Debug.Log("LoadLevel");
		level = DataContainer<Root>.Data.currentLevel;
		package = DataContainer<Root>.Data.currentPackage;

        string packageType = package.iapNew == null ? "FreePack" : "PaidPack";
        string msg = string.Format("BMLog.{0}.{1}.{2}", packageType, package.name, level.num);
        if (level.num > 0)
            FlurryLogSender.LogRecord(msg, false);

        _puzzleCtrl.LoadLevel(level);
		bool valid_next = (level.num != package.levelTables.levels.Length-1 &&
                           level.record.best > 0);
        if (package.name.Contains("bonus") && level.num != package.levelTables.levels.Length-1)
            valid_next = true;

        bool valid_prev = level.num != 0;

        Color color = btnNextLevelIcon.color;
    if(!valid_next) {
			HOTween.Complete(btnNextLevel);
	    }
		color.a = valid_next ? 1f : 0.3f;
		btnNextLevelIcon.color = color;
		btnNextLevel.GetComponent<BoxCollider>().enabled = valid_next;
		
		if(!valid_prev)
			HOTween.Complete(btnPrevLevel);
		color = btnPrevLevelIcon.color;
		color.a = valid_prev ? 1f : 0.3f;
		btnPrevLevelIcon.color = color;
		btnPrevLevel.GetComponent<BoxCollider>().enabled = valid_prev;
		
		int pageNum = level.num / LevelSceneHandler.group;
		if(package.record.page != pageNum) {
			package.record.page = pageNum;
		}
		
        Refresh();
        btnUndo.SetActive(false);
        Scene.SendMessage<TopPlayOverlayHandler>("Reset");
    }

    private void Refresh() {

		Dictionary<string, int> info = new Dictionary<string, int>();
        info.Add("level", level.num+1);
		info.Add("moveCount", _puzzleCtrl.moveCount);
		info.Add("flowLength", level.flows.Length);
		info.Add("fillrate", (int)_puzzleCtrl.CalcPipeRate());
		
		Scene.SendMessage<TopPlayOverlayHandler>("Refresh", info);
	}

	private void OnPuzzleChangedData() {
		Refresh();
	}
	
	private void OnChangedProgress() {
		Scene.SendMessage<TopPlayOverlayHandler>("ChangedProgress", level.CountStar(_puzzleCtrl.moveCount+1));
	}

	private void OnBrokenLink(bool enableUndoBtn) {
        if(enableUndoBtn == true) {
		    HOTween.Complete(btnUndo);
		    btnUndo.transform.localScale = Vector3.zero;
		    HOTween.To(btnUndo.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
    	}
		btnUndo.SetActive(enableUndoBtn);
	}

	private void OnChangeFillRate(int fillRate) {
		Scene.SendMessage<TopPlayOverlayHandler>("ChangeFillRate", fillRate);
	}

	private void OnCloseClearPopup(object param) {
		string result = param.ToString();
        if (result == "Again") {
			OnClickReloadLevel();
        } else if (result == "BackScene" || level.num == package.levelTables.levels.Length - 1) {
            Scene.Back();
			if(PackageHelper.GroupID(package) != "funny_packages"
               && level.num == package.levelTables.levels.Length-1)
				Scene.Back();
		} else if (result == "Next") {
			Refresh();
			OnClickNextLevel();
		} else if (result == "Refresh") {
			OnClickReloadLevel();
		} else if (result == "MoreSeries") {
			Scene.Back();
			Scene.Back();
			Scene.Back();
			GoToMoreSeries();
		}
	}
	
	private void OnCloseFillAlertPopup(object param) {
        Debug.Log("OnCloseFillAlertPopup");

		ShowNotFilledMark(false);
		
		if(param.ToString() == "Hint")
        btnHint.GetComponent<HintCtrl>().OnBtnUseHint();
	}

	private void OnPuzzleClear(Cell lastCell) {
		if(null == lastCell) {
			ShowNotFilledMark(true);

            Debug.Log("FillAlertPopup");
            Scene.ShowPopup("FillAlertPopup", null, OnCloseFillAlertPopup);
			
			return;
		}

		int star = level.CountStar(_puzzleCtrl.moveCount);

		bool updatedRecord = false;
		// save record
		int levelNum = level.num;
		if(levelNum >= 0 && levelNum < package.levelTables.levels.Length)  {
			level = DataContainer<Root>.Data.currentPackage.levelTables.levels[levelNum];
			if(level.record.best == 0 || level.record.best > _puzzleCtrl.moveCount) {
				int beforStarCount = level.record.best == 0 ? 0: level.CountStar(level.record.best);
				UpdateTotalStar(star - beforStarCount);

		        level.record.best = _puzzleCtrl.moveCount;
				level.SaveContext();

				updatedRecord = true;
			}
		}

		// next level open
		int nextLevelNum = level.num + 1;
		if(nextLevelNum >= 0 && nextLevelNum < package.levelTables.levels.Length) {
            DataContainer<Root>.Data.currentLevel = level;
			DataContainer<Root>.Data.currentPackage.levelTables.levels[levelNum+1].record.@locked = false;
			DataContainer<Root>.Data.currentPackage.levelTables.levels[levelNum+1].SaveContext();
		}
		
		DataContainer<Root>.Data.currentPackage.SyncStatistics();

		FacebookSync.SyncPackageLevelClearInfo(DataContainer<Root>.Data.currentPackage, (SYNC_MESSAGE sync, Data.Package _package) => {
			if (sync == SYNC_MESSAGE.SUCCESS_CHANGED) {
				DataContainer<Root>.Data.SetTotalStars(0);
				FacebookSync.SavePackageLevelClearInfo(DataContainer<Root>.Data.currentPackage);
			} else if(sync == SYNC_MESSAGE.SUCCESS_NOTCHANGED) {
				FacebookSync.SavePackageLevelClearInfo(DataContainer<Root>.Data.currentPackage);
            }
        });

        int[] param = new int[] { star, _puzzleCtrl.moveCount, updatedRecord? 1: 0 };
        Scene.ShowPopup("ClearPopup", param, OnCloseClearPopup);

		AchievementProcess();
	}

    private void AchievementProcess() {
        if(Context.BMPlatform.storeType != PlatformContext.StoreType.GooglePlay &&
           Context.BMPlatform.storeType != PlatformContext.StoreType.AmazonStore)
           return;

        if(Context.BMPlatform.storeType == PlatformContext.StoreType.AmazonStore &&
           Context.BMPlatform.appID != "drawlinebend" &&
           Context.BMPlatform.appID != "drawlinebridge")
           return;

		if(Social.localUser.authenticated == false)
			return;

        int countClear = 0;
        int countPerfect = 0;
        foreach(Package package in DataContainer<Root>.Data.packageTables.packages) {
            countClear += package.record.countClear;
            countPerfect += package.record.countPerfect;
        }
        
		AchievementReporter.ReportProgressPackage(DataContainer<Root>.Data.currentPackage, false);

#if !(UNITY_TVOS)
		if(DataContainer<Root>.Data.packageTables.achievements != null && DataContainer<Root>.Data.packageTables.achievements.Length > 0)  {
		    foreach(PackageAchievement achieve in DataContainer<Root>.Data.packageTables.achievements)
		        AchievementReporter.ReportProgressGlobal(achieve, countClear, countPerfect, false);
		}
#endif
	}

	private void ShowNotFilledMark(bool show) {
		showingFillAlert = show;

		List<Cell> cells = _puzzleCtrl.GetNotFilledCells();
        foreach(Cell c in cells) {
            c.ShowNotFilledAnimation(show);
        }

		Scene.SendMessage<TopPlayOverlayHandler>("ShowNotFilledMark", show);
	}

    private void ShowLikeFanPage() {
        if(PlayerPrefs.GetInt("PuzzlePlaySceneHandler.ZeroHintCount", 1) < 3) 
            BottomMenuSetPosition(true);
    }

    private void UpdateTotalStar(int starCount) {
        int totalStars = DataContainer<Root>.Data.GetTotalStars();
        totalStars += starCount;
        DataContainer<Root>.Data.SetTotalStars(totalStars);

        LeaderBoardReporter.Report(totalStars);
    }

	private void OnCurtainActive(bool active) {
		LockPuzzleCtrlCurtain(active);
	}
	
	private void LockPuzzleCtrlCurtain(bool isLock) {
		_puzzleCtrl.Lock = isLock;
	}

    private void OnClickFBLike() {
        Sound.Play("sfx3-btn-next");

        int hintCount = PlayerPrefs.GetInt("PuzzlePlaySceneHandler.ZeroHintCount", 1);
        if (hintCount > 2) return;

        string url = string.Empty;
        if (hintCount == 1)
            url = "https://www.facebook.com/" + Context.BMPlatform.appID;
        else if (hintCount == 2)
            url = "https://www.facebook.com/priveliogames";

        Application.OpenURL(url);
        CancelInvoke("ShowNotification");
        Invoke("ShowNotification", 1.0f);
    }

    private void ShowNotification() {
        int freeHintCount = PlayerPrefs.GetInt("PuzzlePlaySceneHandler.ZeroHintCount", 1);
        string title = "FACEBOOK";
        string message = "Thank you. You get 5 hints.";
		var data = new string[] {title, message};
        Scene.ShowPopup("NotificationPopup", data,
                    (result) => {
                        Wallet.Gain("Hint", 5);
                        BottomMenuSetPosition(false);
                        PlayerPrefs.SetInt("PuzzlePlaySceneHandler.ZeroHintCount", ++freeHintCount);
                        PlayerPrefs.Save();
                });
    }

    private void OnClickFBShare() {
        Sound.Play("sfx3-btn-next");

        var info = new string[] {DataContainer<Root>.Data.currentPackage.display +
                                 " Package level " + (DataContainer<Root>.Data.currentLevel.num+1).ToString()};

        SocialInfo.ShowShare(info, "PerfectClear", "result");
    }

    private void OnClickUndo(tk2dUIItem item) {
        Sound.Play("sfx3-btn-next");
		_puzzleCtrl.ProcessUndo();
        btnUndo.SetActive(false);
	}

    private void BottomMenuSetPosition(bool enableFreeHint = false) {
        if(Application.internetReachability == NetworkReachability.NotReachable)
            enableFreeHint = false;

        Vector3 pos = btnPrevLevel.transform.localPosition;
        if(enableFreeHint) {
            pos.x = -3.1f;
            btnPrevLevel.transform.localPosition = pos;
            pos.x += 1.9f;
            btnReloadLevel.transform.localPosition = pos;
            pos.x += 1.9f;
            btnNextLevel.transform.localPosition = pos;
            pos.x += 1.9f;
            btnHint.transform.localPosition = pos;
        } else {
            pos.x = -2f;
            btnPrevLevel.transform.localPosition = pos;
            pos.x += 2f;
            btnReloadLevel.transform.localPosition = pos;
            pos.x += 2f;
            btnNextLevel.transform.localPosition = pos;
            pos.x = 5f;
            btnHint.transform.localPosition = pos; 
        }

        btnFBLike.SetActive(enableFreeHint);
    }

    private void GoToMoreSeries() {
        string title = package.levelTables.pages[(level.num+1)/LevelSceneHandler.group - 1].title;
		
		string packageName = title.ToLower();
		
		var list = PackageHelper.GetPackagesByGroupID("funny_packages");
		for(int i = 0; i < list.Count; ++i) {
			if(list[i].name.Contains(packageName)) {
				DataContainer<Root>.Data.currentPackage = list[i];
				Scene.ChangeTo("LevelScene");
				return;
			}
		}
    }
}
