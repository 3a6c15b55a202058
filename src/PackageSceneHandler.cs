/*
 * Builds the scrollable package list screen. On entry it sorts the package table into free and
 * purchased packages and fills a reusable pool of PackageRow objects with them. It then stacks the
 * rows top to bottom, followed by a purchased-label header, a store banner and, in classic mode,
 * an original-packages banner. Each placed item adds its height to a running total, and that total
 * becomes the scroll content length. Blur listening is added on entry and removed on leave, and
 * clicks switch to the level, store or original scenes.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;

public class PackageSceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
	public TextMesh star;
	public tk2dCamera cam;
	public GameObject top;
	public GameObject packageMold;
	public GameObject contentParent;
	public GameObject packageStoreBG;
	public GameObject originalFreeBG;
	public GameObject purchasedLabelBG;
	public tk2dUIItem packageStore;
	public tk2dUIItem originalFree;
	public tk2dSprite starIcon;
	public tk2dSprite packageStoreIcon;
	public tk2dUIScrollableArea scrollableArea;
	/// <summary>
	/// Rows made in Awake so the first Invalidate usually needs no instantiation; nothing in this
	/// class removes rows, so the pool only grows.
	/// </summary>
	public int prepareUnlockedPackageCount = 7;

	/// <summary>
	/// Pool under contentParent: indices 0 to free-1 hold free packages, the next indices hold
	/// purchased ones, and any rows past that are hidden.
	/// </summary>
	List<PackageRow> unlockedPackages = new List<PackageRow>();
	float titleBaseWidth;

	void Awake ( )
	{
		if ( unlockedPackages.Count < prepareUnlockedPackageCount )
			CreateUnlockedPackge( prepareUnlockedPackageCount - unlockedPackages.Count );

		SetPackageStoreIcon( );
		// Half the screen width left after the star icon and a fixed 0.104 gap; e.g. width 6.4 and
		// icon 0.5 give (6.4-0.5-0.104)*0.5 = 2.898, which SetTitleUI then offsets by the star
		// text width.
		titleBaseWidth = ( cam.ScreenExtents.width - starIcon.renderer.bounds.size.x - 0.104f ) * 0.5f;
	}

	#region IHandlerBase implementation

	public void DoDataExchange ( )
	{
	}

	#endregion

	#region IGameScene implementation

	public void OnEnterScene ( object param )
	{
		// Paired with the RemoveListener in OnLeaveScene so OnRequestBlur does not stay subscribed
		// after the scene is left.
		Messenger< bool >.AddListener( "REQUEST_BLUR", OnRequestBlur );
		Scene.ShowOverlay( "TopMenuOverlay", "Packages" );

		// <-------------------- tutorial package popup
		if ( DataContainer<Data.Root>.Data.options.record.isFirstPackage )
		{
			Scene.ShowPopup( "TutorialPackagePopup", null, null );
			// Cleared and saved straight away so the tutorial popup shows only on the first visit.
			DataContainer<Data.Root>.Data.options.record.isFirstPackage = false;
			DataContainer<Data.Root>.Data.options.SaveContext( );
		}

		Invalidate( );
		star.text = Data.RootExtentions.GetTotalStars( DataContainer<Data.Root>.Data ).ToString( );
		// Must follow the star.text assignment, because SetTitleUI measures the rendered width of
		// that text.
		SetTitleUI( );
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
		// Tint follows the theme that SettingSceneHandler sets: a grey at 0.86 alpha for Black,
		// otherwise black at 0.75.
		if ( BMThemeHelper.ThemeName == "Black" )
			Scene.SetBlur( Scene.SceneCamera, enable, new Color( 0.12f, 0.12f, 0.12f, 0.86f ) );
		else
			Scene.SetBlur( Scene.SceneCamera, enable, new Color( 0.0f, 0.0f, 0.0f, 0.75f ) );
	}

	void OnClick_package ( PackageRow package )
	{
		Sound.Play( "sfx3-btn-next", 1.0f, 1.0f, false );
		// The chosen package travels to the next scene through shared data, since ChangeTo gets
		// only a scene name here.
		DataContainer<Data.Root>.Data.currentPackage = package.data;
		Scene.ChangeTo( "LevelScene" );
	}

	void OnClickPackageStore ( tk2dUIItem item )
	{
		Sound.Play( "sfx3-btn-next", 1.0f, 1.0f, false );
		Scene.ChangeTo( "PackageStoreScene" );
	}

	void OnClickOriginalFree ( tk2dUIItem item )
	{
		Sound.Play( "sfx3-btn-next", 1.0f, 1.0f, false );
		Scene.ChangeTo( "OriginalPackageScene" );
	}

	void Invalidate ( )
	{
		// Rebuilds the list from the package table on every entry, so purchases made in the store
		// scene show up after returning.
		Data.Package[] packages = DataContainer<Data.Root>.Data.packageTables.packages;
		List< Data.Package > freePackages = new List< Data.Package >( );
		List< Data.Package > purchasedPackages = new List< Data.Package >( );

		for ( int i = 0; i < packages.Length; ++ i )
		{
			// 헤더면 건너뛰기
			if ( PackageHelper.IsHeader( packages[ i ] ) )
				continue;

			// Free packages in the "funny_packages" group fall to the else branch and are listed
			// only once purchased; free original packages are left out of this list entirely.
			if ( PackageHelper.IsFree( packages[ i ] ) && PackageHelper.GroupID( packages[ i ] ) != "funny_packages" )
			{
				if ( PackageHelper.IsOriginal( packages[ i ] ) == false )
					freePackages.Add( packages[ i ] );
			}
			else
			{
				// 구입한 팩
				if ( PackageHelper.IsPurchased( packages[ i ] ) )
					purchasedPackages.Add( packages[ i ] );
			}
		}

		// E.g. 3 free and 2 purchased give 5 rows; with the 7 prepared rows, rows 0–4 are shown
		// and rows 5–6 are hidden.
		int newPackageCount = freePackages.Count + purchasedPackages.Count;
		if ( unlockedPackages.Count < newPackageCount )
			CreateUnlockedPackge( newPackageCount - unlockedPackages.Count );

		// setup
		for ( int i = 0; i < unlockedPackages.Count; ++ i )
		{
			unlockedPackages[ i ].gameObject.SetActive
			(
				i < newPackageCount
			);
		}

		for ( int i = 0; i < freePackages.Count; ++ i )
			unlockedPackages[ i ].SetData( freePackages[ i ], false );

		for ( int i = 0; i < purchasedPackages.Count; ++ i )
			unlockedPackages[ i + freePackages.Count ].SetData( purchasedPackages[ i ], false );

		// item commit
		float updatedHeight = 0.0f;
		for ( int i = 0; i < freePackages.Count; ++ i )
		{
			if ( !unlockedPackages[ i ].gameObject.activeSelf )
				continue;

			// Rows move downward from the top: with heights 1.2 each, rows sit at y 0, -1.2, -2.4,
			// and updatedHeight ends at 3.6.
			unlockedPackages[ i ].transform.localPosition = Vector3.down * updatedHeight;
			updatedHeight += unlockedPackages[ i ].Height;
		}

		// 구입한 팩이 있다면 배경과 아이템을 활성
		if ( purchasedPackages.Count > 0 )
		{
			// The parent of the label background is what gets moved and toggled, so the whole
			// header block moves as one.
			purchasedLabelBG.transform.parent.gameObject.SetActive( true );
			purchasedLabelBG.transform.parent.localPosition = Vector3.down * updatedHeight;
			updatedHeight += purchasedLabelBG.renderer.bounds.size.y;
		}
		else
			purchasedLabelBG.transform.parent.gameObject.SetActive( false );

		for ( int i = 0; i < purchasedPackages.Count; ++ i )
		{
			PackageRow package = unlockedPackages[ i + freePackages.Count ];
			if ( !package.gameObject.activeSelf )
				continue;

			package.transform.localPosition = Vector3.down * updatedHeight;
			updatedHeight += package.Height;
		}

		// 구할 수 있는 팩이 남아 있다면 (하나라도) 배너를 활성
		if ( PackageHelper.PurchasedPackageNames.Count < PackageHelper.PremiumPackageNames.Count )
		{
			// The banner stays visible while fewer names are purchased than premium names exist.
			packageStore.gameObject.SetActive( true );
			packageStoreBG.transform.parent.localPosition = Vector3.down * updatedHeight;
			updatedHeight += packageStoreBG.renderer.bounds.size.y;
		}
		else
			packageStore.gameObject.SetActive( false );


		if ( PackageHelper.currentMode == PUZZLE_MODE.CLASSIC )
		{
			originalFree.gameObject.SetActive( true );
			originalFreeBG.transform.parent.localPosition = Vector3.down * updatedHeight;
			// The original banner is last, so its height is added only to the content length and
			// not to updatedHeight.
			scrollableArea.ContentLength = updatedHeight + originalFreeBG.renderer.bounds.size.y;
		}
		else
		{
			originalFree.gameObject.SetActive( false );
			scrollableArea.ContentLength = updatedHeight;
		}

		// Recomputed on each entry because the ad banner height can differ from one visit to the
		// next.
		UpdateVisibleLength( );
	}

	void SetTitleUI ( )
	{
		Vector3 pos = top.transform.localPosition;
		pos.x = titleBaseWidth - star.renderer.bounds.size.x * 0.5f;
		top.transform.localPosition = pos;
	}

	void CreateUnlockedPackge ( int count )
	{
		for ( int i = 0; i < count; ++ i )
		{
			// New rows are parented under contentParent so the localPosition values set in
			// Invalidate are relative to the scroll content.
			PackageRow package = ( Instantiate( packageMold ) as GameObject ).GetComponent< PackageRow >( );
			package.transform.parent = contentParent.transform;

			unlockedPackages.Add( package );
		}
	}

	void UpdateVisibleLength ( )
	{
		tk2dCamera tkCam = Camera.main.GetComponent< tk2dCamera >( );
		float height = tk2dCameraExt.GetOverrideExtents( tkCam ).y;
		// Visible length = camera height + scroll area local y − banner height; e.g. 10 + (-1.5) −
		// 0.8 = 7.7.
		height += scrollableArea.transform.localPosition.y - GetBannerHeight( );

		scrollableArea.VisibleAreaLength = height;
	}

	float GetBannerHeight ( )
	{
		float heightInWorld = 0.0f;
		if ( AdMobHelper.IsBannerVisible )
		{
			// The pixel height is converted into world units so it can be subtracted from camera
			// extents; with no banner visible the result stays 0.
			heightInWorld = PriveLio.BMTool.ConvertPixelToWorldLength
			(
				Camera.main, AdMobHelper.GetBannerHeightInPixel( )
			);
		}

		return heightInWorld;
	}

	void SetPackageStoreIcon ( )
	{
		string icon = "icon_prepacks";

		// Any mode not listed keeps the classic "icon_prepacks" sprite.
		switch ( PackageHelper.currentMode )
		{
			case PUZZLE_MODE.CLASSIC:
				icon = "icon_prepacks";
			break;

			case PUZZLE_MODE.BRANCH:
				icon = "icon_prepacks_branch";
			break;

			case PUZZLE_MODE.BRIDGE:
				icon = "icon_prepacks_bridge";
			break;
		}

		packageStoreIcon.SetSprite( icon );
	}
}
