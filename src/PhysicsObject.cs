using UnityEngine;

/// <summary>
/// Moves its object each frame by the velocity that ComputeVelocity asks for.
/// </summary>
public class PhysicsObject : MonoBehaviour
{
	public Vector2 targetVelocity;

	protected virtual void ComputeVelocity ()
	{
	}

	void Update ()
	{
		targetVelocity = Vector2.zero;
		ComputeVelocity ();
		transform.position = transform.position + (Vector3)(targetVelocity * Time.deltaTime);
	}
}
