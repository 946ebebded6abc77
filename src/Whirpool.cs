using UnityEngine;

public class Whirpool : MonoBehaviour {

	void OnTriggerEnter2D (Collider2D col) {
		// The boat that enters loses its controls and drowns.
		if (col.gameObject.tag == "Player") {
			col.SendMessage ("DisableControls");
			GameObject.Find ("GameManager").SendMessage ("Drown", true);
		}
	}

	public void Explode () {
		Destroy (gameObject);
	}
}
