/*
 * Runs a continue countdown: the fill image drains by time each physics step, and if it empties
 * before a heart is spent the game ends. Each heart spent doubles the next cost.
 */
using UnityEngine;
using UnityEngine.UI;

public class LifeButton : MonoBehaviour {

	public GameManager gameManager;
	public Text lifeText, heartsNeededText;
	public Image LifeImage;
	public float time;
	public GameObject LifeMenu;
	bool trigger = true;
	public int heartsNeeded = 1;
	public bool immediateBuy;

	// Use this for initialization
	void Start () {
		gameManager = GameObject.Find ("GameManager").GetComponent<GameManager> ();
		lifeText.text = gameManager.hearts + " X ";
		heartsNeededText.text = heartsNeeded + " X ";
	}
	
	void OnEnable () {
		if (gameManager) { 
			lifeText.text = gameManager.hearts + " X ";
			heartsNeededText.text = heartsNeeded + " X ";
		}
	}

	void FixedUpdate() {
		if (immediateBuy) {
			UseHeart ();
		}

		LifeImage.fillAmount -= time;
		// trigger makes the game-over call fire only once.
		if (LifeImage.fillAmount < 0.00001f && trigger) {
			NoHeartUsed();
			trigger = false;
		}
	}

	public void NoHeartUsed() {
		LifeImage.fillAmount = 1;
		gameManager.GameOver();
		LifeMenu.SetActive (false);
	}

	public void UseHeart() {
		// With too few hearts, the first call opens the in-game shop and sets immediateBuy, so
		// FixedUpdate retries once on the next step. If hearts are still short, that retry just
		// clears the flag.
		if (heartsNeeded > gameManager.hearts) {
			if (!immediateBuy) {
				gameManager.BuyHeartsInGame();
				immediateBuy = true;
				LifeMenu.SetActive (false);
			} else {
				immediateBuy = false;
			}
		} else {
			immediateBuy = false;
			LifeImage.fillAmount = 1;
			gameManager.UseHeart (heartsNeeded);
			// The cost doubles with each continue: 1, 2, 4, 8.
			heartsNeeded = heartsNeeded * 2;
			lifeText.text = gameManager.hearts + " X ";
			LifeMenu.SetActive (false);
		}
	}
}
