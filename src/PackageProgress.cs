/*
 * Skins a progress bar to match a puzzle mode. Free packages get a mode-specific background, and
 * every sprite in sprites gets a mode-specific fill; premium packages change only the background.
 * The last mode applied is cached in mode, so a repeated Reset with the same mode returns without
 * touching any sprite.
 */
using UnityEngine;

public class PackageProgress : MonoBehaviour {
	public tk2dSprite[] sprites;
	public tk2dSprite background;

	/// <summary>
	/// Cached mode from the last skin applied; it starts as a cast of -1 so that the first call is
	/// compared against that value.
	/// </summary>
	PUZZLE_MODE mode = (PUZZLE_MODE)(-1);

	#region public voids
	public void Reset( PUZZLE_MODE _mode, bool isFree ) {
		if( isFree )
		{
			SetFreePackageUI( _mode );
		}
		else 
		{
			SetPremiumPackageUI( _mode );

		}
	}

void SetFreePackageUI( PUZZLE_MODE _mode ){
		if (mode == _mode)
			return;

		mode = _mode;

		string bgsprite = "bg_progress_freepacks";
		string fillsprite = "progressbar";
		// Modes without a case here keep the free-pack defaults set above.
		switch (_mode) {
		case PUZZLE_MODE.CLASSIC:		
			bgsprite = "bg_progress_freepacks";
			fillsprite = "progressbar";
			break;
		case PUZZLE_MODE.BRANCH:			
			bgsprite = "bg_progressbar_branch";		
			fillsprite = "progressbar_branch";
			break;
		case PUZZLE_MODE.BRIDGE:		
			bgsprite = "bg_progressbar_bridge";		
			fillsprite = "progressbar_bridge";
			break;
		}
		
		this.background.SetSprite( bgsprite );
		foreach (tk2dSprite s in this.sprites) {
			s.SetSprite( fillsprite );
		}		
	}

	/// <summary>
	/// Premium bars swap only the background, so fill sprites keep whatever they showed before.
	/// </summary>
	void SetPremiumPackageUI( PUZZLE_MODE _mode  ){
		if (mode == _mode)
			return;

		mode = _mode;

		string bgsprite = "bg_progress_prepacks";
		switch (_mode) {
		case PUZZLE_MODE.CLASSIC:		
			bgsprite = "bg_progress_prepacks";				
			break;
		case PUZZLE_MODE.BRANCH:			
			bgsprite = "bg_progressbar_prepacks_branch";						
			break;
		case PUZZLE_MODE.BRIDGE:		
			bgsprite = "bg_progressbar_prepacks_bridge";														
			break;
		}
		
		this.background.SetSprite( bgsprite );
	}
#endregion
}
