/*
 * Shows a promotion gift offer. OnEnterPopup takes a PromotionPlanner.Plan and shows the plan text
 * along with the price and first reward count of the plan's first shop item. OK delivers the gift
 * and closes; escape closes without delivering it.
 */
using Holoville.HOTween;
using UnityEngine;
using PriveLio;
using PriveLio.Store;
using Data;

public class GiftPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd {
	public TextMesh count;
	public TextMesh price;
	public TextMesh message;

	PromotionPlanner.Plan plan;

	void Awake() {
	}

	void OnDestroy() {
	}

	#region Handler Base
	public void DoDataExchange() {

	}
	#endregion

	public void OpenStorePopup() {
	}

	#region Popup
	public void OnEnterPopup(object param) {
		Messenger<bool>.Broadcast("REQUEST_BLUR", true);
		// A popup opened with its own GameObject as parameter logs an error and stays unfilled
		// instead of casting that object to a Plan.
		if(param == this.gameObject) {
			Debug.LogError("GiftPopup Param error");
			return;
		}
		plan = (PromotionPlanner.Plan)param;

		if(plan.items.Length <= 0) {
			Scene.ClosePopup();
			return;
		}

		ShopItem item = Context.UncleBill.GetShopItemByID(plan.items[0].item);
		price.text = string.Format("{0}", item.price);
		count.text = string.Format("{0}", item.rewards[0].count);
		message.text = string.Format("{0}", plan.text);
	}

	public void OnLeavePopup() {
		Messenger<bool>.Broadcast("REQUEST_BLUR", false);
	}

	void OnEscape() {
		Sound.Play("sfx3-btn-next");
		Scene.ClosePopup();
	}

	void OnClickOK(tk2dUIItem item) {
		Sound.Play("sfx3-btn-next");
		if(plan != null) {
			plan.DeliverGift();
		}
		Scene.ClosePopup();
	}
	#endregion
}
