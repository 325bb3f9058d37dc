/*
 * Plays each pickup clip through this object's AudioSource when sound is on; the magnet clip is
 * set as the source's own clip so that Stop can end it.
 */
using UnityEngine;

/// <summary>
/// Pickup sounds, by the AudioManager's rule; the magnet sound plays until MagnetOff.
/// </summary>
public class PickupManager : MonoBehaviour
{
	public AudioClip staminaPickup;
	public AudioClip magnetOn;
	public AudioClip shieldPickup;

	bool SoundOn ()
	{
		// A missing "Sound" key reads as 0, so sound counts as on until the key is set.
		return PlayerPrefs.GetInt ("Sound") == 0;
	}

	public void StaminaPickup ()
	{
		if (SoundOn ()) GetComponent<AudioSource> ().PlayOneShot (staminaPickup);
	}

	public void MagnetOn ()
	{
		if (SoundOn ()) {
			GetComponent<AudioSource> ().clip = magnetOn;
			GetComponent<AudioSource> ().Play ();
		}
	}

	public void ShieldPickup ()
	{
		if (SoundOn ()) GetComponent<AudioSource> ().PlayOneShot (shieldPickup);
	}

	public void MagnetOff ()
	{
		// Runs even with sound off, so a magnet clip started earlier still stops.
		GetComponent<AudioSource> ().Stop ();
	}
}
