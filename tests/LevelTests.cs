/*
 * Exercises the level flow end to end through the Play helper. Each test starts from Play.Menu or
 * Play.Level, sends text commands such as level, wait, tap, trigger and call to Play.Do, then
 * reads back scene names, visible objects, label texts, sounds and component fields. PlayerPrefs
 * is the state the tests arrange and inspect, so counters like Plays, adPlayed or rewardsPlayed,
 * set before a command, decide which branch the game is expected to take. Steps within a test
 * depend on their order, because later commands reuse the scene and prefs left by earlier ones.
 */
using UnityEngine;
using Xunit;

public class LevelTests
{
	[Fact]
	public void LoadingScreen_ShowsOneTipAndTheLevelThenLoadsItAfterThreeSeconds ()
	{
		Play.Menu ();
		Play.Do ("level 5");
		Assert.Equal ("Level 5", Play.Text ("levelText"));
		int tips = 0;
		// Six tip labels are checked and exactly one of them must be visible.
		for (int i = 1; i <= 6; i++)
			if (Play.Shown ("tipText" + i)) tips++;
		Assert.Equal (1, tips);
		// The loader holds for three seconds: at 2.9 s the scene is still levelloader, and 0.2 s
		// more crosses into the level scene.
		Play.Do ("wait 2.9");
		Assert.Equal ("levelloader", Play.Scene);
		Play.Do ("wait 0.2");
		Assert.Equal ("level", Play.Scene);
		Assert.Equal ("false", PlayerPrefs.GetString ("tournament"));

		// Level 99 is the tournament case: the level label stays empty, the loading label changes,
		// and the tournament pref and flag turn true.
		Play.Do ("level 99");
		Assert.Equal ("Loading Tournament", Play.Text ("levelLoadingText"));
		Assert.Equal ("", Play.Text ("levelText"));
		Play.Do ("wait 3.1");
		Assert.Equal ("true", PlayerPrefs.GetString ("tournament"));
		Assert.True (Play.Get<LevelManager> ().tournamentmode);
	}

	[Fact]
	public void LevelStart_WorldLayoutAndGoCountThenTheRunAtBaseSpeed ()
	{
		Play.Menu ();
		// A 3.1 s wait gets past the three-second loader, so the level scene is live when
		// LevelManager is fetched.
		Play.Do ("level 20", "wait 3.1");
		LevelManager level = Play.Get<LevelManager> ();
		Assert.Equal ("World2", level.currentWorld);
		Assert.Equal ("level_2_BackBackgroundSprite", level.Background1.GetComponent<SpriteRenderer> ().sprite.name);
		// The camera colour is a float fraction, so the expected red byte is divided by 255 and
		// compared to three decimal places.
		Assert.Equal (112f / 255f, level.mainCamera.backgroundColor.r, 3);
		Assert.True (Play.Shown ("Crystal1"));
		// Starting a level counts one play globally and one under the zero-padded per-level key,
		// Level.020.Plays for level 20.
		Assert.Equal (1, PlayerPrefs.GetInt ("Plays"));
		Assert.Equal (1, PlayerPrefs.GetInt ("Level.020.Plays"));
		Assert.False (Play.Shown ("powerupSelection"));
		Assert.False (level.timeAttack);

		// The go counter is visible at 1.1 s and gone 1.6 s later, when the run has started at a
		// base max speed of 10.
		Play.Do ("wait 1.1");
		Assert.True (Play.Shown ("goCounter"));
		Play.Do ("wait 1.6");
		Assert.False (Play.Shown ("goCounter"));
		Assert.True (level.gameStarted);
		Assert.Equal (10f, Play.Get<PlatformerCharacter2D> ().m_MaxSpeed);
		Assert.Equal (5, level.crystalsPerLevel);
	}

	[Fact]
	public void LevelStart_TheWorldFollowsTheLevelNumber ()
	{
		Play.Menu ();
		// Each tuple gives a level number, its expected world, the background sprite prefix and
		// the red byte of the sky. Levels 15 and 16 fall on either side of the World1/World2
		// change, 31 is in World3, and 99 is expected in World2.
		foreach (var (number, world, sprite, sky) in new [] { (15, "World1", "level_1_", 74f), (16, "World2", "level_2_", 112f), (31, "World3", "level_3_", 241f), (99, "World2", "level_2_", 112f) })
		{
			Play.Do ("level " + number, "wait 3.1");
			LevelManager level = Play.Get<LevelManager> ();
			Assert.Equal (world, level.currentWorld);
			Assert.StartsWith (sprite, level.WaterBackground2.GetComponent<SpriteRenderer> ().sprite.name);
			Assert.Equal (sky / 255f, level.mainCamera.backgroundColor.r, 3);
			// Only levels 15 and 99 are time-attack here, and only 15 is expected to start with a
			// 30-second stamina timer.
			Assert.Equal (number == 15 || number == 99, level.timeAttack);
			Assert.Equal (number == 15, Play.Get<Platformer2DUserControl> ().StaminaTimer == 30f);
		}
	}

