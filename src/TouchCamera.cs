/*
 * Rolls the camera around its view axis by the angle two fingers turn between frames; a single
 * touch is only tracked.
 */
using UnityEngine;

public class TouchCamera : MonoBehaviour {
	private Vector2 oldTouchVector;
	private float oldTouchDistance;
	void Update() {
		// if this is the first time, we dont need to calculate the delta just yet
		if(Input.touchCount == 0){
			oldTouchPositions[0] = null;
			oldTouchPositions[1] = null;
			return;
		}
		else if(Input.touchCount == 1){
			// A fresh single touch, or one left after a two-finger gesture, resets tracking so the
			// next two-finger frame sets a new baseline.
			if (oldTouchPositions[0] == null || oldTouchPositions[1] != null) {
				oldTouchPositions[0] = Input.GetTouch(0).position;
				oldTouchPositions[1] = null;
				return;
			}
			else{
				oldTouchPositions[0] = Input.GetTouch(0).position;
				return;
			}
		}
		else{
			// The first two-finger frame only records the baseline, so no rotation is applied.
			if (oldTouchPositions[1] == null ) {
				oldTouchPositions[0] = Input.GetTouch(0).position;
				oldTouchPositions[1] = Input.GetTouch(1).position;
				oldTouchVector = (oldTouchPositions[0] - oldTouchPositions[1]).Value;
				oldTouchDistance = oldTouchVector.magnitude;
				return;
			}
		}

		Vector2 screen = new Vector2(GetComponent<Camera>().pixelWidth,GetComponent<Camera>().pixelHeight);

		// store both touches
		Vector2[] touches = new Vector2[] {
			Input.GetTouch(0).position,
			Input.GetTouch(1).position
		};

		// find the difference in the distances between each frame
		Vector2 touchVector = touches[0] - touches[1];
		// This length and oldTouchDistance divide the flipped cross product below into a sine of
		// the turn. For example, old (1,0) to new (0,1) gives -1, so -90 degrees, and asin caps
		// each frame at ±90.
		float touchDistance = touchVector.magnitude;



		// rotate
		transform.localRotation *= Quaternion.Euler(new Vector3(0, 0, Mathf.Asin(Mathf.Clamp((oldTouchVector.y * touchVector.x - oldTouchVector.x * touchVector.y) / oldTouchDistance / touchDistance, -1, 1)) / Mathf.Deg2Rad));

		// store touches
		oldTouchPositions[0] = touches[0];
		oldTouchPositions[1] = touches[1];

		oldTouchVector = touchVector;
		oldTouchDistance = touchDistance;
	}


	/// <summary>
	/// A null entry means that finger has no recorded position.
	/// </summary>
	private Vector2?[] oldTouchPositions = {
		null,
		null
	};
}
