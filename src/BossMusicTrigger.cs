/*
 * Reacts to the player entering a trigger by switching the scene music to the boss track, and
 * exposes two calls for the start and end of a fight. Starting a fight brightens the player's
 * sprites; ending it switches music back to the dungeon track, fades the global volume's
 * saturation from fully desaturated to normal, and returns the sprites to white. Every fade is a
 * coroutine that steps once per frame over saturationTransitionDuration, and the sprite fades run
 * as separate child coroutines on this component. The music switch and the visual fades share
 * nothing but that duration, so callers choose when each happens.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using System.Collections;
using System.Collections.Generic;

public class BossMusicTrigger : MonoBehaviour
{
    [Header("Music Settings")]
    [SerializeField] private SceneMusic bossMusic = SceneMusic.BOSS_PAINTER;
    [SerializeField] private bool triggerOnce = true; // Only trigger once per level

    [Header("Post Processing")]
    [SerializeField] private float saturationTransitionDuration = 2f;

    /// <summary>
    /// Set only after the music really switched, so a missing AudioManager leaves the trigger able
    /// to fire again on a later entry.
    /// </summary>
    private bool hasTriggered = false;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("player")) return;
        // The tag test comes first, so non-player colliders never consume the one-shot trigger.
        if (hasTriggered && triggerOnce) return;

        if (AudioManager.instance != null)
        {
            Debug.Log("[BossMusicTrigger] Player entered boss area - switching to boss music!");
            AudioManager.instance.SetSceneMusic(bossMusic);
            hasTriggered = true;
        }
        else
        {
            Debug.LogWarning("[BossMusicTrigger] AudioManager instance not found!");
        }
    }

    public void BossFightEnded()
    {
        // Revert to dungeon music when boss is defeated
        if (AudioManager.instance != null)
        {
            Debug.Log("[BossMusicTrigger] Boss fight ended - switching back to dungeon music!");
            AudioManager.instance.SetSceneMusic(SceneMusic.DUNGEON);
        }
        
        // Animate saturation back to normal (-100 -> 0)
        StartCoroutine(AnimateSaturation());
        
        // Restore player bullet colors
        StartCoroutine(RestorePlayerBulletColors());
    }

    public void BossFightStarted()
    {
        // Boost player bullet colors when the boss fight starts
        StartCoroutine(BoostPlayerBulletColors());
    }

    /// <summary>
    /// Looks up the volume by object name each time it runs and quits with a warning if the object,
    /// its Volume or a ColorAdjustments override is missing.
    /// </summary>
    private IEnumerator AnimateSaturation()
    {
        // Find the GlobalVolume
        GameObject volumeObj = GameObject.Find("GlobalVolume");
        Volume volume = volumeObj != null ? volumeObj.GetComponent<Volume>() : null;
        if (volume == null)
        {
            Debug.LogWarning("[BossMusicTrigger] GlobalVolume not found!");
            yield break;
        }

        if (!volume.profile.TryGet(out ColorAdjustments colorAdjustments))
        {
            Debug.LogWarning("[BossMusicTrigger] ColorAdjustments not found in Volume profile!");
            yield break;
        }

        Debug.Log("[BossMusicTrigger] Animating saturation from -100 to 0");

        float elapsed = 0f;
        // The start is fixed at -100 rather than read from the override, so the fade always begins
        // fully desaturated whatever the current value is.
        float startSaturation = -100f;
        float targetSaturation = 0f;

        // Animate saturation
        while (elapsed < saturationTransitionDuration)
        {
            elapsed += Time.deltaTime;
            // With a 2 second duration, after 1 second t is 0.5 and saturation is -50; Mathf.Lerp
            // clamps t, so an overshooting last frame cannot pass 0.
            float t = elapsed / saturationTransitionDuration;
            
            // Use smooth interpolation
            float currentSaturation = Mathf.Lerp(startSaturation, targetSaturation, t);
            colorAdjustments.saturation.value = currentSaturation;

            yield return null;
        }

        // Ensure final value is set
        colorAdjustments.saturation.value = targetSaturation;
        Debug.Log("[BossMusicTrigger] Saturation animation complete!");
    }

    /// <summary>
    /// Each player sprite gets its own fade coroutine, while this one ends after yielding a single
    /// frame.
    /// </summary>
    private IEnumerator BoostPlayerBulletColors()
    {
        // Find all player sprites and boost their colors beyond white
        SpriteRenderer[] allSprites = GameObject.FindGameObjectWithTag("player")?.GetComponentsInChildren<SpriteRenderer>();

        // Animate all player sprites to boosted white
        if (allSprites != null)
        {
            foreach (SpriteRenderer sprite in allSprites)
            {
                // Multiplying white by 2 doubles every channel including alpha, giving (2, 2, 2,
                // 2) as the target.
                StartCoroutine(AnimateSpriteColor(sprite, sprite.color, Color.white * 2f, saturationTransitionDuration));
            }
        }

        yield return null;
    }

    private IEnumerator RestorePlayerBulletColors()
    {
        // Find all player sprites and restore them to white
        SpriteRenderer[] allSprites = GameObject.FindGameObjectWithTag("player")?.GetComponentsInChildren<SpriteRenderer>();

        // Animate back to white
        if (allSprites != null)
        {
            foreach (SpriteRenderer sprite in allSprites)
            {
                StartCoroutine(AnimateSpriteColor(sprite, sprite.color, Color.white, saturationTransitionDuration));
            }
        }

        yield return null;
    }

    /// <summary>
    /// The starting color is captured when the fade begins, and Color.Lerp clamps t to 0..1; the
    /// last line pins the exact target even when the loop never runs.
    /// </summary>
    private IEnumerator AnimateSpriteColor(SpriteRenderer sprite, Color from, Color to, float duration)
    {
        if (sprite == null) yield break;

        float elapsed = 0f;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            float t = elapsed / duration;

            // Use smooth interpolation
            sprite.color = Color.Lerp(from, to, t);

            yield return null;
        }

        sprite.color = to;
    }

    private void OnTriggerExit2D(Collider2D other) { }
}
