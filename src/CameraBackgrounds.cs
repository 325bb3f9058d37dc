using UnityEngine;

/// <summary>
/// Endless backgrounds: the tile furthest behind moves ahead of the other by one tile width.
/// </summary>
public class CameraBackgrounds : MonoBehaviour
{
	public Transform[] backgrounds;
	public float backgroundWidth;

	public void UpdateBackgrounds ()
	{
		Transform behind = backgrounds [0];
		Transform ahead = backgrounds [0];
		foreach (Transform background in backgrounds) {
			if (background.position.x < behind.position.x) behind = background;
			if (background.position.x > ahead.position.x) ahead = background;
		}
		behind.position = new Vector3 (ahead.position.x + backgroundWidth, behind.position.y, behind.position.z);
	}
}
