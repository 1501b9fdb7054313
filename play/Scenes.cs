/*
 * Builds both scenes in code. The constructor runs once and creates everything a project would
 * keep as assets: input actions and UXML views read from the application folder, ScriptableObject
 * settings, tiles, the post-processing profile and the prefab objects, all held in readonly
 * fields. BuildMainMenu and BuildLevel1 are the builders GameHost registers with Engine. Each call
 * creates fresh scene objects that point at those shared assets. Every object is made through Obj,
 * Child or Prefab, every component through Add, and every field value through Set, which uses
 * reflection to write the members named by an anonymous object's properties.
 */
using System;
using System.IO;
using System.Reflection;
using FMODUnity;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.Tilemaps;
using UnityEngine.UIElements;

/// <summary>
/// The scenes, built in code as a scene file would hold them: the objects, their components and
/// field values, and the assets and prefabs that they use (made once, as project assets are).
/// </summary>
public class Scenes
{
    /// <summary>
    /// Public so that GameHost can find actions by name; the references below wrap actions from
    /// this same asset.
    /// </summary>
    public readonly InputActionAsset input;
    private readonly InputActionReference move, attack, interact, pause, inventory, closeInventory, closeSettings;
    private readonly VisualTreeAsset mainMenuView, levelView;
    private readonly PlayerControllerData controllerData;
    /// <summary>
    /// Note1 to Note4 in index order; PlayerStatsController and PlayerShooting are both given this
    /// same array.
    /// </summary>
    private readonly NoteAttributes[] notes = new NoteAttributes[4];
    private readonly EnemyAttributes meleeStats, rangedStats, bossStats;
    private readonly ItemData tuningFork;
    private readonly BaseSynergy[] synergies;
    private readonly Tile boxTile, lockTile, placeholderTile, groundTile;
    private readonly AudioMixer mixer;
    private readonly VolumeProfile globalProfile;
    /// <summary>
    /// Index i here pairs with notes[i], because both are filled in the same loop order, and
    /// PlayerShooting receives both arrays.
    /// </summary>
    private readonly GameObject[] notePrefabs = new GameObject[4];
    private readonly GameObject[] lootPrefabs;
    private readonly GameObject enemyProjectile, meleeEnemy, bossPrefab, itemSlot;

    /// <summary>
    /// Looked up by name once, when Scenes is first used; walls, locks, enemies and trigger areas
    /// all use these indices.
    /// </summary>
    private static readonly int PlayerLayer = LayerMask.NameToLayer("Player");
    private static readonly int EnemyLayer = LayerMask.NameToLayer("Enemy");
    private static readonly int ObstacleLayer = LayerMask.NameToLayer("Obstacle");
    private static readonly int BulletLayer = LayerMask.NameToLayer("PlayerBullet");
    private static readonly int AreaLayer = LayerMask.NameToLayer("Ignore Raycast");

