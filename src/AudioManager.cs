/*
 * Gives scenes and scripts one named method per sound, each passing its own clip field to Play; in
 * the test scenes Fill gives every clip left null a placeholder named after its field.
 */
using UnityEngine;

/// <summary>
/// The game's sounds: each method plays its own clip once on this object's AudioSource, only while
/// the Sound setting is on (PlayerPrefs "Sound" is 0).
/// </summary>
public class AudioManager : MonoBehaviour
{
	public AudioClip buttonClickSound, buttonDeSelectSound, tummySelected, tummyBought;
	public AudioClip buyMagnet, buyShield, buyStamina, buyDouble;
	public AudioClip jump, doubleJump, jumpPad, speedDown, speedUp, sliding;
	public AudioClip enterWatter, outOfWatter, outOfIceWatter;
	public AudioClip startYiha, levelCompleted, die, checkPoint;
	public AudioClip activateMagnet, activateShield, activateDouble, activateStamina;

	/// <summary>
	/// Play fetches the AudioSource on each call, so the object must carry one; PlayOneShot lets
	/// overlapping sounds play without cutting each other off.
	/// </summary>
	void Play (AudioClip clip)
	{
		// Any nonzero "Sound" value silences every sound, so 1 turns sound off.
		if (PlayerPrefs.GetInt ("Sound") == 0) {
			GetComponent<AudioSource> ().PlayOneShot (clip);
		}
	}

	public void ButtonClickSound () { Play (buttonClickSound); }
	public void ButtonDeSelectSound () { Play (buttonDeSelectSound); }
	public void TummySelectedPlay () { Play (tummySelected); }
	public void TummyBought () { Play (tummyBought); }
	public void BuyMagnet () { Play (buyMagnet); }
	public void BuyShield () { Play (buyShield); }
	public void BuyStamina () { Play (buyStamina); }
	public void BuyDouble () { Play (buyDouble); }
	public void Jump () { Play (jump); }
	public void DoubleJump () { Play (doubleJump); }
	public void JumpPad () { Play (jumpPad); }
	public void SpeedDown () { Play (speedDown); }
	public void PlaySpeedUpAudio () { Play (speedUp); }
	public void PlaySlidingAudio () { Play (sliding); }
	public void EnterWatter () { Play (enterWatter); }
	public void OutOfWatter () { Play (outOfWatter); }
	public void OutOfIceWatter () { Play (outOfIceWatter); }
	public void StartYiha () { Play (startYiha); }
	public void LevelCompleted () { Play (levelCompleted); }
	public void playDie () { Play (die); }
	public void CheckPoint () { Play (checkPoint); }
	public void ActivateMagnet () { Play (activateMagnet); }
	public void ActivateShield () { Play (activateShield); }
	public void ActivateDouble () { Play (activateDouble); }
	public void ActivateStamina () { Play (activateStamina); }
}
