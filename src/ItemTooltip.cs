using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemTooltip : MonoBehaviour
{
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI descriptionText;

    public ScrollRect descriptionScrollRect;
    public float maxWidth = 200f;

    private LayoutElement layoutElement;

    public ItemData CurrentItem { get; private set; } // store what item the tooltip belongs to

    private void Awake()
    {
        layoutElement = GetComponent<LayoutElement>();
        // Starts hidden, so this object deactivates itself in Awake.
        Hide();
    }

    public void Show(string itemName, string description, ItemData item)
    {
        // Activate first, because layout rebuilding runs only on active objects.
        gameObject.SetActive(true);

        nameText.text = itemName;
        descriptionText.text = description;
        CurrentItem = item;

        // Rebuilds immediately, with the earlier cap cleared, so the width measured below reflects
        // the new text.
        if (layoutElement != null)
            layoutElement.preferredWidth = -1f;
        LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());

        if (layoutElement != null)
        {
            float preferredWidth = GetComponent<RectTransform>().rect.width;
            // Example: measured width 260 with maxWidth 200 gives 200.
            layoutElement.preferredWidth = Mathf.Min(preferredWidth, maxWidth); //limits preferred width
        }

        if (descriptionScrollRect != null)
        {
            // The canvas is updated before and after so the scroll position applies to the new
            // content size.
            Canvas.ForceUpdateCanvases();
            descriptionScrollRect.verticalNormalizedPosition = 1f; //scorll desc to top when tool tip is shown
            Canvas.ForceUpdateCanvases();
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        CurrentItem = null; // clears selection
    }

    public bool IsVisible()
    {
        return gameObject.activeSelf;
    }
}
