/*
 * One inventory slot that toggles the shared tooltip on click: clicking the item already shown
 * hides it, and any other item replaces the content.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ItemSlotUI : MonoBehaviour, IPointerClickHandler
{
    private ItemData item;
    private ItemTooltip tooltip;

    public void Setup(ItemData newItem, ItemTooltip tooltipRef)
    {
        item = newItem;
        tooltip = tooltipRef;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicks before Setup do nothing.
        if (tooltip == null || item == null) return;

        if (tooltip.IsVisible() && tooltip.CurrentItem == item)
        {
            tooltip.Hide();
        }
        else
        {
            tooltip.Show(item.itemName, item.description, item);
        }
    }
}