	[Fact]
	public void LevelStart_TimeAttackWithPowerUpsCountsDownTheMenuThenRunsFaster ()
	{
		Play.Menu ();
		// With one magnet in stock, the time-attack level opens the power-up menu with the
		// timeattack animator trigger instead of running at once.
		PlayerPrefs.SetInt ("Powerup_magnet", 1);
		Play.Do ("level 15", "wait 3.1");
		LevelManager level = Play.Get<LevelManager> ();
		Assert.True (level.timeAttack);
		Assert.True (Play.Shown ("powerupSelection"));
		Assert.Contains ("timeattack", level.powerupSelection.GetComponent<Animator> ().triggers);
		Assert.Equal (30f, Play.Get<Platformer2DUserControl> ().StaminaTimer);
		Play.Do ("wait 1");
		Assert.Equal ("4", Play.Text ("powerupCountDownText"));

		// After 3.6 s more, the menu closes, the run starts with the startYiha sound, and max
		// speed is 20 instead of the base 10.
		Play.Do ("wait 3.6");
		Assert.True (level.gameStarted);
		Assert.False (Play.Shown ("powerupSelection"));
		Assert.Equal ("startYiha", Play.Sound ("AudioManager"));
		Assert.Equal (20f, Play.Get<PlatformerCharacter2D> ().m_MaxSpeed);
	}

	[Fact]
	public void PowerUps_SelectedFromStockActivateAndAnEmptyStockActivatesNothing ()
	{
		Play.Menu ();
		// Magnet, double and time each have one in stock and shield has none, so index 1 (shield)
		// must activate nothing and close the menu.
		PlayerPrefs.SetInt ("Powerup_magnet", 1);
		PlayerPrefs.SetInt ("Powerup_double", 1);
		PlayerPrefs.SetInt ("Powerup_time", 1);
		Play.Do ("level 4", "wait 3.1");
		LevelManager level = Play.Get<LevelManager> ();
		Platformer2DUserControl player = Play.Get<Platformer2DUserControl> ();
		Assert.Equal ("1", Play.Text ("magnetPowerupCount"));

		Play.Do ("call LevelManager.SelectPowerUp 1");
		Assert.False (player.shield);
		Assert.Equal (0, PlayerPrefs.GetInt ("Powerup_shield"));
		Assert.False (Play.Shown ("powerupSelection"));

		// Index 0 spends the magnet for 30 s, and index 2 doubles the score per diamond from 10 to
		// 20.
		Play.Do ("call LevelManager.SelectPowerUp 0", "call LevelManager.SelectPowerUp 2");
		Assert.True (player.magnet);
		Assert.Equal (30f, player.timeForMagnet);
		Assert.Equal (0, PlayerPrefs.GetInt ("Powerup_magnet"));
		Assert.Equal (20, level.scoreToGive);

		Play.Do ("wait 5");
		player.StaminaTimer = 10;
		// Index 3 (time) raises a stamina of 10 to between 59.9 and 60, and the 30 s wait then
		// outlasts the magnet's 30 s, which started 5 s earlier.
		Play.Do ("call LevelManager.SelectPowerUp 3");
		Assert.InRange (player.StaminaTimer, 59.9f, 60f);
		Assert.Equal (0, PlayerPrefs.GetInt ("Powerup_time"));
		Play.Do ("wait 30");
		Assert.False (player.magnet);
	}

