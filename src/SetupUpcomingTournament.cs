using UnityEngine;

/// <summary>
/// Marks an upcoming tournament entry; CountDownTimer looks it up in its parents.
/// </summary>
public class SetupUpcomingTournament : MonoBehaviour
{
}
