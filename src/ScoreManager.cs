using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level's crystal score and the score breakdown that LevelManager fills at the end.
/// </summary>
public class ScoreManager : MonoBehaviour
{
	public int scoreCount;
	public int starsToGive;
	public Text scoreText;
	public Text crystalsLevelScore;
	public Text powerupsLevelScore;
	public Text timeLevelScore;
	public Text skillLevelScore;
	public Text finalScore;

	public void AddScore (int points)
	{
		scoreCount += points;
		scoreText.text = "" + scoreCount;
	}

	/// <summary>
	/// Three stars when every crystal was collected, two for at least half, else one; the level's
	/// crystals are credited.
	/// </summary>
	public void FinalScore (int collected, int perLevel)
	{
		if (collected >= perLevel) {
			starsToGive = 3;
		} else if (collected * 2 >= perLevel) {
			starsToGive = 2;
		} else {
			starsToGive = 1;
		}
		StatsManager.update_stats ("Crystals", scoreCount);
	}

	public void TutorialFinalScore ()
	{
		starsToGive = 3;
		StatsManager.update_stats ("Crystals", scoreCount);
	}
}
