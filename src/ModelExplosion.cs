/*
 * On Start, scatters the Rigidbody pieces under this object and the ragdoll away from a point half
 * a unit above it, with strength falling off as the square of distance.
 */
using UnityEngine;
using System.Collections;

public class ModelExplosion : MonoBehaviour {

	public float factor;
	public float vertFactor;
	public float latency;
	public GameObject ragdollPrefab;
	public Transform ragDoll;
	// Use this for initialization
	void Start () {
		Boom ( transform.position + Vector3.up*0.5f);
	}

	void Boom (Vector3 source) {
		// Every direct child must have a Rigidbody, while ragdoll children without one are
		// skipped.
		foreach (Transform child in transform) {
			Vector3 dir = child.position - source;
			float mag = dir.magnitude;
			// This is the squared distance; for example, a child 2 units away gets a quarter of
			// factor as speed along its direction.
			mag *= mag;

			dir = new Vector3(0, 0, Random.Range(vertFactor*(1/mag)*-1, vertFactor*(1/mag)*-1));
			dir += factor * (1/mag) * (child.position - source).normalized;

			child.GetComponent<Rigidbody>().velocity += dir;
			child.GetComponent<Rigidbody>().angularVelocity = Vector3.one * Random.Range(-40f,50f);
		}
		foreach (Transform child in ragDoll) {
			if (child.GetComponent<Rigidbody>()) {
				Vector3 dir = child.position - source;
				float mag = dir.magnitude;
				mag *= mag;

				dir = new Vector3(0, 0, Random.Range(vertFactor*(1/mag)*-1, vertFactor*(1/mag)*-1));
				dir += factor * (1/mag) * (child.position - source).normalized;

				// Ragdoll parts get the same vector applied five times over as an impulse, rather
				// than as a velocity change.
				child.GetComponent<Rigidbody>().AddForce(dir*5,ForceMode.Impulse);
			}
		}
	}

	IEnumerator LateBoom (Vector3 source) {
		yield return new WaitForSeconds (latency);
	}

	// Update is called once per frame
	void Update () {
	
	}
}
