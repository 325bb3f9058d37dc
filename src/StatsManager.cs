/*
 * Keeps player statistics as PlayerPrefs counters, reports achievements from fixed thresholds and
 * routes panel buttons and ad results back into the game. update_stats and check_achievments need
 * no instance, while ShowPanel goes through THE_INSTANCE, which Awake sets. ShowPanel stores an
 * action for PanelYes to act on. Each ad call stores a reward kind, and the callbacks hooked in
 * the static constructor read it to revive, skip a level or let the game go on.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The persistent object named StatsManager: player statistics in PlayerPrefs, the message panel,
/// ads and the sign-in services. It also carries AmazonTournament.
/// </summary>
public class StatsManager : MonoBehaviour
{
	/// <summary>
	/// Set by Awake, and ShowPanel reads it, so panels only work once a StatsManager has awoken.
	/// </summary>
	public static StatsManager THE_INSTANCE;
	public static string nextSceen;
	public static bool reward_play;
	public static int levelNum;
	public static string store_id = "google";

	//Message panel
	public GameObject panel;
	public Text panelTitle;
	public Text panelMessage;
	public GameObject yesButton;
	public Text yesButtonText;
	public GameObject okButton;
	public GameObject noButton;

	/// <summary>
	/// ShowPanel writes it and PanelYes reads it; only skiplevel and reset do anything, and any
	/// other action just closes the panel.
	/// </summary>
	static string panelAction;
	/// <summary>
	/// Empty marks a plain ad whose close lets the game go on; revive or skiplevel marks a rewarded
	/// one. It is null until a show method runs, and while null neither callback acts.
	/// </summary>
	static string rewardType;

	// Achievements whose names name a counted stat, reported once the stat reaches the threshold.
	static readonly (string stat, int threshold, string id)[] achievements = {
		("Wins", 1, GPGSIds.achievement_i_can_win),
		("Wins", 50, GPGSIds.achievement_you_win),
		("Deaths", 100, GPGSIds.achievement_death_valley),
		("Jumps", 100, GPGSIds.achievement_jumper),
		("Jumps", 5000, GPGSIds.achievement_jump_mastery),
		("Crystals_total", 1000, GPGSIds.achievement_collector),
		("Crystals_total", 5000, GPGSIds.achievement_collector_bronze),
		("Crystals_total", 20000, GPGSIds.achievement_collector_silver),
		("Crystals_total", 50000, GPGSIds.achievement_collector_gold),
		("Crystals_total", 100000, GPGSIds.achievement_collector_platinum),
		("Crystals_total", 250000, GPGSIds.achievement_collector_diamond),
		("Stars", 72, GPGSIds.achievement_to_the_stars),
	};

	/// <summary>
	/// A static constructor runs once, so the handlers are added a single time. A rewarded video
	/// fires both reward and close, and the close does nothing when rewardType is set.
	/// </summary>
	static StatsManager ()
	{
		IronSourceEvents.onInterstitialAdClosedEvent += AdClosed;
		IronSourceEvents.onRewardedVideoAdRewardedEvent += AdRewarded;
		IronSourceEvents.onRewardedVideoAdClosedEvent += AdClosed;
	}

	void Awake ()
	{
		THE_INSTANCE = this;
		DontDestroyOnLoad (gameObject);
	}

	void Start ()
	{
		Social.localUser.Authenticate (success => Debug.Log ("tummyLog:: signed in " + success));
	}

	static void AddStat (string key, int value)
	{
		PlayerPrefs.SetInt (key, PlayerPrefs.GetInt (key) + value);
	}

	/// <summary>
	/// Plays, Wins and Deaths count one each call; Jumps, Powerups, Crystals and Shards add the
	/// value. Every call saves PlayerPrefs.
	/// </summary>
	public static void update_stats (string key, int value)
	{
		// Powerups lands in Powerups_total, not in a Powerups key, and Crystals raises both its
		// own counter and the lifetime Crystals_total. An unknown key adds nothing but still
		// saves.
		if (key == "Plays" || key == "Wins" || key == "Deaths") {
			AddStat (key, 1);
		} else if (key == "Jumps" || key == "Shards") {
			AddStat (key, value);
		} else if (key == "Powerups") {
			AddStat ("Powerups_total", value);
		} else if (key == "Crystals") {
			AddStat ("Crystals", value);
			AddStat ("Crystals_total", value);
		}
		PlayerPrefs.Save ();
	}

	public static void post_highscore (int score)
	{
		Social.ReportScore (score, GPGSIds.leaderboard_highscores, success => Debug.Log ("tummyLog:: score posted " + success));
	}

	public static void check_achievments ()
	{
		// Each pass reports every achievement already reached, not just new ones: with
		// Crystals_total at 6000, both collector and collector_bronze are reported again at 100
		// percent.
		foreach (var achievement in achievements) {
			if (PlayerPrefs.GetInt (achievement.stat) >= achievement.threshold) {
				Social.ReportProgress (achievement.id, 100, success => {});
			}
		}
	}

	/// <summary>
	/// Writes the player's progress to the saved-games service, for a signed-in player.
	/// </summary>
	public void OpenSavedGame (string userId, string fileName)
	{
		if (!Social.localUser.authenticated) {
			return;
		}
		StringBuilder save = new StringBuilder ();
		// Each entry is written as key=value; so a Crystals value of 40 gives Crystals=40; and an
		// unset key gives 0. The snapshot holds 38 entries: 8 named keys, 20 hero slots and 10
		// trail slots.
		foreach (string key in new [] { "Crystals", "Stars", "Score", "noads", "Powerup_magnet", "Powerup_shield", "Powerup_time", "Powerup_double" }) {
			save.Append (key + "=" + PlayerPrefs.GetInt (key) + ";");
		}
		for (int i = 0; i < 20; i++) {
			save.Append ("ownedhero" + i + "=" + PlayerPrefs.GetInt ("ownedhero" + i) + ";");
		}
		for (int i = 0; i < 10; i++) {
			save.Append ("ownedtrail" + i + "=" + PlayerPrefs.GetInt ("ownedtrail" + i) + ";");
		}
		SavedGames.CommitUpdate (userId, fileName, Encoding.UTF8.GetBytes (save.ToString ()));
	}

	public static void ShowPanel (string title, string message, bool yes, bool ok, bool no, string buttonText, string action)
	{
		StatsManager stats = THE_INSTANCE;
		stats.panelTitle.text = title;
		stats.panelMessage.text = message;
		stats.yesButton.SetActive (yes);
		stats.okButton.SetActive (ok);
		stats.noButton.SetActive (no);
		// An empty buttonText leaves the yes label from the previous panel.
		if (buttonText != string.Empty) {
			stats.yesButtonText.text = buttonText;
		}
		panelAction = action;
		stats.panel.SetActive (true);
	}

	public void PanelYes ()
	{
		panel.SetActive (false);
		if (panelAction == "skiplevel") {
			ShowReward ("skiplevel");
		} else if (panelAction == "reset") {
			// noads is read before DeleteAll and written back, so a reset wipes all progress
			// except that one value.
			int noads = PlayerPrefs.GetInt ("noads");
			PlayerPrefs.DeleteAll ();
			PlayerPrefs.SetInt ("noads", noads);
			PlayerPrefs.Save ();
			SceneManager.LoadScene ("MainScreen");
		}
	}

	public void PanelNo ()
	{
		panel.SetActive (false);
	}

	public static void ShowInterstitial ()
	{
		rewardType = string.Empty;
		IronSource.Agent.showInterstitial ();
	}

	public static void JustShowAd ()
	{
		rewardType = string.Empty;
		IronSource.Agent.showRewardedVideo ();
	}

	public static void ShowReward (string kind)
	{
		rewardType = kind;
		IronSource.Agent.showRewardedVideo ();
	}

	static void AdRewarded (IronSourcePlacement placement)
	{
		if (rewardType == "revive") {
			FindObjectOfType<LevelManager> ().RevivePlayer ();
		} else if (rewardType == "skiplevel") {
			FindObjectOfType<LevelManager> ().SkipLevel (levelNum);
		}
	}

	// An ad shown between scenes lets the game go on once it closes.
	static void AdClosed ()
	{
		if (rewardType == string.Empty) {
			FindObjectOfType<LevelManager> ().ContinueGame ();
		}
	}

	public void LaunchTournamentScreen ()
	{
		GetComponent<AmazonTournament> ().UpdateTournaments ();
	}
}
