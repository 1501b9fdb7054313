/*
 * Provides an extension that runs a callback whenever the pointer enters a UI Toolkit element. It
 * also defines a component that stores which of four volume channels it stands for.
 */
using UnityEngine;
using FMODUnity;
using UnityEngine.UIElements;

public static class UIToolkitAudioBinding
{
    /// <summary>
    /// Binds hover sound for all VisualElements
    /// </summary>

    public static void BindHoverSound(this VisualElement ve, System.Action play)
    {
        // Each call registers another callback, so binding the same element twice plays the sound
        // twice.
        ve.RegisterCallback<PointerEnterEvent>(_ => play());
    }
}

public class VolumeControls : MonoBehaviour
{
    private enum VolumeType
    {
        MASTER, MUSIC, AMBIENCE, SFX
    }

    [Header("Type")]
    [SerializeField] private VolumeType volumeType;
}
