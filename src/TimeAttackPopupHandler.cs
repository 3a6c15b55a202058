/*
 * Result popup after a time-attack run. OnEnterPopup converts its param to the new-record flag,
 * fills the cleared and best puzzle counts, and then positions the texts around the new-record
 * banner. The cleared count comes from the static clearCount, which this class never assigns. The
 * best count comes from the record of the current time attack. The share button builds its text
 * from the best count, the package name and the time limit.
 */
using UnityEngine;
using Data;

public class TimeAttackPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{

    public GameObject newHighRecord;

    public TextMesh bestRecordPuzzleText;
    public TextMesh bestRecordPuzzleCount;
    public TextMesh clearedPuzzleText;
    public TextMesh clearedPuzzleCount;
    bool isNewHighRecord;
    /// <summary>
    /// Static, so one value is shared by all instances. It is read only in SetPopUIData.
    /// </summary>
    public static int clearCount;
        
    public void DoDataExchange()
	{           		          
	}

    public void OnEnterPopup(object param)
    {
        Messenger<bool>.Broadcast("REQUEST_BLUR", true);
        // Convert.ToBoolean maps a null param to false.
        isNewHighRecord = System.Convert.ToBoolean(param);
        SetPopUIData();
        ArrangeStatePosition();
    }
    
    public void OnLeavePopup()
	{
        Messenger<bool>.Broadcast("REQUEST_BLUR", false);
	}

    void OnEscape()
    {
        Sound.Play("sfx3-btn-next");
        Scene.ClosePopup("BackScene");        
    }
        
    void OnClick_btnPlayAgain()
    {
        Sound.Play("sfx3-btn-next");        
        Scene.ClosePopup("Again");        
    }

    void OnClick_btnGoLevel()
    {
        Sound.Play("sfx3-btn-next");
        Scene.ClosePopup("BackScene");
    }
          
    void OnClickFBShare()
    {
        Sound.Play("sfx3-btn-next");        
                
        int time = DataContainer<Root>.Data.currentTimeAttackPacakge.currentTimeAttack.time;
        string tempTime = string.Empty;
        // Times of a minute or more are shown in whole minutes through integer division: 90 gives
        // 1min, and 45 gives 45sec.
        if (time >= 60)
        {
            tempTime = time / 60 + "min";
        }
        else
        {
            tempTime = time + "sec";
        }

        SocialInfo.ShowShare(new string[]{bestRecordPuzzleCount.text + " levels", 
            DataContainer<Root>.Data.currentTimeAttackPacakge.name + "-" + tempTime}, 
            "TimeAttack", "result");                                
    }        
    
    /// <summary>
    /// A new record turns on the banner and pushes both count lines down by 0.6, the same offsets
    /// as the level-clear popup.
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

        localPosition = clearedPuzzleText.transform.localPosition;
        localPosition.y = clearedY;
        clearedPuzzleText.transform.localPosition = localPosition;
        localPosition = bestRecordPuzzleText.transform.localPosition;
        localPosition.y = bestRecordY;
        bestRecordPuzzleText.transform.localPosition = localPosition;
    }

    void SetPopUIData()
    {        
        var package = DataContainer<Root>.Data.currentTimeAttackPacakge;
        var timeAttack = package.currentTimeAttack;
        // The spaces leave room for the separate count TextMesh: two per digit plus four on this
        // line, and plus two on the best line. So 12 puzzles gives 8 spaces here.
        int space = clearCount.ToString().Length * 2 + 4;
        clearedPuzzleText.text = string.Format("You Cleared {0} puzzles", new string(' ', space));
        clearedPuzzleCount.text = clearCount.ToString();
        space = timeAttack.record.count.ToString().Length * 2 + 2;
        bestRecordPuzzleText.text = string.Format("Best Record: {0} puzzles", new string(' ', space));
        bestRecordPuzzleCount.text = timeAttack.record.count.ToString();        
    }
}
