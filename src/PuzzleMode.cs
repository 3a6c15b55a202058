/*
 * Sets a mode selector button's sprite from its PUZZLE_MODE each time Reset is called; modes
 * without a case leave the sprite as it is.
 */
using UnityEngine;

public class PuzzleMode : MonoBehaviour {
	public PUZZLE_MODE mode;
	public tk2dSprite sprite;

	#region public voids
	public void Reset(){
		switch (mode) {
		case PUZZLE_MODE.CLASSIC:
			
			sprite.SetSprite( "btn_classic" );
			break;
		case PUZZLE_MODE.BRANCH:
			sprite.SetSprite( "btn_branch" );
			break;
		case PUZZLE_MODE.BRIDGE:
			sprite.SetSprite( "btn_bridge"  );
			break;
		}
	}
	#endregion
	#region private voids
	#endregion
}
