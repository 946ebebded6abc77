using UnityEngine;

public class Bomb : MonoBehaviour {

	public GameObject expPrefab;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter2D(Collider2D col) {
		// Only colliders tagged Player set the bomb off.
		if (col.gameObject.tag == "Player") {
			// The boat is told the blast position before this bomb is destroyed.
			col.SendMessage("ExplodeBoat" ,transform.position);
			Explode();
		}
	}

	public void Explode() {
		Instantiate (expPrefab, transform.position, expPrefab.transform.rotation);
		Destroy (gameObject);
	}
}
