/*
 * Displays the count of the Hint inventory item and spends hints on button presses through the
 * puzzle controller.
 */
using UnityEngine;

public class HintCtrl : MonoBehaviour {
    public tk2dTextMesh textHints;
    public PuzzleCtrl puzzleCtrl;
    
    void Awake() {
        PriveLio.Wallet.itemChangedCallback += OnChangeInventoryCount;
    }

    void OnDestroy() {
        PriveLio.Wallet.itemChangedCallback -= OnChangeInventoryCount;
    }

    void Start() {
        OnChangeInventoryCount(PriveLio.Wallet.Get("Hint"));
    }

    /// <summary>
    /// Ignores changes to any other item; when the hint count reaches zero it asks the current
    /// scene to show the like-fan-page prompt.
    /// </summary>
    void OnChangeInventoryCount(PriveLio.InventoryItem item, int offset = 0) {
        if( item == null || item.id != "Hint" ) 
            return;

        int count = item.count;
        textHints.text = string.Format("{0}", (count != 0) ? count.ToString()+string.Empty : "0" );
        textHints.Commit();

        if(count == 0) { 
            Scene.CurrentScene().SendMessage("ShowLikeFanPage");
        }
    }

    public void OnBtnUseHint() {
        int count = PriveLio.Wallet.GetItemCount("Hint");
        // The store opens only when no hints remain and the puzzle is not locked; otherwise the
        // hint is attempted, and one is consumed and saved only if ProcessHint returns true.
        if( count <= 0 && !puzzleCtrl.Lock ) {
            Scene.ShowPopup("StorePopup");
        }
        else if(puzzleCtrl.ProcessHint(false)) {
            PriveLio.Wallet.Use("Hint", 1);
            PriveLio.Wallet.Save();
        }
    }
}
