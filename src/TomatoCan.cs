/*
 * A can that is launched mostly upward with a small random sideways drift and spin on its first
 * physics step. It is destroyed once it falls below y = -10.
 */
using UnityEngine;

public class TomatoCan : MonoBehaviour
{
    public float InitialPuntVelocity = 10.0f;

    // References
    private Rigidbody2D rb;

    // State
    private bool puntDone;

    private void InitialPunt()
    {
        puntDone = true;

        // Basic computation
        float dirX = Random.Range(-0.3f, 0.3f);
        float dirY = Random.Range(0.8f, 1.0f);
        // dirX within 0.3 either way and dirY from 0.8 to 1.0 keep the launch within about 21
        // degrees of vertical.
        Vector2 puntVelocity = new Vector2(dirX, dirY) * InitialPuntVelocity;

        // Dividing by the fixed step makes one physics step apply the whole velocity change.
        Vector2 puntForce = rb.mass * puntVelocity / Time.fixedDeltaTime;

        // Kaboom!
        rb.AddForce(puntForce);

        // Spin around a bit
        rb.AddTorque(Random.Range(-750f, 750f));
    }

    private void FixedUpdate()
    {
        // Punt?
        if (!puntDone) { InitialPunt(); }

        // Clean up below scene
        if (transform.position.y < - 10.0f) { Destroy(gameObject); }
    }

    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }
}
