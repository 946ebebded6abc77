/*
 * Keeps one game controller alive across scene loads that holds coins, hearts and settings, starts
 * Unity Ads and Google Play Games sign-in, and passes game events between the scene's ScoreManager
 * and MenuManager. Each scene load finds those managers again, so the calls that use them depend
 * on OnLevelWasLoaded having run. A death stops play and shows the life menu, and GameOver or
 * TimeOut then shows the end menu and scores only once.
 */
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

public class GameManager : MonoBehaviour {
	public ScoreManager scoreManager;
	public MenuManager menuManager;
	public int lang;
	public Localizer localizer;
	public bool loaded;
	public int sessionCount;
	public bool gameOver;
	public float sfxVolume;
	public float musicVolume;
	public bool rightIntoGame;
	public bool adPlayed;
	public bool firstTime=true;
	public int hearts=0;
	public int coins=0;
	public DieType dieType;
	public enum DieType
	{
		explode,
		drown,
		timeout
	}
	public bool adsavailable;
	public bool googleOnline;
	public bool AdsTestMode;
	public void ShowAds(){
		adPlayed = false;
		StartGame ();
	}

	void AddPlayed(){
		StartGame ();
	}

	void Awake () {
		loaded = true;
		gameObject.name = "Temp";
		// The name is changed to Temp first so that Find cannot return this object. If another
		// GameManager already exists, this copy is destroyed; otherwise it takes the name and
		// survives scene loads.
		if (GameObject.Find ("GameManager")) {
			Destroy (gameObject);
		} else {
			gameObject.name = "GameManager";
			DontDestroyOnLoad (gameObject);
		}
	}
	
	void Start () {
		hearts = 0;
		coins = 0;
		int.TryParse (SecurePlayerPrefs.GetString ("Hearts", "YOUR_PREFS_KEY"), out hearts);
		int.TryParse (SecurePlayerPrefs.GetString ("Coins", "YOUR_PREFS_KEY"), out coins);

		// The counter goes 0 to 1 to 2 to 3 over the first three starts, and firstTime keeps its
		// set value, so the tutorial can show on those starts. From the fourth start the counter
		// reads 3 and firstTime is false.
		if (PlayerPrefs.GetInt ("NotFirstTime") == 3) {
						firstTime = false;
				} else {
						PlayerPrefs.SetInt ("NotFirstTime", PlayerPrefs.GetInt ("NotFirstTime") + 1);
				}
		if(Advertisement.isSupported){
			Advertisement.allowPrecache = true;
			Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID",AdsTestMode);
		}else{
		}
		PlayGamesClientConfiguration config = new 
			PlayGamesClientConfiguration.Builder ().Build ();
		PlayGamesPlatform.InitializeInstance (config);
		PlayGamesPlatform.Activate ();
		Invoke ("SocialAuthenticate",1);
		// Called here so the menu and score references are found for the first scene before the
		// tutorial uses scoreManager.
		OnLevelWasLoaded (0);
		if (firstTime) {
						scoreManager.ShowTutorial ();
						firstTime = false;
				}


	}

	public void SocialAuthenticate(){
		PlayGamesPlatform.Instance.Authenticate ((bool success) =>{
				if (success) {
						Debug.Log ("Authenticated");
						googleOnline = true;
				} else {
						googleOnline = false;
						Debug.Log ("Could not Authenticate");
				}
		});
	}

	public void GetUseCoin(int amount){
		coins += amount;
		SecurePlayerPrefs.SetString ("Coins", coins.ToString (), "YOUR_PREFS_KEY");
	}

	public void GetUseHeart(int amount){
		hearts += amount;
		SecurePlayerPrefs.SetString ("Hearts", hearts.ToString (), "YOUR_PREFS_KEY");
	}

	/// <summary>
	/// The extra life is given first, then the lowered count is saved, so UseHeart(1) with 3 hearts
	/// leaves 2.
	/// </summary>
	public void UseHeart(int amount){
		scoreManager.AnotherChance ();
		GetUseHeart (-amount);
	}
	