	[Fact]
	public void TheRun_MovesJumpsScoresAndEndsWhenTheStaminaRunsOut ()
	{
		LevelManager level = Play.Level (4);
		Transform player = level.thePlayer.transform;
		float x = player.position.x;
		float camera = level.mainCamera.transform.position.x;
		Play.Do ("wait 1");
		// At max speed 10, one second covers about 10 units; the 0.5 margin allows for frame
		// steps, and the camera must have followed.
		Assert.InRange (player.position.x - x, 9.5f, 10.5f);
		Assert.True (level.mainCamera.transform.position.x > camera);

		// One tap counts one jump, and one diamond adds 10 to the score.
		Play.Do ("tap", "call LevelManager.DiamondPickup");
		Assert.Equal (1, level.Jumps_level);
		Assert.Equal ("jump", Play.Sound ("AudioManager"));
		Assert.Equal ("10", Play.Text ("scoreText"));

		// Three pickup calls count as three power-ups for the level and start the PickupManager
		// audio source.
		Play.Do ("call LevelManager.StaminaPickup", "call LevelManager.ShieldPickup", "call LevelManager.MagnetOn");
		Assert.Equal (3, level.Powerups_level);
		Assert.True (GameObject.Find ("PickupManager").GetComponent<AudioSource> ().isPlaying);
		Play.Do ("call LevelManager.EnterWatter");
		Assert.Equal ("enterWatter", Play.Sound ("AudioManager"));
		Play.Do ("call LevelManager.OutOfWatter");
		Assert.Equal ("outOfIceWatter", Play.Sound ("AudioManager"));

		// Entering FrontTrigger is expected to place Background1 at x 40.
		Play.Do ("trigger FrontTrigger");
		Assert.Equal (40f, level.Background1.transform.position.x);
		Assert.False (Play.Shown ("particleSystem"));
		Play.Do ("call SpawnCheckPoint.EnableParticleSystem");
		Assert.True (Play.Shown ("particleSystem"));

		// A stamina of 0.5 s runs out within the 0.6 s wait, so the run ends with Time Out, the
		// death menu and one counted death.
		Play.Get<Platformer2DUserControl> ().StaminaTimer = 0.5f;
		Play.Do ("wait 0.6");
		Assert.Equal ("Time Out", Play.Text ("gameOverText"));
		Assert.True (Play.Shown ("deathMenu"));
		Assert.Equal (1, PlayerPrefs.GetInt ("Deaths"));
	}

	[Fact]
	public void Pause_StopsThePlayerAndTimeUntilUnpaused ()
	{
		LevelManager level = Play.Level (4);
		// Pausing sets timeScale to 0, so a one-second wait moves neither the player nor the
		// stamina timer.
		Play.Do ("call LevelManager.PauseGame");
		Assert.Equal (0f, Time.timeScale);
		Assert.True (Play.Shown ("pausedMenu"));
		float x = level.thePlayer.transform.position.x;
		float stamina = Play.Get<Platformer2DUserControl> ().StaminaTimer;
		Play.Do ("wait 1");
		Assert.Equal (x, level.thePlayer.transform.position.x);
		Assert.Equal (stamina, Play.Get<Platformer2DUserControl> ().StaminaTimer);

		Play.Do ("call LevelManager.UnpauseGame");
		Assert.Equal (1f, Time.timeScale);
		Assert.False (Play.Shown ("pausedMenu"));
		Assert.True (Play.Shown ("pauseButton"));
		Play.Do ("wait 1");
		Assert.True (level.thePlayer.transform.position.x > x);
	}

	[Fact]
	public void Death_RevivesOnceByVideo ()
	{
		LevelManager level = Play.Level (3);
		// On the first death the video revive is offered and the skip panel is not. Watching the
		// video revives the player and counts one revive, and a second death no longer offers the
		// video.
		Play.Do ("call LevelManager.PlayerDead");
		Assert.True (Play.Shown ("deathMenu"));
		Assert.True (Play.Shown ("rewardVideo"));
		Assert.False (Play.Shown ("panel"));

		Play.Do ("call LevelManager.ShowRewardedAd");
		Assert.False (Play.Shown ("deathMenu"));
		Assert.True (Play.Shown ("staminaBar"));
		Assert.Equal (1, level.Revives_level);

		Play.Do ("call LevelManager.PlayerDead");
		Assert.False (Play.Shown ("rewardVideo"));
	}

