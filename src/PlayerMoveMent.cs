/*
 * Sets a constant rightward target velocity for a physics-driven object by overriding
 * ComputeVelocity.
 */
using UnityEngine;

public class PlayerMoveMent : PhysicsObject {
    private PhysicsObject physics;
    private Animator animator;
    public float maxSpeed = 10;

    // Use this for initialization
    void Start () {
        physics = GetComponent<PhysicsObject>();
    }
    protected override void ComputeVelocity()
        {
            Vector2 move = Vector2.zero;
            move.x = 1;

            // With x fixed at 1 and maxSpeed 10, targetVelocity becomes (10, 0).
            targetVelocity = move * maxSpeed;
        }
}