	public void BuyHeartsInGame(){
		menuManager.ShowBuyHeartsInGame ();
	}

	void OnLevelWasLoaded (int level){
		gameOver = false;
				menuManager = GameObject.Find ("MenuManager").GetComponent<MenuManager> ();
				scoreManager = GameObject.Find ("ScoreManager").GetComponent<ScoreManager> ();
				localizer = menuManager.GetComponent<Localizer> ();
		// Restart sets this before the reload, so a restarted scene skips the menu and starts play
		// at once through ShowAds.
		if (rightIntoGame) {
			rightIntoGame=false;
			ShowAds();
		}
	}

	public void ProcessName(){
		if (PlayerPrefs.HasKey ("PlayerName")) {
			string name = PlayerPrefs.GetString ("PlayerName");
			if (name == string.Empty) {
				SetName ("UnNamed");
			} else {
				SetName (name);
			}
		} else {
		}
	}
	
	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			menuManager.ShowExitMenu();
		}

		
		if (adPlayed) {
			adPlayed=false;
			AddPlayed();
		}
	}

	void Exit(){
		Application.Quit ();
		}

	public void Drown(bool life){
		scoreManager.gameStop = true;
		dieType = DieType.drown;
		menuManager.ShowLifeMenuLate ();

	}

	public void Die(bool life){
		scoreManager.gameStop = true;
		dieType=DieType.explode;
		menuManager.ShowLifeMenuLate ();
	}

	public void GameOver(){
		if (!gameOver) {
			gameOver = true;
			menuManager.ShowEndMenu ();
			if(dieType==DieType.drown){
				scoreManager.Drown();
			}
			if(dieType==DieType.explode){
				scoreManager.Die();
			}
			scoreManager.CalculateScore();
		}
	}
	
	public void TimeOut(){
		if (!gameOver) {
			scoreManager.gameStop=true;
			gameOver = true;
			menuManager.ShowEndMenu ();
			scoreManager.TimeOut();
			scoreManager.player.SendMessage("DisableControls");
			scoreManager.CalculateScore();
		}
	}


	public void Pause(){
		scoreManager.gameStop = true;
		// A zero timeScale also makes Time.deltaTime zero, so timers based on deltaTime, such as
		// the ad timer, stop until Resume.
		Time.timeScale = 0;
	}

	public void Resume(){
		scoreManager.gameStop = false;
		Time.timeScale = 1;
	}



	public void StartGame(){
		scoreManager.StartGame ();
		menuManager.StartGame ();
	}

	public void SetName(string name){
		PlayerPrefs.SetString ("PlayerName", name);
		if (lang == 0) {
			menuManager.nameText.text = "Hi " + name + "!";
				}
		if (lang == 1) {
			menuManager.nameText.text = "!"+name+ " مﺎﻠﺳ ";
		}
		SendMessage ("GetName");
	}

	public void Restart(){
		Application.LoadLevel (Application.loadedLevel);
		// Application.LoadLevel finishes at the end of the frame, so OnLevelWasLoaded in the
		// reloaded scene still reads this flag.
		rightIntoGame = true;
		}

	public void GoToMainMenu(){
				Application.LoadLevel (Application.loadedLevel);
		}
	
	private void ClearPlayerData(){
			// Deletes PlayData_0, PlayData_1 and so on, stopping at the first missing index, so
			// any keys after a gap remain.
			for (int i=0; PlayerPrefs.HasKey("PlayData_"+i); i++) {
				PlayerPrefs.DeleteKey("PlayData_"+i);
			}	
		}
	
	public void SetMusicVolume(float value){
		GetComponent<AudioSource>().volume = value;
		musicVolume = value;
		}

	public void ReadSettings(){
		lang = PlayerPrefs.GetInt ("Language");
		}

	public void SetSettings(){

	}
}
