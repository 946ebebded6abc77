/*
 * Each time this menu is enabled, it asks ScoreManager to run QueryScores with 1.
 */
using UnityEngine;

public class HighScoreMenu: MonoBehaviour {

	void Start () {
	
	}
	

	void Update () {
	
	}

	void OnEnable() {
		GameObject.Find ("ScoreManager").SendMessage ("QueryScores",1);
	}
}
