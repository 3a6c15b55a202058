/*
 * Keeps a launch counter and a review-agreement flag in PlayerPrefs, and shows a localized review
 * prompt whose acceptance sets the flag and opens the store.
 */
using UnityEngine;
using static PriveLio.Context;

public class ReviewHelper : MonoBehaviour
{	
	int sessionCount;


	void alertButtonClicked() {
		PlayerPrefs.SetInt("EverAgreedReview", 1);
		PlayerPrefs.Save();
		PriveLio.Store.UncleBill.OpenStore();
		
	}
	
	void alertButtonCancled() {
		Debug.Log("cancled");
	}
	
	void Awake(){
		
	}
	
	void Start(){
		bool everAgreed = PlayerPrefs.GetInt("EverAgreedReview", 0) == 0 ? false : true;
		sessionCount = PlayerPrefs.GetInt("SessionCount", 0);
		
		// Every Start adds one to the stored count, so the first launch saves 1.
		RaiseSessionCount();
	}

	public void ShowReview()
	{
		Etcetera.InitAskForReview(gameObject);
		Etcetera.AskForReview(Locale.GetString("IDM_USER"), Locale.GetString("IDM_USER_DEAR"));	
	}

	void RaiseSessionCount()
	{
		sessionCount++;	
		PlayerPrefs.SetInt("SessionCount", sessionCount);
		PlayerPrefs.Save();
	}
}