    /// <summary>
    /// Everything built here is shared by every later scene build. The first step turns off
    /// collisions between the PlayerBullet layer and Ignore Raycast, which is the layer given to
    /// CombatRoom, ArenaLockTrigger, BossArea and BossSpawnPoint, so notes get no contacts with
    /// those trigger areas.
    /// </summary>
    public Scenes()
    {
        // The project's layer collision matrix
        Physics2D.IgnoreLayerCollision(BulletLayer, AreaLayer);
        // Input and UXML files are read from the application's base directory, and a missing file
        // throws here and stops construction.
        string folder = AppContext.BaseDirectory;
        input = InputActionAsset.FromJson(File.ReadAllText(Path.Combine(folder, "GameInput.inputactions")));
        // Paths are map/action: the UI map actions go to UIManager in BuildMainMenu, and the
        // Player map actions go to PlayerController.
        move = InputActionReference.Create(input.FindAction("Player/Move"));
        attack = InputActionReference.Create(input.FindAction("Player/Attack"));
        interact = InputActionReference.Create(input.FindAction("Player/Interact"));
        pause = InputActionReference.Create(input.FindAction("UI/Pause"));
        inventory = InputActionReference.Create(input.FindAction("UI/Inventory"));
        closeInventory = InputActionReference.Create(input.FindAction("UI/CloseInventory"));
        closeSettings = InputActionReference.Create(input.FindAction("UI/CloseSettings"));
        mainMenuView = VisualTreeAsset.FromUxml(File.ReadAllText(Path.Combine(folder, "MainMenu.uxml")));
        levelView = VisualTreeAsset.FromUxml(File.ReadAllText(Path.Combine(folder, "Level1.uxml")));

        controllerData = Asset<PlayerControllerData>("Player Controller Data");
        // Damage by note index: Note1 gets 5, Note2 8, Note3 12 and Note4 20, and all of them
        // share a lifetime of 2.
        float[] noteDamage = { 5f, 8f, 12f, 20f };
        for (int i = 0; i < 4; i++) notes[i] = Asset<NoteAttributes>("Note" + (i + 1), new { damage = noteDamage[i], lifetime = 2f });
        // GetMask returns a bit mask, unlike NameToLayer above, which returns a layer index; all
        // three EnemyAttributes assets take this mask for their obstacle checks.
        LayerMask obstacles = LayerMask.GetMask("Obstacle");
        // Property names must match the asset's field names exactly as those are spelled, because
        // Set looks fields up by name and otherwise falls back to a property of that name.
        meleeStats = Asset<EnemyAttributes>("Melee Attributes", new { speed = 2f, rotationSpeed = 360f, health = 30f, playerAwarnessDistance = 6f, damage = 5f,
            attackRange = 1.2f, obstacleCheckCircleRadius = 0.4f, obstacleCheckDistance = 1f, obstacleLayerMask = obstacles, cooldown = 1f });
        rangedStats = Asset<EnemyAttributes>("Ranged Attributes", new { speed = 2f, rotationSpeed = 360f, health = 20f, playerAwarnessDistance = 9f, damage = 10f,
            attackRange = 1.2f, obstacleCheckCircleRadius = 0.4f, obstacleCheckDistance = 1f, obstacleLayerMask = obstacles, cooldown = 1.5f });
        bossStats = Asset<EnemyAttributes>("Boss Attributes", new { speed = 1.5f, rotationSpeed = 180f, health = 100f, playerAwarnessDistance = 20f, damage = 10f,
            attackRange = 2f, obstacleCheckCircleRadius = 0.8f, obstacleCheckDistance = 1.5f, obstacleLayerMask = obstacles, cooldown = 2f });
        tuningFork = Asset<ItemData>("Tuning Fork", new { itemName = "Tuning Fork", description = "Every note rings true." });
        ItemData luteString = Asset<ItemData>("Lute String", new { itemName = "Lute String", description = "Spare string, slightly frayed." });
        ItemData metronome = Asset<ItemData>("Metronome", new { itemName = "Metronome", description = "Keeps the beat while you fight." });
        // Order matters: BuildLevel1 pairs synergies[i] with collectibles[i], so index 0 here goes
        // with the MachineGun collectible and index 4 with OverloadCircuit.
        synergies = new BaseSynergy[]
        {
            Asset<MachineGunSynergy>("Machine Gun Mode"), Asset<GlassEngineSynergy>("Glass Engine"), Asset<BerserkerCoreSynergy>("Berserker Core"),
            Asset<ColossusShotsSynergy>("Colossus Shots"), Asset<OverloadCircuitSynergy>("Overload Circuit")
        };
        boxTile = Asset<Tile>("Box");
        lockTile = Asset<Tile>("Lock");
        placeholderTile = Asset<Tile>("GroundPlaceholder");
        groundTile = Asset<Tile>("Ground");
        mixer = new AudioMixer { name = "MainMixer" };
        globalProfile = Asset<VolumeProfile>("GlobalProfile");
        ColorAdjustments colorAdjustments = Asset<ColorAdjustments>("ColorAdjustments");
        // A Volume applies a parameter only when its overrideState is true, so both lines are
        // needed for the -100 saturation to take effect.
        colorAdjustments.saturation.value = -100f;
        colorAdjustments.saturation.overrideState = true;
        globalProfile.components.Add(colorAdjustments);

        // Prefabs
        for (int i = 0; i < 4; i++)
        {
            // Notes go on the PlayerBullet layer, which is the layer BuildLevel1 passes to
            // DualCameraSetup and the one the collision rule above separates from the trigger
            // areas.
            notePrefabs[i] = Prefab("Note" + (i + 1), layer: BulletLayer);
            Add<Rigidbody2D>(notePrefabs[i]);
            Add<CircleCollider2D>(notePrefabs[i], new { radius = 0.2f, isTrigger = true });
            Add<SpriteRenderer>(notePrefabs[i]);
            Add<NoteProjectile>(notePrefabs[i]);
        }
        // These two ItemData assets can only be reached through the loot prefabs, which the chest
        // in Level1 receives.
        lootPrefabs = new[] { Pickup(Prefab("LootLuteString"), luteString), Pickup(Prefab("LootMetronome"), metronome) };
        itemSlot = Prefab("ItemSlot");
        Add<RectTransform>(itemSlot);
        Add<ItemSlotUI>(itemSlot);

        enemyProjectile = Prefab("EnemyProjectile");
        Add<Rigidbody2D>(enemyProjectile);
        Add<CircleCollider2D>(enemyProjectile, new { radius = 0.2f, isTrigger = true });
        // Enemy() gives every enemy this prefab as projectilePrefab, so it has to exist before
        // meleeEnemy and bossPrefab are built.
        Add<EnemyProjectile>(enemyProjectile, new { damage = 10f, lifeTime = 5f });

        meleeEnemy = Prefab("MeleeEnemy", "enemy", EnemyLayer);
        // Enemy must run first: it adds the Animator and HealthManager that the lines below fetch
        // with GetComponent, which would otherwise return null.
        Enemy(meleeEnemy, meleeStats, EnemyMovement.AttackType.Melee, 40f);
        Add<EnemyAttack>(meleeEnemy, new { ea = meleeStats, animator = meleeEnemy.GetComponent<Animator>(), cooldown = 1f });
        Add<EnemySpawnController>(meleeEnemy, new { ea = meleeStats });
        Add<pencilAttack>(meleeEnemy, new { animator = meleeEnemy.GetComponent<Animator>() });
        // The inspector's onDied entry
        UnityEventTools.AddBoolPersistentListener(meleeEnemy.GetComponent<HealthManager>().onDied, meleeEnemy.SetActive, false);

        // The boss bullet is a separate prefab from enemyProjectile, and only SpiralAttack is
        // given it.
        GameObject bullet = Prefab("BossBullet");
        Add<Rigidbody2D>(bullet);
        Add<CircleCollider2D>(bullet, new { radius = 0.2f, isTrigger = true });
        Add<BossProjectile>(bullet, new { ea = bossStats });
        GameObject puddle = Prefab("Puddle");
        // The Animator is added while the anonymous object is being built, before ExplodingPuddle
        // exists, and is handed to it; the cast to LayerMask is needed because GetMask returns an
        // int.
        Add<ExplodingPuddle>(puddle, new { playerLayer = (LayerMask)LayerMask.GetMask("Player"), animator = Add<Animator>(puddle) });

        bossPrefab = Prefab("Boss", "enemy", EnemyLayer);
        Enemy(bossPrefab, bossStats, EnemyMovement.AttackType.Ranged, 100f);
        Animator bossAnimator = bossPrefab.GetComponent<Animator>();
        // Both fire points sit one unit above the boss's origin in local space and inherit the
        // Enemy layer through Child.
        Transform spiralPoint = Child(bossPrefab, "SpiralFirePoint", 0f, 1f).transform;
        Transform puddlePoint = Child(bossPrefab, "PuddleFirePoint", 0f, 1f).transform;
        var patterns = new BossAttackPattern[]
        {
            Add<SpiralAttack>(bossPrefab, new { anchor = bossPrefab, firePoint = spiralPoint, bulletPrefab = bullet, animator = bossAnimator,
                attackType = EnemyMovement.AttackType.None }),
            Add<SpinPuddleAttack>(bossPrefab, new { firePoint = puddlePoint, anchor = bossPrefab.transform, puddlePrefab = puddle,
                attackType = EnemyMovement.AttackType.Melee }),
            Add<EnemySpawnAttack>(bossPrefab, new { enemyPrefab = meleeEnemy, animator = bossAnimator, numberOfMinions = 3,
                attackType = EnemyMovement.AttackType.None })
        };
        // Stage one uses only the spiral and puddle patterns; stage two gets the whole array,
        // which adds EnemySpawnAttack with meleeEnemy and numberOfMinions 3.
        Add<BossController>(bossPrefab, new { stage1pattern = new[] { patterns[0], patterns[1] }, stage2pattern = patterns, animator = bossAnimator });
    }

