/*
 * Drives the menu, shop, settings, statistics, reset and map screens through the Play helper and
 * checks the results. Each test reaches the main screen, seeds PlayerPrefs and then runs host
 * command lines such as "call Type.Method arg". It then asserts on the stored prefs, on which
 * named objects are active, on label texts and on the last sound played. Steps inside a test
 * depend on each other, because each purchase or toggle changes balances and flags that the next
 * assertion reads.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	[Fact]
	public void Start_SplashLoadsMainScreenAfterOneSecond ()
	{
		// The splash must switch between 0.9 and 1.1 seconds: after 0.9 seconds the video scene is
		// still active, and after a further 0.2 seconds the main screen is.
		Host.Start ();
		Play.Do ("wait 0.9");
		Assert.Equal ("VideoScene", Play.Scene);
		Play.Do ("wait 0.2");
		Assert.Equal ("MainScreen", Play.Scene);
		// Loading the main screen also brings up the stats object that the reset panel uses later.
		Assert.NotNull (GameObject.Find ("StatsManager"));
	}

	[Fact]
	public void Settings_TogglesFlipTheStoredFlagsAndTheMenuStartsInThem ()
	{
		Play.Menu ();
		// Each toggle writes 1 to its pref. As the assertions below show, 1 means off: the off
		// image is shown and the music source is muted.
		Play.Do ("call ScreensManager.ShowSettings", "call ScreensManager.toggleSound", "call ScreensManager.toggleMusic");
		Assert.Equal (1, PlayerPrefs.GetInt ("Sound"));
		Assert.Equal (1, PlayerPrefs.GetInt ("Music"));
		Assert.True (Play.Shown ("settingsSoundOff"));
		Assert.False (Play.Shown ("settingsSoundOn"));
		Assert.True (Play.Get<ScreensManager> ().music.mute);

		// Reloading the scene and reopening settings must read the flags back from the prefs, so
		// the off images and the mute survive a scene change.
		Play.Do ("load MainScreen", "call ScreensManager.ShowSettings");
		Assert.True (Play.Shown ("settingsMusicOff"));
		Assert.True (Play.Shown ("settingsSoundOff"));
		Assert.True (Play.Get<ScreensManager> ().music.mute);

		// A second toggle flips Music back to 0 and unmutes the source.
		Play.Do ("call ScreensManager.toggleMusic");
		Assert.Equal (0, PlayerPrefs.GetInt ("Music"));
		Assert.False (Play.Get<ScreensManager> ().music.mute);
		Assert.True (Play.Shown ("settingsMusicOn"));
	}

	[Fact]
	public void Statistics_ShowTheStoredFiguresAndTheSameOnASecondOpening ()
	{
		Play.Menu ();
		// A fresh local user is not authenticated yet, so the name label falls back to its default
		// and the score label reads n/a.
		Social.localUser = new LocalUser ();
		// The figures are counted from these keys: two level star keys give "2/24", Stars 5 gives
		// "5/72", one owned hero key gives "1/20" and one owned trail key gives "1/10".
		foreach (var (key, value) in new [] { ("Plays", 7), ("Wins", 3), ("Deaths", 2), ("Crystals_total", 1500), ("Powerups_total", 4), ("Level.001.StarsCount", 2), ("Level.002.StarsCount", 3), ("Stars", 5), ("Jumps", 40), ("ownedhero1", 1), ("ownedtrail2", 1) })
			PlayerPrefs.SetInt (key, value);
		// Opening the statistics twice checks that a second opening shows the same figures rather
		// than adding to them.
		Play.Do ("call ScreensManager.ShowStats", "call ScreensManager.ShowStats");

		Assert.Equal ("Tummy", Play.Text ("tummyNameStats"));
		Assert.Equal ("n/a", Play.Text ("finalScoreStats"));
		Assert.Equal ("7", Play.Text ("stat_plays"));
		Assert.Equal ("3", Play.Text ("stat_wins"));
		Assert.Equal ("2", Play.Text ("stat_deaths"));
		Assert.Equal ("1500", Play.Text ("stat_crystals"));
		Assert.Equal ("4", Play.Text ("stat_powerup"));
		Assert.Equal ("2/24", Play.Text ("stat_levels"));
		Assert.Equal ("5/72", Play.Text ("stat_stars"));
		Assert.Equal ("40", Play.Text ("stat_jumps"));
		Assert.Equal ("1/20", Play.Text ("stat_tummies"));
		Assert.Equal ("1/10", Play.Text ("stat_trails"));

		PlayerPrefs.SetInt ("Score", 4200);
		// Once the user is authenticated and Score is set, a further opening shows that score and
		// the user's name in place of the defaults.
		Social.localUser.Authenticate (success => { });
		Play.Do ("call ScreensManager.ShowStats");
		Assert.Equal ("4200", Play.Text ("finalScoreStats"));
		Assert.Equal ("Player", Play.Text ("tummyNameStats"));
	}

	[Fact]
	public void OutfitShop_BuysFromCrystalsOrOpensTheCurrencyShop ()
	{
		Play.Menu ();
		PlayerPrefs.SetInt ("Crystals", 2500);
		// Only the confirm panel for the chosen skin is shown, so skin 1's panel stays hidden.
		Play.Do ("call ScreensManager.ShowShop", "call ScreensManager.UpdateYesNo 2");
		Assert.True (Play.Shown ("yesnoHero2"));
		Assert.False (Play.Shown ("yesnoHero1"));

		// The balance falls from 2500 to 500, so skin 2 costs 2000. A purchase marks the skin as
		// owned and selects it. It also refreshes the balance label, plays the purchase sound and
		// writes the prefs into the local player's saved-game snapshot.
		Play.Do ("call ScreensManager.BuySkin 2");
		Assert.Equal (1, PlayerPrefs.GetInt ("ownedhero2"));
		Assert.Equal (500, PlayerPrefs.GetInt ("Crystals"));
		Assert.Equal (2, PlayerPrefs.GetInt ("currentskin"));
		Assert.True (Play.Shown ("selectedSkin2"));
		Assert.False (Play.Shown ("selectedSkin0"));
		// While a skin is selected, its selected marker replaces its owned marker.
		Assert.False (Play.Shown ("ownedSkin2"));
		Assert.Equal ("500", Play.Text ("currentTummiesCrystals"));
		Assert.Equal ("tummyBought", Play.Sound ("AudioManager"));
		Assert.Contains ("ownedhero2=1", System.Text.Encoding.UTF8.GetString (SavedGames.snapshots ["local-player/save"]));

		// With 500 left, skin 3 cannot be paid for: nothing is owned or charged, and the currency
		// shop opens instead.
		Play.Do ("call ScreensManager.BuySkin 3");
		Assert.Equal (0, PlayerPrefs.GetInt ("ownedhero3"));
		Assert.Equal (500, PlayerPrefs.GetInt ("Crystals"));
		Assert.True (Play.Shown ("currencyshop"));

		Play.Do ("call ScreensManager.CancelAllBuys", "call ScreensManager.CheckBought");
		Assert.False (Play.Shown ("yesnoHero2"));
		Assert.True (Play.Shown ("ownedSkin3"));
		// Skin 2 is owned, so the object that is removed for owned skins stays hidden after
		// CheckBought.
		Assert.False (Play.Shown ("remoweWhenownedSkin2"));
	}

	[Fact]
	public void TrailShop_BuysAndSelectsOnlyOwnedTrails ()
	{
		Play.Menu ();
		PlayerPrefs.SetInt ("Crystals", 600);
		Play.Do ("call ScreensManager.ShowShop", "call ScreensManager.UpdateYesNoTrails 1");
		Assert.True (Play.Shown ("yesnoTrail1"));

		// The balance falls from 600 to 100, so trail 1 costs 500. Buying a trail also makes it
		// the current one.
		Play.Do ("call ScreensManager.BuyTrail 1");
		Assert.Equal (1, PlayerPrefs.GetInt ("ownedtrail1"));
		Assert.Equal (100, PlayerPrefs.GetInt ("Crystals"));
		Assert.Equal (1, PlayerPrefs.GetInt ("currenttrail"));

		// Trail 3 is not owned, so selecting it leaves the current trail at 1.
		Play.Do ("call ScreensManager.UpdateSelectedTrail 3");
		Assert.Equal (1, PlayerPrefs.GetInt ("currenttrail"));
		Assert.True (Play.Shown ("selectedTrail1"));

		// With 100 crystals left, trail 2 is refused and the currency shop opens.
		Play.Do ("call ScreensManager.BuyTrail 2");
		Assert.Equal (0, PlayerPrefs.GetInt ("ownedtrail2"));
		Assert.True (Play.Shown ("currencyshop"));

		// UpdateTrails places the selected marker on whichever trail the stored currenttrail value
		// names.
		PlayerPrefs.SetInt ("currenttrail", 4);
		Play.Do ("call ScreensManager.UpdateTrails");
		Assert.True (Play.Shown ("selectedTrail4"));
		Assert.False (Play.Shown ("selectedTrail1"));
	}

	[Fact]
	public void PowerUpShop_EachPowerUpIsPaidFromCrystals ()
	{
		Play.Menu ();
		PlayerPrefs.SetInt ("Crystals", 3500);
		Play.Do ("call ScreensManager.ShowShop", "call ScreensManager.PowerupCount");
		foreach (string name in new [] { "Powerup_magnet", "Powerup_shield", "Powerup_time" })
		{
			// Each purchase adds one to that power-up's own counter.
			Play.Do ("call ScreensManager.BuyPowerUp " + name);
			Assert.Equal (1, PlayerPrefs.GetInt (name));
		}
		// The three purchases together take 3000 from the 3500 balance.
		Assert.Equal (500, PlayerPrefs.GetInt ("Crystals"));
		Assert.Equal ("1", Play.Text ("magnetPowerupCount"));
		Assert.Equal ("500", Play.Text ("currentPowerUpCrystals"));

		// With only 500 left the double power-up is refused. The currency shop opens and the
		// deselect sound plays.
		Play.Do ("call ScreensManager.BuyPowerUp Powerup_double");
		Assert.Equal (0, PlayerPrefs.GetInt ("Powerup_double"));
		Assert.Equal (500, PlayerPrefs.GetInt ("Crystals"));
		Assert.True (Play.Shown ("currencyshop"));
		Assert.Equal ("buttonDeSelectSound", Play.Sound ("AudioManager"));
	}

	[Fact]
	public void CurrencyShop_TheStoreCallbacksCreditAndNoAdsIsKept ()
	{
		Play.Menu ();
		Play.Do ("call ScreensManager.ShowCurencyShop");
		// The host's command runner answers "refused" to these two store callbacks, so neither
		// credits anything. Only the direct calls on the component below take effect.
		Assert.Contains ("refused", Play.Output ("call ScreensManager.BuyCurency 5000", "call ScreensManager.BuyInGameCurrencySuccess noads"));
		Assert.Equal (0, PlayerPrefs.GetInt ("Crystals"));
		Assert.Equal (0, PlayerPrefs.GetInt ("noads"));

		ScreensManager menu = Play.Get<ScreensManager> ();
		// Called directly, the callback adds the amount to Crystals and refreshes the currency
		// shop's label.
		menu.BuyCurency (5000);
		Assert.Equal (5000, PlayerPrefs.GetInt ("Crystals"));
		Assert.Equal ("5000", Play.Text ("currentCurencyCrystals"));

		// A failed no-ads purchase leaves the marker hidden. A successful one stores noads=1,
		// shows the marker and disables the no-ads button's image.
		menu.BuyInGameCurrencyFail ("noads");
		Assert.False (Play.Shown ("noAdsbought"));
		menu.BuyInGameCurrencySuccess ("noads");
		Assert.Equal (1, PlayerPrefs.GetInt ("noads"));
		Assert.True (Play.Shown ("noAdsbought"));
		Assert.False (GameObject.Find ("noAds").GetComponent<Image> ().enabled);

		// After a reload, CheckNoAds restores the bought marker from the pref, and leaving the
		// shop keeps it shown.
		Play.Do ("load MainScreen", "call ScreensManager.ShowCurencyShop", "call ScreensManager.CheckNoAds", "call ScreensManager.ExitCurencyShop");
		Assert.True (Play.Shown ("noAdsbought"));
	}

	[Fact]
	public void FreeCrystalsAndShards_AreCreditedAndTheLabelsShowTheNewBalance ()
	{
		Play.Menu ();
		PlayerPrefs.SetInt ("Crystals", 100);
		// The claim adds a reward of 1000 to 2999 to the 100 already held, hence the range 1100 to
		// 3099. For example, a balance of 1600 means the reward label reads "500" and the balance
		// label reads "1600".
		Play.Do ("call ScreensManager.ClaimFreeCrystal");
		int crystals = PlayerPrefs.GetInt ("Crystals");
		Assert.InRange (crystals, 1100, 3099);
		Assert.Equal ((crystals - 100).ToString (), Play.Text ("textRewardCrystal"));
		Assert.Equal (crystals.ToString (), Play.Text ("currentCrystals"));

		// Each shard reward adds one, so two calls from an empty pref give 2.
		Play.Do ("call ScreensManager.DailyRewardShards", "call ScreensManager.DailyRewardShards");
		Assert.Equal (2, PlayerPrefs.GetInt ("Shards"));
	}

	[Fact]
	public void Links_OpenTheirAddresses ()
	{
		Play.Menu ();
		// Each link method prints an OpenURL line, which Output captures so its address can be
		// checked.
		string opened = Play.Output ("call ScreensManager.rateUs", "call ScreensManager.credits", "call ScreensManager.followFacebook", "call ScreensManager.followTwitter", "call ScreensManager.followInstagram");
		Assert.Contains ("OpenURL https://play.google.com/store/apps/details?id=com.example.slidegame", opened);
		Assert.Contains ("OpenURL http://studio.example", opened);
		Assert.Contains ("OpenURL https://www.facebook.com/examplestudio/", opened);
		Assert.Contains ("OpenURL https://twitter.com/examplestudio", opened);
		Assert.Contains ("OpenURL https://www.instagram.com/examplestudio/", opened);
	}

	[Fact]
	public void SignInServices_AfterALevelTheScoreAndAchievementsAreReported ()
	{
		Play.Menu ();
		// Levels 1 to 7 are seeded with 100 points each.
		for (int i = 1; i <= 7; i++)
			PlayerPrefs.SetInt (string.Format ("Level.{0:000}.Score", i), 100);
		// The level is entered, the run is allowed to start and then it is finished.
		Play.Do ("level 8", "wait 3.1", "wait 3", "call LevelManager.LevelDone");
		int total = PlayerPrefs.GetInt ("Score");
		// The total score is the sum of all level scores. For example, 250 on level 8 gives 700 +
		// 250 = 950. That total is also posted to the high-score leaderboard.
		Assert.Equal (700 + PlayerPrefs.GetInt ("Level.008.Score"), total);
		Assert.Equal (total, Social.scores [GPGSIds.leaderboard_highscores]);
		// Finishing a level unlocks only the first of these two achievements.
		Assert.True (Social.progress.ContainsKey (GPGSIds.achievement_i_can_win));
		Assert.False (Social.progress.ContainsKey (GPGSIds.achievement_you_win));

		Play.Do ("load Map");
		// On the map, the show methods print the leaderboard id with its score and the achievement
		// ids.
		string shown = Play.Output ("call ScreensManager.ShowLeaderboard", "call ScreensManager.ShowAchievements");
		Assert.Contains (GPGSIds.leaderboard_highscores + " " + total, shown);
		Assert.Contains (GPGSIds.achievement_i_can_win, shown);
	}

	[Fact]
	public void Reset_ErasesProgressButKeepsABoughtNoAds ()
	{
		Play.Menu ();
		PlayerPrefs.SetInt ("Crystals", 900);
		PlayerPrefs.SetInt ("noads", 1);
		// Resetting only opens a confirm panel with a title, an OK button and a No button; the
		// single OK-only button stays hidden.
		Play.Do ("call ScreensManager.resetGame");
		Assert.Equal ("Reset the game?!", Play.Text ("panelTitle"));
		Assert.Equal ("OK", Play.Text ("yesButtonText"));
		Assert.True (Play.Shown ("noButton"));
		Assert.False (Play.Shown ("okButton"));

		// Declining closes the panel and erases nothing.
		Play.Do ("call StatsManager.PanelNo");
		Assert.False (Play.Shown ("panel"));
		Assert.Equal (900, PlayerPrefs.GetInt ("Crystals"));

		// Confirming erases progress such as the crystal balance but keeps a bought no-ads flag.
		// It then reloads the main screen, which shows the zero balance.
		Play.Do ("call ScreensManager.resetGame", "call StatsManager.PanelYes");
		Assert.Equal (0, PlayerPrefs.GetInt ("Crystals"));
		Assert.Equal (1, PlayerPrefs.GetInt ("noads"));
		Assert.Equal ("MainScreen", Play.Scene);
		Assert.Equal ("0", Play.Text ("currentCrystals"));
	}

	[Fact]
	public void MapPanels_OpenAndClose ()
	{
		Play.Menu ();
		// Loading the map prints the screen width and fires the shop tutorial trigger, while the
		// timed rewards object stays hidden.
		Assert.Contains ("width is1920", Play.Output ("load Map"));
		Assert.Contains ("ShopTutorial", Play.Get<TutorialShop> ().GetComponent<Animator> ().triggers);
		Assert.False (Play.Shown ("timedRewards"));

		Play.Do ("call ScreensManager.DisplayMapTutorial");
		Assert.True (Play.Shown ("mapTutorialPanel"));
		// Opening settings on the map hides the daily reward button, and ExitScreens closes
		// settings and brings the button back.
		Play.Do ("call ScreensManager.ShowSettings");
		Assert.False (Play.Shown ("dialyrewardButton"));
		Play.Do ("call ScreensManager.ExitScreens");
		Assert.False (Play.Shown ("settings"));
		Assert.True (Play.Shown ("dialyrewardButton"));

		// Hiding the map deactivates it and disables the map camera's script.
		Play.Do ("call ScreensManager.HideMap");
		Assert.False (Play.Shown ("LevelMap"));
		Assert.False (Play.Get<MapCamera> ().enabled);
	}
}
