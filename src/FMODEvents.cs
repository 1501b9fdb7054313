using UnityEngine;
using FMODUnity;

/// <summary>
/// The FMOD events the game plays; the paths are set in the scene.
/// </summary>
public class FMODEvents : MonoBehaviour
{
    [field: Header("Music")]
    [field: SerializeField] public EventReference music { get; private set; }

    [field: Header("Player SFX")]
    [field: SerializeField] public EventReference damage { get; private set; }
    [field: SerializeField] public EventReference footsteps { get; private set; }
    [field: SerializeField] public EventReference death { get; private set; }
    [field: SerializeField] public EventReference boxBreak { get; private set; }

    [field: Header("UI SFX")]
    [field: SerializeField] public EventReference pause { get; private set; }
    [field: SerializeField] public EventReference inventoryOpen { get; private set; }
    [field: SerializeField] public EventReference inventoryClose { get; private set; }
    [field: SerializeField] public EventReference buttonClick { get; private set; }
    [field: SerializeField] public EventReference buttonHover { get; private set; }

    public static FMODEvents instance { get; private set; }

    private void Awake()
    {
        // The first instance is kept; a copy from a later scene load is destroyed with its object.
        if (instance != null && instance != this)
        {
            return;
        }
        instance = this;
    }
}
