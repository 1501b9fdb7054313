/*
 * Holds picked-up items in pickup order, duplicates included, and raises onInventoryChanged after
 * each addition so listeners can rebuild.
 */
using System.Collections.Generic;
using UnityEngine;

public class InventoryManager : MonoBehaviour
{
    public List<ItemData> items = new();

    public delegate void OnInventoryChanged();
    public event OnInventoryChanged onInventoryChanged;

    public void AddItem(ItemData item)
    {
        items.Add(item);
        Debug.Log("Picked up: " + item.itemName);
        onInventoryChanged?.Invoke(); // notify UI to refresh
    }
}
