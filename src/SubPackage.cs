/*
 * A single package entry inside a StorePackage. Reset fills its title, description and level count
 * from package data, commits the text meshes, and picks the icon for the current puzzle mode.
 * Height is the background's rendered height, or 0 when the background or its renderer is missing,
 * and StorePackage uses it to stack the rows.
 */
using UnityEngine;

public class SubPackage : MonoBehaviour
{
	public tk2dSprite icon;
	public tk2dTextMesh title;
	public GameObject background;
	public tk2dTextMesh levelCount;
	public tk2dTextMesh description;

	public float Height
	{
		get
		{
			if ( background == null )
				return 0;

			if ( background.renderer == null )
				return 0;

			return background.renderer.bounds.size.y;
		}
	}

	public void Reset ( Data.Package package )
	{
		if ( package == null )
		{
			// A null package leaves the row's previous text and icon in place.
			Debug.LogWarning( "Package is null." );
			return;
		}

		title.text = package.display;
		title.Commit( );

		description.text = package.description;
		description.Commit( );

		levelCount.text = package.count.ToString( );
		levelCount.Commit( );

		SetIcon( );
	}

	void SetIcon ( )
	{
		// Any mode not in the switch keeps "icon_prepacks".
		string icon = "icon_prepacks";

		switch( PackageHelper.currentMode )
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

		this.icon.SetSprite( icon );
	}
}
