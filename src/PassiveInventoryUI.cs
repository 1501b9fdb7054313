/*
 * Mirrors the inventory as slot objects under slotParent and rebuilds all of them whenever the
 * inventory reports a change. It listens only while enabled, so changes made while disabled appear
 * only after the next change once it is enabled again.
 */
using System.Collections.Generic;
using UnityEngine;

public class PassiveInventoryUI : MonoBehaviour
{
    [SerializeField] private InventoryManager inventory;
    [SerializeField] private ItemSlotUI slotPrefab;
    [SerializeField] private Transform slotParent;
    [SerializeField] private ItemTooltip tooltip;

    private readonly List<ItemSlotUI> slots = new List<ItemSlotUI>();

    private void OnEnable()
    {
        if (inventory != null) inventory.onInventoryChanged += Refresh;
    }

    private void OnDisable()
    {
        if (inventory != null) inventory.onInventoryChanged -= Refresh;
    }

    /// <summary>
    /// Rebuilds one slot per item, in pickup order; each slot is named after its item.
    /// </summary>
    private void Refresh()
    {
        // Destroy is deferred, so old slots stay in place until the frame ends, alongside the new
        // ones.
        foreach (ItemSlotUI slot in slots) Destroy(slot.gameObject);
        slots.Clear();

        foreach (ItemData item in inventory.items)
        {
            ItemSlotUI slot = Instantiate(slotPrefab, slotParent);
            slot.name = item.itemName;
            slot.Setup(item, tooltip);
            slots.Add(slot);
        }
    }

    public void Update()
    {
        Debug.Log("PassiveInventoryUI Update");
    }

}
