/*
 * Shop panel that trades coins for hearts and grants coins for a finished rewarded ad, keeping its
 * hearts and coins labels in step with GameManager. Start and OnEnable both refresh the labels and
 * show the ad button only when an ad is ready. OnEnable skips this until Start has found
 * GameManager, since Unity calls OnEnable before Start. The ad callback only raises adPlayed, and
 * Update turns that flag into the reward.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class BuyHearts : MonoBehaviour {

	public GameManager gameManager;
	public Text lifeText, coinsText;
	public float time;
	public Button adsButton;
	public GameObject LifeMenu;
	bool trigger = true;
	public bool adPlayed;
	public AudioClip ching;
	public GameObject accept, ingameAccept;

	// Use this for initialization
	void Start () {
		gameManager = GameObject.Find ("GameManager").GetComponent<GameManager> ();
		lifeText.text = gameManager.hearts + " X ";
		coinsText.text = gameManager.coins.ToString();
		lifeText.text = gameManager.hearts + " X ";
		coinsText.text = gameManager.coins.ToString();

		if (Advertisement.isReady()) {
			Debug.Log ("Ads are ready");
			adsButton.gameObject.SetActive(true);
		} else { 
			Debug.Log ("Ads not ready");
			adsButton.gameObject.SetActive(false);
		}
	}
	
	void OnEnable () {
		if (gameManager) {
			lifeText.text = gameManager.hearts + " X ";
			coinsText.text = gameManager.coins.ToString ();
			lifeText.text = gameManager.hearts + " X ";
			coinsText.text = gameManager.coins.ToString ();

			if (Advertisement.isReady ()) {
				Debug.Log ("Ads are ready");
				adsButton.gameObject.SetActive (true);
			} else { 
				Debug.Log ("Ads not ready");
				adsButton.gameObject.SetActive (false);
			}
		}
	}

	void Update() {
		if (adPlayed) {
			AdPlayed ();
		}
	}

	public void AdPlayed() {

		if (GameObject.Find ("MenuManager"))
			GameObject.Find ("MenuManager").SendMessage ("DoNotShowAds");

		// Clearing the flag first means each finished ad pays out once, at the next Update.
		adPlayed = false;
		Debug.Log ("adPlayed in Update");
		// A positive amount adds coins, while the buy methods pass negative amounts to spend them.
		gameManager.GetUseCoin (1000);
		UpdateScores ();
		adsButton.interactable = false;
		GetComponent<AudioSource> ().Play ();
	}

	public void Buy1() {
		// "> 499" means at least 500, so with 450 coins nothing happens. The three packs are 500
		// coins for 1 heart, 1000 for 3 and 2000 for 8.
		if (gameManager.coins > 499) {
			gameManager.GetUseCoin (-500);
			gameManager.GetUseHeart (1);
			UpdateScores ();
			GetComponent<AudioSource> ().Play ();
		}
	}

	public void Buy2() {
		if (gameManager.coins > 999) {
			gameManager.GetUseCoin (-1000);
			gameManager.GetUseHeart (3);
			UpdateScores ();
			GetComponent<AudioSource> ().Play ();
		}
	}

	public void Buy3() {
		if (gameManager.coins > 1999) {
			gameManager.GetUseCoin (-2000);
			gameManager.GetUseHeart (8);
			UpdateScores ();
			GetComponent<AudioSource> ().Play ();
		}
	}

	public void ShowAds()
	{
		Debug.Log ("Show Ads");
		Advertisement.Show ("rewardedVideoZone", new ShowOptions {
			pause = false,
			resultCallback = result => {
				// The callback runs when the ad closes, and only a Finished result raises the
				// flag, not a skipped or failed one.
				if(result == ShowResult.Finished) {
					adPlayed = true;
					Debug.Log ("Ad Played");
				}
			}
		});
	}

	public void UpdateScores() {
		lifeText.text = gameManager.hearts + " X ";
		coinsText.text = gameManager.coins.ToString();
		// Re-sends OnEnable to the object named MainMenu, if there is one, so a handler such as
		// MainMenu.OnEnable re-reads the new totals.
		if (GameObject.Find ("MainMenu"))
		GameObject.Find ("MainMenu").SendMessage ("OnEnable");
	}

	public void InGame() {
		// InGame and Normal choose which of the two accept objects is shown.
		accept.SetActive (false);
		ingameAccept.SetActive (true);
	}

	public void Normal() {
		accept.SetActive (true);
		ingameAccept.SetActive (false);
	}
}
