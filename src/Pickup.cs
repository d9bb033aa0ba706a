/*
 * A pickup that is punted up and to a random side on its first physics step. It shows a delay
 * sprite until its pickup delay passes. After that, touching a Player gives its item to that
 * player's inventory, and the pickup destroys itself.
 */
using UnityEngine;

public class Pickup : MonoBehaviour
{
    // Sprites
    public ScrambleKit.FXTrigger PickupFX;
    public PlayerInventory.PlayerItem Item;
    public float InitialPickupDelayTimeSec = 0.7f;
    public float InitialPuntVelocity = 6.0f;
    public bool SkipInitialPunt;
    public Sprite DelaySprite;
    public Sprite ReadySprite;

    // Members
    private float delayUntil;

    // References
    private Rigidbody2D rb;
    private SpriteRenderer rend;

    // State
    private bool puntDone;
    private bool pickedup;


    // Called when pickups land on o.j.
    public void OnCollisionEnter2D(Collision2D collision)
    {
        // Don't allow pickups just after spawn
        if (Time.time < delayUntil || pickedup) { return; }

        // Check player
        if (collision.gameObject.CompareTag("Player"))
        {
            // Anything tagged Player is assumed to carry a PlayerInventory, since GetPickedUp
            // calls PickupItem on it directly.
            GetPickedUp(collision.gameObject.GetComponent<PlayerInventory>());
        }
    }

    private void GetPickedUp(PlayerInventory player)
    {
        PickupFX.Trigger(transform);
        // Destroy takes effect at the end of the frame, so this flag stops a second collision in
        // the same frame from giving the item twice.
        pickedup = true;
        player.PickupItem(Item);
        Destroy(gameObject);
    }

    private void Update()
    {
        // Set appearance
        if (Time.time < delayUntil)
        {
            rend.sprite = DelaySprite;
        }
        else
        {
            rend.sprite = ReadySprite;
        }
    }

    private void FixedUpdate()
    {
        // Punt?
        if (!puntDone) { InitialPunt(); }
    }

    private void InitialPunt()
    {
        puntDone = true;

        // Basic computation
        float dirX = UnityEngine.Random.Range(0.7f, 1.0f) * (UnityEngine.Random.Range(0.0f, 1.0f) > 0.5f ? 1.0f : -1.0f);
        float dirY = UnityEngine.Random.Range(0.7f, 1.0f);
        // dirX has a size of 0.7 to 1.0 with a random sign, and dirY is 0.7 to 1.0. The punt
        // therefore always rises at roughly 35 to 55 degrees from horizontal before it is scaled
        // by InitialPuntVelocity.
        Vector2 puntVelocity = new Vector2(dirX, dirY) * InitialPuntVelocity;

        // Mass times velocity over the fixed step is the force that gives the whole velocity
        // change in one physics step. For example, mass 1, speed 6 and a step of 0.02 give 300.
        Vector2 puntForce = rb.mass * puntVelocity / Time.fixedDeltaTime;

        // Kaboom!
        rb.AddForce(puntForce);
    }

    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        rend = GetComponent<SpriteRenderer>();
        // The delay is measured from Start, so Update shows DelaySprite until then.
        delayUntil = Time.time + InitialPickupDelayTimeSec;

        if (SkipInitialPunt)
        {
            puntDone = true;
        }
    }
}
