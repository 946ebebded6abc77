/*
 * Turns the game's UI panels and cameras on and off in response to button events and calls from
 * GameManager, which this component registers with in Awake. Several Show methods have Late
 * variants that defer the same action by Invoke with a fixed delay. High scores open the Play
 * Games leaderboard UI, authenticating first and retrying once after two seconds when the player
 * is not signed in.
 */
using UnityEngine;
using GooglePlayGames;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour {

	public GameManager gameManager;
	public GameObject nameMenu;
	public GameObject highScoreMenu;
	public GameObject mainMenu;
	public GameObject PauseMenu;
	public GameObject hudMenu;
	public GameObject settingsMenu;
	public GameObject endMenu;
	public GameObject creditsMenu;
	public GameObject lifeMenu;
	public GameObject buyHearts;
	public GameObject exitMenu;
	public GameObject gameCamera;
	public GameObject menuCamera;
	public GameObject clouds;
	public GameObject menu3d;
	public RectTransform notifyButton;
	public Text nameText;
	public Text nameTextEdit;

	private void Awake() {
		// Requires a scene object named "GameManager" with a GameManager component; registering in
		// Awake puts this reference in place before Start methods run.
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		gameManager.menuManager = this;
	}
	
	private void Start () {
		
	}
	
	private void Update () {
	
	}

	public void StartGame() {
		// SendMessage only reaches components on this same GameObject, which must have a
		// DoNotShowAds receiver.
		SendMessage("DoNotShowAds");
		menuCamera.SetActive(false);
		// Clouds stay visible for two seconds after the switch before DeactivateClouds hides them;
		// Invoke finds the method by name, so renaming it breaks the delay.
		Invoke("DeactivateClouds", 2f);
		menu3d.SetActive(false);
		gameCamera.SetActive(true);
		hudMenu.SetActive(true);
		mainMenu.SetActive(false);
	}

	public void DeactivateClouds() {
		clouds.SetActive(false);
	}
	
	public void ShowNameMenu() {
		nameMenu.SetActive(true);
	}

	public void ShowEndMenuLate() {
		Invoke("ShowEndMenu",1.5f);
	}

	public void ShowEndMenu() {
		endMenu.SetActive(true);
	}

	public void ShowLifeMenu() {
		lifeMenu.SetActive(true);
	}

	public void ShowLifeMenuLate() {
		Invoke("ShowLifeMenu",1f);
	}

	public void ShowBuyHearts() {
		Debug.Log("Show buy hearts");
		buyHearts.SetActive(true);
		// The message sets the buy-hearts panel's mode; ShowBuyHeartsInGame sends "InGame"
		// instead.
		buyHearts.SendMessage("Normal");
	}

	public void ShowHighScoreMenu() {
		if(gameManager.googleOnline) {
			PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");	
		} else {
			gameManager.SocialAuthenticate();
			// If sign-in has not finished within two seconds, googleOnline is still false and
			// ShowHighScoreMenuLate does nothing.
			Invoke("ShowHighScoreMenuLate", 2f);
		}
	}

	public void ShowHighScoreMenuLate() {
		if(gameManager.googleOnline) {
			PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");	
		}
	}

	public void ShowExitMenu() {
		exitMenu.SetActive(true);
	}

	public void ShowBuyHeartsInGame() {
		Debug.Log("Show Buy hearts InGame");
		buyHearts.SetActive(true);
		buyHearts.SendMessage("InGame");
	}

	public void NameEditingFinished() {
		// The name is handed to GameManager before the panel closes.
		gameManager.SetName(nameTextEdit.text);
		nameMenu.SetActive(false);
	}
}
