/*
 * Shows a gauge by turning on the first part of a row of step objects, in proportion to a percent
 * clamped to 0–1.
 */
using UnityEngine;

public class BMGauge : MonoBehaviour {
	public GameObject[] steps;
	
	float percent;
	public float Percent {
		get {
			return percent;
		}
		set {
			percent = Mathf.Clamp01( value );
			Invalidate();
		}
	}
	
	void Invalidate() {
		if ( steps == null ) {
			return;
		}
		// The count is truncated, and any nonzero percent shows at least one step: with 5 steps,
		// 0.1 gives 0, which is raised to 1, and 1.0 gives all 5.
		int level = ( int )( steps.Length * Percent );
		if ( level == 0 && Percent > 0 ) {
			level = 1;
		}
		for ( int i=0; i < steps.Length; i++ ) {
			if ( steps[ i ] == null ) {
				continue;
			}
			steps[ i ].SetActive( i < level );
		}
	}
}
