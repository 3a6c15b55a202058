/*
 * Drives one play-mode button, mapping its PLAY_MODE to a PUZZLE_MODE, a title and on/off sprite
 * names. Reset has to run before SetActive, because GetSpriteName compares _puzzleMode with
 * PackageHelper.currentMode. A match gives the "_play" sprites; otherwise the plain button sprites
 * are used, and Reset prefixes the title with "Funny ".
 */
using UnityEngine;
using PriveLio;

public class PlayMode : MonoBehaviour {
	public PLAY_MODE mode;
	public tk2dSprite sprite;

	/// <summary>
	/// The three name arrays are indexed by (int)mode, so their order has to follow the PLAY_MODE
	/// values: classic, bridge, branch, time attack.
	/// </summary>
	string[] playModeTitle = new string[] { 
		"Classic",
		"Bridge",
		"Branch",
		"TimeAttack"
	};

	string[] onSpriteNames = new string[] {
		"btn_classic",
		"btn_bridge",
		"btn_branch",
		"btn_timeattack"
	};

	string[] offSpriteNames = new string[] {
		"btn_classic_off",
		"btn_bridge_off",
		"btn_branch_off",
		"btn_timeattack_off"
	};

	/// <summary>
	/// Set only by Reset; TIMEATTACK has no case there and leaves it at its default.
	/// </summary>
	PUZZLE_MODE _puzzleMode;

	#region public properties
	public PUZZLE_MODE puzzleMode {
		get { return _puzzleMode; }
	}

	public string title{
		get {
			return playModeTitle[(int)mode];
		}
	}
	#endregion
	#region public voids
	public void Reset()
	{
		switch (mode) {
		case PLAY_MODE.CLASSIC:
			_puzzleMode = PUZZLE_MODE.CLASSIC;
			if (PackageHelper.currentMode != _puzzleMode)
				playModeTitle[(int)mode] = "Funny " + playModeTitle[(int)mode];
			break;
		case PLAY_MODE.BRANCH:
			_puzzleMode = PUZZLE_MODE.BRANCH;	
			if (PackageHelper.currentMode != _puzzleMode)
				playModeTitle[(int)mode] = "Funny " + playModeTitle[(int)mode];
			break;
		case PLAY_MODE.BRIDGE:		
			_puzzleMode = PUZZLE_MODE.BRIDGE;
			if (PackageHelper.currentMode != _puzzleMode)
				playModeTitle[(int)mode] = "Funny " + playModeTitle[(int)mode];
			break;
		}
	}

	public void SetActive( bool active ){
		string spriteName = GetSpriteName( active );


		// Calls SetSprite only when the sprite does not already show that name.
		if( spriteName == this.sprite.spriteName )
		{
		}else{
			this.sprite.SetSprite( spriteName );
		}
	}
	#endregion
	#region private voids

	//when active is false, the off sprite name is returned
	private string GetSpriteName( bool active ){

		string onSpiteName = "btn_classic_play";
		string offSpriteName = "btn_play_off";
		// Example: a BRIDGE button while currentMode is BRIDGE shows btn_bridge_play when active
		// and btn_play_off when not. While CLASSIC is current, the same button shows btn_bridge or
		// btn_bridge_off. TIMEATTACK always takes the array branch.
		if( this.mode != PLAY_MODE.TIMEATTACK && PackageHelper.currentMode == this._puzzleMode ){
			switch( this.mode ){
			case PLAY_MODE.CLASSIC:
				onSpiteName = "btn_classic_play";
				offSpriteName = "btn_play_off";
				break;
			case PLAY_MODE.BRANCH:			
				onSpiteName = "btn_branch_play";			
				offSpriteName = "btn_play_off";
				break;
			case PLAY_MODE.BRIDGE:
				onSpiteName = "btn_bridge_play";						
				offSpriteName = "btn_play_off";
				break;
			}		
		}else{
			onSpiteName = this.onSpriteNames[ (int)this.mode ];
			offSpriteName = this.offSpriteNames[ (int)this.mode ];
		}
		

		if( active ){
			return onSpiteName;
		}else{
			return offSpriteName;
		}
	}
#endregion
}
