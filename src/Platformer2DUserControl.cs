/*
 * Each frame, while the level has started and is not yet completed or timed out, reads a tap or
 * click as a jump, counts the magnet down and drains stamina. One of the three level-mode methods
 * must run first to set startStamina; otherwise the timer starts at zero and the first frame ends
 * the run.
 */
using UnityEngine;

/// <summary>
/// The player's input and stamina: a tap jumps while the run is on; the stamina timer runs down in
/// scaled time and ends the run when it reaches zero.
/// </summary>
public class Platformer2DUserControl : MonoBehaviour
{
	public float StaminaTimer;
	public float normalStamina = 60f;
	public float timeAttackStamina = 30f;
	public float tournamentStamina = 45f;
	public float timeForMagnet;
	public bool magnet;
	public bool shield;
	float startStamina;
	bool timedOut;
	LevelManager levelManager;

	void Start ()
	{
		levelManager = FindObjectOfType<LevelManager> ();
	}

	public void NotTimeAttackLevel ()
	{
		startStamina = normalStamina;
		StaminaTimer = startStamina;
	}

	public void TimeAttackLevel ()
	{
		startStamina = timeAttackStamina;
		StaminaTimer = startStamina;
	}

	public void Tournamentmode ()
	{
		startStamina = tournamentStamina;
		StaminaTimer = startStamina;
	}

	void Update ()
	{
		if (!levelManager.gameStarted || levelManager.levelCompleated || timedOut) {
			return;
		}

		// A jump also needs the level's allowClicks flag.
		if (levelManager.allowClicks && (Input.GetMouseButtonDown (0) || (Input.touchCount > 0 && Input.GetTouch (0).phase == TouchPhase.Began))) {
			levelManager.playJump ();
		}

		if (magnet) {
			timeForMagnet -= Time.deltaTime;
			if (timeForMagnet <= 0) {
				magnet = false;
				levelManager.MagnetOff ();
			}
		}

		StaminaTimer -= Time.deltaTime;
		if (StaminaTimer <= 0) {
			StaminaTimer = 0;
			timedOut = true;
			levelManager.PlayerTimeOut ();
			// In tournament mode the score is fetched before the death handling.
			if (levelManager.tournamentmode) {
				levelManager.GetScore ();
			}
			levelManager.PlayerDead ();
		}
	}

	public void PowerUpActivate (int number)
	{
		// PowerUpActivate: 0 sets the magnet, 1 the shield and 3 refills stamina; 2 and any other
		// number change nothing here.
		if (number == 0) {
			magnet = true;
		} else if (number == 1) {
			shield = true;
		} else if (number == 3) {
			StaminaTimer = startStamina;
		}
	}

	public void ReviveVideo ()
	{
		StaminaTimer = startStamina;
		timedOut = false;
	}

	public int countCrystals ()
	{
		return GameObject.FindGameObjectsWithTag ("Crystal").Length;
	}
}
