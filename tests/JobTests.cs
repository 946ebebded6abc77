/*
 * Drives the game headless, one fact per job: each test launches through Engine, steps frames,
 * runs game seconds, taps or presses keys, or calls the method a button or remote would call. It
 * then reads UI texts, active flags and manager fields back through Play's Find, Get and Text.
 * Play's constructor points prefs and Parse at fresh files in a new temporary folder, so a
 * relaunch inside one test sees what the last launch saved while tests stay apart. Launch adds 1.2
 * s of running, StartRound also closes the tutorial, and Dispose fails any test whose log holds an
 * exception or an unanswered message.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test a job of JOBS.md, started where a player starts it and read where a player reads it.
// Timings follow the example's river: boat at 0 sailing 2 a second, bonus at 5, mines at 12 and 18, whirlpool at 25.
public class JobTests : Play {
	[Fact]
	public void LaunchLoadsSceneOneKeepsOneManagerAndShowsTheTutorial () {
		Engine.Launch ();
		float bar = 0;
		// Frames are stepped one at a time while the loading scene is up, keeping the highest bar
		// value seen, so a bar that fills between frames is still caught.
		while (Application.loadedLevel == 0) {
			bar = Math.Max (bar, Get<Slider> ("LoadingBar").value);
			Engine.Step ();
		}
		Assert.True (bar > 0);
		Engine.Run (0.1f);
		Assert.True (Score.showTutorial);
		Manager.GoToMainMenu ();
		Engine.Run (0.1f);
		// Going back to the main menu must not leave a second GameManager, and the score manager
		// found by name must be the one the manager holds.
		Assert.Single (Engine.objects, g => g.GetComponent<GameManager> () != null);
		Assert.Same (Score, Manager.scoreManager);
	}

	[Fact]
	public void WalletIsKeptEncryptedForTheNextLaunch () {
		Launch ();
		Manager.GetUseCoin (700);
		Manager.GetUseHeart (2);
		// The stored value differs from the plain number, yet a relaunch reads back 700, so what
		// is saved is an encrypted form the next launch decrypts.
		Assert.NotEqual ("700", PlayerPrefs.GetString ("Coins"));
		Launch ();
		Assert.Equal ("700", Text ("Coins"));
		Assert.Equal ("2 X ", Text ("Hearts"));
	}

	[Fact]
	public void PlayerNameIsGreetedAndKept () {
		Launch ();
		// The same three steps the name menu's controls take: open the menu, type into the edit
		// field, finish editing.
		Get<MenuManager> ("MenuManager").ShowNameMenu ();
		Get<Text> ("NameEdit").text = "Sara";
		Get<MenuManager> ("MenuManager").NameEditingFinished ();
		Assert.Equal ("Hi Sara!", Text ("Greeting"));
		Assert.False (Find ("NameMenu").activeSelf);
		Launch ();
		Assert.Equal ("Hi Sara!", Text ("Greeting"));
		Get<Toggle> ("FarsiToggle").isOn = true;
		Assert.Equal ("!Sara \u0645\uFE8E\uFEE0\uFEB3 ", Text ("Greeting"));
	}

	[Fact]
	public void LanguageSwitchesTextsAndIsKeptForTheNextLaunch () {
		Launch ();
		Get<Toggle> ("FarsiToggle").isOn = true;
		Text play = Get<Text> ("PlayLabel");
		// Fa.faConvert is the game's own converter, so the label must hold the converted form, not
		// the raw Farsi word.
		Assert.Equal (Fa.faConvert ("بازی"), play.text);
		Assert.Equal ("Farsi", play.font.name);
		Assert.Equal (16, play.fontSize);
		Assert.Equal (TextAnchor.MiddleRight, play.alignment);
		// After a relaunch the language comes back from the prefs, and a menu opened afterwards is
		// in Farsi too.
		Launch ();
		Assert.Equal (Fa.faConvert ("بازی"), Text ("PlayLabel"));
		Find ("HighScoreMenu").SetActive (true);
		Assert.Equal (Fa.faConvert ("امروز"), Text ("TableTitle"));
		// L switches back to English; one Step lets a frame see the key.
		Engine.Press (KeyCode.L);
		Engine.Step ();
		Assert.Equal ("Play", Text ("PlayLabel"));
		Localizer localizer = Get<Localizer> ("MenuManager");
		// EditorMethod fills sampleFarsi, which must hold the same code points as the Farsi
		// greeting above.
		localizer.EditorMethod ();
		Assert.Equal ("\u0645\uFE8E\uFEE0\uFEB3", localizer.sampleFarsi);
	}

	[Fact]
	public void RoundSailsScoresCountsTapsAndRunsTheClockAfterTheTutorial () {
		Launch ();
		// The remote's StartGame opens the HUD and the tutorial, but the clock waits: after 2.1 s
		// with the tutorial open the clouds are gone and remainingTime is still maxTime.
		Get<ManagerRemote> ("Remote").Message ("StartGame");
		Assert.False (Find ("MainMenu").activeSelf);
		Assert.True (Find ("HUD").activeSelf);
		Assert.True (Find ("Tutorial").activeSelf);
		Engine.Run (2.1f);
		Assert.False (Find ("Clouds").activeSelf);
		Assert.Equal (Score.maxTime, Score.remainingTime);
		Score.TutorialFinished ();
		// One tap, then 0.5 s of running clock: a TimeBar of 0.95 is the bar of a 10 s round with
		// half a second gone (1 - 0.5 / 10).
		Engine.Tap ();
		Engine.Run (0.5f);
		Assert.Equal ("6", Text ("Score"));
		Assert.Equal (1, Score.taps);
		Assert.Equal (0.95f, Get<Slider> ("TimeBar").value, 2);
	}

	[Fact]
	public void ObstaclePackPlacesObstaclesAndTheBonusAddsTimeUpToTheMaximum () {
		Launch ();
		Assert.DoesNotContain (Engine.objects, g => g.name == "ObstaclePack");
		// At launch the pack has already placed its pieces and removed itself; sorting every
		// collider except the boat by height gives the example river's order.
		Assert.Equal (new[] { "TimeBonus", "Mine", "Mine", "Whirlpool" }, Engine.objects.Where (g => g.GetComponent<Collider2D> () && g.tag != "Player").OrderBy (g => g.transform.position.y).Select (g => g.name));
		StartRound ();
		// At 2 a second the boat passes the bonus at 5 within 2.1 s; the bonus is removed, and the
		// 9.9 left shows the clock was brought back to its cap just before.
		Engine.Run (2.1f);
		Assert.DoesNotContain (Engine.objects, g => g.name == "TimeBonus");
		Assert.Equal (9.9f, Score.remainingTime, 1);
	}

	[Fact]
	public void MineBlowsUpTheBoatAndOpensTheLifeMenuASecondLater () {
		Launch ();
		StartRound ();
		// By 5.6 s the boat is near 11.2, at the first mine at 12: that mine is gone, the one at
		// 18 remains, and the blast throws the bow.
		Engine.Run (5.6f);
		Assert.False (Find ("Boat").activeSelf);
		Assert.Single (Engine.objects, g => g.name == "Mine");
		Assert.Contains (Engine.objects, g => g.name == "Explosion");
		Assert.True (Get<Rigidbody> ("Bow").velocity.magnitude > 0);
		Assert.Equal (GameManager.DieType.explode, Manager.dieType);
		Assert.False (Find ("LifeMenu").activeSelf);
		// One more second opens the life menu, by which time the explosion has been cleared.
		Engine.Run (1);
		Assert.True (Find ("LifeMenu").activeSelf);
		Assert.DoesNotContain (Engine.objects, g => g.name == "Explosion");
	}

	[Fact]
	public void WhirlpoolDrownsTheBoat () {
		Launch ();
		// Set at 20, already past both mines, the boat reaches the whirlpool at 25 within 2 s.
		Find ("Boat").transform.position = new Vector3 (0, 20, 0);
		StartRound ();
		Engine.Run (2);
		Assert.Equal (GameManager.DieType.drown, Manager.dieType);
		// Once drowned the boat no longer moves, and 3.1 s later the end dialog has the drowning
		// text.
		float y = Find ("Boat").transform.position.y;
		Engine.Run (3.1f);
		Assert.Equal (y, Find ("Boat").transform.position.y);
		Assert.Equal ("You drowned!", Text ("EndDialog"));
	}

	[Fact]
	public void ReviveGivesANewBoatWhereTheOldOneWasAndDoublesThePrice () {
		Launch ();
		// Three hearts so the revive can be paid; 6.6 s is the mine hit plus the second before the
		// life menu opens.
		Manager.GetUseHeart (3);
		StartRound ();
		Engine.Run (6.6f);
		GameObject old = Score.player;
		Get<LifeButton> ("LifeMenu").UseHeart ();
		Assert.Equal (old.transform.position, Score.player.transform.position);
		// The old boat only reads as destroyed after one more Step.
		Engine.Step ();
		Assert.False (old);
		// The revive clears the mines but keeps the whirlpool, refills the clock, makes the camera
		// follow the new boat, takes one heart (3 to 2) and doubles the next revive's price (1 to
		// 2).
		Assert.DoesNotContain (Engine.objects, g => g.name == "Mine");
		Assert.Contains (Engine.objects, g => g.name == "Whirlpool");
		Assert.Equal (Score.maxTime, Score.remainingTime, 1);
		Assert.Same (Score.player.transform, Get<CameraBox> ("CameraBox").target);
		Assert.Equal (2, Manager.hearts);
		Assert.Equal (2, Get<LifeButton> ("LifeMenu").heartsNeeded);
		// The new boat sails on: at 2 a second it is more than a unit higher after 1 s.
		Engine.Run (1);
		Assert.True (Score.player.transform.position.y > old.transform.position.y + 1);
	}

	[Fact]
	public void GameOverCountsTheScoreOnceAndCreditsTheCoins () {
		Launch ();
		StartRound ();
		// 9.7 s covers the mine, the life menu left unanswered and the end menu; the 12 shown is
		// credited as coins only after 3 s more.
		Engine.Run (9.7f);
		Assert.True (Find ("EndMenu").activeSelf);
		Assert.Equal ("A mine got you!", Text ("EndDialog"));
		Assert.Equal ("12", Text ("EndScore"));
		Assert.True (Find ("Coin").activeSelf);
		Engine.Run (3);
		Assert.Equal (12, Manager.coins);
	}

	[Fact]
	public void TimeOutEndsTheRoundAndStopsTheBoat () {
		Launch ();
		// A one-second round ends by time long before the first mine, credits coins equal to the
		// score and leaves the boat where it stopped.
		Score.maxTime = 1;
		StartRound ();
		Engine.Run (1.1f);
		Assert.True (Find ("EndMenu").activeSelf);
		Assert.Equal ("Time is up!", Text ("EndDialog"));
		Assert.True (Score.score > 0);
		Assert.Equal (Score.score, Manager.coins);
		float y = Find ("Boat").transform.position.y;
		Engine.Run (0.5f);
		Assert.Equal (y, Find ("Boat").transform.position.y);
	}

	[Fact]
	public void ShopSellsHeartsForCoinsAndRefreshesTheMenu () {
		Launch ();
		// 3500 coins pay exactly for the packs at 500, 1000 and 2000, leaving 0 coins and 12
		// hearts, and the shop and hearts texts update at once.
		Manager.GetUseCoin (3500);
		Get<MenuManager> ("MenuManager").ShowBuyHearts ();
		Engine.Step ();
		BuyHearts shop = Get<BuyHearts> ("Shop");
		shop.Buy1 ();
		shop.Buy2 ();
		shop.Buy3 ();
		Assert.Equal (12, Manager.hearts);
		Assert.Equal ("0", Text ("ShopCoins"));
		Assert.Equal ("12 X ", Text ("Hearts"));
		Assert.True (Find ("Accept").activeSelf);
	}

	[Fact]
	public void RewardedAdPaysOnceAndTheNoticeNudgesOnlyWhileAdsAreOn () {
		Launch ();
		// At 6.6 s after the start (1.2 + 5.4) the notice is pushed out past 110; a second later
		// it is back at 100.
		Engine.Run (5.4f);
		Assert.True (Get<RectTransform> ("Notice").anchoredPosition.x > 110);
		Engine.Run (1);
		Assert.Equal (100, Get<RectTransform> ("Notice").anchoredPosition.x);
		Get<MenuManager> ("MenuManager").ShowBuyHearts ();
		Engine.Step ();
		Assert.True (Find ("AdsButton").activeSelf);
		// Each rewarded ad, from the shop or from AdManager, pays 1000 coins within 0.1 s; after
		// the first, the shop's ads button can no longer be clicked.
		Get<BuyHearts> ("Shop").ShowAds ();
		Engine.Run (0.1f);
		Assert.Equal (1000, Manager.coins);
		Assert.False (Get<Button> ("AdsButton").interactable);
		Get<AdManager> ("MenuManager").ShowRewardedAds ();
		Engine.Run (0.1f);
		Assert.Equal (2000, Manager.coins);
		// After DoShowAds the notice stays at 100 through a round as long as the nudge above.
		Get<AdManager> ("MenuManager").DoShowAds ();
		StartRound ();
		Engine.Run (6);
		Assert.Equal (100, Get<RectTransform> ("Notice").anchoredPosition.x);
	}

	/// <summary>
	/// One Parse row of class PlayData, created daysAgo days back, with the timestamp in round-trip
	/// ISO 8601 form.
	/// </summary>
	static string Row (string name, int score, int daysAgo) {
		return "{\"className\":\"PlayData\",\"createdAt\":\"" + DateTime.UtcNow.AddDays (-daysAgo).ToString ("o") + "\",\"data\":{\"name\":\"" + name + "\",\"score\":" + score + "}}";
	}

	[Fact]
	public void HighScoresShowTheBestFiftyOfThePeriodAndTheLeaderboardSignsInFirst () {
		// Scores 1 to 55 today, 1000 three days ago and 999 today with no name: the day table runs
		// P55 down to P6, so neither the old row nor the nameless one gets in, while the weekly
		// table puts Old first.
		var rows = Enumerable.Range (1, 55).Select (i => Row ("P" + i, i, 0)).Append (Row ("Old", 1000, 3)).Append (Row ("", 999, 0));
		File.WriteAllText (Environment.GetEnvironmentVariable ("PARSE_FILE"), "[" + string.Join (",", rows) + "]");
		Launch ();
		Get<MenuManager> ("MenuManager").ShowHighScoreMenu ();
		Assert.True (Manager.googleOnline);
		Engine.Run (2.1f);
		// With Google online, opening high scores signs in, and by 2.1 s later the leaderboard has
		// been asked for and logged.
		Assert.Contains ("Leaderboard YOUR_LEADERBOARD_ID", log.ToString ());
		Find ("HighScoreMenu").SetActive (true);
		// Frames are stepped until the Parse answer arrives; until then the scores text is a
		// single space.
		Until (() => Text ("TableScores") != " ");
		string[] names = Text ("TableNames").Split ('\n');
		Assert.Equal (50, names.Length);
		Assert.Equal ("1 - P55       ", names [0]);
		Assert.Equal ("49 - P7        ", names [48]);
		Assert.StartsWith ("------------------------   55\n", Text ("TableScores"));
		Assert.Equal ("Today", Text ("TableTitle"));
		Score.WeeklyScores (true);
		Until (() => Text ("TableNames").StartsWith ("1 - Old"));
		Assert.Equal ("This week", Text ("TableTitle"));
	}

	[Fact]
	public void FinishedRoundGoesToTheLeaderboardAndIsCleared () {
		Launch ();
		StartRound ();
		// 9.7 s ends the round with a score of 12, as in the game-over test.
		Engine.Run (9.7f);
		// The internet check gives up after 5 s of game time: the clock waits for this machine's answer.
		Manager.Pause ();
		Until (() => log.ToString ().Contains ("Score submitted"));
		// The finished round stays in the prefs until the leaderboard takes it; once it is gone,
		// the high score menu logs the 12 in first place.
		Until (() => !PlayerPrefs.HasKey ("PlayData_0"));
		Get<MenuManager> ("MenuManager").ShowHighScoreMenu ();
		Assert.Contains ("1. 12", log.ToString ());
	}

	[Fact]
	public void PauseRestartMainMenuBackAndExit () {
		Launch ();
		StartRound ();
		// Paused, a second passes with the clock still; resumed, it runs again.
		Manager.Pause ();
		float left = Score.remainingTime;
		Engine.Run (1);
		Assert.Equal (left, Score.remainingTime);
		Manager.Resume ();
		Engine.Run (1);
		Assert.True (Score.remainingTime < left);
		// Restart begins a new round straight away: main menu hidden and the boat already moving.
		Manager.Restart ();
		Engine.Run (0.5f);
		Assert.False (Find ("MainMenu").activeSelf);
		Assert.True (Find ("Boat").transform.position.y > 0);
		Manager.GoToMainMenu ();
		Engine.Run (0.1f);
		Assert.True (Find ("MainMenu").activeSelf);
		// Escape on the main menu opens the exit menu; the remote's Exit then quits.
		Engine.Press (KeyCode.Escape);
		Engine.Step ();
		Assert.True (Find ("ExitMenu").activeSelf);
		Get<ManagerRemote> ("Remote").Message ("Exit");
		Assert.True (Engine.quit);
	}

	[Fact]
	public void MusicSliderSetsTheVolume () {
		Launch ();
		// The slider's change event reaches the music source on the GameManager.
		Get<Slider> ("MusicSlider").value = 0.3f;
		Assert.Equal (0.3f, Get<AudioSource> ("GameManager").volume);
	}

	[Fact]
	public void RemoteRelaysTheCallWithItsNumber () {
		Launch ();
		// The text carries a method name and its number, so this acts as GetUseHeart with 2.
		Get<ManagerRemote> ("Remote").ParsedMessage ("GetUseHeart 2");
		Assert.Equal (2, Manager.hearts);
	}
}
