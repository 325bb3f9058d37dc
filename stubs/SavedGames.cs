// Stand-in for the saved-games cloud service: keeps the snapshot written for a user and prints its
// size.
using System.Collections.Generic;
using UnityEngine;

public static class SavedGames
{
	public static Dictionary<string, byte[]> snapshots = new Dictionary<string, byte[]> ();

	public static void CommitUpdate (string userId, string fileName, byte[] data)
	{
		snapshots [userId + "/" + fileName] = data;
		Debug.Log ("Saved game " + fileName + " for " + userId + ": " + data.Length + " bytes");
	}
}
