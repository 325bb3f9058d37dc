/*
 * Serializable holder of a tournament's match limits, prize ids, rank range, entry flags and score
 * type, with no logic.
 */
using UnityEngine;

[System.Serializable]
public class AmazonTournamentClass
{
    public int playersPerMatch;
    public int playerAttemptsPerMatch;
    public int matchesPerPlayer;
    public string prizeIds;
    public int rankFrom;
    public int rankTo;
    public bool canEnter;
    public bool hasAccessKey;
    public string scoreType;
}
