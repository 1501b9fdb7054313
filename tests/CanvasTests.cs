/*
 * Plays Level1 through the Game harness and checks what the canvas screens and level tools leave
 * in the scene. Each test opens a game in a using declaration or block, so it is disposed at the
 * end. Objects are reached by name with Game.Find or GameObject.Find. Run is fed a script of
 * input, message and frame commands before the scene state is asserted, and two games share one
 * prefs file to test saving.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using Xunit;

/// <summary>
/// The inventory slots and tooltip, and the remaining screens and tools of Level1.
/// </summary>
public class CanvasTests
{
    [Fact]
    public void InventorySlotsToggleAndSwitchTheTooltip()
    {
        using Game game = Game.Level();
        // Three stops, with Interact pressed at the middle one, are expected to leave exactly two
        // items in the player's inventory.
        Game.Put("Player", -3f, 2f);
        game.Run("wait 2");
        Game.Put("Player", -5f, -0.3f);
        game.Run("wait 1", "press Interact", "wait 1");
        Game.Put("Player", -6f, -3f);
        game.Run("wait 2");
        var items = Game.Find<InventoryManager>("Player").items;
        Assert.Equal(2, items.Count);

        game.Run("click Tuning Fork");
        var shown = Object.FindFirstObjectByType<ItemTooltip>();
        Assert.Equal("Tuning Fork", shown.nameText.text);
        Assert.Equal("Every note rings true.", shown.descriptionText.text);
        Assert.Equal(200f, shown.GetComponent<UnityEngine.UI.LayoutElement>().preferredWidth);
        game.Run("click Tuning Fork");
        Assert.Null(Object.FindFirstObjectByType<ItemTooltip>());
        // The checks use the tooltip object found earlier, so reopening it and clicking a second
        // slot must update that same instance rather than make another.
        game.Run("click Tuning Fork", $"click {items[1].itemName}");
        Assert.Equal(items[1].itemName, shown.nameText.text);
        Assert.Same(items[1], shown.CurrentItem);
    }

    [Fact]
    public void VolumeSettingsReachTheMixerAndAreSaved()
    {
        // Both games read and write this one temporary prefs file, so the second game can only
        // show values that the first one saved.
        string prefs = Path.GetTempFileName();
        using (Game game = Game.Level(prefs))
        {
            game.Run("set MusicSlider 0.5", "set SFXSlider 0");
            // The slider at 0.5 must give -6.02 dB, which is 20·log10(0.5); at 0 it must give -80
            // dB rather than an infinite negative.
            AssertMixer(-6.02f, -80f);
        }
        using (Game next = Game.Level(prefs))
        {
            Assert.Equal(0.5f, Game.Find<UnityEngine.UI.Slider>("MusicSlider").value);
            Assert.Equal(0f, Game.Find<UnityEngine.UI.Slider>("SFXSlider").value);
            AssertMixer(-6.02f, -80f);
        }
    }

    private static void AssertMixer(float music, float sfx)
    {
        var settings = Game.Find<VolumeSettings>("VolumeSettings");
        // The mixer sits in a non-public instance field named audioMixer and is read by
        // reflection, so renaming that field breaks this helper.
        var mixer = (AudioMixer)typeof(VolumeSettings).GetField("audioMixer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(settings);
        Assert.True(mixer.GetFloat("Music_Player", out float musicDb));
        Assert.True(mixer.GetFloat("SFX_Player", out float sfxDb));
        Assert.Equal(music, musicDb, 2);
        Assert.Equal(sfx, sfxDb);
    }

    [Fact]
    public void DropdownSampleShowsTheErrorOrBothValues()
    {
        using Game game = Game.Level();
        var text = Game.Find<TMPro.TextMeshProUGUI>("DropdownText");
        game.Run("send DropdownSample OnButtonClick");
        Assert.Equal("Error: Please make a selection", text.text);
        game.Run("set DropdownWithoutPlaceholder 2", "set DropdownWithPlaceholder 1", "send DropdownSample OnButtonClick");
        Assert.Equal("Selected values:\n2 - 1", text.text);
    }

    [Fact]
    public void TileReplacerSwapsPlaceholders()
    {
        using Game game = Game.Level();
        var ground = Game.Find<Tilemap>("Ground");
        game.Run("send Ground ReplaceTiles");
        for (int x = -2; x <= 2; x++) Assert.Equal("Ground", ground.GetTile(new Vector3Int(x, -1)).name);
    }

    [Fact]
    public void PausePanelManagerLoadsTheMainMenu()
    {
        using Game game = Game.Level();
        game.Run("send PausePanelManager MainMenu", "wait 1");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PlayerDeathShowsTheGameOverPanelOnceAndResets()
    {
        using Game game = Game.Level();
        game.Run("press Pause", "wait 1", "send Player Die");
        // The panel is reached as the Canvas's third child, so reordering the canvas children
        // breaks this lookup; that is why its name is checked first.
        GameObject panel = GameObject.Find("Canvas").transform.GetChild(2).gameObject;
        Assert.Equal("GameOverPanel", panel.name);
        Assert.True(panel.activeSelf);
        // With the panel hidden by hand, a second Die leaves it hidden, so the panel is shown only
        // on the first death.
        panel.SetActive(false);
        game.Run("send Player Die");
        Assert.False(panel.activeSelf);
        // The panel is shown again by hand so that ResetDeath can be seen to hide it; the time
        // scale must also be back at 1, even though Pause was pressed before the death.
        panel.SetActive(true);
        game.Run("send Player ResetDeath");
        Assert.False(panel.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void SaturationOverrideFollowsTheGlobalSaturation()
    {
        using Game game = Game.Level();
        Material material = Game.Find<SpriteRenderer>("Player").material;
        int boost = Shader.PropertyToID("_SaturationBoost");
        Assert.Equal(2f, material.GetFloat(boost));
        Game.Find<Volume>("GlobalVolume").profile.TryGet(out ColorAdjustments colorAdjustments);
        colorAdjustments.saturation.value = 0f;
        game.Run("wait 1");
        // Setting the volume's saturation to 0 drops the player material's boost from 2 to 1
        // within one frame.
        Assert.Equal(1f, material.GetFloat(boost));
    }

    [Fact]
    public void DualCameraSetupAddsAnOverlayCameraAndVolume()
    {
        using var game = new Game();
        game.Run("click ButtonPlay", "wait 1");
        VolumeProfile profile = Game.Find<Volume>("GlobalVolume").profile;
        profile.components.Add(ScriptableObject.CreateInstance<VolumeComponent>());
        game.Run("wait 1");
        var main = Game.Find<Camera>("Main Camera");
        Camera overlay = main.transform.GetChild(0).GetComponent<Camera>();
        int bullets = LayerMask.GetMask("PlayerBullet");
        Assert.Equal(bullets, overlay.cullingMask);
        Assert.Equal(~bullets, main.cullingMask);
        Assert.Equal(CameraRenderType.Overlay, overlay.GetUniversalAdditionalCameraData().renderType);
        Assert.Same(overlay, main.GetUniversalAdditionalCameraData().cameraStack[0]);
        VolumeProfile copy = overlay.GetComponentInChildren<Volume>().profile;
        Assert.Single(copy.components);
        Assert.IsType<VolumeComponent>(copy.components[0]);
        // profile.components[1] is the component added above. The overlay's volume must hold just
        // one component, of the exact VolumeComponent type, and it must be a separate instance
        // from that one.
        Assert.NotSame(profile.components[1], copy.components[0]);
    }

    [Fact]
    public void PersistentCanvasOutlivesTheReload()
    {
        using Game game = Game.Level();
        GameObject canvas = GameObject.Find("Canvas");
        // 20 damage followed by 30 frames is expected to reload Level1, as the logged
        // OnSceneLoaded line shows; afterwards there must be one Canvas, the very object found
        // before.
        game.Run("send Player TakeDamage 20", "wait 30");
        Assert.Contains("[UIManager] OnSceneLoaded: Level1", game.Output);
        Assert.Equal(1, Game.Count("Canvas"));
        Assert.Same(canvas, GameObject.Find("Canvas"));
    }
}
