/*
 * Level-clear result popup. OnEnterPopup takes an int array of stars, moves and a new-record flag,
 * lays out the buttons and texts, shows the objective banner once for a perfected package, and
 * starts the star animation after a short delay. isBonusPopup is set only in DoDataExchange, and
 * OnEnterPopup and SetPopupUI read it to place the popup and the More-series row. Exits go through
 * Scene.ClosePopup with a result string such as Next, Again, MoreSeries or BackScene, which the
 * opener acts on. OnLeavePopup resets the stars' particles, tweens, scale and colour so the next
 * opening starts from the same state.
 */
using UnityEngine;
using Data;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class ClearPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd {
	
    public GameObject ui;

    public GameObject newHighRecord;
	public GameObject moveStore;
    public GameObject btnNextLevel;
    public GameObject btnPlayAgain;
    public GameObject btnFBShare;
    public GameObject btn;

    public tk2dSlicedSprite btnPlayAgainBG;
    public tk2dSlicedSprite btnPlayAgainFG;
    public tk2dSlicedSprite btnNextLevelBG;
    public tk2dSlicedSprite btnNextLevelFG;
   
    public TextMesh moveStoreText;

    public TextMesh bestRecordMoveText;
    public TextMesh bestRecordMoveCount;
    public TextMesh clearedMoveText;
    public TextMesh clearedMoveCount;

    public TextMesh clearTitle;
    
    public Objective objective;

    public GameObject[] stars;

    private bool isBonusPopup;

    /// <summary>
    /// These are filled from the param array in OnEnterPopup and keep their previous values when
    /// param is null.
    /// </summary>
    int starCount;
    int moveCount;
    bool isNewHighRecord;
        
	void Update () {

        // Input is ignored while the camera that renders this popup is disabled.
        Camera current = Scene.FindCameraForObject(this.gameObject);

        if (!current.enabled)
            return;
        if (Application.isEditor)
        {            
            // In the editor, H, G or any scroll-wheel movement closes with the Next result, the
            // same as the next-level button.
            if (Input.GetKeyUp(KeyCode.H) || Input.GetKeyUp(KeyCode.G) || Input.GetAxis("Mouse ScrollWheel") != 0f)
            {
                Scene.ClosePopup("Next");
            }            
        }
	}   
     
    void Awake()
    {
    }
       
    public void DoDataExchange()
    {
        isBonusPopup = CheckBonusPopup();
    }

    bool CheckBonusPopup()
    {
        Data.Level level = DataContainer<Root>.Data.currentLevel;
        Data.Package package = DataContainer<Root>.Data.currentPackage;

        // The bonus layout applies only to the last level of a page in a bonus package. For
        // example, if group is 5, level.num 9 passes because (9+1)%5 is 0, and it reads page
        // 10/5-1 = 1.
        if (package.name.Contains("bonus") && (level.num + 1) % LevelSceneHandler.group == 0)
        {
            string title = package.levelTables.pages[(level.num + 1) / LevelSceneHandler.group - 1].title;
            // Only pages whose title contains Classic, Branch or Bridge get the More-series row.
            if (title.Contains("Classic") || title.Contains("Branch") || title.Contains("Bridge"))
            {
                return true;
            }            
        }
        return false;
    }

    public void OnEnterPopup(object param)
    {
        Messenger<bool>.Broadcast("REQUEST_BLUR", true);

        // Layout: [0] is the star count, [1] the move count, and [2] is 1 for a new record, any
        // other value meaning not.
        int[] par = param as int[];
        if (param != null)
        {
            starCount = par[0];
            moveCount = par[1];
            isNewHighRecord = par[2] == 1 ? true : false;
        }

        SetPopupUI();
        SetPopUIData();

        if (isBonusPopup)
        {
            ui.transform.localPosition = new Vector3(0f, 2f, -1f);
        }
        else
        {
            ui.transform.localPosition = new Vector3(0f, 1f, -1f);            
        }

        // The objective banner appears once per package, because isShowObjective is set and saved
        // before it is shown, so later clears of a perfected package skip it.
        if (PackageHelper.IsPerfect(DataContainer<Root>.Data.currentPackage) && !DataContainer<Root>.Data.currentPackage.record.isShowObjective)
        {
            DataContainer<Root>.Data.currentPackage.record.isShowObjective = true;
            DataContainer<Root>.Data.currentPackage.SaveContext();
            ShowObjective(DataContainer<Root>.Data.currentPackage);
        }

        // Stars are hidden in SetPopupUI, and AnimateStar makes each one visible as its tween
        // starts, 0.35 s after entry.
        Invoke("AnimateStar", 0.35f);
    }    

    public void OnLeavePopup()
    {
        Messenger<bool>.Broadcast("REQUEST_BLUR", false);

        // HOTween.Complete and Kill act on tweens whose id equals the star's name. The sequence
        // built in AnimateStar uses the first star's name as its id.
        foreach (var star in stars)
        {
            star.transform.Find("particle").GetComponent<ParticleSystem>().Clear();
            star.transform.Find("particle").GetComponent<ParticleSystem>().Stop();            

            HOTween.Complete(star.name);
            HOTween.Kill(star.name);
            star.transform.localScale = Vector3.one;
            star.GetComponent<tk2dSprite>().color = Color.white;
        }
    }

    void OnEscape()
    {
        Sound.Play("sfx3-btn-next");
        Scene.ClosePopup("BackScene");
    }

    void OnClickNextLevel()
    {
        PlayerPrefs.Save();
        Scene.ClosePopup("Next");
    }

    void OnClickPlayAgain()
    {        
        Scene.ClosePopup("Again");
    }

    void OnClickMoreSeries()
    {
        Sound.Play("sfx3-btn-next");        
        Scene.ClosePopup("MoreSeries");
    }

    void OnClickClose()
    {
        Sound.Play("sfx3-btn-next");        
        Scene.ClosePopup("BackScene");
    }

    void OnClickFBShare()
    {                
        // Sharing is handed to the current scene through SendMessage; with no current scene
        // nothing happens.
        if (null == Scene.CurrentScene())
            return;
        Scene.CurrentScene().SendMessage("OnClickFBShare");                               
    }
        
    void SetPopupUI()
    {                        
        Data.Level level = DataContainer<Root>.Data.currentLevel;
        Data.Package package = DataContainer<Root>.Data.currentPackage;

        if (isBonusPopup)
        {
            // This uses the same page index as CheckBonusPopup, and the title feeds the label, so
            // a title of Bridge gives "More Bridges".
            string title = package.levelTables.pages[(level.num + 1) / LevelSceneHandler.group - 1].title;
                
            moveStore.SetActive(true);
            moveStoreText.text = "More " + title + "s";
            btn.transform.localPosition = new Vector3(0f, -5.8f, -1f);
            // When the new-record banner is shown, the More row sits lower, at y -3.4 instead of
            // -3.
            if (isNewHighRecord)
            {
                moveStore.transform.localPosition = new Vector3(0f, -3.4f, -1f);
            }
            else
            {
                moveStore.transform.localPosition = new Vector3(0f, -3f, -1f);
            }
        }
        else
        {
            moveStore.SetActive(false);
            btn.transform.localPosition = new Vector3(0f, -4.0625f, -1f);
        }

        // A perfect clear shows three buttons (share, again, next) at x -3.44, 0 and 3.44, with a
        // centre sprite for Play Again. Otherwise two corner-sprite buttons 250 wide sit at ±2.6
        // and share is hidden.
        if (starCount == Data.Const.MAX_STAR_COUNT)
        {
            btnFBShare.transform.localPosition = new Vector3(-3.44f, 0, -1f);
            btnPlayAgain.transform.localPosition = new Vector3(0, 0, -1f);
            btnNextLevel.transform.localPosition = new Vector3(3.44f, 0, -1f);
            
            btnPlayAgainBG.spriteId = btnPlayAgainBG.GetSpriteIdByName("popup_btn_center");
            btnPlayAgainFG.spriteId = btnPlayAgainFG.GetSpriteIdByName("popup_btn_center");
            btnPlayAgainBG.dimensions = new Vector2(160f, 110f);
            btnNextLevelBG.dimensions = new Vector2(170f, 110f);
            
            btnFBShare.SetActive(true);
        }
        else
        {
            btnPlayAgain.transform.localPosition = new Vector3(-2.6f, 0, -1f);
            btnNextLevel.transform.localPosition = new Vector3(2.6f, 0, -1f);
        
            btnPlayAgainBG.spriteId = btnPlayAgainBG.GetSpriteIdByName("popup_btn_corner");
            btnPlayAgainFG.spriteId = btnPlayAgainFG.GetSpriteIdByName("popup_btn_corner");
            btnPlayAgainBG.dimensions = new Vector2(250f, 110f);
            btnNextLevelBG.dimensions = new Vector2(250f, 110f);

            btnFBShare.SetActive(false);
        }                                        

        // The foreground sprites copy their background's dimensions so both layers match.
        btnPlayAgainFG.dimensions = btnPlayAgainBG.dimensions;
        btnNextLevelFG.dimensions = btnNextLevelBG.dimensions;        
        
        // The box colliders take the rendered bounds of the background sprites so the tap area
        // follows the widths chosen above. Then tk2dUIItem updates its default collider size from
        // them.
        Vector2 size = btnPlayAgainBG.renderer.bounds.size;
        btnPlayAgain.GetComponent<BoxCollider>().size = new Vector3(size.x, size.y, 1);
        size = btnNextLevelBG.renderer.bounds.size;
        btnNextLevel.GetComponent<BoxCollider>().size = new Vector3(size.x, size.y, 1);
        
        btnPlayAgain.GetComponent<tk2dUIItem>().UpdateDefaultColliderSize();        
        btnNextLevel.GetComponent<tk2dUIItem>().UpdateDefaultColliderSize();

        ArrangeStatePosition();

        foreach (var star in stars)
        {
            star.renderer.enabled = false;
        }                        
    }

    /// <summary>
    /// The new-record banner takes the top line, so both move texts drop by 0.6: cleared from -0.5
    /// to -1.1 and best from -1.1 to -1.7.
    /// </summary>
    void ArrangeStatePosition()
    {
        newHighRecord.SetActive(isNewHighRecord);

        float bestRecordY = 0f;
        float clearedY = 0f;
        Vector3 localPosition = new Vector3();
        if (isNewHighRecord)
        {
            bestRecordY = -1.7f;
            clearedY = -1.1f;
        }
        else
        {
            bestRecordY = -1.1f;
            clearedY = -0.5f;
        }

        localPosition = clearedMoveText.transform.localPosition;
        localPosition.y = clearedY;
        clearedMoveText.transform.localPosition = localPosition;
        localPosition = bestRecordMoveText.transform.localPosition;
        localPosition.y = bestRecordY;
        bestRecordMoveText.transform.localPosition = localPosition;        
    }

    void SetPopUIData()
    {
        if (starCount == Data.Const.MAX_STAR_COUNT)
        {
            clearTitle.text = "Perfect!";
        }
        else
        {
            clearTitle.text = "Clear!";
        }
                
        // Stars are centred on x 0 with a spacing of 2.5. For starCount 3, the start is -1.25*2 =
        // -2.5, giving -2.5, 0 and 2.5. Vector3.back keeps z at -1.
        Vector3 pos = Vector3.back;
        pos.x = -1.25f * (starCount - 1);                
        
        for (int i = 0; i < starCount; i++)
        {            
            stars[i].transform.localPosition = pos;                        
            pos.x += 2.5f;
        }

        // The label leaves blank room for the separate count TextMesh: two spaces per digit plus
        // two, so 15 moves gives 6 spaces.
        int space = moveCount.ToString().Length * 2 + 2;
        clearedMoveText.text = string.Format("You Cleared with {0} moves", new string(' ', space));
        clearedMoveCount.text = moveCount.ToString();
        space = DataContainer<Root>.Data.currentLevel.record.best.ToString().Length * 2 + 2;
        bestRecordMoveText.text = string.Format("Best Record: {0} moves", new string(' ', space));
        bestRecordMoveCount.text = DataContainer<Root>.Data.currentLevel.record.best.ToString();
    }

    void AnimateStar()
    {
        // One sequence with the first star's name as its id holds a scale-from-zero tween for each
        // earned star. OnLeavePopup completes and kills it by that name.
        var sequence = new Sequence(new SequenceParms().Id(stars[0].name));
        for (int i = 0; i < starCount; i++)
        {            
            // Appended tweens run one after another, and each adds an extra delay of i*0.1 s, so
            // the third star waits 0.2 s more than its turn.
            float delay = i * 0.1f;            
            sequence.Append(HOTween.From(stars[i].transform, 0.2f, new TweenParms()
                .Prop("localScale", new Vector3(0, 0, 0))
                .Ease(EaseType.EaseOutBack, 5, 0.1f)
                .Delay(delay)
                .OnStart(PlayStarParticle, stars[i])));
        }

        sequence.Play();
    }

    void PlayStarParticle(TweenEvent data)
    {
        // The star given to OnStart arrives as parms[0].
        GameObject star = data.parms[0] as GameObject;
        star.renderer.enabled = true;
        star.transform.Find("particle").GetComponent<ParticleSystem>().Play();    
    }

    void ShowObjective(Package data)
    {
        objective.SetData(data);
        // Any running banner tween is finished first, so a new slide does not fight an old one.
        // The banner then starts at y objective.Height and slides to the origin at z -1.
        HOTween.Complete(objective.gameObject.transform);
        objective.gameObject.transform.localPosition = new Vector3(0f, objective.Height, -1f);

        Vector3 localPosition = Vector3.back;
        HOTween.To(objective.gameObject.transform, 0.5f, new TweenParms()
                .Prop("localPosition", localPosition)
                .OnComplete(HideObjective));
    }

    /// <summary>
    /// After a 2 s delay the banner slides back to its starting height.
    /// </summary>
    void HideObjective()
    {
        Vector3 localPosition = new Vector3(0f, objective.Height, -1f);
        HOTween.To(objective.gameObject.transform, 0.5f, new TweenParms()
                .Prop("localPosition", localPosition)
                .Delay(2f));
    }
}
