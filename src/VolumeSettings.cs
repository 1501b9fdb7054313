/*
 * Keeps two UI sliders, the saved PlayerPrefs values and the AudioMixer's exposed music and SFX
 * parameters in step. OnEnable and Start load the saved 0 to 1 values (default 1) into the sliders
 * while listeners are detached; Start then also pushes them to the mixer once. After that, each
 * slider change is converted to decibels, sent to the mixer and saved.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class VolumeSettings : MonoBehaviour
{
    [SerializeField] private AudioMixer audioMixer;
    [SerializeField] private Slider musicSlider;
    [SerializeField] private Slider sfxSlider;

    private void OnEnable()
    {
        // On first activation Unity calls OnEnable before Start, so both run. A later re-enable
        // runs only OnEnable, which refreshes the sliders but leaves the mixer as it was.
        float musicValue = PlayerPrefs.GetFloat("Music_Player", 1f);
        float sfxValue = PlayerPrefs.GetFloat("SFX_Player", 1f);

        // REMOVE LISTENERS FIRST (before setting values)
        musicSlider.onValueChanged.RemoveListener(ApplyMusicVolume);
        // Removing a listener that was never added does nothing, and removing before adding keeps
        // repeated enables from stacking duplicate listeners.
        sfxSlider.onValueChanged.RemoveListener(ApplySFXVolume);

        // Now safe to set values without triggering events
        musicSlider.value = musicValue;
        sfxSlider.value = sfxValue;

        // RE-ADD LISTENERS
        musicSlider.onValueChanged.AddListener(ApplyMusicVolume);
        sfxSlider.onValueChanged.AddListener(ApplySFXVolume);
    }

    private void Start()
    {
        float musicValue = PlayerPrefs.GetFloat("Music_Player", 1f);
        float sfxValue = PlayerPrefs.GetFloat("SFX_Player", 1f);

        // Remove listeners
        musicSlider.onValueChanged.RemoveListener(ApplyMusicVolume);
        sfxSlider.onValueChanged.RemoveListener(ApplySFXVolume);

        // Set UI values
        musicSlider.value = musicValue;
        sfxSlider.value = sfxValue;

        // Apply ONCE manually
        ApplyMusicVolume(musicValue);
        ApplySFXVolume(sfxValue);

        // Re-add listeners
        musicSlider.onValueChanged.AddListener(ApplyMusicVolume);
        sfxSlider.onValueChanged.AddListener(ApplySFXVolume);
    }

    private void ApplyMusicVolume(float value)
    {
        // Converts the linear slider value to decibels with 20·log10: 1 gives 0 dB, 0.5 about -6
        // dB, 0.1 gives -20 dB. Values at or below 0.0001 map to -80 dB, which also covers 0,
        // whose logarithm is negative infinity.
        float dB = value <= 0.0001f ? -80f : Mathf.Log10(value) * 20f;
        // The exposed mixer parameter and the PlayerPrefs key share the name Music_Player.
        audioMixer.SetFloat("Music_Player", dB);

        PlayerPrefs.SetFloat("Music_Player", value);
        PlayerPrefs.Save();
    }

    private void ApplySFXVolume(float value)
    {
        // Saves before setting the mixer, the reverse of the music order; both end in the same
        // state.
        PlayerPrefs.SetFloat("SFX_Player", value);
        PlayerPrefs.Save();

        float dB = value <= 0.0001f ? -80f : Mathf.Log10(value) * 20f;
        audioMixer.SetFloat("SFX_Player", dB);
    }
}
