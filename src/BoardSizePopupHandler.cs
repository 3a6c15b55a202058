/*
 * Popup for choosing the time-attack board size, where each button in btnBoards maps by array
 * index to an entry of packageTables.trialPackages. DoDataExchange shows the icon only on the
 * button of the current package. A click makes the chosen package current, records its index and
 * saves before closing.
 */
using UnityEngine;
using Data;

public class BoardSizePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    public GameObject ui;    
    public tk2dUIItem[] btnBoards;

    public void DoDataExchange()
    {
        for (var i = 0; i < btnBoards.Length; i++)
        {
            // The package's num is compared with the button index, so button order must follow
            // package numbering.
            if (DataContainer<Root>.Data.currentTimeAttackPacakge.num == i)
            {
                btnBoards[i].transform.Find("Icon").GetComponent<tk2dSprite>().gameObject.SetActive(true);
            }
            else
            {
                btnBoards[i].transform.Find("Icon").GetComponent<tk2dSprite>().gameObject.SetActive(false);
            }
        }
    }

    public void OnEnterPopup(object param)
    {        
        iTween.ScaleFrom(ui, new Vector3(1, 0, 1), 0.5f);        
    }

    public void OnLeavePopup()
    {
    }

    void OnEscape()
    {
        Scene.ClosePopup();
    }

    void OnClickBtnSizeItem(tk2dUIItem btn)
    {
        Sound.Play("sfx3-btn-next");

        int index = System.Array.FindIndex(btnBoards, item => item == btn);
        // A sender that is not in btnBoards closes the popup and leaves the selection unchanged.
        if (index < 0)
        {
            Scene.ClosePopup();
            return;
        }

        DataContainer<Root>.Data.currentTimeAttackPacakge = DataContainer<Root>.Data.packageTables.trialPackages[index];
        DataContainer<Root>.Data.packageTables.record.trialPackage = index;
        DataContainer<Root>.Data.packageTables.SaveContext();        
        Scene.ClosePopup();
    }

    void OnClickCloseArea()
    {
        Scene.ClosePopup();
    }
}
