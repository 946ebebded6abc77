/*
 * Shows the player's hearts and coins from GameManager when the menu starts and each time it is
 * enabled again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour {

	public GameManager gameManager;
	public Text lifeText, coinsText;

	// Use this for initialization
	IEnumerator Start () {
		gameManager = GameObject.Find ("GameManager").GetComponent<GameManager> ();
		// The labels are filled one frame after GameManager is found.
		yield return null;
		lifeText.text = gameManager.hearts + " X ";
		coinsText.text = gameManager.coins.ToString();
		lifeText.text = gameManager.hearts + " X ";
		coinsText.text = gameManager.coins.ToString();
	}
	
	void OnEnable () {
		// Unity calls OnEnable before Start, so the first enable has no gameManager yet and is
		// skipped, and Start fills the labels instead.
		if (gameManager) { 
			lifeText.text = gameManager.hearts + " X ";
			coinsText.text = gameManager.coins.ToString ();
			lifeText.text = gameManager.hearts + " X ";
			coinsText.text = gameManager.coins.ToString ();
		}
	}

	void Update() {
	}


}
