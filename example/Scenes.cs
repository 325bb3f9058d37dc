/*
 * Builds each scene in code as it would be laid out in the editor, and registers one builder per
 * scene name. Make creates a named, tagged, optionally inactive child object; Add attaches a
 * script, lets a callback set its inspector values, then has Fill give every public field still
 * null a child or placeholder. Child and Row create named children for listed fields or numbered
 * rows. Prefabs are built as inactive objects and handed to the scripts that clone them. Inside an
 * Add callback, fields are set before Fill runs, so Fill keeps what the callback assigned.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The scenes, built as the editor would: what each script looks up, the values the inspector would
/// hold, the prefabs as inactive templates, and a child object named after any field left empty.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// MainScreen and Map share one builder and OpenChest builds nothing.
	/// </summary>
	public static void Register ()
	{
		SceneManager.Register ("VideoScene", VideoScene);
		SceneManager.Register ("MainScreen", Menu);
		SceneManager.Register ("Map", Menu);
		SceneManager.Register ("levelloader", LevelLoader);
		SceneManager.Register ("level", Level);
		SceneManager.Register ("OpenChest", () => { });
		SceneManager.Register ("Tournament", () => Layout (false));
		// The loop registers 46 layout names, "0" to "45"; only "0" is the tutorial layout with
		// tips, as is "Tournament" not.
		for (int i = 0; i <= 45; i++)
			SceneManager.Register (i.ToString (), i == 0 ? () => Layout (true) : () => Layout (false));
	}

	/// <summary>
	/// Objects default to the "Untagged" tag and to active; parent is optional, so a null parent
	/// leaves the object at the top level.
	/// </summary>
	static GameObject Make (string name, GameObject parent = null, bool active = true, string tag = "Untagged")
	{
		GameObject go = new GameObject (name) { tag = tag };
		go.SetActive (active);
		if (parent != null) go.transform.SetParent (parent.transform);
		return go;
	}

	/// <summary>
	/// The callback runs before Fill, so any field it sets is no longer null and keeps its value.
	/// </summary>
	static T Add<T> (GameObject go, Action<T> set = null) where T : Component
	{
		T c = go.AddComponent<T> ();
		set?.Invoke (c);
		Fill (c);
		return c;
	}

	/// <summary>
	/// Gives each empty GameObject, engine component, sound or sprite field a child or placeholder
	/// named after it.
	/// </summary>
	static void Fill (Component c)
	{
		// Only public instance fields reading null are visited; value-type fields such as ints
		// come back boxed and never null, so they keep their defaults. A GameObject field gets a
		// child named after it, a Transform field that child's transform, and a field of another
		// component type from the engine's assembly a child carrying that component. AudioClip and
		// Sprite fields get a bare object named after the field, with no child. Fields typed as
		// game scripts stay null.
		foreach (FieldInfo f in c.GetType ().GetFields (BindingFlags.Instance | BindingFlags.Public).Where (f => f.GetValue (c) == null))
		{
			Type t = f.FieldType;
			if (t == typeof (GameObject)) f.SetValue (c, Make (f.Name, c.gameObject));
			else if (t == typeof (Transform)) f.SetValue (c, Make (f.Name, c.gameObject).transform);
			else if (t.IsSubclassOf (typeof (Component)) && t.Assembly == typeof (GameObject).Assembly) f.SetValue (c, Make (f.Name, c.gameObject).AddComponent (t));
			else if (t == typeof (AudioClip)) f.SetValue (c, new AudioClip { name = f.Name });
			else if (t == typeof (Sprite)) f.SetValue (c, new Sprite { name = f.Name });
		}
	}

	/// <summary>
	/// Each named field gets a child of parent named after it: the object itself, or the component
	/// the field asks for.
	/// </summary>
	static void Child (object target, GameObject parent, bool active, params string[] fields)
	{
		foreach (string name in fields)
		{
			// A GameObject field receives the child itself; any other field type is added to the
			// child as a component. Child(s, s.panel, true, "panelTitle") creates "panelTitle"
			// under panel.
			FieldInfo f = target.GetType ().GetField (name);
			GameObject go = Make (name, parent, active);
			f.SetValue (target, f.FieldType == typeof (GameObject) ? go : (object)go.AddComponent (f.FieldType));
		}
	}

	static GameObject[] Row (string name, int count, GameObject parent, bool active, Type component = null)
	{
		// Objects are numbered from zero: Row("selectedSkin", 20, …) yields selectedSkin0 to
		// selectedSkin19.
		return Enumerable.Range (0, count).Select (i => {
			GameObject go = Make (name + i, parent, active);
			if (component != null) go.AddComponent (component);
			return go;
		}).ToArray ();
	}

	static GameObject Canvas (string name, GameObject parent)
	{
		GameObject go = Make (name, parent);
		// The object stays active but its Canvas starts disabled, so the screen is hidden until
		// something such as UpdateTournaments enables it.
		go.AddComponent<Canvas> ().enabled = false;
		return go;
	}

	static void VideoScene ()
	{
		Add<VideoScene> (Make ("VideoScene"));

		GameObject stats = Make ("StatsManager");
		Add<StatsManager> (stats, s => {
			s.panel = Make ("panel", stats, false);
			// The panel is inactive while its children are active, so they show once the panel is
			// activated.
			Child (s, s.panel, true, "panelTitle", "panelMessage", "yesButton", "okButton", "noButton");
			// This runs after the first Child call, which is what creates yesButton.
			Child (s, s.yesButton, true, "yesButtonText");
		});

		GameObject prize = Make ("prizePrefab", stats, false);
		Add<SetupPrize> (prize);

		GameObject entry = Make ("tournamentPrefab", stats, false);
		Add<SetupTournament> (entry);
		// Both scripts sit on the same prefab object; the children are made inactive for the
		// timing and button states and active for title, time and timer.
		Add<SetupPlayerTournament> (entry, e => {
			e.prizePrefab = prize;
			Child (e, entry, false, "startsIn", "endsIn", "tournamentEnded", "leaderBoardButton", "playTournamentButton", "joinTournamentButton");
			Child (e, entry, true, "tournamentTitle", "tournamentTime", "tournamentTimer");
			// playtext sits under the play button created by the line above.
			Child (e, e.playTournamentButton, true, "playtext");
			e.playtext.text = "Play";
			// The countdown starts disabled and writes into the tournamentTime child.
			Add<CountDownTimer> (e.tournamentTimer, t => {
				t.timer = e.tournamentTime;
				t.enabled = false;
			});
		});

		GameObject ended = Make ("endedTournamentPrefab", stats, false);
		Add<SetupEndedTournament> (ended, e => e.prizePrefab = prize);

		GameObject row = Make ("leaderboardElementPrefab", stats, false);
		Add<SetupLeaderBoardElement> (row, r => Child (r, row, false, "ClaimPrizeButton"));

		GameObject claimed = Make ("claimedPrizePrefab", stats, false);
		// DecryptPrize finds this Text with GetComponentInChildren to show the claimed prize.
		Make ("prizeInfo", claimed).AddComponent<Text> ();
		Add<GoToAmazonClaim> (claimed);

		// The tournament client is added last, after every prefab it clones exists; its game API
		// key is copied from TournamentServer.
		Add<AmazonTournament> (stats, a => {
			a.gameApiKey = TournamentServer.gameApiKey;
			a.tournamentCanvas = Canvas ("tournamentCanvas", stats);
			a.leaderboardCanvas = Canvas ("leaderboardCanvas", stats);
			a.prizesMainCanvas = Canvas ("prizesMainCanvas", stats);
			Child (a, a.tournamentCanvas, true, "tournamentsParent", "upcomingTournamentsParent", "endedTournamentsParent");
			Child (a, a.tournamentCanvas, false, "entertournamentyesno", "accessKeyPanel", "createTournamentPanel");
			// createdAccessKey is a Text field, so its child gets a Text component.
			Child (a, a.createTournamentPanel, true, "createdAccessKey");
			Child (a, a.leaderboardCanvas, true, "leaderboardParent");
			Child (a, a.prizesMainCanvas, true, "prizesParent");
			a.tournamentPrefab = entry;
			a.endedTournamentPrefab = ended;
			a.leaderboardElementPrefab = row;
			a.claimedPrizePrefab = claimed;
		});
	}

	static void Menu ()
	{
		GameObject audio = Make ("AudioManager");
		// The AudioSource is added before AudioManager because AudioManager.Play fetches it with
		// GetComponent on each sound.
		audio.AddComponent<AudioSource> ();
		Add<AudioManager> (audio);

		GameObject menu = Make ("ScreensManager");
		Add<ScreensManager> (menu, m => {
			m.AudioManagerObject = audio;
			// MapCamera is made at the top level, not under ScreensManager.
			m.MapCamera = Make ("MapCamera");
			Add<MapCamera> (m.MapCamera);
			Child (m, menu, false, "settings", "shop", "currencyshop", "statistics", "mapTutorialPanel", "popupLevelStars", "freeCrystalsPanel");
			Child (m, m.settings, true, "settingsSoundOn", "settingsSoundOff", "settingsMusicOn", "settingsMusicOff");
			Child (m, m.statistics, true, "stat_plays", "stat_wins", "stat_deaths", "stat_crystals", "stat_powerup", "stat_levels", "stat_stars", "stat_jumps", "stat_tummies", "stat_trails", "finalScoreStats", "tummyNameStats");
			Child (m, m.shop, true, "currentTummiesCrystals", "currentTrailsCrystals", "currentPowerUpCrystals", "magnetPowerupCount", "shieldPowerupCount", "doublePowerupCount", "staminaPowerupCount");
			Child (m, m.currencyshop, true, "currentCurencyCrystals", "noAds");
			Child (m, m.currencyshop, false, "noAdsbought");
			// noAds is created as a plain object by Child; the Image is added to it afterwards.
			m.noAds.AddComponent<Image> ();
			Child (m, m.freeCrystalsPanel, true, "textRewardCrystal");

			m.selectedSkins = Row ("selectedSkin", 20, m.shop, true);
			m.ownedSkins = Row ("ownedSkin", 20, m.shop, true);
			m.showAnimationOwnedSkin = Row ("showAnimationOwnedSkin", 20, m.shop, true, typeof (Animator));
			m.remoweWhenownedSkins = Row ("remoweWhenownedSkin", 20, m.shop, true);
			m.yesnoHero = Row ("yesnoHero", 20, m.shop, false, typeof (Animator));
			// Prices step by index: hero i costs i × 1000, from 0 up to 19000 for i = 19; trail i
			// costs i × 500, up to 4500.
			m.heroPrices = Enumerable.Range (0, 20).Select (i => i * 1000).ToArray ();
			m.selectedTrails = Row ("selectedTrail", 10, m.shop, true);
			m.ownedTrails = Row ("ownedTrail", 10, m.shop, true);
			m.showAnimationOwnedTrail = Row ("showAnimationOwnedTrail", 10, m.shop, true, typeof (Animator));
			m.remoweWhenownedTrail = Row ("remoweWhenownedTrail", 10, m.shop, true);
			m.yesnoTrails = Row ("yesnoTrail", 10, m.shop, false, typeof (Animator));
			m.trailPrices = Enumerable.Range (0, 10).Select (i => i * 500).ToArray ();
			// The owned-item animators start disabled; the yes/no rows stay inactive with theirs
			// enabled.
			foreach (Animator a in m.showAnimationOwnedSkin.Concat (m.showAnimationOwnedTrail).Select (g => g.GetComponent<Animator> ()))
				a.enabled = false;
		});

		Add<MapWidthController> (Make ("MapWidthController"));
		GameObject shopTutorial = Make ("TutorialShop");
		shopTutorial.AddComponent<Animator> ();
		Add<TutorialShop> (shopTutorial);
		Add<PlayerTournamentsGetter> (Make ("PlayerTournamentsGetter"));
	}

	static void LevelLoader ()
	{
		GameObject loader = Make ("LevelSceneManager");
		Add<LevelSceneManager> (loader, l => {
			Child (l, loader, true, "levelText");
			// The text is preset with "Level " as its starting value.
			l.levelText.text = "Level ";
		});
	}

	static void Level ()
	{
		GameObject audio = Make ("AudioManager");
		audio.AddComponent<AudioSource> ();
		Add<AudioManager> (audio);

		// The "Player" tag is what the host's trigger command uses to find the player's
		// Collider2D.
		GameObject player = Make ("Player", tag: "Player");
		player.AddComponent<Animator> ();
		player.AddComponent<Collider2D> ();
		Add<PlatformerCharacter2D> (player);
		Add<Platformer2DUserControl> (player);

		// ScoreManager is created before LevelManager, whose callback looks it up by this tag.
		Add<ScoreManager> (Make ("ScoreManager", tag: "ScoreManager"));
		GameObject pickups = Make ("PickupManager", tag: "PickupManager");
		pickups.AddComponent<AudioSource> ();
		Add<PickupManager> (pickups);

		Make ("TutorialTips", tag: "Tutorial_Tips").AddComponent<Animator> ();
		GameObject tipTexts = Make ("TutorialTipsText", tag: "Tutorial_Tips_Text");
		// Only mainTip starts active; tip1 to tip3 are inactive and match the names the layout's
		// tutorial triggers carry.
		Make ("mainTip", tipTexts).AddComponent<Text> ().text = "Tap to jump";
		for (int i = 1; i <= 3; i++)
			Make ("tip" + i, tipTexts, false).AddComponent<Text> ().text = "Tip " + i;

		GameObject camera = Make ("MainCamera");
		camera.AddComponent<Camera> ();
		Add<PlayerMoveMent> (camera);

		GameObject manager = Make ("LevelManager");
		LevelManager level = Add<LevelManager> (manager, l => {
			l.audio = audio;
			l.thePlayer = player;
			l.scoreManager = GameObject.FindGameObjectWithTag ("ScoreManager");
			l.mainCamera = camera.GetComponent<Camera> ();
			l.levels = new [] { Make ("levelPreview", manager) };
			l.scoreToGive = 10;
			// These start inactive, while the next list starts active.
			Child (l, manager, false, "goCounter", "pausedMenu", "deathMenu", "levelCompleted", "rewardVideo", "snowParticle", "rainParticle", "level_1_Ground", "enterWatterTriggerGround", "Loader");
			Child (l, manager, true, "Background1", "Background2", "FrontBackground1", "FrontBackground2", "WaterBackground1", "WaterBackground2", "OverlayWaterBackground1", "OverlayWaterBackground2", "IceGround1", "IceGround2", "powerupSelection");
			// Each of those ten fields holds a GameObject by now, read by name through reflection,
			// and gets a SpriteRenderer.
			foreach (string name in new [] { "Background1", "Background2", "FrontBackground1", "FrontBackground2", "WaterBackground1", "WaterBackground2", "OverlayWaterBackground1", "OverlayWaterBackground2", "IceGround1", "IceGround2" })
				((GameObject)typeof (LevelManager).GetField (name).GetValue (l)).AddComponent<SpriteRenderer> ();
			l.powerupSelection.AddComponent<AudioSource> ();
			l.powerupSelection.AddComponent<Animator> ();
			Child (l, l.powerupSelection, true, "magnetPowerupCount", "shieldPowerupCount", "doublePowerupCount", "staminaPowerupCount", "powerupCountDownText");
			Child (l, l.levelCompleted, true, "highscoreText");
			Child (l, l.deathMenu, true, "gameOverText");
		});

		// Background2 starts one tile width right of Background1: with width 20, tiles sit at x 0
		// and 20, and the first UpdateBackgrounds moves the one at 0 to 20 + 20 = 40.
		level.Background2.transform.position = new Vector3 (20, 0, 0);
		GameObject backgrounds = Make ("Backgrounds");
		Add<CameraBackgrounds> (backgrounds, c => {
			c.backgrounds = new [] { level.Background1.transform, level.Background2.transform };
			c.backgroundWidth = 20;
		});
		// Two triggers, FrontTrigger and BackTrigger, each carry their role and point at the
		// object holding CameraBackgrounds.
		foreach (string role in new [] { "Front", "Back" })
			Add<MoveBackGround> (Make (role + "Trigger"), t => {
				t.myRole = role;
				t.backgrounds = backgrounds;
			});
	}

	/// <summary>
	/// A level layout, loaded additively: crystals, a checkpoint and, in the tutorial, its tips.
	/// </summary>
	static void Layout (bool tutorial)
	{
		// The five objects tagged "Crystal" are what Platformer2DUserControl.countCrystals counts.
		for (int i = 1; i <= 5; i++)
			Make ("Crystal" + i, tag: "Crystal");
		Add<SpawnCheckPoint> (Make ("CheckPoint"));
		// The loop condition includes tutorial, so non-tutorial layouts make no triggers; trigger
		// N is given tip name "tipN" and id N.
		for (int i = 1; tutorial && i <= 3; i++)
		{
			int tip = i;
			Add<TutorialActivator> (Make ("TutorialTrigger" + tip), t => {
				t.string_triggerName = "tip" + tip;
				t.tipID = tip;
			});
		}
	}
}
