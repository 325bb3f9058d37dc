/*
 * Runs one gameplay scene from setup to its end. Awake reads the saved level number and uses it to
 * pick a world, the time-attack or tournament mode, the background sprites and the additively
 * loaded level scene. It then shows the power-up picker or, when the player owns no power-ups,
 * starts a timed go-counter. Update counts the picker down and starts the run through StartGame,
 * while pickup, jump and water hooks add to the per-run counters. PlayerDead, LevelDone and the
 * continue methods turn those counters into scores, PlayerPrefs records, analytics events and
 * ad-gated scene changes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GameAnalyticsSDK;
using UnityEngine.EventSystems;

public class LevelManager : MonoBehaviour 
{

	/// <summary>
	/// Max speed given at start in time-attack levels (15, 30, 45) and on unpause when timeAttack
	/// is set; tournament mode uses playerSpeed at start instead.
	/// </summary>
	public float playerSpeedUpSpeed = 20f;
	public float playerSpeed = 10f;
	public float playerSlowDownSpeed = 3f;
	/// <summary>
	/// Speed restored when PauseGame resumes, and by UnpauseGame outside time attack, so a resumed
	/// run does not return to playerSpeed.
	/// </summary>
	float slideSpeed = 10f;

	/// <summary>
	/// Set every touch-began frame by Update: false when the first touch lands on a UI element,
	/// true otherwise.
	/// </summary>
	public bool allowClicks = true;

	public AudioManager _audioManager;
	public GameObject audio;
	public AudioSource music;
	private Platformer2DUserControl _playerUserController;
	private PlatformerCharacter2D _playerController;
	private PickupManager pickupAudioManager;
	public GameObject Loader;
	public GameObject[] levels;

	public GameObject snowParticle, rainParticle;
	[Space(10)]
	public GameObject level_1_Ground;
	public GameObject enterWatterTriggerGround;
	[Space(10)]
	public GameObject Background1, Background2,FrontBackground1,FrontBackground2;
	public GameObject WaterBackground1, WaterBackground2, OverlayWaterBackground1, OverlayWaterBackground2;
	public GameObject IceGround1, IceGround2;
	public string currentWorld = "World1";
	/// <summary>
	/// Set by CountOn once the go-counter path starts; Update then skips the extra start sound on a
	/// click.
	/// </summary>
	bool counting;
	/// <summary>
	/// Only ever read here, so pausing and finishing a level set m_MaxSpeed to the float default of
	/// zero.
	/// </summary>
	private float stopSpeed;

	/// <summary>
	/// The three world camera colours are given as 0–255 channel values divided by 255, because
	/// Unity's Color takes 0–1 floats.
	/// </summary>
	Color world1 = new Color(74f / 255f, 198f / 255f, 206f / 255f, 255f / 255f);
	Color world2 = new Color(112f / 255f, 217f / 255f, 225f / 255f, 255f / 255f);
	Color world3 = new Color(241f / 255f, 120f / 255f, 81f / 255f, 255f / 255f);

	public GameObject PlatformsObject;
	public GameObject goCounter;
	public GameObject exitButton;
	public GameObject pauseButton;
	public GameObject pausedMenu;
	public GameObject deathMenu;
	public GameObject levelCompleted;
	public GameObject thePlayer;
	public GameObject scoreManager;
	ScoreManager _scoreManager;


	public GameObject staminaBar;
	public GameObject crystalsItem;

	public GameObject rewardVideo;
	public GameObject powerupSelection;
	public float powerupCountDown = 5f;
	public Text magnetPowerupCount;
	public Text shieldPowerupCount;
	public Text doublePowerupCount;
	public Text staminaPowerupCount;

	public Text powerupCountDownText;

	public Text gameOverText;
	public Text highscoreText;

	public int magnetCount;
	public int shieldCount;
	public int doubleCount;
	public int staminaCount;

	public int crystalsPerLevel;

	public bool gamePaused;
	public string currentLevelInfo;
	/// <summary>
	/// Read from PlayerPrefs "currentLevel"; 1–45 are world levels and 99 is the tournament level.
	/// </summary>
	public int currentLevel;
	public string currentLevelString;
	int starsCount;


	/// <summary>
	/// Per-run counters reset in Start; they feed StatsManager, the skill score and the powerup
	/// score.
	/// </summary>
	public int Jumps_level, Crystals_level, Powerups_level, Revives_level;
	public float Score_level;
	public int Time_level;

	/// <summary>
	/// Points passed to ScoreManager.AddScore for each crystal; SelectPowerUp sets it to 20 for the
	/// double power-up.
	/// </summary>
	public int scoreToGive;
	public bool gameStarted;
	/// <summary>
	/// Set by RevivePlayer so that PlayerDead hides the reward-video offer after one video revive
	/// in this scene load.
	/// </summary>
	public bool wathedvideo;
	public bool timeAttack;

	public Camera mainCamera;
	public bool tournamentmode;
	int sound;
	public AudioClip timeatackmusic;
	int noAds;

	public bool levelCompleated;
	GameObject levelInstance;
	/// <summary>
	/// Order matters here: currentLevel must be read before SetupBackgrounds and SpawnPlatforms,
	/// which branch on it, and the player components must be found before the time-attack calls.
	/// </summary>
	void Awake()
	{
		// Resets time scale in case the previous scene left the game paused at 0.
		Time.timeScale = 1;

		currentLevel = PlayerPrefs.GetInt ("currentLevel");
		// Levels below 16 (0 and negatives included) map to World1, 16–30 to World2, 31–45 to
		// World3 and 99 to World2; any other value keeps the "World1" default, e.g. level 20 gives
		// World2.
		if (currentLevel < 16){
			currentWorld = "World1";
		} else if (currentLevel > 15 && currentLevel < 31) {
			currentWorld = "World2";
		} else if (currentLevel > 30 && currentLevel < 46) {
			currentWorld = "World3";
		}else if(currentLevel==99){
			currentWorld = "World2";
		}

		currentLevelString = currentLevel.ToString ();

		GameAnalytics.NewProgressionEvent (GAProgressionStatus.Start, "Level", currentLevelString);


		highscoreText.text = "Final Score";

		_playerController = GameObject.FindGameObjectWithTag ("Player").GetComponent<PlatformerCharacter2D> ();
		_playerUserController = GameObject.FindGameObjectWithTag ("Player").GetComponent<Platformer2DUserControl> ();

		// The last level of each world is the time-attack level, and 99 gets tournament rules on
		// top of time attack.
		if (currentLevel == 15 || currentLevel == 30 || currentLevel == 45) {
			_playerUserController.TimeAttackLevel ();
			timeAttack = true;
		}else if(currentLevel==99){
			_playerUserController.Tournamentmode ();
			timeAttack = true;
			tournamentmode = true;
		} else {
			timeAttack = false;
			tournamentmode = false;
			_playerUserController.NotTimeAttackLevel ();
		}

		SetupBackgrounds ();
		SpawnPlatforms ();

		sound = PlayerPrefs.GetInt ("Sound");
		// A Sound preference of 1 silences the power-up picker's AudioSource.
		if (sound == 1) {
			powerupSelection.GetComponent<AudioSource> ().enabled = false;
		}

		noAds = PlayerPrefs.GetInt("noads");

		 _audioManager = audio.GetComponent<AudioManager>();
		 _scoreManager = GameObject.FindGameObjectWithTag ("ScoreManager").GetComponent<ScoreManager> ();
		 pickupAudioManager = GameObject.FindGameObjectWithTag ("PickupManager").GetComponent<PickupManager>();
		
	

		// Needs powerupSelection and the managers found above; it decides between the picker and
		// the automatic countdown.
		GetPowerUps ();
	}

		/// <summary>
		/// Swaps the shared background, water, overlay and ice sprites for the current world
		/// through Resources.Load paths, toggles world props and sets the camera clear colour;
		/// level 99 reuses World2 assets.
		/// </summary>
		void SetupBackgrounds(){
		
		if (currentLevel <16) {
			Background1.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Backgrounds/World1/level_1_BackBackgroundSprite");
			Background2.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Backgrounds/World1/level_1_BackBackgroundSprite");

			FrontBackground1.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Backgrounds/World1/level_1_FrontBackgroundSprite");
			FrontBackground2.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Backgrounds/World1/level_1_FrontBackgroundSprite");

			WaterBackground1.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Backgrounds/World1/level_1_WaterBackgroundSprite");
			WaterBackground2.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Backgrounds/World1/level_1_WaterBackgroundSprite");

			OverlayWaterBackground1.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Backgrounds/World1/level_1_OverLaySprite");
			OverlayWaterBackground2.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Backgrounds/World1/level_1_OverLaySprite");

			IceGround1.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Backgrounds/World1/level_1_IceGround");
			IceGround2.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Backgrounds/World1/level_1_IceGround");

			// Only World1 shows the ice ground and snow; the other worlds hide the ice and enable
			// the water-entry trigger ground.
			level_1_Ground.SetActive (true);
			snowParticle.SetActive (true);

			mainCamera.GetComponent<Camera>().backgroundColor = world1;
		} else if (currentLevel >= 16 && currentLevel <= 30) {
			Background1.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Backgrounds/World2/level_2_BackBackgroundSprite");
			Background2.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Backgrounds/World2/level_2_BackBackgroundSprite");

			FrontBackground1.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Backgrounds/World2/level_2_FrontBackgroundSprite");
			FrontBackground2.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Backgrounds/World2/level_2_FrontBackgroundSprite");

			WaterBackground1.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Backgrounds/World2/level_2_WaterBackgroundSprite");
			WaterBackground2.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Backgrounds/World2/level_2_WaterBackgroundSprite");

			OverlayWaterBackground1.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Backgrounds/World2/level_2_OverLaySprite");
			OverlayWaterBackground2.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Backgrounds/World2/level_2_OverLaySprite");

			IceGround1.SetActive (false);
			IceGround2.SetActive (false);
	
			rainParticle.SetActive (true);
			level_1_Ground.SetActive (false);

			enterWatterTriggerGround.SetActive (true);
			mainCamera.GetComponent<Camera>().backgroundColor = world2;
		} else if (currentLevel >= 31 && currentLevel <= 45) {
			Background1.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Backgrounds/World3/level_3_BackBackgroundSprite");
			Background2.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Backgrounds/World3/level_3_BackBackgroundSprite");

			FrontBackground1.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Backgrounds/World3/level_3_FrontBackgroundSprite");
			FrontBackground2.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Backgrounds/World3/level_3_FrontBackgroundSprite");

			WaterBackground1.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Backgrounds/World3/level_3_WaterBackgroundSprite");
			WaterBackground2.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Backgrounds/World3/level_3_WaterBackgroundSprite");

			OverlayWaterBackground1.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Backgrounds/World3/level_3_OverLaySprite");
			OverlayWaterBackground2.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Backgrounds/World3/level_3_OverLaySprite");

			IceGround1.SetActive (false);
			IceGround2.SetActive (false);


			level_1_Ground.SetActive (false);
			enterWatterTriggerGround.SetActive (true);


			mainCamera.GetComponent<Camera>().backgroundColor = world3;
		}

		else if (currentLevel ==99) {
			Background1.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Backgrounds/World2/level_2_BackBackgroundSprite");
			Background2.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Backgrounds/World2/level_2_BackBackgroundSprite");

			FrontBackground1.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Backgrounds/World2/level_2_FrontBackgroundSprite");
			FrontBackground2.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Backgrounds/World2/level_2_FrontBackgroundSprite");

			WaterBackground1.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Backgrounds/World2/level_2_WaterBackgroundSprite");
			WaterBackground2.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Backgrounds/World2/level_2_WaterBackgroundSprite");

			OverlayWaterBackground1.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Backgrounds/World2/level_2_OverLaySprite");
			OverlayWaterBackground2.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Backgrounds/World2/level_2_OverLaySprite");

			IceGround1.SetActive (false);
			IceGround2.SetActive (false);

			rainParticle.SetActive (true);
			level_1_Ground.SetActive (false);

			enterWatterTriggerGround.SetActive (true);
			mainCamera.GetComponent<Camera>().backgroundColor = world2;
		}
		// Runs for every level, not only the tournament level.
		StatsManager.THE_INSTANCE.GetComponent<AmazonTournament>().EnterTournamentGame ();
	}
	/// <summary>
	/// Loads the level's layout scene on top of this one, e.g. level 7 loads the scene named "7"
	/// and level 99 loads "Tournament"; Unity finishes an additive LoadScene on the next frame, not
	/// during this call.
	/// </summary>
	public void SpawnPlatforms()
	{
		if (currentLevel == 99) {
			string name = "Tournament";
			SceneManager.LoadScene (name, LoadSceneMode.Additive);
		} else {
			string name = currentLevel.ToString ();
			SceneManager.LoadScene (name, LoadSceneMode.Additive);

		}
		// Destroys every object in the levels array, leaving the additively loaded scene as the
		// layout.
		foreach (GameObject level in levels) 
		{
			Object.Destroy (level);
		}
		GetPowerUps ();
	}

	void Start()
	{
		// Builds the three-digit key prefix used for per-level records, e.g. level 7 gives
		// "Level.007" and 99 gives "Level.099".
		currentLevelInfo = string.Format("Level.{0:000}", currentLevel);

		int musicId = PlayerPrefs.GetInt ("Music");
		// A Music preference of 0 means music on; any other value mutes it.
		if (musicId == 0) {
			music.mute = false;
		}else{
			music.mute = true;
		}

		Jumps_level = 0;
		Crystals_level = 0;
		Powerups_level = 0;
		Revives_level = 0;

		StatsManager.update_stats ("Plays", 0);
		// Counts this attempt under "<prefix>.Plays"; LevelDone divides wins by this count for the
		// win ratio.
		int p = PlayerPrefs.GetInt (currentLevelInfo + ".Plays");
			p++;
			PlayerPrefs.SetInt (currentLevelInfo + ".Plays", p);
	}



	public void ChangeScene(string sceneName)
	{
		SceneManager.LoadSceneAsync(sceneName);
	}

	public void ReloadScene()
	{
		_audioManager.ButtonClickSound();
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

	/// <summary>
	/// Routes an end-of-level button through the ad counters kept in PlayerPrefs. Reward actions
	/// may open the chest scene; the others may first show an interstitial before ContinueGame
	/// loads StatsManager.nextSceen.
	/// </summary>
	public void CheckContinueGame(string viaAction)
    {
		_audioManager.ButtonClickSound();
		bool isRewardedAd = false;
		if (viaAction == "levelReward")
		{
			isRewardedAd = true;
			StatsManager.nextSceen = "Level";
		}
		else if (viaAction == "mapReward")
		{
			isRewardedAd = true;
			StatsManager.nextSceen = "Map";
		}
		else if (viaAction == "levelAd")
		{			
			if (tournamentmode) {
			}
				
			StatsManager.nextSceen = "Level";
		}
		else if (viaAction == "mapAd")
		{
			StatsManager.nextSceen = "Map";
		}
		else if (viaAction == "mapSkip")
		{
			if (tournamentmode) {
			}
			StatsManager.nextSceen = "Map";
			ContinueGame(StatsManager.nextSceen);
			return;
		}

		int rewardsPlayed = PlayerPrefs.GetInt("rewardsPlayed");
		int rewardFrequency = PlayerPrefs.GetInt("rewardedFrequency");
		int overlapDelay = PlayerPrefs.GetInt("overlapDelay");
		// The reward counter opens the chest when it equals rewardedFrequency or is still 0; e.g.
		// with frequency 3 and counter 3 the counter resets to 1 and the chest opens, while
		// counter 1 becomes 2 and falls through to the interstitial check.
		if (rewardsPlayed == rewardFrequency || rewardsPlayed == 0)
		{
			if (isRewardedAd)
			{
				PlayerPrefs.SetInt("rewardsPlayed", 1);

				int adPlayed = PlayerPrefs.GetInt("adPlayed");
				int interstitialFrequency = PlayerPrefs.GetInt("interstitialFrequency");
				// When an interstitial is close, pushes it back by overlapDelay, e.g. frequency 4,
				// adPlayed 3 and delay 2 leave adPlayed at 1, so two ads don't show back to back.
				if (adPlayed >= interstitialFrequency - 1)
				{
					adPlayed -= overlapDelay;
					PlayerPrefs.SetInt("adPlayed", adPlayed);
				}
				StatsManager.reward_play = true;
				ContinueGame("OpenChest");
				return;
			}
		}

		if (isRewardedAd)
		{
			rewardsPlayed = rewardsPlayed + 1;
			PlayerPrefs.SetInt("rewardsPlayed", rewardsPlayed);
		}

		int adWasPlayed = PlayerPrefs.GetInt("adPlayed");
		int interstitialFrequencyValue = PlayerPrefs.GetInt("interstitialFrequency");
		// An interstitial is due when adPlayed equals interstitialFrequency and ads aren't
		// disabled; the counter then restarts at 1, and a rewarded video stands in when no
		// interstitial is loaded.
		if (adWasPlayed == interstitialFrequencyValue && noAds == 0)
		{
			KillMusic();
			PlayerPrefs.SetInt("adPlayed", 1);

			bool isInterstitialReady = IronSource.Agent.isInterstitialReady();
			bool isRewardedVideoAvailable = IronSource.Agent.isRewardedVideoAvailable();
			if (isInterstitialReady)
			{
				ShowAd("intertistial");
			}
			else if (isRewardedVideoAvailable)
			{
				ShowAd("reward");
			}
			else
			{
				// With no ad ready the player moves on at once instead of waiting.
				ContinueGame(StatsManager.nextSceen);
			}

		}
		else
		{
			// Not due yet: count this continue and load the next scene directly.
			adWasPlayed = adWasPlayed + 1;
			PlayerPrefs.SetInt("adPlayed", adWasPlayed);
			ContinueGame(StatsManager.nextSceen);
		}
	}

	/// <summary>
	/// Shows the loader and resets time scale before loading, because the pause and death menus can
	/// leave time at 0.
	/// </summary>
	public void ContinueGame(string sceneName)
	{
		Loader.SetActive (true);
		Time.timeScale = 1;
		// In a tournament, returning to the map refreshes the tournament list, while replaying
		// starts the ReEnterTheMatch coroutine with the current match id.
		if (PlayerPrefs.GetString ("tournament") == "true") {
			if (sceneName == "Map") {
				StatsManager.THE_INSTANCE.GetComponent<AmazonTournament>().UpdateTournaments ();
			}
			if (sceneName == "Level") {
				StatsManager.THE_INSTANCE.GetComponent<AmazonTournament>().StartCoroutine ("ReEnterTheMatch",StatsManager.THE_INSTANCE.GetComponent<AmazonTournament>().matchId);			
			}
		}

		SceneManager.LoadScene (sceneName);

	}


	/// <summary>
	/// Opens the chest scene only when the reward counter reaches rewardedFrequency (or is 0),
	/// resetting it to 1; otherwise counts the visit and sends the player to the map instead.
	/// </summary>
	public void ChangeSceneMap(string sceneName)
	{
		if (sceneName == "OpenChest")
		{
			int rewardsPlayed = PlayerPrefs.GetInt("rewardsPlayed");
			int rewardFrequency = PlayerPrefs.GetInt("rewardedFrequency");
			if (rewardsPlayed == rewardFrequency || rewardsPlayed == 0)
			{
				PlayerPrefs.SetInt("rewardsPlayed", 1);
			}
			else
			{
				rewardsPlayed = rewardsPlayed + 1;
				PlayerPrefs.SetInt("rewardsPlayed", rewardsPlayed);
				sceneName = "Map";
			}
		}

		SceneManager.LoadScene(sceneName);

	}

	public void UnloadScene()
	{
		Time.timeScale = 1;
	}

	/// <summary>
	/// Toggles pause: pausing stops the player and freezes time, and resuming restores time and
	/// sets slideSpeed whatever the level type.
	/// </summary>
	public void PauseGame()
	{
		_audioManager.ButtonClickSound();
		if (!gamePaused) {
			gamePaused = true;
			_playerController.m_MaxSpeed = stopSpeed;
			pausedMenu.SetActive(true);
			pauseButton.SetActive(false);
			Time.timeScale = 0;
		} else if(gamePaused){
			Time.timeScale = 1;
			gamePaused = false;
			_playerController.m_MaxSpeed = slideSpeed;
			pausedMenu.SetActive(false);
			pauseButton.SetActive(true);
		}
	}

	/// <summary>
	/// Unlike the resume branch of PauseGame, this picks the speed by mode: slideSpeed normally,
	/// playerSpeedUpSpeed in time attack.
	/// </summary>
	public void UnpauseGame()
	{
		_audioManager.ButtonClickSound();
		gamePaused = false;
		if (!timeAttack) {
			_playerController.m_MaxSpeed = slideSpeed;
		}else{
			_playerController.m_MaxSpeed = playerSpeedUpSpeed;
		}

		pauseButton.SetActive(true);
		pausedMenu.SetActive(false);
		Time.timeScale = 1;

	}

	public void PlayerTimeOut()
	{

		gameOverText.text="Time Out";
	}


	/// <summary>
	/// Shows the death menu, may offer a skip, and reports the failure; loadInterstitial is called
	/// first so an ad can load while the menu is up.
	/// </summary>
	public void PlayerDead()
	{
		IronSource.Agent.loadInterstitial();

		pauseButton.SetActive(false);
		deathMenu.SetActive(true);
		staminaBar.SetActive(false);

		string winsKey=string.Empty,playsKey=string.Empty;
		// Rebuilds the same "Level.00N" or "Level.0NN" prefix as currentLevelInfo, e.g. level 7
		// gives "Level.007.Wins".
		if (currentLevel < 10) {
			winsKey = "Level.00"+currentLevelString+".Wins";
			playsKey = "Level.00"+currentLevelString+".Plays";
		} else {
			winsKey = "Level.0"+currentLevelString+".Wins";
			playsKey = "Level.0"+currentLevelString+".Plays";
		}

		int wins = PlayerPrefs.GetInt (winsKey);
		int plays = PlayerPrefs.GetInt (playsKey);

		// Offers a skip only for never-won levels on every tenth play count (0, 10, 20…), and
		// never for the tournament level.
		if (wins == 0 && plays%10 == 0) {
			StatsManager.levelNum = currentLevel;
			if (currentLevel != 99) {
				StatsManager.ShowPanel ("Skip this level?", "Need some help? Would you like to skip this level?", true, false, true, string.Empty, "skiplevel");
			}
		}
		if (!wathedvideo) {
			rewardVideo.SetActive (true);
		} else {
			rewardVideo.SetActive (false);
		}

		StatsManager.update_stats ("Deaths", 0);
		StatsManager.update_stats ("Jumps", Jumps_level);

		GameAnalytics.NewProgressionEvent (GAProgressionStatus.Fail, "Level", currentLevelString);

	}
	public void PlayDieAudio()
	{
		_audioManager.playDie ();
	}
	public void PlayerShieldDead()
	{
		_audioManager.playDie ();

	}
	/// <summary>
	/// The levelCompleated flag makes this run once per scene even if the finish trigger fires
	/// again.
	/// </summary>
	public void LevelDone()
    {
		if (!levelCompleated)
        {

			levelCompleated = true;
			_playerController.m_MaxSpeed = stopSpeed;
			pauseButton.SetActive (false);
			levelCompleted.SetActive (true);
			exitButton.SetActive (false);
			pauseButton.SetActive (false);
			staminaBar.SetActive (false);

			_audioManager.LevelCompleted ();
			// FinalScore must run before starsToGive is read, since the stars come from that call.
			_scoreManager.FinalScore (Crystals_level, crystalsPerLevel);

			starsCount = _scoreManager.starsToGive;

			StatsManager.update_stats ("Wins", 0);
			StatsManager.update_stats ("Jumps", Jumps_level);
			StatsManager.update_stats ("Powerups", Powerups_level);

			PlayerPrefs.SetInt ("Jumps_level", Jumps_level);

			int plays = PlayerPrefs.GetInt (currentLevelInfo + ".Plays");
			int wins = PlayerPrefs.GetInt (currentLevelInfo + ".Wins");

			// The win is stored before the ratio is computed, so the current win counts.
			wins++;
			PlayerPrefs.SetInt (currentLevelInfo + ".Wins", wins);

			Time_level = Mathf.CeilToInt (_playerUserController.StaminaTimer);

			// Win ratio is a percentage of wins over plays, e.g. 1 win in 2 plays gives 50.
			float winratio = ((wins * 1f) / (plays * 1f) * 100f);
			if (winratio == 1) {
				PlayerPrefs.SetInt ("Level_winRatio", 1);

			} else {
				PlayerPrefs.SetInt ("Level_winRatio", 0);
			}

			int crystalScore = _scoreManager.scoreCount;
			_scoreManager.crystalsLevelScore.text = "" + crystalScore;
			_scoreManager.powerupsLevelScore.text = "" + Powerups_level * 100;
			_scoreManager.timeLevelScore.text = "" + Time_level * 30;

			// Skill is 10 per jump minus 50 per revive, scaled by the win ratio percentage, e.g.
			// 20 jumps, 1 revive and ratio 50 give (200 − 50) / 100 × 50 = 75; a negative result
			// clamps to 0.
			float skillscore = ((Jumps_level * 10 - Revives_level * 50) / 100f * winratio);
			int skill = Mathf.CeilToInt (skillscore);
			if (skill < 0) {
				skill = 0;
			}

			_scoreManager.skillLevelScore.text = "" + skill;


			// Total adds crystal score, 100 per power-up, 30 per whole second left (ceiled) and
			// skill, e.g. 500 + 2×100 + 12×30 + 75 = 1135.
			Score_level = crystalScore + Powerups_level * 100 + Time_level * 30 + skill;
			int totalScore = Mathf.CeilToInt (Score_level);

			// Tournament runs submit the score instead of unlocking the next map level and saving
			// stars.
			if (PlayerPrefs.GetString ("tournament") == "true") {
				Debug.Log("this is a tournament and I am submitting score");
				StatsManager.THE_INSTANCE.GetComponent<AmazonTournament> ().SubmitMatchScore (totalScore);
			} else {
				Debug.Log("this is NOT tournament and I am NOT submitting score");
				LevelsMap.CompleteLevel (currentLevel, starsCount);
			}

			_scoreManager.finalScore .text= "" + totalScore;
			// Only a better result replaces the saved per-level best and switches the heading to
			// "High Score".
			int savedScore = PlayerPrefs.GetInt (currentLevelInfo + ".Score");
			if (savedScore < totalScore) {
				highscoreText.text = "High Score";
				PlayerPrefs.SetInt (currentLevelInfo + ".Score", totalScore);

			}

			GameAnalytics.NewProgressionEvent (GAProgressionStatus.Complete, "Level", currentLevelString, totalScore);

		
			int overallScore = 0;
			int levelsWithScoresCount = 0;
			// Sums saved best scores for levels 1–24 (the loop stops before 25) and counts how
			// many are non-zero.
			for (int levelNumberIndex = 1; levelNumberIndex < 25; levelNumberIndex++)
            {

				string levelScoreKeyForIndex = string.Format("Level.{0:000}.Score", levelNumberIndex);
				int levelScoreForIndex = PlayerPrefs.GetInt (levelScoreKeyForIndex);
				overallScore = overallScore + levelScoreForIndex;
				if (levelScoreForIndex != 0)
                {
					levelsWithScoresCount++;

				}
			}

			// The overall score is stored and posted only once at least 8 levels have a score and
			// the sum beats the stored "Score".
			if (levelsWithScoresCount >= 8)
            {
				int oldHighscore = PlayerPrefs.GetInt("Score");
				if (oldHighscore < overallScore)
                {
					PlayerPrefs.SetInt("Score", overallScore);

					if (Social.localUser.authenticated)
                    {
						StatsManager.post_highscore(overallScore);

					}
				}
			}
            else
            {

			}


			if (Social.localUser.authenticated)
            {
				StatsManager.check_achievments ();
			}
		}
	}
	

	/// <summary>
	/// Counts the crystal for FinalScore and adds scoreToGive, which the double power-up raises.
	/// </summary>
	public void DiamondPickup()
	{
		Crystals_level++;
		_scoreManager.AddScore (scoreToGive);

	}


	public void playJump()
    {
		_audioManager.Jump ();
		Jumps_level++;
	}
	public void playDoubleJump()
	{

		_audioManager.DoubleJump ();
		Jumps_level++;
	}



	/// <summary>
	/// Levels up to 8 play the ice-water exit sound; leaving water also counts as a jump for the
	/// skill score.
	/// </summary>
	public void OutOfWatter()
	{
		if (currentLevel <= 8) {
			_audioManager.OutOfIceWatter ();
		} else {
			_audioManager.OutOfWatter ();
		}
		Jumps_level++;
	}

	public void EnterWatter()
	{
		_audioManager.EnterWatter ();
	}



	/// <summary>
	/// Each power-up pickup adds 100 to the final score through Powerups_level.
	/// </summary>
	public void StaminaPickup()
	{
		Powerups_level++;
		pickupAudioManager.StaminaPickup ();
	}


	public void MagnetOn()
	{
		Powerups_level++;
		pickupAudioManager.MagnetOn ();

	}


	public void ShieldPickup()
	{
		Powerups_level++;
		pickupAudioManager.ShieldPickup ();
	}

	/// <summary>
	/// Turning the magnet off only plays a sound and doesn't add to Powerups_level.
	/// </summary>
	public void MagnetOff()
	{
		pickupAudioManager.MagnetOff ();

	}

	#region APIs

	/// <summary>
	/// The type strings must match the callers exactly, including the "intertistial" spelling used
	/// in CheckContinueGame.
	/// </summary>
	public void ShowAd(string adType)
	{
		
		if (adType == "intertistial")
		{
			StatsManager.ShowInterstitial();

		}
		else if (adType == "reward")

		{
			StatsManager.JustShowAd();
		}
	}

	#endregion


	/// <summary>
	/// Parameterless form for callers that can't pass an argument; it continues to
	/// StatsManager.nextSceen.
	/// </summary>
	public void ContinueGame()
	{
		ContinueGame(StatsManager.nextSceen);
	}

	public void ShowRewardedAd()
	{
		_audioManager.ButtonClickSound();
		StatsManager.ShowReward("revive");
	}

	public void ShowSkipAd()
	{
		_audioManager.ButtonClickSound();
		StatsManager.ShowReward("skiplevel");
	}

	public void AdFailed()
	{

	}

	/// <summary>
	/// Marks the level as won with one star, then leaves through "mapSkip", which bypasses the ad
	/// counters; the keys use the same padding as PlayerDead but pick it by the level argument
	/// while building them from currentLevelString.
	/// </summary>
	public void SkipLevel(int level)
	{
		Loader.SetActive (false);
		string winsKey = string.Empty;
		string starsKey = string.Empty;

		if (level < 10) {
			winsKey = "Level.00" + currentLevelString + ".Wins";
			starsKey = "Level.00" + currentLevelString + ".StarsCount";
		} else {
			winsKey = "Level.0" + currentLevelString + ".Wins";
			starsKey = "Level.0" + currentLevelString + ".StarsCount";
		}
		PlayerPrefs.SetInt (winsKey, 1);
		PlayerPrefs.SetInt (starsKey,1);
		CheckContinueGame ("mapSkip");
		GameAnalytics.NewDesignEvent ("TS:level:skip", 1);
	}
	/// <summary>
	/// Hides the loader and death menu and revives the player; each revive costs 50 skill points in
	/// the final score.
	/// </summary>
	public void RevivePlayer()
	{
        Loader.SetActive(false);
        wathedvideo = true;
		Revives_level++;

		pauseButton.SetActive(true);
		deathMenu.SetActive(false);
		staminaBar.SetActive(true);

		_playerUserController.ReviveVideo ();
	}

	public void PlayCheckPointSound()
	{
		_audioManager.CheckPoint ();
    }


	/// <summary>
	/// Scores like LevelDone but through TutorialFinalScore, without the run-once guard, tournament
	/// submit, map unlock or overall score.
	/// </summary>
	public void TutorialLevelDone()
	{
		_playerController.m_MaxSpeed = stopSpeed;
		pauseButton.SetActive(false);
		levelCompleted.SetActive(true);
		exitButton.SetActive(false);
		pauseButton.SetActive(false);
		staminaBar.SetActive(false);
		_scoreManager.TutorialFinalScore();

		_audioManager.LevelCompleted ();


		StatsManager.update_stats ("Wins", 0);
		StatsManager.update_stats ("Jumps", Jumps_level);
		StatsManager.update_stats ("Powerups", Powerups_level);

		PlayerPrefs.SetInt ("Jumps_level", Jumps_level);

		int plays = PlayerPrefs.GetInt (currentLevelInfo + ".Plays");
		int wins = PlayerPrefs.GetInt (currentLevelInfo + ".Wins");

		wins++;
		PlayerPrefs.SetInt (currentLevelInfo + ".Wins", wins);

		Time_level = Mathf.CeilToInt (_playerUserController.StaminaTimer);

		float winratio = ((wins * 1f) / (plays * 1f) * 100f);
		if (winratio == 1) {
			PlayerPrefs.SetInt ("Level_winRatio", 1);

		} else {
			PlayerPrefs.SetInt ("Level_winRatio", 0);
		}

		int crystalScore = _scoreManager.scoreCount;
		_scoreManager.crystalsLevelScore.text = "" + crystalScore;
		_scoreManager.powerupsLevelScore.text = "" + Powerups_level * 100;
		_scoreManager.timeLevelScore.text = "" + Time_level * 30;

		float skillscore = ((Jumps_level * 10 - Revives_level * 50) / 100f * winratio);
		int skill = Mathf.CeilToInt (skillscore);
		if (skill < 0) {
			skill = 0;
		}

		_scoreManager.skillLevelScore.text = "" + skill;


		Score_level = crystalScore + Powerups_level * 100 + Time_level * 30 + skill;
		int totalScore = Mathf.CeilToInt (Score_level);
		_scoreManager.finalScore.text="" + totalScore;
		int savedScore = PlayerPrefs.GetInt (currentLevelInfo + ".Score");
		if (savedScore < totalScore) {
			highscoreText.text = "High Score";
			PlayerPrefs.SetInt (currentLevelInfo + ".Score", totalScore);

		}

		GameAnalytics.NewProgressionEvent (GAProgressionStatus.Complete, "Level", currentLevelString, totalScore);

	}


	/// <summary>
	/// Recomputes the total as LevelDone does, without touching the UI or saved records, and
	/// submits it to the tournament.
	/// </summary>
	public void GetScore()
	{
		Time_level = Mathf.CeilToInt (_playerUserController.StaminaTimer);

		int wins = PlayerPrefs.GetInt (currentLevelInfo + ".Wins");
		int plays = PlayerPrefs.GetInt (currentLevelInfo + ".Plays");

		float winratio = ((wins * 1f) / (plays * 1f) * 100f);

		int crystalScore = _scoreManager.scoreCount;
		float skillscore = ((Jumps_level * 10 - Revives_level * 50) / 100f * winratio);
		int skill = Mathf.CeilToInt (skillscore);
		if (skill < 0) {
			skill = 0;
		}
		Score_level = crystalScore + Powerups_level * 100 + Time_level * 30 + skill;
		int totalScore = Mathf.CeilToInt (Score_level);

		StatsManager.THE_INSTANCE.GetComponent<AmazonTournament> ().SubmitMatchScore (totalScore);
	}



	void Update()
	{
		// Remembers whether the first touch started over UI, so a tap on a button isn't taken as
		// gameplay input.
		if (Input.touchCount > 0) 
		{
			if (Input.GetTouch (0).phase == TouchPhase.Began) 
			{
				if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch (0).fingerId))
				{
					allowClicks = false;
				} 
				else 
				{
					allowClicks = true;
				}
			}
		}




		// While the picker is open, powerupCountDown drops by real seconds; rounding makes the
		// game start once under about 0.5 seconds remain.
		if (!gameStarted)
		{
			powerupCountDown -= 1 * Time.deltaTime;
			float count = Mathf.Round (powerupCountDown);
			if (count <= 0) {
				powerupSelection.SetActive (false);
				// Checked before StartGame sets gameStarted, so the start sound plays once here.
				if (!gameStarted) {
					_audioManager.StartYiha ();
				}
				StartGame ();
			} 

			powerupCountDownText.text = "" + count; 

			// A click or tap starts the run at once; gameStarted then stops this block from
			// running again on later frames.
			if (Input.GetKey(KeyCode.Mouse0)) {

                StartGame();
                if (!counting)
                {
                    _audioManager.StartYiha();
                }
            }
		}
	}


	/// <summary>
	/// Sets the run speed for the mode, fires the player's StartGame animation trigger and marks
	/// the run as started.
	/// </summary>
	public void StartGame()
	{
		if (!gameStarted) {
		}
		if (!timeAttack) {
			_playerController.m_MaxSpeed = playerSpeed;
		} else if(tournamentmode){
			_playerController.m_MaxSpeed = playerSpeed;
		}else{
			_playerController.m_MaxSpeed = playerSpeedUpSpeed;
		}



		thePlayer.GetComponent<Animator> ().SetTrigger ("StartGame");


		gameStarted = true;

		// Counts the level's crystals once, on the first start, unless a value is already set.
		if (crystalsPerLevel == 0) {
			crystalsPerLevel = _playerUserController.countCrystals ();
		}
	}

	/// <summary>
	/// Loads owned power-up counts from PlayerPrefs; with none owned the picker stays hidden and
	/// the timed CountOn path starts the run instead.
	/// </summary>
	public void GetPowerUps()
	{
		magnetCount = PlayerPrefs.GetInt ("Powerup_magnet");
		shieldCount = PlayerPrefs.GetInt ("Powerup_shield");
		staminaCount = PlayerPrefs.GetInt ("Powerup_time");
		doubleCount = PlayerPrefs.GetInt ("Powerup_double");

		int totalPowerups = magnetCount + shieldCount + staminaCount + doubleCount;
		if (totalPowerups == 0) {
			powerupSelection.SetActive (false);
			// Started by method name, so renaming CountOn breaks this call without a compile
			// error.
			StartCoroutine ("CountOn");
		} else {
			powerupSelection.SetActive (true);
			// In time attack the picker plays its "timeattack" animation with its sound off.
			if (timeAttack) {
				powerupSelection.GetComponent<AudioSource> ().enabled = false;
				powerupSelection.GetComponent<Animator> ().SetTrigger ("timeattack");
				powerupSelection.SetActive (true);
			}
		}

		magnetPowerupCount.text = ""+ magnetCount;
		shieldPowerupCount.text = ""+ shieldCount;
		staminaPowerupCount.text = ""+ staminaCount;
		doublePowerupCount.text = ""+ doubleCount;
	}

	/// <summary>
	/// Waits 1 s, shows the go-counter if the run hasn't started, then hands off to CountOff.
	/// </summary>
	public IEnumerator CountOn()
	{
		yield return new WaitForSeconds (1f);
		counting = true;
		if (!gameStarted) {
			GoCount ();
		}


		StartCoroutine ("CountOff");
	}
	/// <summary>
	/// After 1.64 s more, hides the go-counter and starts the run, 2.64 s after CountOn began.
	/// </summary>
	public IEnumerator CountOff()
	{
		yield return new WaitForSeconds (1.64f);
		GoCountOff ();
		StartGame ();
	}


	/// <summary>
	/// Indexes are 0 magnet, 1 shield, 2 double, 3 stamina (stored as "Powerup_time"); a count
	/// already at 0 stays 0 and activates nothing, and the picker closes either way.
	/// </summary>
	public void SelectPowerUp(int number)
	{
		if (number == 0) {
			magnetCount = magnetCount - 1;
			if (magnetCount < 0) {
				magnetCount = 0;
			} else {
				_playerUserController.PowerUpActivate (0);
				_audioManager.ActivateMagnet ();
				// The magnet is given 30 for timeForMagnet each time it is picked.
				_playerUserController.timeForMagnet = 30;
			}
			PlayerPrefs.SetInt ("Powerup_magnet", magnetCount);

		} else if (number == 1) {
			shieldCount = shieldCount - 1;
			if (shieldCount < 0) {
				shieldCount = 0;
			} else {
				_playerUserController.PowerUpActivate (1);
				_audioManager.ActivateShield ();
			}
			PlayerPrefs.SetInt ("Powerup_shield", shieldCount);
		} else if (number == 2) {
			doubleCount = doubleCount - 1;
			if (doubleCount < 0) {
				doubleCount = 0;
			} else {
				// The double power-up raises scoreToGive to 20 points per crystal for the rest of
				// the run.
				scoreToGive = 20;
				_audioManager.ActivateDouble ();
			}
				
			PlayerPrefs.SetInt ("Powerup_double", doubleCount);
		} else if (number == 3) {
			staminaCount = staminaCount -1;
			if (staminaCount <0) {
				staminaCount = 0;
			}
			else {
				_playerUserController.PowerUpActivate (3);
				_audioManager.ActivateStamina ();
			}
			PlayerPrefs.SetInt ("Powerup_time", staminaCount);
		}
		powerupSelection.SetActive (false);
	}

	public void KillMusic()
	{
	}
	public void PlaySlidingGroundAudio()
	{
		_audioManager.PlaySlidingAudio ();
	}
	public void PlaySpeedUpAudio()
	{
		_audioManager.PlaySpeedUpAudio ();
	}
	public void StopSlidingGroundSound()
	{
	}
	public void Jump()
	{
		_audioManager.Jump ();
	}
	public void DoubleJump()
	{
		_audioManager.DoubleJump ();
	}
	public void JumpPad()
	{
		_audioManager.JumpPad ();
	}
	public void SpeedDown()
	{
		
		_audioManager.SpeedDown ();
	
	}
	public void GoCount()
	{
		goCounter.SetActive (true);
	}
	public void GoCountOff()
	{
		goCounter.SetActive (false);
	}


	/// <summary>
	/// Opens the leaderboard for the current match id only in tournament mode.
	/// </summary>
	public void ShowLeaderboard()
    {
		if (tournamentmode) {
			StatsManager.THE_INSTANCE.GetComponent<AmazonTournament>().ShowLeader(StatsManager.THE_INSTANCE.GetComponent<AmazonTournament>().matchId);
		}
    }

}
