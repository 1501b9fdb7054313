/*
 * Starts at the main menu with new Game() or straight in the level with Game.Level, drives
 * buttons, sliders and input actions through Run, and checks the shown UI listing, the FMOD lines
 * in the logged text, and the scene, time scale and input map state. Lines such as "ui HUD
 * HealthSlider\n" are matched with their newline, so no further element may follow on that line.
 * Handing one prefs file path to two Games in turn checks what the first saves against what the
 * second loads.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UIElements;
using Xunit;

/// <summary>
/// Menus, HUD, input and audio: UIManager, AudioManager and FMODEvents from the main menu to the level
/// and back.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// True while the Player action map of the host's input is enabled, the state that gameplay
    /// input depends on.
    /// </summary>
    private static bool PlayerMapOn(Game game) => game.Host.Input.FindActionMap("Player").enabled;

    [Fact]
    public void PlayLoadsLevel1WithTheHudAndPlayerInput()
    {
        using var game = new Game();
        // Two frames give Level1 time to load before the scene and UI are read.
        string shown = game.Run("click ButtonPlay", "wait 2", "show");
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        Assert.Contains("ui HUD HealthSlider SynergyHint\n", shown);
        Assert.True(PlayerMapOn(game));
    }

    [Fact]
    public void SettingsPanelTakesTurnsWithTheMenu()
    {
        using var game = new Game();
        // Opening settings replaces the menu listing with the settings panel, and closing brings
        // the menu back.
        Assert.Contains("ui PanelSettings SliderVolumeMaster", game.Run("click ButtonSettingsOpen", "show"));
        Assert.Contains("ui MainMenuUI ButtonPlay", game.Run("click ButtonSettingsClose", "show"));
    }

    [Fact]
    public void VolumesReachTheirBusesAndAreSavedForTheNextRun()
    {
        // The same temporary prefs file goes to both Games below, so the second starts from what
        // the first saved.
        string prefs = Path.GetTempFileName();
        string[] sliders = { "SliderVolumeMaster", "SliderVolumeMusic", "SliderVolumeAmbiance", "SliderVolumeSFX" };
        string[] buses = { "bus:/", "bus:/Music", "bus:/Ambience", "bus:/SFX" };
        using (var game = new Game(prefs))
        {
            // Sets the four sliders to 0.2, 0.3, 0.4 and 0.5 in order.
            for (int i = 0; i < 4; i++) game.Run($"set {sliders[i]} 0.{i + 2}");
            // The bus volumes are written on the next frame: master to bus:/ and the others to
            // their own buses.
            string frame = game.Run("wait 1");
            for (int i = 0; i < 4; i++) Assert.Contains($"[FMOD] {buses[i]} volume 0.{i + 2}\n", frame);
            // The music slider's 0.3 is also kept on the AudioManager instance.
            Assert.Equal(0.3f, AudioManager.instance.musicVolume);
        }
        using (var next = new Game(prefs))
        {
            // A fresh run reads 0.2 to 0.5 back into the sliders and the music volume again.
            for (int i = 0; i < 4; i++) Assert.Equal(i * 0.1f + 0.2f, Game.Element<Slider>(sliders[i]).value, 4);
            Assert.Equal(0.3f, AudioManager.instance.musicVolume);
        }
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        using var game = new Game();
        game.Run("click ButtonQuit");
        Assert.False(game.Host.Running);
    }

    [Fact]
    public void PauseStopsTimeAndPlayerInputUntilPressedAgain()
    {
        using var game = Game.Level();
        string paused = game.Run("press Pause", "wait 1", "show");
        Assert.Contains("ui PanelPause ButtonMainMenu\n", paused);
        Assert.Contains("[FMOD] play event:/UI/Pause", paused);
        // Pausing sets the time scale to 0 and turns the Player map off; the second press restores
        // both.
        Assert.Equal(0f, Time.timeScale);
        Assert.False(PlayerMapOn(game));
        Assert.Contains("ui HUD", game.Run("press Pause", "wait 1", "show"));
        Assert.Equal(1f, Time.timeScale);
        Assert.True(PlayerMapOn(game));
    }

    [Fact]
    public void InventoryOpensClosesAndHidesTheHintForGood()
    {
        string prefs = Path.GetTempFileName();
        using (var game = Game.Level(prefs))
        {
            string open = game.Run("press Inventory", "wait 1", "show");
            Assert.Contains("ui PanelInventory\n", open);
            Assert.Contains("[FMOD] play event:/UI/InventoryOpen", open);
            // While the inventory is open the Player map is off, as with pause.
            Assert.False(PlayerMapOn(game));
            string closed = game.Run("press Inventory", "wait 1", "show");
            // Once closed, the HUD line ends at HealthSlider: the SynergyHint is gone.
            Assert.Contains("ui HUD HealthSlider\n", closed);
            Assert.Contains("[FMOD] play event:/UI/InventoryClose", closed);
            // Another open followed by Pause still leaves a HUD without the hint.
            Assert.Contains("ui HUD HealthSlider\n", game.Run("press Inventory", "wait 1", "press Pause", "wait 1", "show"));
        }
        using (var next = new Game(prefs))
        {
            // A new run on the same prefs file keeps the hint hidden from the first entry into the
            // level.
            Assert.Contains("ui HUD HealthSlider\n", next.Run("click ButtonPlay", "wait 2", "show"));
        }
    }

    [Fact]
    public void MainMenuButtonOfThePausePanelGoesBack()
    {
        using var game = new Game();
        string back = game.Run("click ButtonPlay", "wait 2", "press Pause", "wait 1", "click ButtonMainMenu", "wait 1", "show");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Contains("ui MainMenuUI ButtonPlay ButtonSettingsOpen ButtonQuit\n", back);
        // Leaving through the pause panel's button restores the time scale to 1.
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void HudHealthFollowsThePlayer()
    {
        using var game = new Game();
        game.Run("click ButtonPlay", "wait 2", "send Player TakeDamage 5");
        Slider slider = Game.Element<Slider>("HealthSlider");
        // 15 is the player's 20 health less the 5 sent.
        Assert.Equal(15f, slider.value);
        Assert.Equal(20f, slider.highValue);
    }

    [Fact]
    public void HealthRules()
    {
        using var game = new Game();
        // A bare HealthManager on its own object, checked apart from any level object.
        var health = new GameObject("Target").AddComponent<HealthManager>();
        int died = 0;
        health.onDied.AddListener(() => died++);
        health.SetMaxHealth(10f);

        // The shield ignores damage; damage stops at 0 and fires onDied once
        health.ShieldActive();
        health.TakeDamage(4f);
        Assert.Equal(10f, health.CurrentHealth);
        health.ShieldInctive();
        // 10 - 4 = 6, then 15 more would reach -9 and stops at 0; the last 1 finds it at 0 and
        // onDied is not raised again.
        health.TakeDamage(4f);
        health.TakeDamage(15f);
        health.TakeDamage(1f);
        Assert.Equal(0f, health.CurrentHealth);
        Assert.Equal(1, died);

        // Healing caps at max and does nothing at full; a new max refills or trims
        int changes = 0;
        health.onHealthChanged.AddListener((current, max) => changes++);
        // Healing 25 from 0 stops at 10 and raises onHealthChanged once; healing 1 at full raises
        // nothing.
        health.AddHealth(25f);
        Assert.Equal(10f, health.CurrentHealth);
        health.AddHealth(1f);
        Assert.Equal(1, changes);
        // With false the current value is trimmed to the new max of 6; after dropping to 3, the
        // default SetMaxHealth(8) refills to 8.
        health.SetMaxHealth(6f, false);
        Assert.Equal(6f, health.CurrentHealth);
        health.TakeDamage(3f);
        health.SetMaxHealth(8f);
        Assert.Equal(8f, health.CurrentHealth);
    }

    [Fact]
    public void HoverPlaysTheHoverSound()
    {
        using var game = new Game();
        Assert.Contains("[FMOD] play event:/UI/ButtonHover", game.Run("hover ButtonPlay"));
    }

    [Fact]
    public void EachSceneSetsItsMusic()
    {
        using var game = new Game();
        // Output already holds what startup logged; the music event's scene parameter is 0 in the
        // menu and 1 in Level1.
        Assert.Contains("[FMOD] event:/Music/Music scene = 0\n", game.Output);
        Assert.Contains("[FMOD] event:/Music/Music scene = 1\n", game.Run("click ButtonPlay", "wait 2"));
        Assert.Contains("[FMOD] event:/Music/Music scene = 0\n", game.Run("press Pause", "wait 1", "click ButtonMainMenu", "wait 1"));
    }

    [Fact]
    public void SoundsPlayAtTheirObjectsPlace()
    {
        using var game = new Game();
        Assert.Contains("[FMOD] play event:/UI/ButtonClick", game.Run("click ButtonPlay", "wait 2"));
        // Moving the player to (2, 3) shows that its damage and footstep sounds are placed where
        // it stands.
        GameObject.Find("Player").transform.position = new Vector3(2f, 3f, 0f);
        Assert.Contains("[FMOD] play event:/Player/Damage at (2.00, 3.00)", game.Run("send Player PlayDamage"));
        Assert.Contains("[FMOD] play event:/Player/Footsteps at (2.00, 3.00)", game.Run("send Player PlayFootsteps"));
    }

    [Fact]
    public void DeathPlaysItsSoundAndReloadsTheLevel()
    {
        using var game = new Game();
        // 20 damage empties the player's 20 health, and after 20 frames it is still at 0; the next
        // 10 frames play the death sound and reload Level1 with a full player back at the origin.
        game.Run("click ButtonPlay", "wait 2", "send Player TakeDamage 20", "wait 20");
        Assert.Equal(0f, Game.Find<HealthManager>("Player").CurrentHealth);
        string reload = game.Run("wait 10", "show");
        Assert.Contains("[FMOD] play event:/Player/Death at (0.00, 0.00)", reload);
        Assert.Contains("[UIManager] OnSceneLoaded: Level1", reload);
        Assert.Contains("Player at (0.00, 0.00) health 20/20", reload);
    }
}