    /// <summary>
    /// Builds only a camera, the Managers object and the menu's UIDocument; BuildLevel1 creates no
    /// AudioManager, UIManager or FMODEvents of its own.
    /// </summary>
    public void BuildMainMenu()
    {
        MainCamera();
        GameObject managers = Obj("Managers", 0f, 0f);
        Add<UIManager>(managers, new { actions = input, togglePause = pause, toggleInventory = inventory,
            closePanelInventory = closeInventory, closePanelSettings = closeSettings });
        Add<AudioManager>(managers);
        // Each EventReference is made from a path alone; music here is the event that
        // AudioManager.Start creates and plays.
        Add<FMODEvents>(managers, new
        {
            music = Event("event:/Music/Music"), damage = Event("event:/Player/Damage"), footsteps = Event("event:/Player/Footsteps"),
            death = Event("event:/Player/Death"), boxBreak = Event("event:/World/BoxBreak"), pause = Event("event:/UI/Pause"),
            inventoryOpen = Event("event:/UI/InventoryOpen"), inventoryClose = Event("event:/UI/InventoryClose"),
            buttonClick = Event("event:/UI/ButtonClick"), buttonHover = Event("event:/UI/ButtonHover")
        });
        Add<MusicChangeTrigger>(managers);
        Add<UIDocument>(Obj("UIDocument", 0f, 0f), new { visualTreeAsset = mainMenuView });
    }

