/*
 * Covers the tournament screens: the list of entries, the countdown timers, prizes, joining public
 * and private tournaments, timed runs, leaderboards and prize claims. The helpers look up fresh
 * components on each use, because scene loads and list reloads replace the objects. Short waits
 * after each action let the asynchronous list and leaderboard updates land before the assertions.
 * Each test builds state in order, so joining comes before playing, and playing comes before any
 * leaderboard or claim check.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TournamentTests
{
	static AmazonTournament Tournaments => Play.Get<AmazonTournament> ();

	/// <summary>
	/// Finds an entry by its tournament id and throws when none exists; the absence checks below
	/// search with FindObjectsOfType instead.
	/// </summary>
	static SetupPlayerTournament Entry (string id) => Play.Get<SetupPlayerTournament> (e => e.tournamentID == id);

	static void OpenTournaments ()
	{
		Play.Menu ();
		Play.Do ("call ScreensManager.LoadTournamentCanvas", "wait 0.2");
	}

	static void Join (string id)
	{
		Entry (id).ShowJoinScreen ();
		Play.Do ("call AmazonTournament.JoinTournament", "wait 0.2");
	}

	/// <summary>
	/// Starts a run and waits for the level to begin, picks up the given number of crystals, then
	/// finishes the level and skips back to the map.
	/// </summary>
	static void PlayAndFinish (string id, int crystals)
	{
		Entry (id).PlayTournament ();
		Play.Do ("wait 6.2");
		for (int i = 0; i < crystals; i++)
			Play.Do ("call LevelManager.DiamondPickup");
		Play.Do ("call LevelManager.LevelDone", "call LevelManager.CheckContinueGame mapSkip", "wait 0.2");
	}

	[Fact]
	public void TournamentScreen_ListsEntriesWithTimersAndPrizes ()
	{
		Play.Menu ();
		Play.Do ("call ScreensManager.LoadTournamentCanvas");
		// The prizes canvas is enabled at once, and the tournament canvas is enabled 0.2 seconds
		// later.
		Play.Get<SetupEndedTournament> ().ShowPrizes ();
		Assert.True (Tournaments.prizesMainCanvas.GetComponent<Canvas> ().enabled);
		Play.Do ("wait 0.2");
		Assert.True (Tournaments.tournamentCanvas.GetComponent<Canvas> ().enabled);
		Assert.Equal ("Winter Cup", Entry ("winter-cup").tournamentTitle.text);
		Assert.True (Entry ("spring-cup").startsIn.activeSelf);
		Assert.Equal ("Autumn Cup", Play.Get<SetupEndedTournament> ().tournamentTitle.text);
		// The private friends tournament is not listed until its key has been entered.
		Assert.DoesNotContain (Object.FindObjectsOfType<SetupPlayerTournament> (), e => e.tournamentID == "friends-cup");

		Play.Do ("wait 1.1");
		// The pattern allows for the one-second tick having happened or not: the full day before
		// it, or just under 24 hours after it.
		Assert.Matches ("^(23:59:5[0-9]|01 Days 00:00:00)$", Entry ("winter-cup").tournamentTime.text);
		Assert.Matches ("^(01:59:5[0-9]|02:00:00)$", Entry ("spring-cup").tournamentTime.text);

		Entry ("winter-cup").ShowPrizes ();
		Play.Do ("wait 0.1");
		SetupPrize prize = Play.Get<SetupPrize> ();
		Assert.Equal ("Gift card", prize.prizeTitle.text);
		Assert.Equal ("A 5 dollar gift card", prize.prizeDescription.text);
		Assert.Equal ("gift-card.png", prize.prizeImage.sprite.name);
		Assert.True (Tournaments.prizesMainCanvas.GetComponent<Canvas> ().enabled);
		Entry ("spring-cup").ShowPrizes ();
		Play.Do ("wait 0.1");
		// After the spring cup's prizes are shown, exactly two prize rows exist, in this order.
		Assert.Equal (new [] { "Gift card", "Crystal pack" }, Object.FindObjectsOfType<SetupPrize> ().Select (p => p.prizeTitle.text));

		// Once the host ends the tournament, a status check swaps its timer for the ended marker.
		Play.Do ("end winter-cup");
		Entry ("winter-cup").CheckTournamentStatus ();
		Play.Do ("wait 0.1");
		Assert.True (Entry ("winter-cup").tournamentEnded.activeSelf);
		Assert.False (Entry ("winter-cup").tournamentTimer.activeSelf);
	}

	[Fact]
	public void CountDownTimer_ReloadsTheListsAtZeroAndFormatsByLength ()
	{
		OpenTournaments ();
		CountDownTimer timer = Entry ("winter-cup").GetComponentInChildren<CountDownTimer> ();
		// 90061 seconds are 86400 + 3600 + 60 + 1, so the day part appears. 3661 seconds give
		// hours without days, and 61 seconds give only minutes and seconds.
		Assert.Equal ("01 Days 01:01:01", timer.GetTimeInString (90061));
		Assert.Equal ("01:01:01", timer.GetTimeInString (3661));
		Assert.Equal ("01:01", timer.GetTimeInString (61));

		// At zero the label reads 00:00 and counting stops, and 0.1 seconds later the list has
		// been rebuilt, so the entry carries a new timer.
		timer.seconds = 1;
		Play.Do ("wait 1.1");
		Assert.Equal ("00:00", timer.timer.text);
		Assert.False (timer.counter);
		Play.Do ("wait 0.1");
		Assert.NotSame (timer, Entry ("winter-cup").GetComponentInChildren<CountDownTimer> ());
	}

	[Fact]
	public void Join_ShowsPlayAndAttemptsAndAPrivateTournamentJoinsOnlyWithItsKey ()
	{
		OpenTournaments ();
		Join ("winter-cup");
		Assert.True (Entry ("winter-cup").playTournamentButton.activeSelf);
		Assert.False (Entry ("winter-cup").joinTournamentButton.activeSelf);
		// Joining the winter cup grants three attempts and closes the confirm dialog.
		Assert.Equal ("3", Entry ("winter-cup").tournamentTries.text);
		Assert.False (Tournaments.entertournamentyesno.activeSelf);

		// The controller is pointed at the private tournament with a wrong key, so the join
		// attempt cannot list it.
		Tournaments.tournamentID = "friends-cup";
		Tournaments.accessKeyPass = "WRONG";
		Play.Do ("call AmazonTournament.JoinTournament", "wait 0.1");
		Play.Do ("call PlayerTournamentsGetter.DisplayEnterAccessKey");
		Assert.True (Tournaments.accessKeyPanel.activeSelf);
		Play.Do ("call AmazonTournament.SubmitAccessKey WRONG", "wait 0.2");
		Assert.DoesNotContain (Object.FindObjectsOfType<SetupPlayerTournament> (), e => e.tournamentID == "friends-cup");

		// The right key lists the tournament and stores the key on its entry. Joining it then
		// grants two attempts.
		Play.Do ("call AmazonTournament.SubmitAccessKey SNOW42", "wait 0.2");
		Assert.Equal ("SNOW42", Entry ("friends-cup").accesKeyForTournament);
		Assert.True (Entry ("friends-cup").joinTournamentButton.activeSelf);
		Join ("friends-cup");
		Assert.Equal ("2", Entry ("friends-cup").tournamentTries.text);

		// Creating a tournament yields a six-digit uppercase hex key. Submitting that key lists
		// the new tournament under the given title.
		Play.Do ("call PlayerTournamentsGetter.CreateTournament", "call AmazonTournament.SubmitCreateTournament Office Cup", "wait 0.2");
		string key = Tournaments.createdAccessKey.text;
		Assert.Matches ("^[0-9A-F]{6}$", key);
		Play.Do ("call AmazonTournament.SubmitAccessKey " + key, "wait 0.2");
		Assert.Equal ("Office Cup", Play.Get<SetupPlayerTournament> (e => e.accesKeyForTournament == key).tournamentTitle.text);
	}

	[Fact]
	public void Play_TimedOutAndFinishedRunsSubmitTheirScoresUntilTheAttemptsRunOut ()
	{
		OpenTournaments ();
		// Before the player has joined, this call only opens the join confirm dialog.
		Entry ("winter-cup").SetupTournamentOrEnterMatch ();
		Play.Do ("wait 0.1");
		Assert.True (Tournaments.entertournamentyesno.activeSelf);
		Join ("winter-cup");

		Entry ("winter-cup").SetupTournamentOrEnterMatch ();
		Play.Do ("wait 6.3");
		Assert.True (Play.Get<LevelManager> ().tournamentmode);
		Assert.False (Tournaments.tournamentCanvas.GetComponent<Canvas> ().enabled);
		// A tiny stamina timer makes the run time out, which still records a score, here ranked
		// third.
		Play.Get<Platformer2DUserControl> ().StaminaTimer = 0.1f;
		Play.Do ("wait 0.2", "call LevelManager.ShowLeaderboard", "wait 0.1");
		Assert.Equal ("3", Play.Get<SetupLeaderBoardElement> (r => r.isCurrentPlayer).ranknumber.text);

		// Continuing reloads the level for another run in the same attempt sequence.
		Play.Do ("call LevelManager.CheckContinueGame levelAd", "wait 6.3");
		Assert.Equal ("level", Play.Scene);
		for (int i = 0; i < 3; i++)
			Play.Do ("call LevelManager.DiamondPickup");
		Play.Do ("call LevelManager.LevelDone", "call LevelManager.CheckContinueGame mapSkip", "wait 0.2");
		Assert.Equal ("Map", Play.Scene);
		// The attempts fell from 3 to 1, so the timed-out run and the finished run each used one.
		// Three crystals then lift the player to rank 1.
		Assert.Equal ("1", Entry ("winter-cup").tournamentTries.text);
		Play.Do ("call SetupPlayerTournament.LoadLeaderboard", "wait 0.1");
		Assert.Equal ("1", Play.Get<SetupLeaderBoardElement> (r => r.isCurrentPlayer).ranknumber.text);

		PlayAndFinish ("winter-cup", 0);
		Assert.Equal ("0", Entry ("winter-cup").tournamentTries.text);
		Assert.Equal ("No attepmts", Entry ("winter-cup").playtext.text);
		// With no attempts left, starting a run keeps the player on the map.
		Entry ("winter-cup").PlayTournament ();
		Play.Do ("wait 0.1");
		Assert.Equal ("Map", Play.Scene);
	}

	[Fact]
	public void Leaderboards_ShowTheRowsWithThePlayersOwnMarked ()
	{
		OpenTournaments ();
		Join ("winter-cup");
		PlayAndFinish ("winter-cup", 0);
		Entry ("winter-cup").LoadLeaderboard ();
		Play.Do ("wait 0.1");
		Assert.True (Tournaments.leaderboardCanvas.GetComponent<Canvas> ().enabled);
		SetupLeaderBoardElement[] rows = Object.FindObjectsOfType<SetupLeaderBoardElement> ();
		// Rows come in this order, and only the player's own row gets the highlight sprite. No
		// claim button appears while the tournament is still running.
		Assert.Equal (new [] { "Player", "Frosty", "Slider" }, rows.Select (r => r.playername.text));
		Assert.Equal ("isMyPlayer", rows [0].playerBG.sprite.name);
		Assert.Null (rows [1].playerBG.sprite);
		Assert.False (rows [0].ClaimPrizeButton.activeSelf);

		Entry ("winter-cup").PlayTournament ();
		// The leaderboard opened from inside a level shows the same three rows.
		Play.Do ("wait 6.2", "call LevelManager.ShowLeaderboard", "wait 0.1");
		Assert.True (Tournaments.leaderboardCanvas.GetComponent<Canvas> ().enabled);
		Assert.Equal (3, Object.FindObjectsOfType<SetupLeaderBoardElement> ().Length);
	}

	[Fact]
	public void Prizes_AWinnerClaimsTheDecryptedPrizeAndOpensIt ()
	{
		OpenTournaments ();
		Join ("winter-cup");
		PlayAndFinish ("winter-cup", 1);
		// After the tournament ends, its ended entry's leaderboard offers the winner a claim
		// button on a claim-styled score background.
		Play.Do ("end winter-cup", "call ScreensManager.LoadTournamentCanvas", "wait 0.2");
		Play.Get<SetupEndedTournament> (e => e.tournamentID == "winter-cup").LoadLeaderboard ();
		Play.Do ("wait 0.2");
		SetupLeaderBoardElement mine = Play.Get<SetupLeaderBoardElement> (r => r.isCurrentPlayer);
		Assert.True (mine.ClaimPrizeButton.activeSelf);
		Assert.Equal ("claimPrize", mine.scoreBG.sprite.name);

		// Claiming hides the button and fills the claim object's address and label, which
		// GoToWebsite then opens.
		Play.Do ("call SetupLeaderBoardElement.ClaimPrize", "wait 0.1");
		Assert.False (mine.ClaimPrizeButton.activeSelf);
		Assert.Equal ("https://claim.example.com/gift/GC5-7731", Play.Get<GoToAmazonClaim> ().url);
		Assert.Equal ("https://claim.example.com/gift/GC5-7731", Play.Get<GoToAmazonClaim> ().GetComponentInChildren<Text> ().text);
		Assert.Contains ("OpenURL https://claim.example.com/gift/GC5-7731", Play.Output ("call GoToAmazonClaim.GoToWebsite"));

		// A later reload keeps the claim button hidden, so a claim is made only once.
		Play.Get<SetupEndedTournament> (e => e.tournamentID == "winter-cup").LoadLeaderboard ();
		Play.Do ("wait 0.2");
		Assert.False (Play.Get<SetupLeaderBoardElement> (r => r.isCurrentPlayer).ClaimPrizeButton.activeSelf);
	}
}
