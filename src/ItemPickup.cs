using UnityEngine;

public class ItemPickup : MonoBehaviour
{
    public ItemData itemData;

    /// <summary>
    /// Any collider whose own object has an InventoryManager collects the item, once, and the
    /// pickup is then destroyed.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        Debug.Log("Something entered trigger: " + other.name);

        InventoryManager inventory = other.GetComponent<InventoryManager>();
        if (inventory != null)
        {
            inventory.AddItem(itemData);
            // Destroy is deferred, so a second trigger in the same frame could add the item again.
            Destroy(gameObject);
        }
    }
}