    /// <summary>
    /// Builds in a fixed order: camera and volume, managers, ground, player, walls and boxes,
    /// pickups, the combat room, the ranged enemy, the arena and boss, and finally the canvas,
    /// which reads components from the player.
    /// </summary>
    public void BuildLevel1()
    {
        Camera camera = MainCamera();
        GameObject globalVolume = Obj("GlobalVolume", 0f, 0f);
        Volume volume = Add<Volume>(globalVolume, new { profile = globalProfile });
        int bulletMask = LayerMask.GetMask("PlayerBullet");
        // The two masks split every layer between them: bulletMask holds only the PlayerBullet bit
        // and ~bulletMask holds all the other bits.
        Add<DualCameraSetup>(camera.gameObject, new { playerBulletLayer = (LayerMask)bulletMask, everythingElseLayer = (LayerMask)~bulletMask,
            mainCamera = camera, mainVolume = volume });
        Add<UIDocument>(Obj("UIDocument", 0f, 0f), new { visualTreeAsset = levelView });
        GameObject gameManager = Obj("GameManager", 0f, 0f);
        Add<GameManager>(gameManager);
        Add<AudioSource>(gameManager);
        Add<LevelManager>(Obj("LevelManager", 0f, 0f));
        Add<SceneUIController>(Obj("SceneUIController", 0f, 0f));

        // Ground, with placeholder tiles for TileReplacer
        GameObject ground = Obj("Ground", 0f, 0f);
        Tilemap groundMap = Add<Tilemap>(ground);
        // Cells x = -2 to 2 on row -1 alternate by x % 2: -2, 0 and 2 get the placeholder, while
        // -1 and 1 (since -1 % 2 is -1 in C#) get the ground tile, so TileReplacer has
        // placeholders to swap.
        for (int x = -2; x <= 2; x++) groundMap.SetTile(new Vector3Int(x, -1), x % 2 == 0 ? placeholderTile : groundTile);
        Add<TileReplacer>(ground, new { tilemap = groundMap,
            tilePairs = new[] { new TileReplacer.TilePair { placeholderTile = placeholderTile, finalTile = groundTile } } });

        GameObject player = Player();
        // worldPositionStays false keeps the camera's (0, 0, -10) as its local position, so it
        // stays ten units behind the player and moves with it.
        camera.transform.SetParent(player.transform, false);

        // Walls, fence and boxes
        Wall("WallLeft", -9f, 0f, 1f, 16f);
        Wall("WallRight", 40f, 0f, 1f, 16f);
        // The top and bottom walls are 50 wide around x = 15, so they span x -10 to 40 and reach
        // past the left wall at -9 and up to the right wall at 40.
        Wall("WallTop", 15f, 8f, 50f, 1f);
        Wall("WallBottom", 15f, -8f, 50f, 1f);
        Add<BoxCollider2D>(Obj("Fence", 0f, 2f, tag: "fence"), new { size = new Vector2(3f, 0.3f) });
        // Three box tiles on row 4, active and tagged box, unlike the lock tilemaps, which start
        // inactive.
        Tiles("Boxes", "box", boxTile, true, new Vector3Int(-1, 4), new Vector3Int(0, 4), new Vector3Int(1, 4));

        // Chest, item and spikes
        GameObject chest = Obj("Chest", -5f, -1.5f);
        Add<CircleCollider2D>(chest, new { radius = 1f, isTrigger = true });
        Add<Animator>(chest);
        // Loot points are local offsets, so the chest at (-5, -1.5) puts them at world (-6, -3)
        // and (-4, -3); the bare name lootPrefabs sets the field with that same name.
        Add<Chest>(chest, new { lootPrefabs, spawnPoints = new[] { Child(chest, "LootPoint1", -1f, -1.5f).transform, Child(chest, "LootPoint2", 1f, -1.5f).transform } });
        // The tuning fork is placed in the level directly, not through the chest.
        Pickup(Obj("ItemPickup", -3f, 2f), tuningFork);
        GameObject spikes = Obj("Spikes", 3f, 2f);
        Add<BoxCollider2D>(spikes, new { size = new Vector2(1.5f, 1.5f), isTrigger = true });
        Add<SpikeDamage>(spikes);

        string[] collectibles = { "MachineGun", "GlassEngine", "BerserkerCore", "ColossusShots", "OverloadCircuit" };
        for (int i = 0; i < 5; i++)
        {
            // Collectibles sit in a row at y = -5 with x = -4, -2, 0, 2 and 4; the names array
            // must stay in the same order as synergies.
            GameObject collectible = Obj(collectibles[i] + "Collectible", -4f + 2f * i, -5f);
            Add<CircleCollider2D>(collectible, new { radius = 0.5f, isTrigger = true });
            Add<StatCollectible>(collectible, new { synergy = synergies[i] });
        }

        // Combat room, its spawn points and lock
        GameObject roomLock = Tiles("RoomLock", "wall", lockTile, false,
            new Vector3Int(8, -3), new Vector3Int(8, -2), new Vector3Int(8, -1), new Vector3Int(8, 0), new Vector3Int(8, 1), new Vector3Int(8, 2));
        // Two points, at (13, 2) and (13, -2), both given meleeEnemy and a spawn time range of 1
        // to 2.
        var spawnPoints = new EnemySpawnPoint[2];
        for (int i = 0; i < 2; i++)
            spawnPoints[i] = Add<EnemySpawnPoint>(Obj("SpawnPoint" + (i + 1), 13f, i == 0 ? 2f : -2f), new { enemyPrefab = meleeEnemy, minSpawnTime = 1f, maxSpawnTime = 2f });
        // The 4 by 6 trigger centred at (12, 0) spans x 10 to 14 and y -3 to 3, so it contains
        // both spawn points, while the inactive lock column of six tiles at x = 8 lies west of it.
        GameObject room = Obj("CombatRoom", 12f, 0f, layer: AreaLayer);
        Add<BoxCollider2D>(room, new { size = new Vector2(4f, 6f), isTrigger = true });
        Add<RoomCombatController>(room, new { spawnPoints, lockTilemap = roomLock, spawnDuration = 5f });

        // A ranged enemy in the level
        GameObject spray = Obj("SprayEnemy", 18f, 5f, tag: "enemy", layer: EnemyLayer);
        Enemy(spray, rangedStats, EnemyMovement.AttackType.Ranged, 30f);
        Add<EnemySpawnController>(spray, new { ea = rangedStats });
        Add<sprayEnemy>(spray, new { animator = spray.GetComponent<Animator>() });
        // The scene's ranged enemy gets the same persistent SetActive(false) onDied entry as
        // meleeEnemy, after Enemy has added its HealthManager.
        UnityEventTools.AddBoolPersistentListener(spray.GetComponent<HealthManager>().onDied, spray.SetActive, false);

        // Arena lock, boss area and the boss's spawn point
        GameObject arenaLock = Tiles("ArenaLock", "wall", lockTile, false,
            new Vector3Int(23, -3), new Vector3Int(23, -2), new Vector3Int(23, -1), new Vector3Int(23, 0), new Vector3Int(23, 1), new Vector3Int(23, 2));
        // A thin 1 by 14 trigger just east of the arena lock column at x = 23; it is given that
        // inactive tilemap as lockTilemap.
        GameObject arena = Obj("ArenaLockTrigger", 24f, 0f, layer: AreaLayer);
        Add<BoxCollider2D>(arena, new { size = new Vector2(1f, 14f), isTrigger = true });
        Add<ArenaLockTrigger>(arena, new { lockTilemap = arenaLock });
        GameObject bossArea = Obj("BossArea", 32f, 0f, layer: AreaLayer);
        // 14 by 14 around (32, 0), spanning x 25 to 39 inside the right wall at 40, with the boss
        // spawn point at (34, 0) inside it.
        Add<BoxCollider2D>(bossArea, new { size = new Vector2(14f, 14f), isTrigger = true });
        Add<BossMusicTrigger>(bossArea);
        GameObject bossSpawn = Obj("BossSpawnPoint", 34f, 0f, layer: AreaLayer);
        Add<CircleCollider2D>(bossSpawn, new { radius = 1f, isTrigger = true });
        // The bare name bossPrefab fills the field with that same name.
        Add<BossSpawnPoint>(bossSpawn, new { bossPrefab });

        // Comes last because it reads InventoryManager and PlayerDeath from the player built
        // above.
        BuildCanvas(player);
    }

