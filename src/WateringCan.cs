/*
 * Waters a vine while the player holds the can and the can's trigger overlaps a collider tagged
 * Vine. Trigger enter and exit, acting only while the inventory item is the watering can, set the
 * watering flag and the target vine. FixedUpdate then refills that vine on every physics step, and
 * Update swaps the can sprite and shows or hides the water to match. StopWateringOnDrop clears the
 * flag from outside.
 */
using UnityEngine;

public class WateringCan : MonoBehaviour
{
    public Sprite IdleSprite;
    public Sprite WateringSprite;
    public SpriteRenderer CanRend;
    public SpriteRenderer WaterRend;

    PlayerInventory inv;
    bool watering;
    Vine wateredVine;

    public void StopWateringOnDrop()
    {
        watering = false;
    }

    public void OnTriggerEnter2D(Collider2D collider)
    {
        // Overlaps are ignored unless the held item is the watering can.
        if (inv.Item != PlayerInventory.PlayerItem.WateringCan)
        {
            return;
        }
        if (collider.gameObject.CompareTag("Vine"))
        {
            watering = true;
            wateredVine = collider.gameObject.GetComponent<Vine>();
        }
    }

    public void OnTriggerExit2D(Collider2D collider)
    {
        if (inv.Item != PlayerInventory.PlayerItem.WateringCan)
        {
            return;
        }
        if (collider.gameObject.CompareTag("Vine"))
        {
            watering = false;
            wateredVine = null;
        }
    }

    void FixedUpdate()
    {
        if (watering)
        {
            // TakeWater sets water to full, so a watered vine stays at capacity.
            wateredVine.TakeWater();
        }
    }

    void Update()
    {
        if (watering)
        {
            CanRend.sprite = WateringSprite;
            WaterRend.enabled = true;
        }
        else
        {
            CanRend.sprite = IdleSprite;
            WaterRend.enabled = false;
        }
    }

    void Start()
    {
        // PlayerInventory must be on the same GameObject as the can.
        inv = GetComponent<PlayerInventory>();
    }
}
