using UnityEngine;

/// <summary>
/// Turns PlatformerInput's MoveInput into walking speed and a triggered jump into a jump.
/// </summary>
public class PlatformerMovement : MonoBehaviour
{
    public float WalkingSpeed = 5.0f;
    public float JumpVelocity = 8.0f;

    // Set by PlatformerInput each frame
    public Vector2Int MoveInput { get; set; }
    public bool JumpHeld { get; set; }

    // References
    private Rigidbody2D rb;

    // State
    private bool jumpTriggered;

    public void TriggerJump()
    {
        jumpTriggered = true;
    }

    private void FixedUpdate()
    {
        // Walk
        rb.velocity = new Vector2(MoveInput.x * WalkingSpeed, rb.velocity.y);

        // A triggered jump is used once, and lifts only a body that isn't moving up or down.
        if (jumpTriggered)
        {
            jumpTriggered = false;
            if (rb.velocity.y == 0.0f)
            {
                // Same one-step impulse as Pickup.
                rb.AddForce(rb.mass * JumpVelocity * Vector2.up / Time.fixedDeltaTime);
            }
        }
        // Letting go of jump while rising stops the rise, so a tap gives a short hop.
        else if (rb.velocity.y > 0.0f && !JumpHeld)
        {
            rb.velocity = new Vector2(rb.velocity.x, 0.0f);
        }
    }

    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }
}
