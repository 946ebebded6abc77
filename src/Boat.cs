using UnityEngine;

public class Boat : MonoBehaviour {

	public float speed;
	public GameObject explosionPrefab;
	bool controls;

	void Update () {
		if (controls) {
			transform.Translate (Vector3.up * speed * Time.deltaTime);
			// The river starts at y 0, so the height reached is the distance sailed.
			GameObject.Find ("ScoreManager").SendMessage ("SetScore", transform.position.y);
		}
	}

	public void EnableControls () {
		controls = true;
	}

	public void DisableControls () {
		controls = false;
	}

	// A revived boat sails on from where the last one was lost.
	public void AnotherChance () {
		controls = true;
	}

	public void ExplodeBoat (Vector3 position) {
		controls = false;
		Instantiate (explosionPrefab, transform.position, transform.rotation);
		gameObject.SetActive (false);
		GameObject.Find ("GameManager").SendMessage ("Die", true);
	}
}
