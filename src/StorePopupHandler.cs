/*
 * Hint store popup. It subscribes to wallet item changes from Awake to OnDestroy, so the hint
 * count label refreshes whenever the Hint item changes, including after a purchase. Each buy
 * button carries an IAPInfo whose shopId is looked up as a ShopItem and passed to StoreService.
 * Input on the popup camera stays blocked until the purchase callback runs, and a successful
 * purchase also removes a visible AdMob banner.
 */
using UnityEngine;
using HOTween = Holoville.HOTween.HOTween;

using PriveLio;
using static PriveLio.Context;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class StorePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    public TextMesh hintCount;
    public GameObject ui;
        
    void Awake()
    {                
        Wallet.itemChangedCallback += OnChangeInventoryCount;
    }

    void OnDestroy()
    {
        Wallet.itemChangedCallback -= OnChangeInventoryCount;
    }

    public void DoDataExchange()    
    {
    }
            
    public void OpenStorePopup()
    {
        ui.SetActive(true);
        OnChangeHintCount();
        ui.transform.localPosition = Vector3.back;
    }

    public void OnEnterPopup(object param)
    {
        Messenger<bool>.Broadcast("REQUEST_BLUR", true);
        OpenStorePopup();
    }

    public void OnLeavePopup()
    {        
        Messenger<bool>.Broadcast("REQUEST_BLUR", false);
    }

    void OnEscape()
    {
        Sound.Play("sfx3-btn-next");
        Scene.ClosePopup();
    }

    void OnChangeInventoryCount(InventoryItem item, int offset = 0)
    {
        // Changes to any item other than Hint are ignored.
        if (item == null || item.id != "Hint")
            return;
                   
        OnChangeHintCount();
    }

    void OnChangeHintCount()
    {
        int count = Wallet.GetItemCount("Hint");        
        hintCount.text = string.Format("{0}", count);
    }
    
    void OnBtnPurchase(tk2dUIItem btn)
    {
        Sound.Play("sfx3-btn-next");

        if (null == btn)
            return;
        IAPInfo info = btn.GetComponent<IAPInfo>();
        if (null == info)
            return;       

        ShopItem item = PriveLio.Context.UncleBill.GetShopItemByID(info.shopId);

        // The block is lifted in the callback whether or not the purchase succeeded.
        Scene.BlockWithMsg("Loading", Scene.PopupCamera);
        StoreService.ProcessBuyItem(item, (succese) =>
        {
            Scene.UnBlock(Scene.PopupCamera);            
            if (succese && AdMobHelper.IsBannerVisible)
            {                
                AdMobHelper.DestroyBanner(false);
            }            
        });
    }

    void OnClickClose()
    {
        Sound.Play("sfx3-btn-next");        
        Scene.ClosePopup();        
    }
}
