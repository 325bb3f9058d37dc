using UnityEngine;

/// <summary>
/// The player's run: each frame it moves right by m_MaxSpeed.
/// </summary>
public class PlatformerCharacter2D : MonoBehaviour
{
	public float m_MaxSpeed;

	void Update ()
	{
		transform.position = transform.position + Vector3.right * (m_MaxSpeed * Time.deltaTime);
	}
}
