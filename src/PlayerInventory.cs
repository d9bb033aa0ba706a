/*
 * Tracks the single item the player carries and swaps it when a new one is picked up. PickupItem
 * records the new item, then drops the old one. Dropping hides the old item's sprite, spawns its
 * pickup prefab one unit above the player, and tells the Basket or WateringCan component to let go
 * of its contents. Finally the new item's sprite is shown.
 */
using UnityEngine;

public class PlayerInventory : MonoBehaviour
{
    // Items that can be picked up
    public enum PlayerItem
    {
        None,
        Basket,
        WateringCan
    }

    // What does the player have?
    public PlayerItem Item { get; private set; }

    // References
    public Transform BasketPickupPrefab;
    public Transform WateringCanPickupPrefab;
    public SpriteRenderer BasketRend;
    public SpriteRenderer WateringCanRend;
    private Basket basket;
    private WateringCan can;

    public void PickupItem(PlayerItem newItem)
    {
        PlayerItem oldItem = Item;

        // If the player picks up the kind of item already held, the old one is still dropped as a
        // new pickup. The same renderer is then enabled again, so the player keeps holding that
        // kind.
        Item = newItem;

        DropItem(oldItem);

        // Show the picked up item
        if (Item == PlayerItem.Basket)
        {
            BasketRend.enabled = true;
        }
        else if (Item == PlayerItem.WateringCan)
        {
            WateringCanRend.enabled = true;
        }
    }

    private void DropItem(PlayerItem droppingItem)
    {
        // Anything to do?
        if (droppingItem == PlayerItem.None) { return; }

        // Drop a basket or watering can pickup thing
        if (droppingItem == PlayerItem.Basket)
        {
            BasketRend.enabled = false;
            Instantiate(BasketPickupPrefab, transform.position + Vector3.up, Quaternion.identity);
            // This spawns a loose tomato only if the basket was full.
            basket.DropTomato();
        } else if (droppingItem == PlayerItem.WateringCan)
        {
            WateringCanRend.enabled = false;
            Instantiate(WateringCanPickupPrefab, transform.position + Vector3.up, Quaternion.identity);
            can.StopWateringOnDrop();
        }
    }

    private void Start()
    {
        // Both components are looked up on the player itself, and DropItem calls them without a
        // check.
        basket = GetComponent<Basket>();
        can = GetComponent<WateringCan>();
    }
}
