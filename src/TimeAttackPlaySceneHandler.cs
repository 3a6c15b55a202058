/*
 * Runs a timed mode in which the player clears as many randomly chosen levels as possible before a
 * countdown ends. Entering the scene starts the timer and loads a random level from the current
 * time-attack package. Each clear raises clearCount and loads another random level. Update redraws
 * the remaining time every frame and calls GameOver when it runs out. GameOver saves a better
 * clear count, starts a sync, locks the puzzle and shows a result popup. That popup either leaves
 * the scene or restarts the round.
 */
using UnityEngine;
using System.Collections.Generic;

using Data;
using PriveLio;

public class TimeAttackPlaySceneHandler : MonoBehaviour, IHandlerBase, IGameScene {
	public tk2dCamera cam;
	public TextMesh timeText;
	
	public PuzzleCtrl puzzleCtrl;
	
	private bool gameOver = false;
	private int secondsLeft;
	/// <summary>
	/// Text color used once fewer than 10 seconds remain.
	/// </summary>
	private Color poorTimeColor = new Color(1, 0.5f, 0);

	/// <summary>
	/// Time.time at which the round ends; GameOver sets it to 0, and Update checks for that, so the
	/// round cannot end twice.
	/// </summary>
	[System.NonSerialized]
	public float timeOverTick = 0;
	[System.NonSerialized]
	public int clearCount = 0;

	private bool isNewHighRecord = false;

	Color timeTextColor;

	public void DoDataExchange() {}

    public void OnEnterScene(object param) {
		Messenger<bool>.AddListener("REQUEST_BLUR", OnRequestBlur);

        Scene.ShowOverlay("TopPlayOverlay", "TimeAttackPlayScene");

		// The label's starting color is stored before GameStart, so a restart can undo the
		// low-time color.
		timeTextColor = timeText.color;
		GameStart();
		OnBtnNextLevel(gameObject);
		
		//타임텍스트 포지션
		float ratio = cam.TargetResolution.x / cam.TargetResolution.y;
			if(ratio < 0.6f) {
				timeText.transform.localPosition =
				new Vector3(0, 7.0f, -2.0f);
				puzzleCtrl.transform.localPosition =
				Vector3.up * -1.0f;
			} else {
				timeText.transform.localPosition =
				new Vector3(0, 6.1f, -2.0f);
				puzzleCtrl.transform.localPosition =
				Vector3.up * -1.0f;
			}
	}
	
	public void OnLeaveScene() {
		Messenger<bool>.RemoveListener("REQUEST_BLUR", OnRequestBlur);

		Scene.CloseOverlay("TopPlayOverlay");

		gameOver = true;
	}

	void OnEscape() {
        Sound.Play("sfx3-btn-next");
        StopGame();
        Scene.Back();
	}
	
	void OnRequestBlur(bool enable) {
		if(BMThemeHelper.ThemeName == "Black") {
		    Scene.SetBlur(Scene.SceneCamera, enable, new Color(0.12f, 0.12f, 0.12f, 0.86f));
        } else { 
		    Scene.SetBlur(Scene.SceneCamera, enable, new Color(0f, 0f, 0f, 0.75f));
        }
	}

	void Awake () {
		puzzleCtrl.onChangedData += OnPuzzleChangedData;
		puzzleCtrl.onPuzzleClear += OnPuzzleClear;
	}

	void Update () {
		if(gameOver == true) return;

		// Seconds are truncated: 75.4 seconds left becomes 75 and shows "00:01:15".
		float time = (timeOverTick - Time.time);

		int timeValue = (int)time;
   		timeText.text = string.Format("{0:D2}:{1:D2}:{2:D2}",
                        timeValue/3600, (timeValue/60)%60, timeValue%60);
   		if(timeValue < 10)
   			timeText.color = poorTimeColor;

		if(time < 0 && timeOverTick != 0)
			GameOver();
	}
	
	public void StopGame() {
		gameOver = true;
	}

	private void GameStart() {
		Package package = DataContainer<Root>.Data.currentTimeAttackPacakge;
		TimeAttack timeAttack = package.currentTimeAttack;

		timeText.color = timeTextColor;
		gameOver = false;
		// Scene.SceneChangeTime is added so the scene transition does not use up play time.
		timeOverTick = Time.time + timeAttack.time + Scene.SceneChangeTime;
        clearCount = 0;

		// A count of -1 marks a time attack never started; starting one sets it to 0 and saves it.
		if(timeAttack.record.count == -1) {
		    timeAttack.record.count = 0;
		    timeAttack.SaveContext();
		}
		
		isNewHighRecord = false;
	}