	[Fact]
	public void Death_OffersTheSkipEveryTenthPlayOfAnUnwonLevelOnly ()
	{
		Play.Menu ();
		// A stored Plays of 9 becomes 10 on this start, a multiple of ten, so the death shows the
		// skip panel; the 6.1 s wait covers the loader and the go countdown.
		PlayerPrefs.SetInt ("Level.003.Plays", 9);
		Play.Do ("level 3", "wait 6.1", "call LevelManager.PlayerDead");
		Assert.Equal ("Skip this level?", Play.Text ("panelTitle"));

		Play.Do ("call StatsManager.PanelYes");
		// Accepting the skip records a win with one star and returns to the Map.
		Assert.Equal (1, PlayerPrefs.GetInt ("Level.003.Wins"));
		Assert.Equal (1, PlayerPrefs.GetInt ("Level.003.StarsCount"));
		Assert.Equal ("Map", Play.Scene);

		// Level 3 is now won, so reaching 20 plays shows no panel; level 99 shows none at 10 plays
		// either, and for level 5 the skip ad records the win.
		PlayerPrefs.SetInt ("Level.003.Plays", 19);
		Play.Do ("level 3", "wait 6.1", "call LevelManager.PlayerDead");
		Assert.False (Play.Shown ("panel"));

		PlayerPrefs.SetInt ("Level.099.Plays", 9);
		Play.Do ("level 99", "wait 6.1", "call LevelManager.PlayerDead");
		Assert.False (Play.Shown ("panel"));

		PlayerPrefs.SetInt ("Level.005.Plays", 9);
		Play.Do ("level 5", "wait 6.1", "call LevelManager.PlayerDead", "call LevelManager.ShowSkipAd");
		Assert.Equal (1, PlayerPrefs.GetInt ("Level.005.Wins"));
	}

	[Fact]
	public void LevelDone_ScoresStarsAndKeepsOnlyAHigherScore ()
	{
		LevelManager level = Play.Level (4);
		for (int i = 0; i < 5; i++)
			Play.Do ("call LevelManager.DiamondPickup");
		// LevelDone is called twice, yet Wins stays 1 and Stars 3, so the second call must not
		// count again.
		Play.Do ("tap", "call LevelManager.LevelDone", "call LevelManager.LevelDone");
		int score = PlayerPrefs.GetInt ("Level.004.Score");
		// Five diamonds give the 50; the expected score adds 10 and 30 for each unit of
		// Time_level, and the global Score stays 0.
		Assert.Equal (50 + 10 + level.Time_level * 30, score);
		Assert.Equal (score.ToString (), Play.Text ("finalScore"));
		Assert.Equal ("High Score", Play.Text ("highscoreText"));
		Assert.Equal (3, PlayerPrefs.GetInt ("Level.004.StarsCount"));
		Assert.Equal (3, PlayerPrefs.GetInt ("Stars"));
		Assert.Equal (50, PlayerPrefs.GetInt ("Crystals"));
		Assert.Equal (1, PlayerPrefs.GetInt ("Wins"));
		Assert.Equal (0, PlayerPrefs.GetInt ("Score"));

		// A replay after 33 s with one diamond must keep the earlier score and stars and show
		// Final Score instead of High Score.
		Play.Do ("level 4", "wait 3.1", "wait 33", "call LevelManager.DiamondPickup", "call LevelManager.LevelDone");
		Assert.Equal ("Final Score", Play.Text ("highscoreText"));
		Assert.Equal (score, PlayerPrefs.GetInt ("Level.004.Score"));
		Assert.Equal (3, PlayerPrefs.GetInt ("Level.004.StarsCount"));
		Assert.Equal (3, PlayerPrefs.GetInt ("Stars"));
	}

	[Fact]
	public void LevelDone_TheOverallScoreIsKeptOnlyWithEightLevelsAndAHigherTotal ()
	{
		Play.Menu ();
		// Levels 1 to 7 each hold a score of 1 and level 8 is finished here, so eight levels exist
		// but their total is below 100000, which leaves Score and Social.scores untouched.
		for (int i = 1; i <= 7; i++)
			PlayerPrefs.SetInt (string.Format ("Level.{0:000}.Score", i), 1);
		PlayerPrefs.SetInt ("Score", 100000);
		Play.Do ("level 8", "wait 6.1", "call LevelManager.LevelDone");
		Assert.Equal (100000, PlayerPrefs.GetInt ("Score"));
		Assert.Empty (Social.scores);
	}

