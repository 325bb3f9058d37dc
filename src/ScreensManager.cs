/*
 * Drives the menu and map screens: audio settings, the skin and trail shop, power-up purchases,
 * the statistics panel, the currency shop and reward grants. Nearly all state lives in
 * PlayerPrefs, and the int fields here are copies reloaded before use. Screen methods switch
 * panels by toggling GameObjects, then fill labels from those keys. Each purchase follows the same
 * order: read the balance, compare it with the price, save the ownership or count, save the
 * lowered balance, refresh the labels, play a sound and send a GameAnalytics sink event. When the
 * player cannot afford an item, the currency shop opens instead.
 */
using UnityEngine;

using UnityEngine.UI;

using UnityEngine.SceneManagement;

using GameAnalyticsSDK;

public class ScreensManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake to the most recently awakened instance.
	/// </summary>
	private static ScreensManager _instance;

	public AudioSource music;

	public GameObject AudioManagerObject;

	//General GameObjects
	public GameObject settings;
	
	public GameObject settingsSoundOn;
	public GameObject settingsSoundOff;
	public GameObject settingsMusicOn;
	public GameObject settingsMusicOff;
	public GameObject shop;
	public GameObject currencyshop;
	public GameObject exitButton;

	public GameObject buttonClaimDailyReward;
	
	public GameObject mapTutorialPanel;
	public GameObject dialyrewardButton;


	public GameObject statistics;
	public GameObject statisticsBtn;

	public GameObject MapCamera;
	public GameObject LevelMap;

	public GameObject popupLevelStars;

	public GameObject freeCrystalsPanel;



	string storelink;



	int rewardCrystalsNumber;
	public Text textRewardCrystal;

	public GameObject noAds;
	public GameObject noAdsbought;

	/// <summary>
	/// Copies of the "Powerup_*" PlayerPrefs counts; PowerupCount loads them and BuyPowerUp
	/// increments them.
	/// </summary>
	public int magnetCount;
	public int shieldCount;
	public int doubleCount;
	public int staminaCount;
	
	/// <summary>
	/// Crystal cost of one power-up each; the inspector can override the default of 1000.
	/// </summary>
	public int magnetPrice = 1000;
	public int shieldPrice = 1000;
	public int doublePrice = 1000;
	public int staminaPrice = 1000;
	
	public Text magnetPowerupCount;	
	public Text shieldPowerupCount;
	public Text doublePowerupCount;
	public Text staminaPowerupCount;

	

	//Statistics
	public Text stat_plays;
	public Text stat_wins;
	public Text stat_deaths;
	public Text stat_crystals;
	public Text stat_powerup;
	public Text stat_levels;
	public Text stat_stars;
	public Text stat_jumps;
	public Text stat_tummies;
	public Text stat_trails;



	
	//CurencyShop

	
	
	public Text StatsTextLeft;
	public Text StatsTextRight;
	
	
	public Text finalScoreStats;
	public Text tummyNameStats;
	
	public Text currentCrystals;

	public Text currentPowerUpCrystals;
	public Text currentTummiesCrystals;
	public Text currentTrailsCrystals;
	public Text currentCurencyCrystals;

	public Text totalCrystals;
	public Text totalStars;
	
	public int crystals;
	public int shards;

	/// <summary>
	/// Mirror of the "noads" key, where 1 means the no-ads purchase was made.
	/// </summary>
	public int noads;

	
	/// <summary>
	/// Read nowhere in this class; DisplayMapTutorial shows the panel without it.
	/// </summary>
	int mapTutorial;
	
	
	
	void Awake(){
	
_instance = this;


		// Read in Awake so the flag is loaded before any Start method runs.
		noads = PlayerPrefs.GetInt("noads");
	}

	
	
	
	// Use this for initialization
	void Start () {
		
		
		
		// Fills the crystal labels before any panel is shown.
		UpdateCurrentCrystalsAndShards();
		
		// PlayerPrefs.GetInt returns 0 for a missing key, and 0 means on, so a fresh install
		// starts with music unmuted.
		int toggleMusic = PlayerPrefs.GetInt("Music");
		if(toggleMusic == 0){
			settingsMusicOn.SetActive(true);
			settingsMusicOff.SetActive(false);
			music.mute = false;
		}
		else{
			settingsMusicOn.SetActive(false);
			settingsMusicOff.SetActive(true);
			music.mute = true;
		}
		
		
		
		// Only the settings icons follow this flag here; no audio source in this class reads it.
		int toggleSound = PlayerPrefs.GetInt("Sound");
		if(toggleSound == 0){
			settingsSoundOn.SetActive(true);
			settingsSoundOff.SetActive(false);
		}
		else{
			settingsSoundOn.SetActive(false);
			settingsSoundOff.SetActive(true);
		}
		
		getTotalStars();
		
		statisticsBtn.SetActive(true);

		
		//Check if there is reward for play session
		if (StatsManager.reward_play == true) {
			StatsManager.reward_play = false;

		}
		
		// On the Google store id, the saved game is opened for the signed-in user and the Play
		// listing is stored; any other id gets the other store's listing.
		if (StatsManager.store_id == "google") {
			//Google Play
			StatsManager.THE_INSTANCE.OpenSavedGame(Social.localUser.id, "save");
			storelink =  "https://play.google.com/store/apps/details?id=com.example.slidegame";
		} else {
			//Amazon
			storelink =  "http://www.amazon.com/gp/mas/dl/android?p=com.example.slidegamestore";
		}	




	}




	
	public void getTotalStars(){
		//Updates new amount of total stars on map
		totalStars.text =  " "+PlayerPrefs.GetInt("Stars");
	}
	
	
	/// <summary>
	/// Reads only the crystal balance and writes the same value into all five crystal labels, so
	/// every shop shows one balance.
	/// </summary>
	public void UpdateCurrentCrystalsAndShards(){
		crystals = PlayerPrefs.GetInt("Crystals");
		
		totalCrystals.text = crystals + " ";
		
		currentCrystals.text = "" + crystals;
		
		currentTummiesCrystals.text = "" + crystals;
		currentTrailsCrystals.text = "" + crystals;
		currentPowerUpCrystals.text = "" + crystals;
		currentCurencyCrystals.text = "" + crystals;
		
	}
	
	/// <summary>
	/// Hides the other panels and both daily-reward buttons so only settings stays visible;
	/// ExitScreens brings the buttons back.
	/// </summary>
	public void ShowSettings(){
		settings.SetActive(true);
		shop.SetActive(false);
		statistics.SetActive(false);
		currencyshop.SetActive(false);
		
		buttonClaimDailyReward.SetActive(false);
		dialyrewardButton.SetActive(false);
		
		
		
		
	}
	
	public void toggleSound(){
		// Flips the stored flag between 0 (on) and 1 (off) and swaps the icons to match. Both
		// branches call update_stats so the change is pushed to the player profile.
		int toggleSound = PlayerPrefs.GetInt("Sound");
		if(toggleSound == 0){
			PlayerPrefs.SetInt("Sound",1);
			settingsSoundOn.SetActive(false);
			settingsSoundOff.SetActive(true);
			
			

			
			
			//update player current status
			StatsManager.update_stats("Dummy",0);
		}
		else{
			PlayerPrefs.SetInt("Sound",0);
			settingsSoundOn.SetActive(true);
			settingsSoundOff.SetActive(false);

			
			
			//update player current status
			StatsManager.update_stats("Dummy",0);
		}
	}
	
	/// <summary>
	/// Same 0/1 flip as toggleSound, but it also mutes or unmutes the music source right away.
	/// </summary>
	public void toggleMusic(){
		int toggleMusic = PlayerPrefs.GetInt("Music");
		if(toggleMusic == 0){
			PlayerPrefs.SetInt("Music",1);
			settingsMusicOn.SetActive(false);
			settingsMusicOff.SetActive(true);
			music.mute = true;
			
			//update player profile
			StatsManager.update_stats("Dummy",0);
		}
		else{
			PlayerPrefs.SetInt("Music",0);
			settingsMusicOn.SetActive(true);
			settingsMusicOff.SetActive(false);
			music.mute = false;
			
			//update player profile
			StatsManager.update_stats("Dummy",0);
		}
	}
	
	
	public void rateUs(){
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.slidegame");
	}
	
	
	public void credits(){
		Application.OpenURL("http://studio.example");
	}
	
	public void followFacebook(){
		Application.OpenURL("https://www.facebook.com/examplestudio/");
	}
	
	public void followTwitter(){
		Application.OpenURL("https://twitter.com/examplestudio");
	}
	
	public void followInstagram(){
		Application.OpenURL("https://www.instagram.com/examplestudio/");
	}
	
	public void playTutorial(){
		// Level 0 is stored before loading the "levelloader" scene, so that scene starts the
		// tutorial.
		PlayerPrefs.SetInt("currentLevel", 0);
SceneManager.LoadSceneAsync("levelloader");


	}
	
	public void resetGame(){
		// Only opens a confirmation panel through StatsManager, tagged with the action "reset";
		// nothing is erased here.
		StatsManager.ShowPanel("Reset the game?!","This will completly erase your progress and will reset game. All your IAP will be restored. Are you sure you want to proceed with reset?", true, false, true , "OK","reset");
	}
	
	
	
	//SHOP
	

	
	
	public void ShowShop(){
		
		//get currently selected skin (tummy) and trail
		selectedSkin = PlayerPrefs.GetInt("currentskin");
		selectedTrail = PlayerPrefs.GetInt("currenttrail");
		
		statistics.SetActive(false);
		
		buttonClaimDailyReward.SetActive(false);
		dialyrewardButton.SetActive(false);
		
		//initialize selected skin
		UpdateSelected(selectedSkin);
		// This highlights the trail only when the stored trail is owned; otherwise the old
		// highlight state is left as it is.
		UpdateSelectedTrail(selectedTrail);
		
		
		
		shop.SetActive(true);

		// Runs after the shop is active, so lock overlays and crystal labels match the saved
		// ownership.
		CheckBought();
		
		
	}
	
	/// <summary>
	/// Highlights the stored trail and writes it back. If the stored index is outside the array,
	/// every highlight is turned off and nothing is saved.
	/// </summary>
	public void UpdateTrails(){
		
		selectedTrail = PlayerPrefs.GetInt("currenttrail");
		for(int i = 0;i < selectedTrails.Length; i++){
			if(i == selectedTrail){
				selectedTrails[i].SetActive(true);
				
				PlayerPrefs.SetInt("currenttrail",i);
				StatsManager.update_stats("Dummy",0);
			}
			else{
				selectedTrails[i].SetActive(false);
			}
		}
		
		
		
	}
	
	public void ShowCurencyShop(){
		// Labels are refreshed first so the shop opens with the current balance.
		UpdateCurrentCrystalsAndShards();
		currencyshop.SetActive(true);
	}
	
	public void ExitCurencyShop(){
		// Re-applies the lock overlays after leaving, since a purchase may have changed what is
		// owned.
		CheckBought();
	}
	
	
	public void ShowStats(){
		settings.SetActive(false);
		shop.SetActive(false);
		
		buttonClaimDailyReward.SetActive(false);
		
		statistics.SetActive(true);
		
		dialyrewardButton.SetActive(false);
		
		
		
		
		// Social reports "Uninitialized" when no user is signed in, so the fixed name "Tummy" is
		// shown instead.
		if(Social.localUser.userName != "Uninitialized"){
			tummyNameStats.text = Social.localUser.userName;
		}else{
			tummyNameStats.text = "Tummy";
		}
		
		
		//Get Highest total score and show it
		int scoreTemp = PlayerPrefs.GetInt("Score");
		
		
		// A stored score of 0 counts as no score and shows "n/a".
		if(scoreTemp != 0){
			finalScoreStats.text = scoreTemp.ToString();
		}else{
			finalScoreStats.text = "n/a";
		}
		
		int stat_temp_plays = PlayerPrefs.GetInt ("Plays");
		stat_plays.text = stat_temp_plays.ToString();
		
		int stat_temp_wins = PlayerPrefs.GetInt ("Wins");
		stat_wins.text = stat_temp_wins.ToString();
		
		int stat_temp_deaths = PlayerPrefs.GetInt ("Deaths");
		stat_deaths.text = stat_temp_deaths.ToString();
		
		int stat_temp_crystals = PlayerPrefs.GetInt ("Crystals_total");
		stat_crystals.text = stat_temp_crystals.ToString();
		
		int stat_temp_powerup = PlayerPrefs.GetInt ("Powerups_total");
		stat_powerup.text = stat_temp_powerup.ToString();
		
		int totalStarsOnLevel = 0;
		//Extract scores for each level and add them together to get more sophisticated stats
		for(int i = 1; i < 25; i++){
			string tempKey = string.Format("Level.{0:000}.StarsCount",i);
			int stars = PlayerPrefs.GetInt(tempKey);
			if(stars != 0){
				totalStarsOnLevel++;
			}
			
		}
		stat_levels.text =  totalStarsOnLevel.ToString()+ "/24";
		
		
		
		int stat_temp_stars = PlayerPrefs.GetInt ("Stars");
		// The denominator is fixed at 72, which is three stars for each of the 24 levels.
		stat_stars.text =stat_temp_stars.ToString()+ "/72";
		
		
		//Check jump stats
		
		int stat_temp_jumps = PlayerPrefs.GetInt ("Jumps");
		stat_jumps.text = stat_temp_jumps.ToString();
		
		
		
		//Check how many tummies user bought
		int stat_temp_tummies = 0;
		for(int j = 0; j <20; j++){
			// The format {0:0} gives "ownedhero5" for j = 5, the same key that BuySkin and
			// CheckBought build by concatenation.
			string tempKey = string.Format("ownedhero{0:0}",j);
			int bought = PlayerPrefs.GetInt(tempKey);
			if(bought != 0){
				stat_temp_tummies++;
			}
			
		}
		
		//Check how many trails user bought
		int stat_temp_trails = 0;
		for(int k = 0; k < 10; k++){
			string tempKey = string.Format("ownedtrail{0:0}",k);
			int bought = PlayerPrefs.GetInt(tempKey);
			if(bought != 0){
				stat_temp_trails++;
			}
			
		}
		
		
		// The denominators 20 and 10 match the loop bounds above, not the lengths of the shop
		// arrays.
		stat_tummies.text = stat_temp_tummies.ToString() + "/20";
		stat_trails.text = stat_temp_trails.ToString() + "/10";
		
		
	}


