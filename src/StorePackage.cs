/*
 * A collapsible store row for one package set: a header background plus an extend area listing one
 * SubPackage per package in the set. Its toggle button opens or closes the extend area, re-lays
 * out the sub rows, and reports the change through onChangeHeight so the owner can restack all
 * rows. Height is the header height plus, when expanded, the buy or label background and the
 * active sub rows; e.g. 1.0 + 0.6 + 3×0.8 = 4.0, or 1.0 when collapsed. The buy button passes the
 * set's IAP key to onClickBuy.
 */
using UnityEngine;
using System.Collections.Generic;

public class StorePackage : MonoBehaviour
{
	public tk2dTextMesh title;
	public GameObject background;
	public GameObject extendArea;
	public GameObject extendAreaBuyBG;
	public GameObject extendAreaLabelBG;
	public GameObject subPackageMold;
	public GameObject buyButton;
	public GameObject label;

	public System.Action< string > onClickBuy;			// string - IAPKey
	public System.Action< StorePackage > onChangeHeight;
	public int prepareSubPackageCount = 6;

	string packageSetName;
	/// <summary>
	/// Taken from this same GameObject in Awake, so IsOn throws if it is used before Awake.
	/// </summary>
	tk2dUIToggleButton toggleButton;
	List< SubPackage > subPackages = new List< SubPackage >();

	public bool IsOn
	{
		get { return toggleButton.IsOn; }
		set { toggleButton.IsOn = value; }
	}

	public float Height
	{
		get { return GetBackgroundHeight() + GetExtendHeight(); }
	}

	public SubPackage this[ int index ]
	{
		get
		{
			// Returns null instead of throwing for an empty pool or an index out of range.
			if ( subPackages.Count == 0 )
				return null;

			if ( index < 0 ||
				index >= subPackages.Count )
				return null;

			return subPackages[ index ];
		}
	}

	void Awake ( )
	{
		toggleButton = GetComponent< tk2dUIToggleButton >( );
		toggleButton.OnToggle += OnToggle;

		if ( subPackages.Count < prepareSubPackageCount )
			CreateSubPackage( prepareSubPackageCount - subPackages.Count );
	}

	public void Reset ( string _title, Data.Package[] packages, bool buyable = true )
	{
		if ( packages == null )
		{
			Debug.LogWarning( "Package array is null." );
			return;
		}

		buyButton.SetActive( buyable );
		// The buy button and the label are mutually exclusive, and GetExtendHeight picks its
		// background height from whichever one is shown.
		label.SetActive( !buyable );

		// The IAP key comes from the first package, so every package in a set is expected to share
		// it.
		packageSetName = packages[0].iapNew;
		title.text = _title;
		title.Commit( );

		if ( subPackages.Count < packages.Length )
			CreateSubPackage( packages.Length - subPackages.Count );

		for ( int i = 0; i < subPackages.Count; ++ i )
		{
			if ( i < packages.Length )
			{
				subPackages[ i ].Reset( packages[ i ] );
				subPackages[ i ].gameObject.SetActive( true );
			}
			else
				subPackages[ i ].gameObject.SetActive( false );
		}

		// Rearrange does nothing while collapsed, so a collapsed row is laid out later, when
		// OnToggle opens it.
		Rearrange( );
	}

	void OnToggle ( tk2dUIToggleButton toggle )
	{
		extendArea.SetActive( toggle.IsOn );
		if ( extendArea.activeSelf )
			Rearrange( );

		if ( onChangeHeight != null )
			onChangeHeight( this );
	}

	void OnClickBuy ( tk2dUIItem item )
	{
		Sound.Play( "sfx3-btn-next", 1.0f, 1.0f, false );
		if ( onClickBuy != null )
			onClickBuy( packageSetName );
	}

	void OnClickPackage ( tk2dUIItem item )
	{
		Sound.Play( "sfx3-btn-next", 1.0f, 1.0f, false );
	}

	void CreateSubPackage ( int count )
	{
		for ( int i = 0; i < count; ++ i )
		{
			SubPackage package = ( Instantiate( subPackageMold ) as GameObject ).GetComponent< SubPackage >( );
			package.transform.parent = extendArea.transform;

			subPackages.Add( package );
		}
	}

	void Rearrange ( )
	{
		if ( !extendArea.activeSelf )
			return;

		// Sub rows start below the header background, stacking downward.
		float updatedHeight = GetBackgroundHeight();
		for ( int i = 0; i < subPackages.Count; ++ i )
		{
			if ( !subPackages[ i ].gameObject.activeSelf )
				continue;

			subPackages[ i ].transform.localPosition = Vector3.down * updatedHeight;
			updatedHeight += subPackages[ i ].Height;
		}
	}

	float GetBackgroundHeight ( )
	{
		if ( background == null )
			return 0.0f;

		if ( background.renderer == null )
			return 0.0f;

		return background.renderer.bounds.size.y;
	}

	float GetExtendHeight ( )
	{
		if ( extendArea == null )
			return 0.0f;

		if ( !extendArea.activeSelf )
			return 0.0f;

		float extendHeight = 0.0f;
		if ( buyButton.activeSelf )
			extendHeight = extendAreaBuyBG.renderer.bounds.size.y;
		else
			extendHeight = extendAreaLabelBG.renderer.bounds.size.y;

		for ( int i = 0; i < subPackages.Count; ++ i )
		{
			if ( !subPackages[ i ].gameObject.activeSelf )
				continue;

			extendHeight += subPackages[ i ].Height;
		}

		return extendHeight;
	}
}
