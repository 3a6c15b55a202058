/*
 * Scales a scroll item by its distance from the scroll page's transform, so the item at the center
 * is full size and items shrink as they move away.
 */
using UnityEngine;

public class ScaleChanger : MonoBehaviour {
	public tk2dUIScrollPage scrollPage;
	float pageGap;
	float prevPositionX;
	Transform centerPosition;

	#region MonoBehaviour voids
	void Start () {
		centerPosition = scrollPage.transform;
		pageGap = scrollPage.PageGap;
	}
	
	void Update () {
		// Rescales only when x has moved; movement on y or z alone is not picked up.
		if (prevPositionX == transform.position.x) {
			return;
		}

		float distance = Vector3.Distance(transform.position, centerPosition.position);
		
		// At distance 0 the scale is 1.0, at distance pageGap it is 0.6, and at 2×pageGap it is
		// 0.2; the clamp holds anything farther at 0.2.
		float scaleAmount = 0.6f + ((pageGap - distance) / pageGap) * 0.4f;
		scaleAmount = Mathf.Clamp (scaleAmount, 0.2f, 1.0f);

		transform.localScale = Vector3.one * scaleAmount;

		prevPositionX = transform.position.x;
	}
	#endregion
}