    private GameObject Player()
    {
        GameObject player = Obj("Player", 0f, 0f, tag: "player", layer: PlayerLayer);
        Add<Rigidbody2D>(player);
        Add<CircleCollider2D>(player, new { radius = 0.4f });
        Animator animator = Add<Animator>(player);
        Add<SpriteRenderer>(player);
        Add<SaturationOverride>(player);
        // Weapon and FirePoint are nested children, so the fire point, 0.6 above the weapon, moves
        // and turns with the weapon.
        GameObject weapon = Child(player, "Weapon", 0f, 0f);
        Add<SpriteRenderer>(weapon);
        Transform firePoint = Child(weapon, "FirePoint", 0f, 0.6f).transform;
        // Given the same controllerData and notes objects that PlayerController and PlayerShooting
        // receive below, so all three share one set of assets.
        Add<PlayerStatsController>(player, new { movementBase = controllerData, shootingBase = notes });
        // Unlike the enemies, whose onDied gets a persistent SetActive(false), the player's event
        // calls PlayerDie through a runtime listener.
        HealthManager health = Add<HealthManager>(player);
        // The inspector's onDied entry
        health.onDied.AddListener(health.PlayerDie);
        // firePoint as a bare name sets the field with that name; this component is then passed to
        // PlayerController on the next line.
        PlayerShooting shooting = Add<PlayerShooting>(player, new { firePoint, availablePrefabs = notePrefabs, availableNotes = notes });
        Add<PlayerController>(player, new { data = controllerData, animator, weapon = weapon.transform, Enemy = (LayerMask)LayerMask.GetMask("Enemy"),
            interactAction = interact, ps = shooting, moveAction = move, attackAction = attack });
        // InventoryManager and PlayerDeath have to be added here, because BuildCanvas later
        // fetches them with GetComponent.
        Add<InventoryManager>(player);
        Add<PlayerDeath>(player);
        Add<PlayerDamageAudio>(player);
        Add<PlayerFootstepsAudio>(player);
        return player;
    }