public void ShowAchievements(){

Debug.Log("tummyLog:: ShowAchievements");
Debug.Log("tummyLog:: achoevements " + Social.localUser.userName);
	
		// Opens the platform's achievements UI; the log lines above only trace the call and the
		// user name.
		Social.ShowAchievementsUI();

}

public void ShowLeaderboard(){

Debug.Log("tummyLog:: ShowLeaderboard");
Debug.Log("tummyLog:: leaderboard " +Social.localUser.userName);

		Social.ShowLeaderboardUI();
	
}

	
	
	/// <summary>
	/// Closes settings, shop, statistics and the level-stars popup, and brings back the
	/// daily-reward buttons hidden by the Show methods.
	/// </summary>
	public void ExitScreens(){
		settings.SetActive(false);
		shop.SetActive(false);
		statistics.SetActive(false);
		
		popupLevelStars.SetActive(false);
		
		buttonClaimDailyReward.SetActive(true);
		dialyrewardButton.SetActive(true);
		
	}







	//// NEW MAP
	
	public void HideMap(){
		LevelMap.SetActive(false);
		// Turns off the camera script as well as the map, so the map camera stops processing while
		// hidden.
		MapCamera.GetComponent<MapCamera>().enabled = false;
	}




	
	
	//Trails and Tummies 
	
	
	public GameObject[] selectedSkins;
	/// <summary>
	/// Parallel arrays indexed by skin number: the selection marker, the lock overlay, the purchase
	/// animation, extra lock pieces and the buy confirmation.
	/// </summary>
	public GameObject[] ownedSkins;
	public GameObject[] showAnimationOwnedSkin;
	public GameObject[] remoweWhenownedSkins;
	public GameObject[] yesnoHero;
	
	/// <summary>
	/// Crystal price per skin index, read by BuySkin.
	/// </summary>
	public int[] heroPrices;
	
	int selectedSkin;
	int ownedHeroNumberSkin;

	
	/// <summary>
	/// Same parallel layout as the skin arrays, indexed by trail number.
	/// </summary>
	public GameObject[] selectedTrails;
	public GameObject[] ownedTrails;
	public GameObject[] showAnimationOwnedTrail;
	public GameObject[] remoweWhenownedTrail;
	public GameObject[] yesnoTrails;

	int selectedTrail;
	int ownedTrailNumber;
	
	public int[] trailPrices;
	
	
	//CANCEL ALl BUYS
	public void CancelAllBuys(){
		
		// Hides every confirmation panel and sends its animator "return", so none stays half open.
		for(int l = 0; l < yesnoHero.Length; l++){
			yesnoHero[l].SetActive(false);
			yesnoHero[l].GetComponent<Animator>().SetTrigger("return");
		}
		
		for(int m = 0; m < yesnoTrails.Length; m++){
			yesnoTrails[m].SetActive(false);
			yesnoTrails[m].GetComponent<Animator>().SetTrigger("return");
		}
		
	}
	
	
	public void UpdateYesNo(int number){
		// The click sound plays once before the loop, even when number matches no panel.
		AudioManagerObject.GetComponent<AudioManager>().ButtonClickSound();


		// Opens only the confirmation for this skin and closes the rest, so at most one skin
		// confirmation is shown at a time.
		for(int i = 0; i < yesnoHero.Length; i++){

			if(i == number){
				yesnoHero[i].SetActive(true);
				yesnoHero[i].GetComponent<Animator>().SetTrigger ("playagain");
				
			}
			else{
				yesnoHero[i].SetActive(false);
				yesnoHero[i].GetComponent<Animator>().SetTrigger("return");
			}
		}
		
		
	}
	
	
	
	/// <summary>
	/// Same as UpdateYesNo for trails, except the click sound plays only when number matches a
	/// panel.
	/// </summary>
	public void UpdateYesNoTrails(int number){

		for(int i = 0; i < yesnoTrails.Length; i++){

			if(i == number){
				yesnoTrails[i].SetActive(true);

				yesnoTrails[i].GetComponent<Animator>().SetTrigger ("playagain");
				AudioManagerObject.GetComponent<AudioManager>().ButtonClickSound();
				
			}else{
				 yesnoTrails[i].SetActive(false);
				 yesnoTrails[i].GetComponent<Animator>().SetTrigger("return");
			}
		}
	}
	
	
	//Update Selected tummy button(skin)
	public void UpdateSelected(int number){
		
		// Does not check ownership. It marks the matching index, saves it as "currentskin", syncs
		// stats and plays the selection sound; an out-of-range number clears every marker and
		// saves nothing.
		for(int i = 0; i < selectedSkins.Length; i++){
			if(i == number){
				selectedSkins[i].SetActive(true);
				
				PlayerPrefs.SetInt("currentskin",i);
				StatsManager.update_stats("Dummy",0);
				AudioManagerObject.GetComponent<AudioManager>().TummySelectedPlay();
			}
			else{
				selectedSkins[i].SetActive(false);
			}
		}
		
		
	}
	
	public void UpdateSelectedTrail(int number){
		
		// This local hides the field of the same name. The trail is only selected when its
		// "ownedtrail" key is exactly 1.
		int ownedTrailNumber = PlayerPrefs.GetInt("ownedtrail"+number);
		if(ownedTrailNumber == 1){
			for(int i = 0; i < selectedTrails.Length; i++){
				if(i == number){
					selectedTrails[i].SetActive(true);
				
					PlayerPrefs.SetInt("currenttrail",i);
					StatsManager.update_stats("Dummy",0);
					AudioManagerObject.GetComponent<AudioManager>().TummySelectedPlay();
				}
				else{
					selectedTrails[i].SetActive(false);
				}
			}
		}
		
	}
	
	
	//Check If tummy was boughts and if so, remove lock
	public void CheckBought(){

		// A value of 0 means not owned, so the lock overlay and its extra pieces show. ownedSkins
		// and remoweWhenownedSkins must be at least as long as each other.
		for(int i = 0; i < ownedSkins.Length; i++){
			ownedHeroNumberSkin = PlayerPrefs.GetInt("ownedhero"+i);
			if(ownedHeroNumberSkin == 0){
				ownedSkins[i].SetActive(true);
				remoweWhenownedSkins[i].SetActive(true);
			}else{
				ownedSkins[i].SetActive(false);
				remoweWhenownedSkins[i].SetActive(false);
				
			}
		}
		
		for(int i = 0; i < ownedTrails.Length; i++){
			ownedTrailNumber = PlayerPrefs.GetInt("ownedtrail"+i);
			if(ownedTrailNumber == 0){
				ownedTrails[i].SetActive(true);
				remoweWhenownedTrail[i].SetActive(true);
			}else{
				ownedTrails[i].SetActive(false);
				remoweWhenownedTrail[i].SetActive(false);
				
			}
		}


		// Refreshes the balance too, so callers that only re-lock still show the current balance.
		UpdateCurrentCrystalsAndShards();

	}





	public void BuySkin(int number){
		crystals = PlayerPrefs.GetInt("Crystals");
		// Affordable when the price is at most the balance. For example, a price of 500 with 800
		// crystals saves 300 and marks "ownedhero"+number as 1.
		if(heroPrices[number] <= crystals){
			PlayerPrefs.SetInt("ownedhero"+number,1);
			crystals = crystals - heroPrices[number];
			PlayerPrefs.SetInt("Crystals",crystals);


			// Enabling the animator plays the unlock animation for this skin.
			showAnimationOwnedSkin[number].GetComponent<Animator>().enabled = true;
			StatsManager.update_stats("Dummy",0);


			ownedSkins[number].SetActive(false);
			// The newly bought skin becomes the current skin right away.
			UpdateSelected(number);

			UpdateCurrentCrystalsAndShards();
			AudioManagerObject.GetComponent<AudioManager>().TummyBought();

			if (StatsManager.store_id == "google") {
				//Google Play
				StatsManager.THE_INSTANCE.OpenSavedGame(Social.localUser.id, "save");
			
			}	
				//GA Event for in game GC input
				GameAnalytics.NewResourceEvent (GAResourceFlowType.Sink, "Crystals", heroPrices[number], "Use", "CrystalsForTummy");

				GameAnalytics.NewDesignEvent("TS:tummyShop:outfit:"+number, 1f);
			
		}else{
			ShowCurencyShop();
		}
	}
	
	public void BuyTrail(int number){
		crystals = PlayerPrefs.GetInt("Crystals");
		if(trailPrices[number] <= crystals){
			// Ownership is saved before UpdateSelectedTrail runs, because that method ignores
			// trails that are not owned.
			PlayerPrefs.SetInt("ownedtrail"+number,1);
			crystals = crystals - trailPrices[number];
			PlayerPrefs.SetInt("Crystals",crystals);
			showAnimationOwnedTrail[number].GetComponent<Animator>().enabled = true;
			StatsManager.update_stats("Dummy",0);
			ownedTrails[number].SetActive(false);
			
			
			
			UpdateCurrentCrystalsAndShards();
			
			UpdateSelectedTrail(number);

			AudioManagerObject.GetComponent<AudioManager>().TummyBought();

			if (StatsManager.store_id == "google") {
				//Google Play
				StatsManager.THE_INSTANCE.OpenSavedGame(Social.localUser.id, "save");
			
			}

				//GA Event for in game GC input
				GameAnalytics.NewResourceEvent (GAResourceFlowType.Sink, "Crystals", trailPrices[number], "Use", "CrystalsForTrail");

				GameAnalytics.NewDesignEvent("TS:tummyShop:trail:"+number, 1f);
			
		}else{
			ShowCurencyShop();
		}
	}
	
	
	
	public void PowerupCount(){
		
		
		// Loads the four counts into the fields that BuyPowerUp increments, so this should run
		// before any purchase.
		magnetCount = PlayerPrefs.GetInt("Powerup_magnet");
		shieldCount = PlayerPrefs.GetInt("Powerup_shield");
		staminaCount = PlayerPrefs.GetInt("Powerup_time");
		doubleCount = PlayerPrefs.GetInt("Powerup_double");
		
		
		
		// Uses the crystals field as last loaded, without reading PlayerPrefs again.
		currentPowerUpCrystals.text = "" + crystals;
		
		
		magnetPowerupCount.text = string.Empty +  magnetCount;
		
		shieldPowerupCount.text = string.Empty + shieldCount;
		
		staminaPowerupCount.text = string.Empty + staminaCount; 
		
		doublePowerupCount.text = string.Empty + doubleCount; 
		
		
		
	}
	
	public void BuyPowerUp(string powerupname){
		// Each branch charges the matching price and saves the new count. A name that matches no
		// branch changes nothing but still writes the balance back below.
		crystals = PlayerPrefs.GetInt("Crystals");

		if(powerupname == "Powerup_magnet"){

			if(magnetPrice <= crystals){
				crystals = crystals - magnetPrice;
				// Increments the field, not a fresh PlayerPrefs read, so the saved count depends
				// on PowerupCount having run first.
				magnetCount++;
				PlayerPrefs.SetInt("Powerup_magnet",magnetCount);
				
				magnetPowerupCount.text = string.Empty +  magnetCount; 

				AudioManagerObject.GetComponent<AudioManager>().BuyMagnet();

				//GA Event for in game GC input
				GameAnalytics.NewResourceEvent (GAResourceFlowType.Sink, "Crystals", magnetPrice, "Use", "CrystalsForPowerup");


			}else{
				AudioManagerObject.GetComponent<AudioManager>().ButtonDeSelectSound();
				ShowCurencyShop();
			}

		}else if(powerupname == "Powerup_shield"){

			if(shieldPrice <= crystals){
				crystals = crystals - shieldPrice;
				shieldCount++;
				PlayerPrefs.SetInt("Powerup_shield",shieldCount);
				
				shieldPowerupCount.text = string.Empty + shieldCount;

				AudioManagerObject.GetComponent<AudioManager>().BuyShield();


				//GA Event for in game GC input
				GameAnalytics.NewResourceEvent (GAResourceFlowType.Sink, "Crystals", shieldPrice, "Use", "CrystalsForPowerup");
			}else{
				AudioManagerObject.GetComponent<AudioManager>().ButtonDeSelectSound();

				ShowCurencyShop();
			}


		}else if(powerupname == "Powerup_time"){
			
			if(staminaPrice <= crystals){
				crystals = crystals - staminaPrice;
				staminaCount++;
				PlayerPrefs.SetInt("Powerup_time",staminaCount);
				
				staminaPowerupCount.text = string.Empty + staminaCount;

				AudioManagerObject.GetComponent<AudioManager>().BuyStamina();
				//GA Event for in game GC input
				GameAnalytics.NewResourceEvent (GAResourceFlowType.Sink, "Crystals", staminaPrice, "Use", "CrystalsForPowerup");
			}else{
				AudioManagerObject.GetComponent<AudioManager>().ButtonDeSelectSound();
				ShowCurencyShop();
			}


		}else if(powerupname == "Powerup_double"){
			
			if(doublePrice <= crystals){
				crystals = crystals - doublePrice;
				doubleCount++;
				PlayerPrefs.SetInt("Powerup_double",doubleCount);
				
				doublePowerupCount.text = string.Empty + doubleCount;
				
				AudioManagerObject.GetComponent<AudioManager>().BuyDouble();

				//GA Event for in game GC input
				GameAnalytics.NewResourceEvent (GAResourceFlowType.Sink, "Crystals", doublePrice, "Use", "CrystalsForPowerup");

			}else{
				AudioManagerObject.GetComponent<AudioManager>().ButtonDeSelectSound();
				ShowCurencyShop();
			}


		}
		
		// Shared save for every branch. On a failed purchase this writes back the unchanged
		// balance read at the start.
		PlayerPrefs.SetInt("Crystals",crystals);
		currentPowerUpCrystals.text = string.Empty + crystals;	
		
	}
	
	
	
	
	
	//CURRENCY SHOP
	
	
	public void BuyInGameCurrencyFail(string name){
		
	}
	
	/// <summary>
	/// Only "noads" is handled; any other product name does nothing here.
	/// </summary>
	public void BuyInGameCurrencySuccess(string name){
		
		if(name == "noads"){
			//NO ADS
			PlayerPrefs.SetInt("noads",1);
			// Updates the button right away, then syncs the profile and, on the Google store,
			// opens the saved game.
			CheckNoAds();
			
			StatsManager.update_stats("Dummy",0);

			if (StatsManager.store_id == "google") {
			//Google Play
			StatsManager.THE_INSTANCE.OpenSavedGame(Social.localUser.id, "save");
			
			}
			
		}
		
	}




	
	public void CheckNoAds(){
		
		noads = PlayerPrefs.GetInt("noads");
		
		
		// Only ever hides the button; a value other than 1 leaves the current UI unchanged.
		if(noads == 1){
			noAds.GetComponent<Image>().enabled = false;
			noAdsbought.SetActive(true);
			
		}
	}




	
	/// <summary>
	/// The balance is saved through update_stats("Crystals", number); the labels are refreshed
	/// after that call so they read the new value.
	/// </summary>
	public void BuyCurency(int number){
		crystals = PlayerPrefs.GetInt("Crystals");
		crystals = crystals + number;

		//update crystals
		StatsManager.update_stats("Crystals",number);
		
		UpdateCurrentCrystalsAndShards();
		
		//Update all stats panels
		StatsManager.update_stats("Dummy",0);

			if (StatsManager.store_id == "google") {
			//Google Play
			StatsManager.THE_INSTANCE.OpenSavedGame(Social.localUser.id, "save");
			
			}

			//GA Event for crystal pack
			GameAnalytics.NewResourceEvent (GAResourceFlowType.Source, "Crystals", number, "Purchase", "CrystalsPack");

	}
	
	
	
	
	
	
	public void DailyRewardShards(){
		// Adds one shard through StatsManager; no label in this class shows shards.
		StatsManager.update_stats("Shards",1);
	}
	
	
	public void ClaimFreeCrystal(){
		// Unity's int Random.Range excludes the upper bound, so the reward is 1000 to 2999
		// crystals.
		rewardCrystalsNumber = UnityEngine.Random.Range(1000,3000);
		textRewardCrystal.text = rewardCrystalsNumber.ToString();
		freeCrystalsPanel.SetActive(true);
		StatsManager.update_stats("Crystals",rewardCrystalsNumber);
		// The labels refresh after update_stats adds the reward, so they show the new balance.
		UpdateCurrentCrystalsAndShards();
		GameAnalytics.NewResourceEvent (GAResourceFlowType.Source, "Crystals", rewardCrystalsNumber, "Reward", "CrystalsWon");
	}
	
	
	public void DisplayMapTutorial(){
		
		mapTutorialPanel.SetActive(true);
		
	}

	public void LoadTournamentCanvas(){

		// Passes control to StatsManager, which opens the tournament screen.
		StatsManager.THE_INSTANCE.LaunchTournamentScreen();


	}

}
