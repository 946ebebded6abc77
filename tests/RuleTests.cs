/*
 * Presets prefs or coins, launches through Play and checks the boundary each rule turns on, such
 * as the last launch that still shows the tutorial, a price missed by one coin, or a post the
 * leaderboard refuses before sign-in.
 */
using UnityEngine;
using Xunit;

// The rules and branches the jobs rest on.
public class RuleTests : Play {
	[Fact]
	public void TutorialShowsOnTheFirstThreeLaunchesOnly () {
		// Every launch in a test uses the same prefs file, so the fourth launch is the first
		// without the tutorial.
		var shown = new bool[4];
		for (int i = 0; i < 4; i++) {
			Launch ();
			shown [i] = Score.showTutorial;
		}
		Assert.Equal (new[] { true, true, true, false }, shown);
	}

	[Fact]
	public void StoredEmptyNameGreetsUnNamed () {
		PlayerPrefs.SetString ("PlayerName", "");
		Launch ();
		Assert.Equal ("Hi UnNamed!", Text ("Greeting"));
	}

	[Fact]
	public void EncryptionRoundTripsAndTamperedCoinsReadAsZero () {
		var des = new DESEncryption ();
		string plain;
		Assert.True (des.TryDecrypt (des.Encrypt ("1500", "key"), "key", out plain));
		Assert.Equal ("1500", plain);
		// With the wrong key, decryption must either fail or give something other than the plain
		// text.
		Assert.False (des.TryDecrypt (des.Encrypt ("1500", "key"), "other", out plain) && plain == "1500");
		// Coins stored as plain text fail to decrypt at launch and read as 0; the log is then
		// cleared, as that failure may leave an exception in it and Dispose would fail the test.
		PlayerPrefs.SetString ("Coins", "1500");
		Launch ();
		Assert.Equal (0, Manager.coins);
		log.GetStringBuilder ().Clear ();
	}

	[Fact]
	public void ShopRefusesOneCoinShortOfEachPrice () {
		Launch ();
		Get<MenuManager> ("MenuManager").ShowBuyHearts ();
		Engine.Step ();
		BuyHearts shop = Get<BuyHearts> ("Shop");
		// Each price missed by one coin: 499 for Buy1, 999 for Buy2, 1999 for Buy3; nothing is
		// bought, so 1999 coins remain.
		Manager.GetUseCoin (499);
		shop.Buy1 ();
		Manager.GetUseCoin (500);
		shop.Buy2 ();
		Manager.GetUseCoin (1000);
		shop.Buy3 ();
		Assert.Equal (0, Manager.hearts);
		Assert.Equal (1999, Manager.coins);
	}

	[Fact]
	public void ReviveShortOfHeartsGoesThroughTheShopAndIsTriedAgain () {
		Launch ();
		Manager.GetUseCoin (500);
		StartRound ();
		Engine.Run (6.6f);
		GameObject old = Score.player;
		LifeButton life = Get<LifeButton> ("LifeMenu");
		// With 500 coins and no hearts, UseHeart sends the player to the in-game shop; after one
		// pack, the life menu shown again revives at once and leaves 0 hearts, so that pack gave
		// one heart.
		life.UseHeart ();
		Assert.False (Find ("LifeMenu").activeSelf);
		Assert.True (Find ("InGameAccept").activeInHierarchy);
		Engine.Step ();
		Get<BuyHearts> ("Shop").Buy1 ();
		Find ("LifeMenu").SetActive (true);
		Engine.Step ();
		Assert.NotSame (old, Score.player);
		Assert.Equal (0, Manager.hearts);
		Assert.Equal (2, life.heartsNeeded);
	}

	[Fact]
	public void OnlyRoundsTheLeaderboardAcceptedAreCleared () {
		PlayerPrefs.SetString ("PlayerName", "Sara");
		Launch ();
		// Time stands still, so the sign-in due a second after the start has not come yet, and the
		// internet check, which gives up after 5 s of game time, waits for this machine's answer.
		Manager.Pause ();
		// Online but not yet signed in: the round is refused and kept under PlayData_0 with the
		// name and the address the local server answers.
		Manager.googleOnline = true;
		Until (() => PlayerPrefs.HasKey ("ipAddress"));
		Manager.SendMessage ("SendData", Score.GeneratePlayData ());
		Until (() => log.ToString ().Contains ("Did not post"));
		PlayData kept = StoreObject2.Load<PlayData> ("PlayData_0");
		Assert.Equal ("Sara", kept.name);
		Assert.Equal ("127.0.0.1", kept.ipAddress);
		// A second of running lets the sign-in happen; the next send is accepted and leaves
		// nothing stored, not even a second slot.
		Manager.Resume ();
		Engine.Run (1);
		Manager.Pause ();
		Manager.SendMessage ("SendData", Score.GeneratePlayData ());
		Until (() => !PlayerPrefs.HasKey ("PlayData_0"));
		Assert.False (PlayerPrefs.HasKey ("PlayData_1"));
	}
}
