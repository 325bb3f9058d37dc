// Stand-in for the level-map package: CompleteLevel keeps the best stars of a level and adds any
// gain to the total; MapCamera is an empty behaviour.
using UnityEngine;

public static class LevelsMap
{
	public static void CompleteLevel (int number, int starsCount)
	{
		string key = string.Format ("Level.{0:000}.StarsCount", number);
		int best = PlayerPrefs.GetInt (key);
		if (starsCount > best)
		{
			PlayerPrefs.SetInt (key, starsCount);
			PlayerPrefs.SetInt ("Stars", PlayerPrefs.GetInt ("Stars") + starsCount - best);
		}
	}
}

public class MapCamera : MonoBehaviour
{
}
