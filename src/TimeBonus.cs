/*
 * When a Player-tagged object enters, sends ScoreManager its seconds through AddTime, then
 * destroys itself.
 */
using UnityEngine;

public class TimeBonus : MonoBehaviour {

	public int seconds;

	void OnTriggerEnter2D (Collider2D col) {
		if (col.gameObject.tag == "Player") {
			GameObject.Find ("ScoreManager").SendMessage ("AddTime", seconds);
			Destroy (gameObject);
		}
	}
}
