using UnityEngine;

public class ItemPickup : MonoBehaviour
{
    public ItemData itemData;
    private bool taken;

    /// <summary>
    /// Any collider whose own object has an InventoryManager collects the item, once, and the
    /// pickup is then destroyed.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        Debug.Log("Something entered trigger: " + other.name);

        InventoryManager inventory = other.GetComponent<InventoryManager>();
        if (inventory != null && !taken)
        {
            // Destroy is deferred, so the flag keeps a second trigger in the same frame out.
            taken = true;
            inventory.AddItem(itemData);
            Destroy(gameObject);
        }
    }
}
