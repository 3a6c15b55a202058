/*
 * Shows one collapsible StorePackage row for each premium package set that has not been bought
 * yet. Invalidate rebuilds the set list, resizes a reusable row pool and fills it, then Rearrange
 * stacks the visible rows and sets the scroll lengths. Rows call back into this handler when they
 * expand or collapse (OnChangeHeight) and when their buy button is pressed (OnClickBuy). A
 * successful purchase refreshes the list, which removes the set that was bought.
 */
using UnityEngine;
using System.Collections.Generic;

public class PackageStoreSceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
	public GameObject contentParent;
	public GameObject storePackageMold;
	public tk2dUIScrollableArea scrollableArea;
	public int prepareStorePackageCount = 5;

	List< StorePackage > storePackages = new List< StorePackage >();


	void Awake ( )
	{
		if ( storePackages.Count < prepareStorePackageCount )
			CreateStorePackge( prepareStorePackageCount - storePackages.Count );
	}

	#region IHandlerBase implementation

	public void DoDataExchange ( )
	{
	}

	#endregion

	#region IGameScene implementation

	public void OnEnterScene ( object param )
	{
		Messenger< bool >.AddListener( "REQUEST_BLUR", OnRequestBlur );
		Scene.ShowOverlay( "TopMenuOverlay", "Package Store" );
		Invalidate( );
	}

	public void OnLeaveScene ( )
	{
		Messenger< bool >.RemoveListener( "REQUEST_BLUR", OnRequestBlur );
		Scene.CloseOverlay( "TopMenuOverlay" );
	}

	#endregion

	void OnEscape ( )
	{
		Sound.Play( "sfx3-btn-next", 1.0f, 1.0f, false );
		Scene.Back( );
	}

	void OnRequestBlur ( bool enable )
	{
		if ( BMThemeHelper.ThemeName == "Black" )
			Scene.SetBlur( Scene.SceneCamera, enable, new Color( 0.12f, 0.12f, 0.12f, 0.86f ) );
		else
			Scene.SetBlur( Scene.SceneCamera, enable, new Color( 0.0f, 0.0f, 0.0f, 0.75f ) );
	}

	void OnChangeHeight ( StorePackage storePackage )
	{
		Rearrange( );
		// Re-lays out the rows, then scrolls so the toggled row sits near the top; e.g. y = -4,
		// content 20 and visible 12 give Value 4/8 = 0.5.
		scrollableArea.Value = Mathf.Abs( storePackage.transform.localPosition.y ) / ( scrollableArea.ContentLength - scrollableArea.VisibleAreaLength );
	}

	void OnClickBuy ( string IAPKey )
	{
		Debug.Log( "Buy Package Set - " + IAPKey );

		PriveLio.ShopItem item = PriveLio.Context.UncleBill.GetShopItemByID( IAPKey );
		// The screen is locked during the asynchronous purchase and unlocked in its callback,
		// after Invalidate has rebuilt the list whatever the outcome.
		Scene.LockWithMsg( "Loading" );
		StoreService.ProcessBuyItem( item, ( bool success ) =>
		{
			Invalidate( );
			Scene.UnlockWithMsg( );

			if ( success )
			{
				// Only on success, the purchase state is synced and then saved if the sync
				// callback reports true.
				FacebookSync.SyncPurchasedInfo( ( bool sync ) =>
				{
					if ( sync )
						FacebookSync.SavePurchasedInfo( );
				});
			}
		});
	}

	void CreateStorePackge ( int count )
	{
		for ( int i = 0; i < count; ++ i )
		{
			StorePackage package = ( Instantiate( storePackageMold ) as GameObject ).GetComponent< StorePackage >( );
			package.onChangeHeight += OnChangeHeight;
			package.onClickBuy += OnClickBuy;
			package.name += i;
			package.transform.parent = contentParent.transform;

			storePackages.Add( package );
		}
	}

	void Rearrange ( )
	{
		float updatedHeight = 0;
		for ( int i = 0; i < storePackages.Count; ++ i )
		{
			if ( !storePackages[ i ].gameObject.activeSelf )
				continue;

			storePackages[ i ].transform.localPosition = Vector3.down * updatedHeight;
			updatedHeight += storePackages[ i ].Height;
		}

		// Content length is summed from the same active heights used for placement, so it equals
		// the final updatedHeight.
		UpdateContentLength( );
	}

	void UpdateContentLength ( )
	{
		float contentLength = 0;
		foreach ( var storePackage in storePackages )
		{
			if ( !storePackage.gameObject.activeSelf )
				continue;

			contentLength += storePackage.Height;
		}

		scrollableArea.ContentLength = contentLength;

		tk2dCamera tkCam = Camera.main.GetComponent< tk2dCamera >( );
		float height = tk2dCameraExt.GetOverrideExtents( tkCam ).y;
		// Visible length = camera height + scroll area local y − ad banner height in world units.
		height += scrollableArea.transform.localPosition.y - GetBannerHeight( );

		scrollableArea.VisibleAreaLength = height;
	}

	void Invalidate ( )
	{
		//현재 구매된 아이템을 제거한 딕셔너리
		Dictionary<string, List<Data.Package> > dict;
		dict = new Dictionary<string, List<Data.Package> >( );
		AddNotPurchasedPackages( ref dict );

		if ( storePackages.Count < dict.Keys.Count )
			CreateStorePackge( dict.Keys.Count - storePackages.Count );
		
		for ( int i = 0; i < storePackages.Count; ++ i )
		{
			storePackages[ i ].gameObject.SetActive( i < dict.Keys.Count );
		}

		int commitCount = 0;
		foreach ( string key in dict.Keys )
		{
			string title = dict[ key ][ 0 ].packageSetName;
			if ( title == null && key == "original_premium" )
				title = "Original Premium";

			// The "original_premium" set gets a fallback title if it has none and is shown without
			// a buy button (buyable false).
			storePackages[ commitCount++ ].Reset( title, dict[ key ].ToArray( ), key != "original_premium" );
		}

		Rearrange( );
		// After layout the first row is switched on, so the store opens with one set expanded.
		if ( storePackages.Count > 0 )
			storePackages[ 0 ].IsOn = true;
	}

	void AddNotPurchasedPackages ( ref Dictionary<string, List<Data.Package> > dict )
	{
		foreach ( string key in PackageHelper.PremiumPackageNames )
		{
			if ( PackageHelper.PurchasedPackageNames.Contains( key ) )
				continue;

			// Each unpurchased premium name becomes a key; a name listed twice in
			// PremiumPackageNames would make Add throw.
			dict.Add( key, PackageHelper.GetPackagesByID( key ) );
		}
	}

	float GetBannerHeight ( )
	{
		float heightInWorld = 0.0f;
		if ( AdMobHelper.IsBannerVisible )
		{
			heightInWorld = PriveLio.BMTool.ConvertPixelToWorldLength
			(
				Camera.main, AdMobHelper.GetBannerHeightInPixel( )
			);
		}

		return heightInWorld;
	}
}