    // The uGUI canvas: tooltip, inventory slots, game-over panel, settings and samples
    private void BuildCanvas(GameObject player)
    {
        GameObject canvas = Obj("Canvas", 0f, 0f);
        Add<Canvas>(canvas);
        Add<PersistentCanvas>(canvas);

        GameObject tooltipObject = Child(canvas, "ItemTooltip", 0f, 0f);
        Add<RectTransform>(tooltipObject, new { rect = new Rect(0f, 0f, 260f, 120f) });
        Add<UnityEngine.UI.LayoutElement>(tooltipObject);
        // The name, description and scroll components are created inline while the anonymous
        // object is built, so they already exist as children when ItemTooltip is added.
        ItemTooltip tooltip = Add<ItemTooltip>(tooltipObject, new
        {
            nameText = Add<TMPro.TextMeshProUGUI>(Child(tooltipObject, "TooltipName", 0f, 0f)),
            descriptionText = Add<TMPro.TextMeshProUGUI>(Child(tooltipObject, "TooltipDescription", 0f, 0f)),
            descriptionScrollRect = Add<UnityEngine.UI.ScrollRect>(Child(tooltipObject, "TooltipScroll", 0f, 0f))
        });
        GameObject slots = Child(canvas, "InventorySlots", 0f, 0f);
        // slotPrefab is the ItemSlotUI on the itemSlot prefab from the constructor, and slots is
        // both the component's host and the parent for new slots.
        Add<PassiveInventoryUI>(slots, new { inventory = player.GetComponent<InventoryManager>(), slotPrefab = itemSlot.GetComponent<ItemSlotUI>(),
            slotParent = slots.transform, tooltip });

        GameObject gameOver = Child(canvas, "GameOverPanel", 0f, 0f);
        // The panel starts hidden and is then handed to the PlayerDeath already on the player,
        // filled in afterwards through Set.
        gameOver.SetActive(false);
        Set(player.GetComponent<PlayerDeath>(), new { gameOverPanel = gameOver });

        GameObject volumeSettings = Child(canvas, "VolumeSettings", 0f, 0f);
        Add<VolumeSettings>(volumeSettings, new { audioMixer = mixer,
            musicSlider = Add<UnityEngine.UI.Slider>(Child(volumeSettings, "MusicSlider", 0f, 0f)),
            sfxSlider = Add<UnityEngine.UI.Slider>(Child(volumeSettings, "SFXSlider", 0f, 0f)) });

        GameObject dropdowns = Child(canvas, "DropdownSample", 0f, 0f);
        // The placeholder dropdown is given value -1, while the other keeps its default.
        Add<DropdownSample>(dropdowns, new
        {
            text = Add<TMPro.TextMeshProUGUI>(Child(dropdowns, "DropdownText", 0f, 0f)),
            dropdownWithoutPlaceholder = Add<TMPro.TMP_Dropdown>(Child(dropdowns, "DropdownWithoutPlaceholder", 0f, 0f)),
            dropdownWithPlaceholder = Add<TMPro.TMP_Dropdown>(Child(dropdowns, "DropdownWithPlaceholder", 0f, 0f), new { value = -1 })
        });
        // mainMenuScene must match the name GameHost registers for the menu builder.
        Add<PausePanelManager>(Child(canvas, "PausePanelManager", 0f, 0f), new { mainMenuScene = "MainMenu" });
    }

