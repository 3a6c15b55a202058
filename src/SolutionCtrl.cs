/*
 * Shows how many "Solution" items the player's wallet holds and spends one to show the current
 * level's solution. Awake subscribes to wallet changes and OnDestroy unsubscribes, so the label
 * follows purchases and use; Start fills the label once from the current wallet.
 */
using UnityEngine;

using PriveLio;
using Data;

public class SolutionCtrl : MonoBehaviour {
    public tk2dTextMesh textSolutions;
    public PuzzleCtrl puzzleCtrl;

    void Awake() {
        Wallet.itemChangedCallback += OnChangeInventoryCount;
    }

    void OnDestroy() {
        Wallet.itemChangedCallback -= OnChangeInventoryCount;
    }

    void Start ()
	{
		OnChangeInventoryCount(Wallet.Get("Solution"));
	}
	
	/// <summary>
	/// Changes to any other wallet item are ignored. A count of 3 shows "x 3"; a count of 0 shows
	/// "+".
	/// </summary>
	void OnChangeInventoryCount(InventoryItem item, int offset = 0) {
        if(item == null || item.id != "Solution") return;

		int count = item.count;

		textSolutions.text = string.Format("{0}", (count != 0) ? ("x " + count) : "+");
		textSolutions.Commit();
	}

	void OnBtnUseSolution(GameObject obj) {
	    // A level already marked as solved shows its solution again without spending another item.
	    // Otherwise one item is spent and the flag is saved before the puzzle controller is
	    // switched to solution mode.
	    if(DataContainer<Root>.Data.currentLevel.record.solution == false) {
			int count = Wallet.GetItemCount("Solution");
			if(count <= 0) {
				Platform.SystemAlert("IDM_SOLUTION", "IDM_SOLUTION_NO", "IDM_YES", "IDM_NO", 
				                    (bool isOK) => {
										if(isOK) Scene.ShowPopup("StorePopupSolution", null);
									} );
				
				return;
			}

            DataContainer<Root>.Data.currentLevel.record.solution = true;
            DataContainer<Root>.Data.currentLevel.SaveContext();

			Wallet.Use("Solution");
			Wallet.Save();
		}

		puzzleCtrl.solution = true;
	}
}
