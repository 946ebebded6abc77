/*
 * Runs a round's timer, tap count and score, and fills the end screen and the high-score table. It
 * registers with GameManager in Awake. StartGame resets the round, and Update drains remainingTime
 * until it drops below zero, then calls GameManager.TimeOut and sets gameStop. CalculateScore
 * builds a PlayData and sends it to GameManager's object by message. QueryScores sends a "Query"
 * message on this GameObject, and results come back through SetScoreTableScore and
 * SetScoreTableName.
 */
using UnityEngine;
using GooglePlayGames;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour
{
	public int taps;
	private GameManager gameManager;
	public GameObject playerPrefab;
	public GameObject player;
	public float maxTime;
	public float remainingTime;
	public Slider timeSlider;
	public Slider musicVolumeSlider;
	/// <summary>
	/// While true, the countdown halts and SetScore ignores updates unless the tutorial is active.
	/// </summary>
	public bool gameStop;
	public bool showTutorial;
	public GameObject tutorial;

	public Text scoreTableTitle;
	public Text scoreTableScoreText;
	public Text scoreTableNameText;
	public Text scoreText;
	public Text endScoreText;
	public Text endDialogText;
	public GameObject queryRotator;

	public int score;
	public int sessionCount;
	/// <summary>
	/// Last table chosen; QueryScores(0) repeats it.
	/// </summary>
	public int queryType = 1;
	public string playerName = "noName";

	public Localizer localizer;

	void Awake ()
	{
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		// Needs a scene object named "MenuManager" carrying a Localizer for the table titles and
		// end texts.
		localizer = GameObject.Find("MenuManager").GetComponent<Localizer>();
		gameManager.scoreManager = this;
	}

	void Start ()
	{
		player = GameObject.FindGameObjectWithTag ("Player");
		sessionCount = gameManager.sessionCount;
		musicVolumeSlider.value = gameManager.musicVolume;
	}

	void Update ()
	{
		if (!gameStop) {
			remainingTime -= Time.deltaTime;
			// The slider gets a 0 to 1 fraction; for example, 15 of 30 seconds left shows 0.5.
			timeSlider.value = remainingTime/maxTime;
			if (remainingTime < 0) {
			gameManager.TimeOut();
			// Setting gameStop ends the countdown, so TimeOut fires once per round.
			gameStop = true;
			}
		}

		// Only the first two touches are counted, each in the frame its phase is Began.
		if (Input.touchCount > 0) {
			if(Input.GetTouch(0).phase == TouchPhase.Began){
				taps = taps + 1;	
			}
			if (Input.touchCount > 1) {
				if(Input.GetTouch(1).phase == TouchPhase.Began){
					taps = taps + 1;	
				}
			}
		}
	}

	public void StartGame ()
	{
		player = GameObject.FindGameObjectWithTag ("Player");
		player.SendMessage("EnableControls");
		gameStop = false;
		// GeneratePlayData reads this component's sessionCount, which was copied from GameManager
		// in Start and is not changed here.
		gameManager.sessionCount = gameManager.sessionCount + 1;
		score = 0;
		remainingTime = maxTime;
		// The tutorial holds the timer until TutorialFinished clears both flags.
		if (showTutorial) {
			gameStop = true;		
			tutorial.SetActive(true);
		}
	}

	public void AddTime (int tm)
	{
		remainingTime = remainingTime + tm;
		// Example: with 25 seconds left and maxTime 30, AddTime(10) gives 35, which is clamped to
		// 30; negative totals clamp to 0.
		remainingTime = Mathf.Clamp(remainingTime,0,maxTime);
	}

	public void SetScore (float scr)
	{
		if (!gameStop || showTutorial) {
		// Rounds up, so 12.1 becomes 13.
		score = Mathf.CeilToInt (scr);
		scoreText.text = score.ToString ("0");
		}
	}

	public void AnotherChance ()
	{
		// Replaces the old player with a fresh prefab copy at the same position and rotation, then
		// points the camera at it.
		GameObject newPlayer = Instantiate (playerPrefab, player.transform.position, player.transform.rotation) as GameObject;
		GameObject oldPlayer = player;
		player = newPlayer;
		Destroy (oldPlayer);
		GameObject.Find ("CameraBox").SendMessage ("SetTarget", player.transform);
		gameStop = false;
		player.SetActive (true);
		player.SendMessage ("AnotherChance");
		remainingTime = maxTime;
		// Every collider within 10 units of the respawn point that has a Bomb or Whirlpool
		// component is sent Explode.
		Collider2D[] hitColliders = Physics2D.OverlapCircleAll (player.transform.position, 10);
		foreach (Collider2D col in hitColliders) {
			if (col.GetComponent<Bomb> ()) {
				col.SendMessage ("Explode");
			}
			if (col.GetComponent<Whirpool> ()) {
				col.SendMessage ("Explode");
			}
		}
	}

	public PlayData GeneratePlayData ()
	{
		// Name, gender and IP are fixed placeholder strings here; ParseData.SendData overwrites
		// them through ModifyData before saving.
		return new PlayData ("noName", "noGen", sessionCount, score, taps, "NoIP");
	}

	public void CalculateScore ()
	{
		gameManager.GetUseCoin (score);
		// Needs a SendData receiver on GameManager's GameObject.
		gameManager.SendMessage ("SendData", GeneratePlayData ());		
	}

	void SetSessionNumber (int round)
	{
		sessionCount = round;
	}

	public void DialyScores (bool state)
	{
		if (state) {
			QueryScores (1);
		}
	}

	public void WeeklyScores (bool state)
	{
		if (state) {
			QueryScores (2);
		}
	}

	public void EverScores (bool state)
	{
		if (state) {
			QueryScores (3);
		}
	}

	/// <summary>
	/// Type 0 repeats queryType without clearing the table or changing the title; 1, 2 and 3 select
	/// ScoreQuery's time windows; other values only show the spinner.
	/// </summary>
	public void QueryScores (int type)
	{
		queryRotator.SetActive (true);
		if (type == 0) {
			SendMessage ("Query", queryType);	
		}
		if (type == 1) {
			scoreTableScoreText.text = " ";
			scoreTableNameText.text = " ";
			SendMessage ("Query", 1);
			// The highScoreMode index is the type minus one.
			scoreTableTitle.text = localizer.GetDynamicText (localizer.highScoreMode[0]);
		}
		if (type == 2) {
			scoreTableScoreText.text = " ";
			scoreTableNameText.text = " ";
			SendMessage ("Query", 2);
			scoreTableTitle.text = localizer.GetDynamicText (localizer.highScoreMode[1]);
		}
		if (type == 3) {
			scoreTableScoreText.text = " ";
			scoreTableNameText.text = " ";
			SendMessage ("Query", 3);
			scoreTableTitle.text = localizer.GetDynamicText (localizer.highScoreMode[2]);
		}
		if (type != 0)
			queryType = type;
	}

	void SetScoreTableScore (string scores)
	{
		// Arrival of scores hides the spinner that QueryScores showed.
		queryRotator.SetActive (false);
		scoreTableScoreText.text = scores;
	}

	void SetScoreTableName (string names)
	{
		scoreTableNameText.text = names;
	}

	public void SetMusicVolume (float value)
	{
		gameManager.SetMusicVolume (value);

	}

	public void Die ()
	{
		endScoreText.gameObject.SendMessage ("Count", score);
		// dieString holds the death text at index 0, timeout at 1 and drowning at 2.
		endDialogText.text = localizer.GetDynamicText (localizer.dieString [0]);
	}

	public void TimeOut ()
	{
		endScoreText.gameObject.SendMessage ("Count", score);
		endDialogText.text = localizer.GetDynamicText (localizer.dieString [1]);
	}

	public void Drown ()
	{
		endScoreText.gameObject.SendMessage ("Count", score);
		endDialogText.text = localizer.GetDynamicText (localizer.dieString [2]);
	}

	public void TutorialFinished ()
	{
		showTutorial = false;
		gameStop = false;
	}
	
	public void ShowTutorial ()
	{
		showTutorial = true;
	}
}
