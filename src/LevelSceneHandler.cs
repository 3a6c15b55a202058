/*
 * Drives the level-selection scene by laying the current package's levels across scrolling pages
 * of 30 slots (5 by 6) and filling each slot through LevelHandler. It also shows the package
 * title, the star total and, for one package group, a cross-promotion page. OnEnterScene loads the
 * package from the data root, unlocks levels, sizes the pager and restores the saved page, and
 * OnChangedPage keeps that saved page current. The blur listener added on enter is removed in
 * OnLeaveScene. Clicking a level stores it as the current level and switches to the puzzle play
 * scene.
 */
using UnityEngine;
using System;

public class LevelSceneHandler : MonoBehaviour, IScrollPage, IScrollLevel, IHandlerBase, IGameScene {
    public const int width = 5; // 가로 갯수
    public const int height = 6; // 세로 갯수
    public const int group = width*height; // 한묶음 갯수
    
    public TextMesh copyright;
    public GameObject top;
    public tk2dCamera cam;
    public TextMesh star;
    public tk2dTextMesh title;
    public tk2dSprite starIcon;
    
    public tk2dUIScrollPage scrollPage;
    public tk2dUIScrollableArea scroll;
    public GameObject crossPromotion;

    public CrossPromotion[] apps;
    int pageCount;

    /// <summary>
    /// Set once in Awake from the camera and star icon widths; SetTitleUI positions the title block
    /// from it.
    /// </summary>
    float titleBaseWidth = 0f;

    /// <summary>
    /// Becomes true after SetCrossPromotion runs, so the promoted apps are assigned only once per
    /// handler instance.
    /// </summary>
    bool initialized = false;
    Data.Package currentPackage;

    #region IScrollPage implement

    public void OnChangedPage(tk2dUIScrollPage scrollPage, int pageIndex) {
        title.text = currentPackage.levelTables.pages[pageIndex].title;
        title.Commit();
        // Saving the page index lets OnEnterScene reopen the list on this page.
        currentPackage.record.page = pageIndex;
        currentPackage.SaveContext();

        SetTitleUI();
    }

