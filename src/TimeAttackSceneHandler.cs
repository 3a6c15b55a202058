/*
 * Time-attack menu scene. On entry it registers the blur listener, shows the top menu, fills the
 * board-size label and one record control per time-attack entry of the current package, and shows
 * the tutorial popup once on the first visit. Choosing a record stores that entry as the package's
 * currentTimeAttack before changing to the play scene. The board-size popup's close callback
 * re-runs RecalcLayout so the label and records follow a newly chosen package.
 */
using UnityEngine;
using Data;

public class TimeAttackSceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
    [HideInInspector][SerializeField] private tk2dTextMesh ui_btnBoardSize_textSize;
    public TimeAttackRecordCtrl[] timeAttackRecordCtrls;

    public void DoDataExchange()
    {
        //dummy
    }

    public void OnEnterScene(object lastScene)
    {               
        // The listener added here is removed in OnLeaveScene, and popups broadcast REQUEST_BLUR to
        // dim this scene while they are open.
        Messenger<bool>.AddListener("REQUEST_BLUR", OnRequestBlur);
        Scene.ShowOverlay("TopMenuOverlay", "Time Attack");                       

        RecalcLayout();            

        if (DataContainer<Root>.Data.options.record.isFirstTimeAttack)
        {
            Scene.ShowPopup("TutorialTimePopup", null, null);
            DataContainer<Root>.Data.options.record.isFirstTimeAttack = false;
            DataContainer<Root>.Data.options.SaveContext();
        }
    }

    public void OnLeaveScene()
    {
        Messenger<bool>.RemoveListener("REQUEST_BLUR", OnRequestBlur);
        Scene.CloseOverlay("TopMenuOverlay");
    }

    void OnEscape()
    {               
        Sound.Play("sfx3-btn-next");
        Scene.Back();        
    }

    void OnRequestBlur(bool enable)
    {
        // The Black theme uses a dark grey tint at about 86% alpha (220/255), and other themes use
        // black at 75%.
        if (BMThemeHelper.ThemeName == "Black")
            Scene.SetBlur(Scene.SceneCamera, enable, new Color(30/255f, 30/255f, 30/255f, 220/255f));    
        else
            Scene.SetBlur(Scene.SceneCamera, enable, new Color(0f, 0f, 0f, 0.75f));    
    }
    #region Animation

    public void OnChangePackageTable()
    {        
        RecalcLayout();
    }

    #endregion

    public void RecalcLayout()
    {
        var package = DataContainer<Root>.Data.currentTimeAttackPacakge;

        // Commit rebuilds the text mesh, so it runs only when the name actually changed.
        if (ui_btnBoardSize_textSize.text != package.name)
        {            
            ui_btnBoardSize_textSize.text = package.name;
            ui_btnBoardSize_textSize.Commit();
        }

        // Controls are matched to package.timeAttack by index, so the package needs at least as
        // many entries as there are controls.
        for (int i = 0; i < timeAttackRecordCtrls.Length; i++)
        {
            var timeAttack = package.timeAttack[i];                        
            timeAttackRecordCtrls[i].SetData(timeAttack);
        }
    }

    void OnBtnTimeAttackPlay(tk2dUIItem obj)
    {
        Sound.Play("sfx3-btn-next");

        int index = System.Array.FindIndex(timeAttackRecordCtrls, item => item.btn == obj);
        var timeAttack = DataContainer<Root>.Data.currentTimeAttackPacakge.timeAttack[index];
        DataContainer<Root>.Data.currentTimeAttackPacakge.currentTimeAttack = timeAttack;
        Scene.ChangeTo("TimeAttackPlayScene", null);
    }

    void OnClick_ui_btnBoardSize()
    {
        Sound.Play("sfx3-btn-next");

        Scene.ShowPopup("BoardSizePopup", null, result => {
            OnChangePackageTable();
        });
    }
}
