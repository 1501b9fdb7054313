using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.Rendering;

/// <summary>
/// Splits rendering so player bullets draw through a separate overlay camera whose volume has no
/// ColorAdjustments.
/// </summary>
public class DualCameraSetup : MonoBehaviour
{
    [Header("Layer Setup")]
    [SerializeField] private LayerMask playerBulletLayer; // layer for player bullets
    [SerializeField] private LayerMask everythingElseLayer; // layer for enemies, player, etc

    [Header("References")]
    [SerializeField] private Camera mainCamera;
    [SerializeField] private Volume mainVolume;

    private Camera overlayCamera;
    private Volume overlayVolume;
    private GameObject overlayCameraObj;

    private void Start()
    {
        SetupDualCameras();
    }

    private void SetupDualCameras()
    {
        if (mainCamera == null)
            mainCamera = Camera.main;

        // setup main camera to render everything except player bullets
        mainCamera.cullingMask = everythingElseLayer;

        // create overlay camera (child of main camera so it moves together)
        overlayCameraObj = new GameObject("PlayerBulletOverlayCamera");
        // As a child at zero offset it follows the main camera's position and rotation.
        overlayCameraObj.transform.SetParent(mainCamera.transform);
        overlayCameraObj.transform.localPosition = Vector3.zero;
        overlayCameraObj.transform.localRotation = Quaternion.identity;

        overlayCamera = overlayCameraObj.AddComponent<Camera>();

        // copy main camera settings
        overlayCamera.CopyFrom(mainCamera);

        // overlay camera only renders player bullets layer
        overlayCamera.cullingMask = playerBulletLayer;

        // clear everything except depth so bullets draw on top
        overlayCamera.clearFlags = CameraClearFlags.Depth;
        // Depth and clear flags matter only when URP stacking is unavailable; in a stack the base
        // camera's order applies.
        overlayCamera.depth = mainCamera.depth + 1; // render on top of main

        // add URP camera data
        var mainCameraData = mainCamera.GetUniversalAdditionalCameraData();
        var overlayCameraData = overlayCamera.GetUniversalAdditionalCameraData();

        if (mainCameraData != null && overlayCameraData != null)
        {
            // main camera is base, renders first
            mainCameraData.renderType = CameraRenderType.Base;

            // overlay camera is overlay type, doesn't clear, just adds to output
            overlayCameraData.renderType = CameraRenderType.Overlay;

            // add overlay to main camera's stack (no clearing)
            mainCameraData.cameraStack.Add(overlayCamera);
        }

        // create overlay volume with clean profile (no saturation)
        CreateOverlayVolume();

        Debug.Log("[DualCameraSetup] Dual camera system initialized!");
    }

    private void CreateOverlayVolume()
    {
        // create new volume GameObject as child of overlay camera
        GameObject overlayVolumeObj = new GameObject("PlayerBulletVolume");
        overlayVolumeObj.transform.SetParent(overlayCameraObj.transform);
        // Uses the Default layer index for the volume object.
        overlayVolumeObj.layer = LayerMask.NameToLayer("Default"); // volumes can't be on specific layers

        overlayVolume = overlayVolumeObj.AddComponent<Volume>();
        overlayVolume.isGlobal = true;
        // Priority 100 is meant to win over the scene's global volume when both are blended.
        overlayVolume.priority = 100; // higher priority than global volume

        // clone the profile but remove/disable saturation override
        if (mainVolume != null && mainVolume.profile != null)
        {
            // create new profile but copy most settings except saturation
            overlayVolume.profile = ScriptableObject.CreateInstance<VolumeProfile>();

            // Components are instantiated copies, so edits to the main profile after Start do not
            // reach the overlay.
            foreach (var component in mainVolume.profile.components)
            {
                // skip ColorAdjustments entirely so no saturation
                if (component.GetType() == typeof(ColorAdjustments))
                    continue;

                // copy all other volume settings (bloom, depth of field, etc.)
                var newComponent = Instantiate(component);
                overlayVolume.profile.components.Add(newComponent);
            }

            Debug.Log("[DualCameraSetup] Overlay volume created without saturation!");
        }
    }

    private void OnDestroy()
    {
        if (overlayCameraObj != null)
            Destroy(overlayCameraObj);

        if (overlayVolume != null && overlayVolume.profile != null)
            Destroy(overlayVolume.profile);
    }
}
