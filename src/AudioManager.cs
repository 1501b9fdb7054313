/*
 * Keeps four FMOD bus volumes and one looping music event for the whole game. Awake keeps the
 * first instance alive across scene loads, destroys later copies and reads the saved volumes;
 * Update pushes the four fields to their buses every frame; SaveVolumeSettings writes them back to
 * PlayerPrefs.
 */
using UnityEngine;
using FMOD.Studio;
using FMODUnity;

/// <summary>
/// Plays the game's sounds through FMOD, runs the one looping music event and keeps the four bus
/// volumes, which are saved in PlayerPrefs.
/// </summary>
public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Each value is replaced in Awake by the saved one, which also falls back to 1 when no saved
    /// value exists.
    /// </summary>
    [Header("Volume")]
    [Range(0, 1)] public float masterVolume = 1;
    [Range(0, 1)] public float musicVolume = 1;
    [Range(0, 1)] public float ambienceVolume = 1;
    [Range(0, 1)] public float sfxVolume = 1;

    private Bus masterBus;
    private Bus musicBus;
    private Bus ambienceBus;
    private Bus sfxBus;

    private EventInstance musicEventInstance;

    public static AudioManager instance { get; private set; }

    private void Awake()
    {
        // Persistent singleton: the first instance wins, as with UIManager.
        if (instance != null && instance != this)
        {
            // A destroyed duplicate returns before reading prefs or buses, so only the surviving
            // instance touches them.
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);

        masterVolume = PlayerPrefs.GetFloat("MasterVolume", 1f);
        musicVolume = PlayerPrefs.GetFloat("MusicVolume", 1f);
        ambienceVolume = PlayerPrefs.GetFloat("AmbienceVolume", 1f);
        sfxVolume = PlayerPrefs.GetFloat("SFXVolume", 1f);

        // bus:/ is FMOD's path for the master bus.
        masterBus = RuntimeManager.GetBus("bus:/");
        musicBus = RuntimeManager.GetBus("bus:/Music");
        ambienceBus = RuntimeManager.GetBus("bus:/Ambience");
        sfxBus = RuntimeManager.GetBus("bus:/SFX");
    }

    private void Start()
    {
        // In Start, so FMODEvents has had its Awake.
        musicEventInstance = RuntimeManager.CreateInstance(FMODEvents.instance.music);
        musicEventInstance.start();
    }

    private void Update()
    {
        // Because volumes are set every frame, changing the public fields from a slider or the
        // inspector is enough; no other call is needed.
        masterBus.setVolume(masterVolume);
        musicBus.setVolume(musicVolume);
        ambienceBus.setVolume(ambienceVolume);
        sfxBus.setVolume(sfxVolume);
    }

    public void SaveVolumeSettings()
    {
        PlayerPrefs.SetFloat("MasterVolume", masterVolume);
        PlayerPrefs.SetFloat("MusicVolume", musicVolume);
        PlayerPrefs.SetFloat("AmbienceVolume", ambienceVolume);
        PlayerPrefs.SetFloat("SFXVolume", sfxVolume);
        PlayerPrefs.Save();
    }

    public void PlayOneShot(EventReference sound, Vector3 worldPos)
    {
        RuntimeManager.PlayOneShot(sound, worldPos);
    }

    public void SetSceneMusic(SceneMusic music)
    {
        // The enum's numeric value becomes the scene parameter of the single music instance
        // created in Start.
        musicEventInstance.setParameterByName("scene", (float)music);
    }
}
