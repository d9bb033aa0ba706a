using UnityEngine;

/// <summary>
/// Holds at most one tomato. It gathers one by touching a "Tomato"-tagged object while the player
/// carries the basket, and empties it into a "Canning" trigger.
/// </summary>
public class Basket : MonoBehaviour
{
    // References
    public ScrambleKit.FXTrigger UseBasketFX;
    public Sprite EmptySprite;
    public Sprite FullSprite;
    public SpriteRenderer BasketRend;
    public Transform LooseTomatoPrefab;

    // Members
    private PlayerInventory inv;
    private bool full;
    private float lastCanTime;

    private void Start()
    {
        inv = GetComponent<PlayerInventory>();
    }

    public void DropTomato()
    {
        // An empty basket has nothing to drop.
        if (!full) { return; }

        full = false;

        // Drops the tomato one unit toward the middle: at x = 3 it lands at x = 2, at x = -3 at x
        // = -2. At x = 0 Mathf.Sign gives 1, so it goes left.
        float xAxis = -1.0f * Mathf.Sign(transform.position.x);
        Instantiate(LooseTomatoPrefab, transform.position + xAxis * Vector3.right + Vector3.up, Quaternion.identity);
    }

    // Trigger for when the basket bumps into things
    public void OnCollisionEnter2D(Collision2D collision)
    {
        CheckTomatoPickup( collision );
    }

    // Trigger for when the basket bumps into things
    public void OnCollisionStay2D(Collision2D collision)
    {
        // Stay also checks, so a tomato already touching when the basket is picked up or emptied
        // still gets gathered.
        CheckTomatoPickup( collision );
    }

    private void CheckTomatoPickup(Collision2D collision)
    {
        // Can we pick up tomatoes?
        if (inv.Item != PlayerInventory.PlayerItem.Basket || full) { return; }

        // Have we bumped into a tomato?
        if (collision.gameObject.CompareTag("Tomato"))
        {
            // Get the tomato!
            full = true;
            UseBasketFX.Trigger(transform);
            Destroy(collision.gameObject);
        }
    }

    // Trigger for when this stays inside another trigger (like a Canner)
    public void OnTriggerStay2D(Collider2D collider)
    {
        // Can we put tomatoes in this thing?
        if (inv.Item != PlayerInventory.PlayerItem.Basket || !full || GetGameOver()) { return; }

        // Is it the Canner?  And is it an appropriate amount of time since the last time?
        if (collider.gameObject.CompareTag("Canning") && Time.fixedTime > lastCanTime + 0.35f)
        {
            // Can it!
            collider.gameObject.GetComponent<Canner>().CanTomato();
            // Standing inside the canner, a new tomato is canned only 0.35 s of fixed time after
            // the last one.
            full = false;
            lastCanTime = Time.fixedTime;
        }
    }

    // Trigger for when this enters another trigger (like a Canner)
    public void OnTriggerEnter2D(Collider2D collider)
    {
        // Can we put tomatoes in this thing?
        if (inv.Item != PlayerInventory.PlayerItem.Basket || !full || GetGameOver()) { return; }

        // Is it the Canner?
        if (collider.gameObject.CompareTag("Canning"))
        {
            // Can it!
            collider.gameObject.GetComponent<Canner>().CanTomato();
            full = false;
            // Recording the time here makes the Stay handler wait 0.35 s after a can on entry.
            lastCanTime = Time.fixedTime;
        }
    }

    /// <summary>
    /// Without a Score the season is never over, so canning still works.
    /// </summary>
    private static bool GetGameOver()
    {
        // Have we reached the end of the season?
        return Score.instance != null && Score.instance.GameOver;
    }

    private void Update()
    {
        // Update appearance
        if (full)
        {
            BasketRend.sprite = FullSprite;
        }
        else
        {
            BasketRend.sprite = EmptySprite;
        }
    }
}
