using UnityEngine;

/// <summary>
/// Marks a live tournament entry; CountDownTimer looks it up in its parents.
/// </summary>
public class SetupTournament : MonoBehaviour
{
}