    private static Camera MainCamera()
    {
        // Tagged MainCamera, the tag Camera.main looks for; z = -10 puts the camera in front of
        // objects at z = 0.
        GameObject cameraObject = Obj("Main Camera", 0f, 0f, tag: "MainCamera");
        cameraObject.transform.position = new Vector3(0f, 0f, -10f);
        return Add<Camera>(cameraObject);
    }

    // An enemy's body, awareness, health and movement
    private void Enemy(GameObject enemy, EnemyAttributes stats, EnemyMovement.AttackType attackType, float health)
    {
        Add<Rigidbody2D>(enemy);
        Add<CircleCollider2D>(enemy, new { radius = 0.4f });
        Add<Animator>(enemy);
        // Current and max health start equal, so every enemy starts at full health.
        Add<HealthManager>(enemy, new { currentHealth = health, maxHealth = health });
        Add<PlayerAwarenessController>(enemy, new { ea = stats });
        Transform firePoint = Child(enemy, "FirePoint", 0f, 0.6f).transform;
        // Every enemy shares enemyProjectile and a mask that holds only the Player layer.
        Add<EnemyMovement>(enemy, new { currentAttackType = attackType, ea = stats, playerLayer = (LayerMask)LayerMask.GetMask("Player"),
            firePoint, projectilePrefab = enemyProjectile });
    }

