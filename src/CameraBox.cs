/*
 * Moves its own object onto the target's position each frame, while a target exists.
 */
using UnityEngine;

public class CameraBox : MonoBehaviour {

	public Transform target;

	void Update () {
		if (target)
			transform.position = target.position;
	}

	public void SetTarget (Transform newTarget) {
		target = newTarget;
	}
}
