/*
 * Runs the game's UI Toolkit screens (main menu, settings, pause, inventory and HUD) from one
 * MonoBehaviour that is kept alive across scene loads. On each scene load, and once in Start for
 * the first scene, it resets its state to None, finds the scene's UIDocument again, looks up
 * panels, buttons, volume sliders, the health bar and the synergy icons, then sets up the layout
 * for the active scene's name. Pause and inventory input drive a small state machine (Gameplay,
 * Inventory, Pause) through SetState, which sets panel visibility, time scale and whether the
 * Player action map is enabled. Volume sliders write to the audio manager and save at once. The
 * health bar follows the tagged player's HealthManager event, and synergy icons appear as the
 * collectible event reports them. A PlayerPrefs flag decides whether the synergy hint stays
 * visible from one session to the next.
 */
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.UIElements;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

/// <summary>
/// Only one instance is meant to exist: Awake keeps the first one in Instance and destroys any
/// later copy.
/// </summary>
public class UIManager : MonoBehaviour
{
    // ----- INPUT SYSTEM FOR UI CONTROLS -----

    [Header("Input Maps")]

    [SerializeField] private InputActionAsset actions;
    /// <summary>
    /// Disabled while the Pause or Inventory state is shown, so gameplay controls stop. It is
    /// enabled again when the state returns to Gameplay.
    /// </summary>
    private InputActionMap playerMap;
    private InputActionMap uiMap;

    /// <summary>
    /// In Awake, each referenced action is enabled and its started phase is subscribed. OnDestroy
    /// removes those subscriptions again.
    /// </summary>
    [Header("Input")]
    public InputActionReference togglePause;
    public InputActionReference toggleInventory;
    public InputActionReference closePanelInventory;
    public InputActionReference closePanelSettings;

    /// <summary>
    /// These fields are set to null at the start of every BindUI and then looked up again. Any of
    /// them can stay null when the current scene's document lacks that element, so most uses check
    /// for null first.
    /// </summary>
    [Header("Panels")]

    private VisualElement panelMainMenu;
    private VisualElement panelSettings;
    private VisualElement panelPause;
    private VisualElement panelInventory;
    private VisualElement HUD;

    // Volume sliders
    private Slider masterSlider;
    private Slider musicSlider;
    private Slider ambienceSlider;
    private Slider sfxSlider;

    // Health slider
    private Slider healthSlider;
    /// <summary>
    /// The HealthManager whose onHealthChanged this object listens to. BindUI removes that listener
    /// before it searches again, so a player from an earlier scene is not left calling in.
    /// </summary>
    private HealthManager playerHealth;

    // Synergy icons
    private VisualElement synergyMachineGun;
    private VisualElement synergyGlassEngine;
    private VisualElement synergyBerserker;
    private VisualElement synergyColossusShots;
    private VisualElement synergyOverloadCircuit;

    // Synergy hint (shown until inventory is opened once)
    private Label synergyHint;
    /// <summary>
    /// Mirrors the PlayerPrefs key "HasOpenedInventory", where 1 means the inventory has been
    /// opened. It is read in Awake and written only on the first open.
    /// </summary>
    private bool hasOpenedInventoryOnce = false;

    /// <summary>
    /// True only while the state is Pause. SetState clears it on every transition and sets it again
    /// only in the Pause case.
    /// </summary>
    public bool IsPaused { get; private set; } = false;

    public static UIManager Instance { get; private set; }

    private void Awake()
    {
        // The early return after Destroy stops a duplicate from enabling actions or subscribing to
        // the sceneLoaded and synergy events.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        // Because the object outlives each scene, its references to UI elements belong to the old
        // scene after a load. That is why OnSceneLoaded binds the UI again.
        DontDestroyOnLoad(gameObject);
        
        // Load synergy hint state (has player opened inventory before?)
        hasOpenedInventoryOnce = PlayerPrefs.GetInt("HasOpenedInventory", 0) == 1;

        // Cache action maps
        playerMap = actions.FindActionMap("Player", true);
        // Both lookups pass true, so an asset without a "Player" or "UI" map throws here at
        // startup instead of failing later.
        uiMap = actions.FindActionMap("UI", true);

        // Handlers hang off started, so each one runs once when its control begins to be pressed,
        // not on every frame it is held.
        togglePause.action.Enable();
        togglePause.action.started += OnTogglePause;

        toggleInventory.action.Enable();
        toggleInventory.action.started += OnToggleInventory;

        closePanelInventory.action.Enable();
        closePanelInventory.action.started += OnCloseInventoryInput;

        closePanelSettings.action.Enable();
        closePanelSettings.action.started += OnClosePanelSettingsInput;

        // Every later scene load runs the reset, bind and apply sequence in OnSceneLoaded.
        SceneManager.sceneLoaded += OnSceneLoaded;

        // A collected synergy reveals its icon through OnSynergyCollected.
        StatCollectible.OnSynergyCollected.AddListener(OnSynergyCollected);
    }

