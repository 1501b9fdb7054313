/*
 * Holds references to three UI Toolkit elements and calls an empty UpdateUI from Start.
 */
using UnityEngine;
using UnityEngine.UIElements;

public class SceneUIController : MonoBehaviour
{
    [SerializeField]
    VisualElement mainMenuUI;
    [SerializeField]
    VisualElement panelPause;
    [SerializeField]
    VisualElement panelInventory;

    void Start()
    {
        UpdateUI();
    }

    public void UpdateUI()
    {
    }
}