    public void OnUpdatePage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex) {
    }

    #endregion

    #region IScrollLevel implement
    public void OnUpdateLevel(tk2dUIScrollPage scrollPage, GameObject level, int pageIndex, int levelIndex, out bool enable) {
        // levelIndex indexes the package's whole level list; slots past its end are disabled,
        // which happens on a partly filled last page.
        if(levelIndex >= currentPackage.levelTables.levels.Length) {
            enable = false;
            return;
        }

        enable = true;

        LevelHandler levelHandler = level.GetComponent<LevelHandler>();
        levelHandler.SetData(gameObject, currentPackage.levelTables.levels[levelIndex]);
    }
    #endregion

    #region IHandlerBase implement
    public void DoDataExchange() {
        
    }
    #endregion

    #region IGameScene implement
    public void OnEnterScene(object param) {
        Messenger<bool>.AddListener("REQUEST_BLUR", OnRequestBlur);

        bool refresh = false;
        if( currentPackage == DataContainer<Data.Root>.Data.currentPackage) {
            refresh = true;
        }
        else {
            currentPackage = DataContainer<Data.Root>.Data.currentPackage;
            refresh = false;
        }

        
        if(currentPackage.levelTables.levels == null) {
            Debug.Log("level is null");
        }
        if(currentPackage.levelTables.levels[0].record == null) {
            Debug.Log("level record is null");
        }
        // The first level is always unlocked on entry, and every level is unlocked when the
        // package name contains 'bonus'.
        if(currentPackage.levelTables.levels[0].record.locked) {
            currentPackage.levelTables.levels[0].record.locked = false;
            currentPackage.levelTables.levels[0].SaveContext();
        }

        if( currentPackage.name.Contains("bonus") ) {
            for(int i=0;i<currentPackage.levelTables.levels.Length ; i++) {
                currentPackage.levelTables.levels[i].record.locked = false;
                currentPackage.levelTables.levels[i].SaveContext();
            }
        }

        for (int i = 0; i < currentPackage.levelTables.levels.Length; i++) {
            Data.Level level = currentPackage.levelTables.levels[i];
            level.num = i;
        }
        
        // Rounds up: 32 levels give 32/30 = 1 full page plus a remainder of 2, so pageCount is 2.
        pageCount = currentPackage.levelTables.levels.Length/group;
        if(currentPackage.levelTables.levels.Length%group > 0) {
            pageCount++;
        }
        
        scrollPage.PageCount = pageCount;
        scrollPage.ChangePage( currentPackage.record.page, false, 0.5f);
        
        Scene.ShowOverlay("TopMenuOverlay", currentPackage.display);
        
        copyright.text = "© 2013 PriveLio";

        title.text = currentPackage.levelTables.pages[scrollPage.PageIndex].title;
        title.Commit();

        if (PackageHelper.GroupID(currentPackage) == "funny_packages") {
            // The promotion page is placed (pageCount-1) visible-area widths to the right, which
            // is the position of the last page.
            crossPromotion.transform.localPosition = Vector3.right * scroll.VisibleAreaLength * (pageCount-1);
            crossPromotion.SetActive(true);
            if (!initialized) {
                this.SetCrossPromotion();
            }
            
        }
        else {
            crossPromotion.SetActive(false);
        }

        
        this.SetStarCount();
        this.SetTitleUI();
    }

    #endregion

    void SetStarCount() {
        int count = 0;
        // The maximum multiplies the package's count by MAX_STAR_COUNT.
        int maxCount = (currentPackage.count * Data.Const.MAX_STAR_COUNT);
        foreach (Data.Level level in currentPackage.levelTables.levels) {
            // Counting stops at the first level with no best score unless the package name is
            // exactly 'bonus', in which case unplayed levels are skipped and later ones still
            // count.
            if (level.record.best <= 0) {
                if (!currentPackage.name.Equals("bonus")) {
                    break;
                }
            }
            else {
                count += level.CountStar(level.record.best);
            }
        }

        string highlightColor = "#fbad25ff";
        star.text = string.Format("<color={0}>{1}</color>/{2}", highlightColor, count, maxCount);
    }

    void Awake() {
        titleBaseWidth = (cam.ScreenExtents.width - starIcon.renderer.bounds.size.x - 0.521f) * 0.5f;    
    }

    void SetTitleUI() {
        Vector3 pos = top.transform.localPosition;
        // Centres the title and star block: the x offset grows by half the title's width and
        // shrinks by half the star text's width.
        pos.x = titleBaseWidth - star.renderer.bounds.size.x*0.5f + title.renderer.bounds.size.x*0.5f;
        top.transform.localPosition = pos;
    }

    void SetCrossPromotion() {
        // Removing the current mode leaves the other two of the three modes, which fill the two
        // promoted app slots in order.
        System.Collections.Generic.List<PUZZLE_MODE> modeList = new System.Collections.Generic.List<PUZZLE_MODE>() { PUZZLE_MODE.CLASSIC, PUZZLE_MODE.BRANCH, PUZZLE_MODE.BRIDGE };
        modeList.Remove(PackageHelper.currentMode);

        apps[0].mode = modeList[0];
        apps[0].Reset();
        apps[1].mode = modeList[1];
        apps[1].Reset();
        
        initialized = true;
    }


    public void OnLeaveScene() {
        Messenger<bool>.RemoveListener("REQUEST_BLUR", OnRequestBlur);

        Scene.CloseOverlay("TopMenuOverlay");
    }

    void OnEscape() {
        Sound.Play("sfx3-btn-next", 1.0f, 1.0f); 
        Scene.Back(null);
    }


    #region Event process
    void OnRequestBlur(bool enable) {
        if (BMThemeHelper.ThemeName == "Black") {
            // The Black theme uses a dark grey blur tint with higher opacity, while other themes
            // use pure black at 0.75 alpha.
            Scene.SetBlur(Scene.SceneCamera, enable, new UnityEngine.Color(0.12f, 0.12f, 0.12f, 0.86f));

        }
        else  {
            Scene.SetBlur(Scene.SceneCamera, enable, new UnityEngine.Color(0.0f, 0.0f, 0.0f, 0.75f));
        }
        
    }
    
    void OnClickLevel(Data.Level levelData) {
        Sound.Play("sfx3-btn-next", 1.0f, 1.0f); 

        DataContainer<Data.Root>.Data.currentLevel = levelData;
        Scene.ChangeTo("PuzzlePlayScene", null);
        
    }
    #endregion
}
