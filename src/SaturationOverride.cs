using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

/// <summary>
/// Pushes a per-sprite _SaturationBoost so the sprite keeps its target saturation under the global
/// ColorAdjustments.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class SaturationOverride : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] private bool autoCounterGlobalSaturation = true;
    [SerializeField] private float targetSaturation = 1.0f; // normal saturation (1.0 = unchanged)

    private SpriteRenderer spriteRenderer;
    private Material instanceMaterial;
    private Volume globalVolume;
    private ColorAdjustments colorAdjustments;

    private static readonly int SaturationBoostProperty = Shader.PropertyToID("_SaturationBoost");

    private void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();

        // create instance of material so each sprite can have unique saturation
        if (spriteRenderer.sharedMaterial != null)
        {
            // A per-object copy so boosts don't change every sprite sharing the material;
            // OnDestroy releases it.
            instanceMaterial = new Material(spriteRenderer.sharedMaterial);
            spriteRenderer.material = instanceMaterial;
        }

        // find global volume to get current saturation
        if (autoCounterGlobalSaturation)
        {
            // Looks up the volume by the exact object name "GlobalVolume"; if it is missing,
            // global saturation is treated as 0.
            globalVolume = GameObject.Find("GlobalVolume")?.GetComponent<Volume>();
            if (globalVolume != null && globalVolume.profile != null)
            {
                globalVolume.profile.TryGet(out colorAdjustments);
            }
        }
    }

    private void Update()
    {
        if (!autoCounterGlobalSaturation || instanceMaterial == null)
            return;

        // get current global saturation
        float currentGlobalSaturation = 0f;
        if (colorAdjustments != null && colorAdjustments.saturation.overrideState)
        {
            currentGlobalSaturation = colorAdjustments.saturation.value;
        }

        // convert saturation (-100 to 100 scale) to multiplier (0 to infinity scale)
        // 0 saturation in Unity volume = 1.0 multiplier = normal
        // -100 saturation = 0.0 multiplier = grayscale
        // higher values = more saturated
        float globalMultiplier = (currentGlobalSaturation + 100f) / 100f;

        // calculate what boost is needed to reach target saturation
        // if global is 0 (multiplier=1) and target is 1, boost should be 1
        // if global is 0 (multiplier=1) and target is 1.5, boost should be 1.5
        float neededBoost = targetSaturation / Mathf.Max(globalMultiplier, 0.01f);

        // clamp to reasonable range (1 to 2)
        neededBoost = Mathf.Clamp(neededBoost, 1.0f, 2f);

        // apply to shader
        instanceMaterial.SetFloat(SaturationBoostProperty, neededBoost);
        
    }

    private void OnDestroy()
    {
        if (instanceMaterial != null)
            Destroy(instanceMaterial);
    }
}