    private void Start()
    {
        Debug.Log("[UIManager] Start called");
        // A first scene's sceneLoaded comes before Start, so the state is reset here too.
        CurrentState = GameState.None;
        // BindUI must run before ApplySceneState, because ApplySceneState only works on the panel
        // fields that BindUI fills in.
        BindUI();
        ApplySceneState();
    }

    /// <summary>
    /// Undoes each subscription made in Awake, so a destroyed manager no longer receives input,
    /// scene or synergy callbacks.
    /// </summary>
    private void OnDestroy()
    {
        togglePause.action.started -= OnTogglePause;
        toggleInventory.action.started -= OnToggleInventory;
        closePanelInventory.action.started -= OnCloseInventoryInput;
        closePanelSettings.action.started -= OnClosePanelSettingsInput;
        SceneManager.sceneLoaded -= OnSceneLoaded;
        
        StatCollectible.OnSynergyCollected.RemoveListener(OnSynergyCollected);
    }

    /// <summary>
    /// Setting the state back to None lets the later SetState(Gameplay) pass its same-state check.
    /// For example, a reload of Level1 while paused would otherwise be treated as a state that had
    /// not changed.
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Debug.Log($"[UIManager] OnSceneLoaded: {scene.name}");
        CurrentState = GameState.None;
        BindUI();
        ApplySceneState();
    }

    // ---------- INPUT ----------

    private void OnTogglePause(InputAction.CallbackContext ctx)
    {
        // Does nothing in the main menu scene. Gameplay and Pause swap with each other. From
        // Inventory the key returns to Gameplay with the close sound, so a second press then
        // pauses. In None nothing happens, because the switch has no case for it.
        if (SceneManager.GetActiveScene().name == "MainMenu")
            return;

        switch (CurrentState)
        {
            case GameState.Gameplay:
                AudioManager.instance.PlayOneShot(FMODEvents.instance.pause, this.transform.position);
                SetState(GameState.Pause);
                break;
    
            case GameState.Pause:
                AudioManager.instance.PlayOneShot(FMODEvents.instance.pause, this.transform.position);
                SetState(GameState.Gameplay);
                break;
    
            case GameState.Inventory:
                AudioManager.instance.PlayOneShot(FMODEvents.instance.inventoryClose, this.transform.position);
                SetState(GameState.Gameplay);
                break;
        }
    }

    /// <summary>
    /// Only Gameplay opens the inventory and only Inventory closes it. In Pause or None the key is
    /// ignored, so the inventory can never open on top of the pause menu.
    /// </summary>
    private void OnToggleInventory(InputAction.CallbackContext ctx)
    {
        if (SceneManager.GetActiveScene().name == "MainMenu")
            return;

        if (CurrentState == GameState.Gameplay)
        {
            AudioManager.instance.PlayOneShot(FMODEvents.instance.inventoryOpen, this.transform.position);
            SetState(GameState.Inventory);

            // Permanently hide hint after first inventory open
            if (!hasOpenedInventoryOnce)
            {
                // The flag is saved to PlayerPrefs straight away, so the hint stays hidden in
                // later sessions. BindSynergyIcons reads this flag on every bind.
                hasOpenedInventoryOnce = true;
                PlayerPrefs.SetInt("HasOpenedInventory", 1);
                PlayerPrefs.Save();
                
                if (synergyHint != null)
                {
                    synergyHint.style.display = DisplayStyle.None;
                    Debug.Log($"[UIManager] Synergy hint hidden permanently");
                }
            }
        }
        else if (CurrentState == GameState.Inventory)
        {
            AudioManager.instance.PlayOneShot(FMODEvents.instance.inventoryClose, this.transform.position);
            SetState(GameState.Gameplay);
        }
    }

    private void OnCloseInventoryInput(InputAction.CallbackContext ctx)
    {
        // Inventory closing is handled by the toggle inputs
    }

    // ---------- BUTTON ACTIONS ----------
    private void PlayGame()
    {
        // Loading "Level1" fires OnSceneLoaded, which binds the UI again and enters Gameplay
        // through ApplySceneState.
        AudioManager.instance.PlayOneShot(FMODEvents.instance.buttonClick, this.transform.position);
        SceneManager.LoadScene("Level1");
    }

    /// <summary>
    /// The click sound plays even when the panel is null or already open. Otherwise the panel is
    /// shown and the main menu is hidden, so only one of the two is visible.
    /// </summary>
    private void OpenSettings(VisualElement panel)
    {
        AudioManager.instance.PlayOneShot(FMODEvents.instance.buttonClick, this.transform.position);
        
       if (panel == null)
            return;
    
        if (panel.style.display == DisplayStyle.Flex)
            return;
    
        panel.style.display = DisplayStyle.Flex;
    
        if (panelMainMenu != null)
            panelMainMenu.style.display = DisplayStyle.None;
    }
    
    /// <summary>
    /// Returns early when settings are already showing, so in that case OpenSettings is never
    /// called and no click sound plays.
    /// </summary>
    private void OnOpenPanelSettings()
    {
        if (panelSettings == null)
            return;
    
        if (panelSettings.style.display == DisplayStyle.Flex)
            return;
    
        OpenSettings(panelSettings);        
    }
    
    private void OnClosePanelSettingsInput(InputAction.CallbackContext ctx)
    {
        // Disabled input for settings closing - now handled by buttons only
    }
    
    /// <summary>
    /// Only a visible settings panel is closed. ClosePanel then shows the main menu again in its
    /// place.
    /// </summary>
    private void OnClosePanelSettings()
    {
        if (panelSettings == null)
            return;
    
        if (panelSettings.style.display == DisplayStyle.None)
            return;
    
        ClosePanel(panelSettings);
    }

    private void QuitGame()
    {
        AudioManager.instance.PlayOneShot(FMODEvents.instance.buttonClick, this.transform.position);
        Application.Quit();
    }


    /// <summary>
    /// Expects a non-null panel, since callers check for null first. It always tries to show the
    /// main menu again, so it is meant for panels opened from that menu.
    /// </summary>
    private void ClosePanel(VisualElement panel)
    {      
        AudioManager.instance.PlayOneShot(FMODEvents.instance.buttonClick, this.transform.position);
        panel.style.display = DisplayStyle.None;

        if (panelMainMenu != null)
            panelMainMenu.style.display = DisplayStyle.Flex;
    }

    /// <summary>
    /// If the scene has no PanelPause, only the click plays and nothing else happens. A paused game
    /// has time scale 0, and the MainMenu case in ApplySceneState sets it back to 1 after the load.
    /// </summary>
    private void GoBackToMenu()
    {
        AudioManager.instance.PlayOneShot(FMODEvents.instance.buttonClick, this.transform.position);
    
        if (panelPause == null)
            return;
    
        // Close pause panel
        panelPause.style.display = DisplayStyle.None;
    
        // Hide HUD
        HUD.style.display = DisplayStyle.None;
    
        // Load main menu scene
        SceneManager.LoadScene("MainMenu");
    
        // Do not change CurrentState here.
        // ApplySceneState() will re-init depending on the loaded scene.
    }

    /// <summary>
    /// Only switches the Player map off. The toggle actions were enabled one by one in Awake and
    /// are not turned on or off here.
    /// </summary>
    private void ActivateUIInput()
    {
        playerMap.Disable();
    }

    private void ActivatePlayerInput()
    {
        playerMap.Enable();
    }

    // ---------- ASSIGN BUTTON EVENTS ----------

    private void BindUI()
    {
        // Runs on every load, because elements from the previous scene's document are gone. All
        // names below are looked up under the root of the single UIDocument found.
        Debug.Log("[UIManager] BindUI called");

        // Unbind old player health listener if exists
        if (playerHealth != null)
        {
            // Removing the listener before clearing the field stops the old HealthManager from
            // updating a slider through this handler.
            playerHealth.onHealthChanged.RemoveListener(OnPlayerHealthChanged);
            playerHealth = null;
        }

        // Clearing these first means that, if no document is found, the panels read as null
        // instead of pointing at elements from the last scene.
        panelMainMenu = panelSettings =
        panelPause =
        panelInventory =
        HUD = null;

        UIDocument doc = UnityEngine.Object.FindFirstObjectByType<UIDocument>();
        if (doc == null)
        {
            Debug.LogWarning("[UIManager] UIDocument not found!");
            // Returning here skips binding the sliders, health bar and synergy icons.
            // ApplySceneState then finds no panels to show.
            return;
        }

        VisualElement root = doc.rootVisualElement;

        // Hook UI buttons
        panelMainMenu = root.Q<VisualElement>("MainMenuUI");
        panelSettings = root.Q<VisualElement>("PanelSettings"); 

        Button btnPlay = root.Q<Button>("ButtonPlay");
        Button btnOpenSettings = root.Q<Button>("ButtonSettingsOpen");
        Button btnCloseSettings = root.Q<Button>("ButtonSettingsClose");
        Button btnQuit = root.Q<Button>("ButtonQuit");

        // Main menu buttons
        if (btnPlay != null)
        {
            // Removing the handler before adding it keeps each button at one click handler if the
            // same element is bound twice. Elements from a new scene start with no handlers.
            btnPlay.clicked -= PlayGame;
            btnPlay.clicked += PlayGame;
            UIToolkitAudioBinding.BindHoverSound(btnPlay, () =>
            {
                AudioManager.instance.PlayOneShot(FMODEvents.instance.buttonHover, this.transform.position);
            });
        }

        if (btnOpenSettings != null)
        {
            btnOpenSettings.clicked -= OnOpenPanelSettings;
            btnOpenSettings.clicked += OnOpenPanelSettings;
            UIToolkitAudioBinding.BindHoverSound(btnOpenSettings, () =>
            {
                AudioManager.instance.PlayOneShot(FMODEvents.instance.buttonHover, this.transform.position);
            });
        }
        
        // Settings -> Close Settings (Return to Main Menu)
        if (btnCloseSettings != null)
        {
            btnCloseSettings.clicked -= OnClosePanelSettings;
            btnCloseSettings.clicked += OnClosePanelSettings;       
            UIToolkitAudioBinding.BindHoverSound(btnCloseSettings, () =>
            {
                AudioManager.instance.PlayOneShot(FMODEvents.instance.buttonHover, this.transform.position);
            });     
        }

        if (btnQuit != null)
        {
            btnQuit.clicked -= QuitGame;
            btnQuit.clicked += QuitGame;
            UIToolkitAudioBinding.BindHoverSound(btnQuit, () =>
            {
                AudioManager.instance.PlayOneShot(FMODEvents.instance.buttonHover, this.transform.position);
            });
        }

        panelPause = root.Q<VisualElement>("PanelPause");
        Button btnMainMenu = root.Q<Button>("ButtonMainMenu");
        
        if (btnMainMenu != null)
        {
            btnMainMenu.clicked -= GoBackToMenu;
            btnMainMenu.clicked += GoBackToMenu;
            UIToolkitAudioBinding.BindHoverSound(btnMainMenu, () =>
            {
                AudioManager.instance.PlayOneShot(FMODEvents.instance.buttonHover, this.transform.position);
            }); 
        }

        // Optional panels
        panelInventory = root.Q<VisualElement>("PanelInventory");
        
        // Core HUD
        HUD = root.Q<VisualElement>("HUD");

        // Bind volume sliders
        BindVolumeSliders(root);
        
        // Bind health slider
        BindHealthSlider(root);
        
        // Bind synergy icons
        BindSynergyIcons(root);
    }
    

    /// <summary>
    /// Without an audio manager it returns before looking up the sliders, so the slider fields keep
    /// whatever they held before.
    /// </summary>
    private void BindVolumeSliders(VisualElement root)
    {
        if (AudioManager.instance == null)
        {
            return;
        }

        masterSlider = root.Q<Slider>("SliderVolumeMaster");
        musicSlider = root.Q<Slider>("SliderVolumeMusic");
        ambienceSlider = root.Q<Slider>("SliderVolumeAmbiance");
        sfxSlider = root.Q<Slider>("SliderVolumeSFX");

        // Set up Master slider
        if (masterSlider != null)
        {
            // SetValueWithoutNotify shows the stored volume without firing the callback below, so
            // binding the sliders does not trigger a save.
            masterSlider.SetValueWithoutNotify(AudioManager.instance.masterVolume);
            // Every drag step writes the new volume to the audio manager and saves the settings at
            // once.
            masterSlider.RegisterValueChangedCallback(evt =>
            {
                AudioManager.instance.masterVolume = evt.newValue;
                AudioManager.instance.SaveVolumeSettings();
            });
        }

        // Set up Music slider
        if (musicSlider != null)
        {
            musicSlider.SetValueWithoutNotify(AudioManager.instance.musicVolume);
            musicSlider.RegisterValueChangedCallback(evt =>
            {
                AudioManager.instance.musicVolume = evt.newValue;
                AudioManager.instance.SaveVolumeSettings();
            });
        }

        // Set up Ambience slider
        if (ambienceSlider != null)
        {
            ambienceSlider.SetValueWithoutNotify(AudioManager.instance.ambienceVolume);
            ambienceSlider.RegisterValueChangedCallback(evt =>
            {
                AudioManager.instance.ambienceVolume = evt.newValue;
                AudioManager.instance.SaveVolumeSettings();
            });
        }

        // Set up SFX slider
        if (sfxSlider != null)
        {
            sfxSlider.SetValueWithoutNotify(AudioManager.instance.sfxVolume);
            sfxSlider.RegisterValueChangedCallback(evt =>
            {
                AudioManager.instance.sfxVolume = evt.newValue;
                AudioManager.instance.SaveVolumeSettings();
            });
        }

        // Update again after a delay to ensure AudioManager is fully loaded
        StartCoroutine(UpdateSliderValuesDelayed());
    }

    /// <summary>
    /// Runs once, one frame after binding, to read the volumes again in case they changed after the
    /// first read.
    /// </summary>
    private IEnumerator UpdateSliderValuesDelayed()
    {
        yield return null; // Wait for next frame
        
        // Check again after frame delay
        UpdateSliderValues();
    }

    /// <summary>
    /// Uses SetValueWithoutNotify again, so re-syncing the sliders does not re-save the settings.
    /// </summary>
    private void UpdateSliderValues()
    {
        if (AudioManager.instance == null)
            return;

        if (masterSlider != null)
            masterSlider.SetValueWithoutNotify(AudioManager.instance.masterVolume);

        if (musicSlider != null)
            musicSlider.SetValueWithoutNotify(AudioManager.instance.musicVolume);

        if (ambienceSlider != null)
            ambienceSlider.SetValueWithoutNotify(AudioManager.instance.ambienceVolume);

        if (sfxSlider != null)
            sfxSlider.SetValueWithoutNotify(AudioManager.instance.sfxVolume);
    }

    /// <summary>
    /// Matches the exact tag "player". The first tagged object that has a HealthManager is used,
    /// and the method stops there. If none is found, the slider keeps its document values and an
    /// error is logged.
    /// </summary>
    private void BindHealthSlider(VisualElement root)
    {
        healthSlider = root.Q<Slider>("HealthSlider");
        if (healthSlider == null)
        {
            Debug.LogWarning("[UIManager] HealthSlider not found in UI!");
            return;
        }

        Debug.Log("[UIManager] HealthSlider found!");

        // Find player GameObject by tag
        GameObject[] taggedObjects = GameObject.FindGameObjectsWithTag("player");
        Debug.Log($"[UIManager] Found {taggedObjects.Length} objects with 'player' tag");
        
        foreach (GameObject obj in taggedObjects)
        {
            Debug.Log($"[UIManager] Checking object: {obj.name}");
            HealthManager health = obj.GetComponent<HealthManager>();
            if (health != null)
            {
                playerHealth = health;
                Debug.Log($"[UIManager] HealthManager found on {obj.name}! Current: {health.CurrentHealth}, Max: {health.MaxHealth}");
                
                // Set slider max value
                healthSlider.highValue = health.MaxHealth;
                // highValue is set before the value because the slider clamps to its range. With a
                // max of 10 and health of 100, the bar would show 10 until the max was raised.
                healthSlider.SetValueWithoutNotify(health.CurrentHealth);
                
                Debug.Log($"[UIManager] Health slider initialized: value={healthSlider.value}, highValue={healthSlider.highValue}");
                
                // Subscribe to health changed event
                health.onHealthChanged.AddListener(OnPlayerHealthChanged);
                Debug.Log($"[UIManager] Subscribed to onHealthChanged event");
                return;
            }
        }

        Debug.LogError("[UIManager] No HealthManager found on any object with 'player' tag!");
    }

    /// <summary>
    /// Uses the same order as the initial bind, max first and then value, so a rise in max health
    /// is not clamped by the old max.
    /// </summary>
    private void OnPlayerHealthChanged(float currentHealth, float maxHealth)
    {
        Debug.Log($"[UIManager] OnPlayerHealthChanged called! Current: {currentHealth}, Max: {maxHealth}");
        
        if (healthSlider == null)
        {
            Debug.LogWarning("[UIManager] healthSlider is null in OnPlayerHealthChanged!");
            return;
        }

        healthSlider.highValue = maxHealth;
        healthSlider.SetValueWithoutNotify(currentHealth);
        
        Debug.Log($"[UIManager] Health slider updated: value={healthSlider.value}, highValue={healthSlider.highValue}");
    }

    // ---------- SYNERGY ICONS BINDING ----------

    private void BindSynergyIcons(VisualElement root)
    {
        // On every bind all icons start hidden, so after a scene load only synergies collected
        // after that load show up.
        synergyMachineGun = root.Q<VisualElement>("SynergyMachineGun");
        synergyGlassEngine = root.Q<VisualElement>("SynergyGlassEngine");
        synergyBerserker = root.Q<VisualElement>("SynergyBerserker");
        synergyColossusShots = root.Q<VisualElement>("SynergyColossusShots");
        synergyOverloadCircuit = root.Q<VisualElement>("SynergyOverloadCircuit");

        // Hide all icons by default
        if (synergyMachineGun != null)
            synergyMachineGun.style.display = DisplayStyle.None;
        
        if (synergyGlassEngine != null)
            synergyGlassEngine.style.display = DisplayStyle.None;
        
        if (synergyBerserker != null)
            synergyBerserker.style.display = DisplayStyle.None;
        
        if (synergyColossusShots != null)
            synergyColossusShots.style.display = DisplayStyle.None;
        
        if (synergyOverloadCircuit != null)
            synergyOverloadCircuit.style.display = DisplayStyle.None;
        
        // Bind synergy hint - visibility depends on hasOpenedInventoryOnce
        synergyHint = root.Q<Label>("SynergyHint");
        if (synergyHint != null)
        {
            // Shown until the inventory has been opened once, in this session or any earlier one.
            synergyHint.style.display = hasOpenedInventoryOnce ? DisplayStyle.None : DisplayStyle.Flex;
        }

        Debug.Log("[UIManager] Synergy icons bound and hidden");
    }

    /// <summary>
    /// Shows the icon that matches the synergy type. Types without a case leave the UI unchanged.
    /// Icons are never hidden here, only on the next BindUI.
    /// </summary>
    private void OnSynergyCollected(SynergyType synergyType)
    {
        Debug.Log($"[UIManager] Synergy collected: {synergyType}");

        switch (synergyType)
        {
            case SynergyType.MachineGun:
                if (synergyMachineGun != null)
                {
                    synergyMachineGun.style.display = DisplayStyle.Flex;
                    Debug.Log("[UIManager] Machine Gun icon shown");
                }
                break;

            case SynergyType.GlassEngine:
                if (synergyGlassEngine != null)
                {
                    synergyGlassEngine.style.display = DisplayStyle.Flex;
                    Debug.Log("[UIManager] Glass Engine icon shown");
                }
                break;

            case SynergyType.BerserkerCore:
                if (synergyBerserker != null)
                {
                    synergyBerserker.style.display = DisplayStyle.Flex;
                    Debug.Log("[UIManager] Berserker icon shown");
                }
                break;

            case SynergyType.ColossusShots:
                if (synergyColossusShots != null)
                {
                    synergyColossusShots.style.display = DisplayStyle.Flex;
                    Debug.Log("[UIManager] Colossus Shots icon shown");
                }
                break;

            case SynergyType.OverloadCircuit:
                if (synergyOverloadCircuit != null)
                {
                    synergyOverloadCircuit.style.display = DisplayStyle.Flex;
                    Debug.Log("[UIManager] Overload Circuit icon shown");
                }
                break;
        }
    }

    /// <summary>
    /// Hides the menu, pause, settings and HUD, then shows what the active scene needs. Scenes
    /// other than MainMenu and Level1 keep everything hidden with the state at None, where the
    /// pause and inventory keys do nothing.
    /// </summary>
    private void ApplySceneState()
    {
        // Reset all panels to closed state
        if (panelMainMenu != null)
            panelMainMenu.style.display = DisplayStyle.None;

        if (panelPause != null)
            panelPause.style.display = DisplayStyle.None;
            
        if (panelSettings != null)
            panelSettings.style.display = DisplayStyle.None;

        if (HUD != null)
            HUD.style.display = DisplayStyle.None;

        switch (SceneManager.GetActiveScene().name)
        {
            case "MainMenu":
                if (panelMainMenu != null)
                    panelMainMenu.style.display = DisplayStyle.Flex;
                
                if (panelSettings != null)
                    panelSettings.style.display = DisplayStyle.None;

                if (HUD != null)
                    HUD.style.display = DisplayStyle.None;
                
                // Leaving a paused game sets the time scale to 0, so the menu puts it back to
                // normal speed.
                Time.timeScale = 1f;
                break;

            case "Level1":
                // This is reached with CurrentState set to None, whether coming from OnSceneLoaded
                // or from Start, so the Gameplay transition always runs in full.
                SetState(GameState.Gameplay);
                break;
        }
    }

    // ---------- SET CURRENT STATE OF UI MANAGER ----------
    public enum GameState
    {
        /// <summary>
        /// No screen has been chosen yet. Each load sets this so the first real transition is not
        /// skipped.
        /// </summary>
        None,
        Gameplay,
        Inventory,
        Pause,
    }

    public GameState CurrentState { get; private set; }

    /// <summary>
    /// Asking for the current state again does nothing. Otherwise it hides the pause panel,
    /// inventory and HUD, sets time scale to 1 and IsPaused to false, then shows what the new state
    /// needs. For example, going from Pause to Gameplay hides the pause panel, keeps time at 1,
    /// enables the Player map and shows the HUD.
    /// </summary>
    private void SetState(GameState newState)
    {
        if (CurrentState == newState)
            return;

        CurrentState = newState;

        // Reset visibility of all panels
        if (panelPause != null) panelPause.style.display = DisplayStyle.None;
        if (panelInventory != null) panelInventory.style.display = DisplayStyle.None;
        if (HUD != null) HUD.style.display = DisplayStyle.None;

        Time.timeScale = 1f;
        IsPaused = false;

        if (panelPause != null) panelPause.style.display = DisplayStyle.None;       
        if (panelInventory != null) panelInventory.style.display = DisplayStyle.None;
        if (HUD != null) HUD.style.display = DisplayStyle.None;

        switch (newState)
        {
            case GameState.Gameplay:
                Time.timeScale = 1f;
                ActivatePlayerInput();
                if (HUD != null) HUD.style.display = DisplayStyle.Flex;
                break;

            case GameState.Inventory:
                if (panelInventory != null) panelInventory.style.display = DisplayStyle.Flex;
                
                ActivateUIInput();
                Time.timeScale = 1f; // Game keeps running
                if (HUD != null) HUD.style.display = DisplayStyle.None;
                break;

            case GameState.Pause:
                if (panelPause != null) panelPause.style.display = DisplayStyle.Flex;
                
                ActivateUIInput();
                // A time scale of 0 stops scaled time, so gameplay freezes while the pause panel
                // takes input.
                Time.timeScale = 0f;
                IsPaused = true;
                if (HUD != null) HUD.style.display = DisplayStyle.None;
                break;
        }
    }
}