	private void GameOver() {
		Package package = DataContainer<Root>.Data.currentTimeAttackPacakge;
		TimeAttack timeAttack = package.currentTimeAttack;
		
		gameOver = true;
		timeOverTick = 0;

		Debug.Log("End game Time Trial");

		// The popup reads this static field, so it is set before the popup opens.
		TimeAttackPopupHandler.clearCount = clearCount;
		
		// update record
		if(timeAttack.record.count >= 0 && clearCount > timeAttack.record.count) {
		    // Only a clear count higher than the stored best is saved and synced.
		    timeAttack.record.count = clearCount;
		    timeAttack.SaveContext();

			System.Action<bool> syncCallback = (bool sync) => {
				Debug.Log("Clear : " + sync);
				if(sync) FacebookSync.SaveAllTrialPackageClearInfo();
			};

			isNewHighRecord = true;
			FacebookSync.SyncAllTrialPackageClearInfo(syncCallback);
		}
		
		// Input stays locked while the result popup is open; OnCloseClearPopup unlocks it.
		LockPuzzleCtrlCurtain(true);
		Scene.ShowPopup("TimeAttackPopup", isNewHighRecord, OnCloseClearPopup);
	}

	private void OnBtnPrev(GameObject obj) {
        Scene.Back();
	}
	
	public void OnBtnNextLevel(GameObject obj) {
		Package package = DataContainer<Root>.Data.currentTimeAttackPacakge;
		Data.Level level = DataContainer<Root>.Data.currentTimeAttackLevel;
		
		int levelCount = package.levelTables.levels.Length;
		if(levelCount == 0) return;
		
		Data.Level nextLevel = null;
		// Levels are drawn again until the new one differs from the current one, so no level
		// repeats twice in a row. With one level, or no current level, the loop runs once.
		do {
			int index = Random.Range(0, levelCount);
			nextLevel = package.levelTables.levels[index];
		} while(level != null && levelCount > 1 && nextLevel == level);
		DataContainer<Root>.Data.currentTimeAttackLevel = nextLevel;
		LoadLevel(nextLevel);
	}
	
	private void OnMsgLoadLevel() {
		Data.Level level = DataContainer<Root>.Data.currentTimeAttackLevel;
		if(level == null) return;

        LoadLevel(level);
	}

	public void LoadLevel(Level table, float time = 0) {
		// Invoke runs the parameterless overload after time seconds. That overload reads
		// currentTimeAttackLevel, so callers set that field first.
		Invoke("LoadLevel", time);
	}

	private void LoadLevel() {
        Data.Level level = DataContainer<Root>.Data.currentTimeAttackLevel;

		puzzleCtrl.LoadLevel(level);

		Refresh();
	}
	
	private void Refresh() {
        Data.Level level = DataContainer<Root>.Data.currentTimeAttackLevel;
        if(level == null) return;

		Dictionary<string, int> info = new Dictionary<string, int>();
		info.Add("flowCount", puzzleCtrl.CalcFlowCount());
		info.Add("flowLength", level.flows.Length);
		info.Add("clearCount", clearCount);

		Scene.SendMessage<TopPlayOverlayHandler>("Refresh", info);
	}
	
	private void OnPuzzleChangedData() {
		Refresh();
	}

	private void OnPuzzleClear(Cell lastCell) {
        // The cell passed in is not read; every clear counts once.
        clearCount++;
		//파이프가 모두 찾으면 다음 레벨로
		OnBtnNextLevel(gameObject);
	}

	private void OnCloseClearPopup(object param) {
		string result = param.ToString();
        if (result == "BackScene") {
            Scene.Back();
        } else if (result == "Again") {
			// "Again" resets the timer and count and then loads a new random level. Whatever the
			// result, the puzzle is unlocked afterward.
			GameStart();
			OnBtnNextLevel(gameObject);
		}

		LockPuzzleCtrlCurtain(false);
	}
	
	private void OnCloseStorePopup(object param) {
		LockPuzzleCtrlCurtain(false);
	}
	
	private void LockPuzzleCtrlCurtain(bool isLock) {
		puzzleCtrl.Lock = isLock;
	}
}