    private static GameObject Pickup(GameObject go, ItemData item)
    {
        // Adds a 0.5 radius trigger and an ItemPickup to an existing object and returns it, so it
        // serves both the loot prefabs and the scene's own pickup.
        Add<CircleCollider2D>(go, new { radius = 0.5f, isTrigger = true });
        Add<ItemPickup>(go, new { itemData = item });
        return go;
    }

    /// <summary>
    /// Walls get the wall tag and the Obstacle layer, the same layer held by the obstacle mask in
    /// the EnemyAttributes assets.
    /// </summary>
    private static void Wall(string name, float x, float y, float width, float height) =>
        Add<BoxCollider2D>(Obj(name, x, y, tag: "wall", layer: ObstacleLayer), new { size = new Vector2(width, height) });

    /// <summary>
    /// SetActive(active) comes last, after the cells are painted and the collider is added, so the
    /// lock tilemaps are complete but hidden.
    /// </summary>
    private static GameObject Tiles(string name, string tag, TileBase tile, bool active, params Vector3Int[] cells)
    {
        GameObject go = Obj(name, 0f, 0f, tag: tag, layer: ObstacleLayer);
        Tilemap map = Add<Tilemap>(go);
        foreach (Vector3Int cell in cells) map.SetTile(cell, tile);
        Add<TilemapCollider2D>(go);
        go.SetActive(active);
        return go;
    }

    private static EventReference Event(string path) => new EventReference { Path = path };

    private static GameObject Obj(string name, float x, float y, string tag = "Untagged", int layer = 0)
    {
        // Unity throws for a tag that is not defined, so every tag passed here must exist in the
        // project's tag list.
        var go = new GameObject(name) { tag = tag, layer = layer };
        go.transform.position = new Vector3(x, y, 0f);
        return go;
    }

    private static GameObject Child(GameObject parent, string name, float x, float y)
    {
        // A child inherits the parent's layer but keeps the default tag; SetParent with false
        // followed by localPosition makes (x, y) an offset from the parent.
        var go = new GameObject(name) { layer = parent.layer };
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    private static GameObject Prefab(string name, string tag = "Untagged", int layer = 0)
    {
        GameObject go = Obj(name, 0f, 0f, tag, layer);
        // The object is passed to Engine.MakePrefab while it is still bare; callers then build it
        // up with Add.
        Engine.MakePrefab(go);
        return go;
    }

    private static T Asset<T>(string name, object fields = null) where T : ScriptableObject
    {
        // Each call creates a new in-memory instance, so the ones made in the constructor are the
        // only copies, and every scene build shares them.
        T asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        Set(asset, fields);
        return asset;
    }

    private static T Add<T>(GameObject go, object fields = null) where T : Component
    {
        // On an active object Unity runs Awake inside AddComponent, so values written by Set
        // arrive after Awake has already run.
        T component = go.AddComponent<T>();
        Set(component, fields);
        return component;
    }

    // Sets fields by name, as the inspector does: private and [field: SerializeField] ones too
    private static void Set(object target, object fields)
    {
        // Null means there are no fields to set, as in Add<Rigidbody2D>(go).
        if (fields == null) return;
        foreach (PropertyInfo p in fields.GetType().GetProperties())
        {
            FieldInfo field = null;
            // Searches the target's type first and then each base type, stopping at the first
            // match, so a field declared lower in the hierarchy wins over a base field with the
            // same name; each level tries the plain name first and then the backing field of an
            // auto-property with that name.
            for (Type t = target.GetType(); t != null && field == null; t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                field = t.GetField(p.Name, flags) ?? t.GetField($"<{p.Name}>k__BackingField", flags);
            }
            // When no field matches, the value is set through a property instead, for example a
            // collider's radius or isTrigger, which Unity exposes as properties.
            if (field != null) field.SetValue(target, p.GetValue(fields));
            else target.GetType().GetProperty(p.Name).SetValue(target, p.GetValue(fields));
        }
    }
}