	[Fact]
	public void AfterALevel_ChestAdsAndScenesFollowTheCounters ()
	{
		LevelManager level = Play.Level (4);
		// The first levelReward opens the chest, counts one reward played and sets
		// StatsManager.reward_play.
		Play.Do ("call LevelManager.CheckContinueGame levelReward");
		Assert.Equal ("OpenChest", Play.Scene);
		Assert.Equal (1, PlayerPrefs.GetInt ("rewardsPlayed"));
		Assert.True (StatsManager.reward_play);

		// With both frequencies at 3 and adPlayed at 3, mapReward shows a rewarded video, raises
		// rewardsPlayed to 2, leaves adPlayed at 1 and goes to the Map.
		PlayerPrefs.SetInt ("rewardedFrequency", 3);
		PlayerPrefs.SetInt ("interstitialFrequency", 3);
		PlayerPrefs.SetInt ("adPlayed", 3);
		Play.Do ("level 4", "wait 6.1");
		string shown = Play.Output ("call LevelManager.CheckContinueGame mapReward");
		Assert.Equal (2, PlayerPrefs.GetInt ("rewardsPlayed"));
		Assert.Contains ("Ad: rewarded video shown", shown);
		Assert.Equal (1, PlayerPrefs.GetInt ("adPlayed"));
		Assert.Equal ("Map", Play.Scene);

		// With rewardsPlayed 3, adPlayed 2 and overlapDelay 2, levelReward still opens the chest,
		// and adPlayed ends at 0.
		PlayerPrefs.SetInt ("rewardsPlayed", 3);
		PlayerPrefs.SetInt ("adPlayed", 2);
		PlayerPrefs.SetInt ("overlapDelay", 2);
		Play.Do ("level 4", "wait 6.1", "call LevelManager.CheckContinueGame levelReward");
		Assert.Equal ("OpenChest", Play.Scene);
		Assert.Equal (0, PlayerPrefs.GetInt ("adPlayed"));

		// After a death with adPlayed at 3, levelAd shows an interstitial and stays in the level
		// scene.
		PlayerPrefs.SetInt ("adPlayed", 3);
		Play.Do ("level 4", "wait 6.1", "call LevelManager.PlayerDead");
		shown = Play.Output ("call LevelManager.CheckContinueGame levelAd");
		Assert.Contains ("Ad: interstitial shown", shown);
		Assert.Equal ("level", Play.Scene);

		// With noads set, mapAd prints no Ad line, and adPlayed goes from 3 to 4 on the way to the
		// Map.
		PlayerPrefs.SetInt ("adPlayed", 3);
		PlayerPrefs.SetInt ("noads", 1);
		Play.Do ("level 4", "wait 6.1");
		Assert.DoesNotContain ("Ad:", Play.Output ("call LevelManager.CheckContinueGame mapAd"));
		Assert.Equal (4, PlayerPrefs.GetInt ("adPlayed"));
		Assert.Equal ("Map", Play.Scene);

		Play.Do ("level 4", "wait 6.1", "call LevelManager.ReloadScene");
		Assert.Equal ("level", Play.Scene);
		// ChangeSceneMap with OpenChest is expected to land on the Map and leave rewardsPlayed at
		// 2, while ChangeScene loads the named scene.
		Play.Do ("call LevelManager.ChangeSceneMap OpenChest");
		Assert.Equal ("Map", Play.Scene);
		Assert.Equal (2, PlayerPrefs.GetInt ("rewardsPlayed"));
		Play.Do ("level 4", "wait 6.1", "call LevelManager.ChangeScene OpenChest");
		Assert.Equal ("OpenChest", Play.Scene);
	}

	[Fact]
	public void Tutorial_TipsShowAndHideAndTheTutorialIsWon ()
	{
		Play.Menu ();
		// playTutorial leads into the level scene; TutorialTrigger2 shows tip2 with its animator
		// trigger, and the tip hides within 4.1 s.
		Play.Do ("call ScreensManager.playTutorial", "wait 6.1", "trigger TutorialTrigger2");
		Assert.Equal ("level", Play.Scene);
		Assert.True (Play.Shown ("tip2"));
		Assert.Contains ("tip2", GameObject.Find ("TutorialTips").GetComponent<Animator> ().triggers);
		Play.Do ("wait 4.1");
		Assert.False (Play.Shown ("tip2"));

		// Finishing the tutorial records the win under Level.000 and gives three stars.
		Play.Do ("call LevelManager.TutorialLevelDone");
		Assert.True (Play.Shown ("levelCompleted"));
		Assert.Equal (1, PlayerPrefs.GetInt ("Level.000.Wins"));
		Assert.Equal (3, Play.Get<ScoreManager> ().starsToGive);
	}
}
