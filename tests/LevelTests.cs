/*
 * Plays Level1 through a Game whose Run takes scripted commands for frames, input and messages and
 * returns the text logged meanwhile, while assertions read the live scene objects. Each test makes
 * its own Game in a using block, and Put, Find, Count and Follow place, fetch, count or track
 * objects by name. Follow runs frames until a tracked object is gone and reports its last place
 * and the frames taken. The numbers checked rest on 20 starting health, 5 damage a note and a
 * speed of 5 units per second, with 50 frames to a second.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Playing Level1: movement, the note chain and its damage rules, boxes, walls, chest, synergies,
/// items and spikes.
/// </summary>
public class LevelTests
{
    /// <summary>
    /// Looked up afresh on every use, so a test never keeps a transform from an earlier Game's
    /// scene.
    /// </summary>
    private static Transform Player => GameObject.Find("Player").transform;

    [Fact]
    public void PlayerSpeedsUpToMoveSpeedStopsAndAimsAroundItself()
    {
        using Game game = Game.Level();
        // Holding right for 50 frames, one second, brings the speed up to the 5 checked next,
        // while the climb from rest leaves the player between 3 and 4 units along rather than the
        // full 5.
        game.Run("hold Move 1 0", "wait 50");
        Rigidbody2D body = Player.GetComponent<Rigidbody2D>();
        Assert.Equal(5f, body.linearVelocity.x, 2);
        Assert.InRange(Player.position.x, 3f, 4f);
        // After release the player gets 50 frames to come to rest, then 5 more frames must leave
        // both velocity and position unchanged.
        game.Run("release Move", "wait 50");
        float stopped = Player.position.x;
        game.Run("wait 5");
        Assert.Equal(Vector2.zero, body.linearVelocity);
        Assert.Equal(stopped, Player.position.x);

        // The camera follows: 3 units above the screen's middle is 3 units above the player
        game.Run(Game.Mouse(0f, 3f), "wait 1");
        // With the mouse straight above, the weapon's up axis must point along (0, 1) to three
        // decimals.
        Vector3 up = GameObject.Find("Weapon").transform.up;
        Assert.Equal(0f, up.x, 3);
        Assert.Equal(1f, up.y, 3);
    }

    [Fact]
    public void NotesFollowTheTemplateOneAfterAnother()
    {
        using Game game = Game.Level();
        // Down and right, where a missed note flies until it vanishes
        game.Run(Game.Mouse(6f, -3f), "press Attack", "wait 1");
        // On the first frame only the chain's first note exists; the second waits for it to end.
        Assert.NotNull(GameObject.Find("Note1(Clone)"));
        Assert.Null(GameObject.Find("Note2(Clone)"));
        // Follow runs until Note1 is gone and gives its last place; one frame later Note2 must
        // start within half a unit of it, so a chain goes on from where its previous note ended.
        Vector3 last = game.Follow(GameObject.Find("Note1(Clone)").transform).place;
        game.Run("wait 1");
        Transform second = GameObject.Find("Note2(Clone)").transform;
        Assert.True(Vector3.Distance(last, second.position) < 0.5f, $"{last} {second.position}");

        // The 400 frames let the first chain run out; after ChangeTemplate 1 the new chain starts
        // with Note4 and no Note1 is spawned.
        game.Run("wait 400", "send Player ChangeTemplate 1", "press Attack", "wait 1");
        Assert.NotNull(GameObject.Find("Note4(Clone)"));
        Assert.Null(GameObject.Find("Note1(Clone)"));
    }

    [Fact]
    public void ANoteThatHitsAnEnemyDamagesItAndEndsTheChain()
    {
        using Game game = Game.Level();
        // With its movement disabled the enemy stays at the placed spot 3 units below the player,
        // right under the aimed shot.
        Game.Find<EnemyMovement>("SprayEnemy").enabled = false;
        Game.Put("SprayEnemy", 0f, -3f);
        game.Run(Game.Mouse(0f, -3f), "press Attack", "wait 40");
        // 15 is the enemy's 20 health less one 5-point note, and neither note is left, so nothing
        // followed the hit.
        Assert.Equal(15f, Game.Find<HealthManager>("SprayEnemy").CurrentHealth);
        Assert.Null(GameObject.Find("Note1(Clone)"));
        Assert.Null(GameObject.Find("Note2(Clone)"));
    }

    [Fact]
    public void DamageRulesCritBerserkerAndOverload()
    {
        using Game game = Game.Level();
        var stats = Player.GetComponent<PlayerStatsController>();
        HealthManager target = Game.Find<HealthManager>("SprayEnemy");
        // A target that stays and holds its fire
        Game.Find<EnemyMovement>("SprayEnemy").enabled = false;
        Game.Put("SprayEnemy", 0f, -3f);
        game.Run(Game.Mouse(0f, -3f));

        // A sure crit: 5 x 1.5
        stats.AddStat(StatType.CritChance, 0.9f);
        game.Run("press Attack", "wait 40");
        Assert.Equal(20f - 7.5f, target.CurrentHealth);

        // Berserker Core at half health: x (1 + 0.5 x 1.5); Overload adds a stack on the crit
        stats.hasBerserkerCore = true;
        stats.hasOverloadCircuit = true;
        // Taking 10 brings the player from 20 to 10, exactly half health, for the Berserker Core
        // factor.
        Player.GetComponent<HealthManager>().TakeDamage(10f);
        // Resetting the target to 30 separates the next hit's damage from the 12.5 left by the
        // crit above.
        target.SetHealth(30f);
        game.Run("press Attack", "wait 40");
        Assert.Equal(0.05f, stats.GetCritChainBonus(), 4);
        // 30 - 7.5 x 1.75 x 1.05 = 30 - 13.78125 = 16.21875; the stacks were 0 before this shot,
        // so the stack this crit adds already counts in its own damage.
        Assert.Equal(30f - 7.5f * 1.75f * 1.05f, target.CurrentHealth, 3);

        // A miss clears the stacks; they are capped at 0.7
        stats.AddStat(StatType.CritChance, -1f);
        game.Run("press Attack", "wait 40");
        Assert.Equal(0f, stats.GetCritChainBonus());
        // Twenty stacks at 0.05 would make 1.0, but the bonus stops at 0.7.
        for (int i = 0; i < 20; i++) stats.AddCritStack();
        Assert.Equal(0.7f, stats.GetCritChainBonus(), 4);
    }

    [Fact]
    public void NotesPassTheAreaTriggers()
    {
        using Game game = Game.Level();
        // Walked into the combat room, the player fires right across it
        game.Run("hold Move 1 0", "wait 115", "release Move", Game.Mouse(3f, 0f), "press Attack", "wait 5");
        GameObject note = GameObject.Find("Note1(Clone)");
        Assert.NotNull(note);
        // After 5 frames the note must be 11 to 14 units along x, still flying rather than stopped
        // by the area triggers it crosses.
        Assert.InRange(note.transform.position.x, 11f, 14f);
    }

    [Fact]
    public void MachineGunFiresOnItsOwnCooldown()
    {
        using Game game = Game.Level();
        // Setting the flag directly gives the synergy without picking it up.
        Player.GetComponent<PlayerStatsController>().hasMachineGun = true;
        // 0.5 s of held fire, where missed notes fly until they vanish: a chain every 0.1 s
        game.Run(Game.Mouse(6f, -2f), "hold Attack", "wait 25", "release Attack");
        // 25 frames are 0.5 s, so about five chains start; the range 4 to 6 allows for where the
        // cooldown falls at the window's edges.
        Assert.InRange(Game.Count("Note1(Clone)"), 4, 6);

        // Each chain waits on its own note: each first note's end lets only its own chain go on
        for (int chains = 1; chains <= 2; chains++)
        {
            // Follow tracks whichever first note Find returns until it ends; one frame later the
            // Note2 count must equal the chains ended so far, so one note's end advances no other
            // chain.
            game.Follow(GameObject.Find("Note1(Clone)").transform);
            game.Run("wait 1");
            Assert.Equal(chains, Game.Count("Note2(Clone)"));
        }
    }

    [Fact]
    public void NotesBreakBoxesPassThePlayerAndFenceAndVanishOnWalls()
    {
        using Game game = Game.Level();
        var boxes = GameObject.Find("Boxes").GetComponent<UnityEngine.Tilemaps.Tilemap>();
        // Straight up, the note meets the box at cell (0, 4); the cell beside it must stay filled
        // and the break sound must appear in the logged text.
        string shot = game.Run(Game.Mouse(0f, 4f), "press Attack", "wait 40");
        Assert.Null(boxes.GetTile(new Vector3Int(0, 4)));
        Assert.NotNull(boxes.GetTile(new Vector3Int(1, 4)));
        Assert.Contains("[FMOD] play event:/World/BoxBreak", shot);
        // A broken box ends the chain as a hit does
        Assert.Null(GameObject.Find("Note2(Clone)"));

        // Left to the wall, well before the note's two seconds
        game.Run(Game.Mouse(-9f, 0f), "press Attack", "wait 1");
        (Vector3 place, int frames) = game.Follow(GameObject.Find("Note1(Clone)").transform);
        // The wall stops the note between x = -8.8 and -8 in under 50 frames, which is under one
        // second.
        Assert.InRange(place.x, -8.8f, -8f);
        Assert.True(frames < 50);
    }

    [Fact]
    public void ChestOpensOnceNextToThePlayer()
    {
        using Game game = Game.Level();
        // Puts the player beside the chest, and a frame passes before Interact is pressed.
        Game.Put("Player", -5f, -0.3f);
        game.Run("wait 1", "press Interact", "wait 1");
        Assert.True(Game.Find<Animator>("Chest").GetBool("open"));
        // The chest drops two loot objects in total, counted over both loot prefab names.
        Assert.Equal(2, Game.Count("LootLuteString(Clone)") + Game.Count("LootMetronome(Clone)"));
        // A second Interact must not log the opening again.
        Assert.DoesNotContain("Chest opened", game.Run("press Interact", "wait 1"));
    }

    [Fact]
    public void SynergiesApplyShowTheirIconsAndAreRemoved()
    {
        using Game game = Game.Level();
        var stats = Player.GetComponent<PlayerStatsController>();
        var health = Player.GetComponent<HealthManager>();
        string[] names = { "MachineGun", "GlassEngine", "BerserkerCore", "ColossusShots", "OverloadCircuit" };
        string[] icons = { "SynergyMachineGun", "SynergyGlassEngine", "SynergyBerserker", "SynergyColossusShots", "SynergyOverloadCircuit" };
        // The inventory stays open through the loop while each show is checked for the new
        // synergy's icon.
        game.Run("press Inventory", "wait 1");
        for (int i = 0; i < 5; i++)
        {
            // Collectibles lie 2 units apart on y = -5, at x = -4, -2, 0, 2 and 4; two frames on
            // each spot pick one up and remove it.
            Game.Put("Player", -4f + 2f * i, -5f);
            game.Run("wait 2");
            Assert.Null(GameObject.Find(names[i] + "Collectible"));
            Assert.Contains(icons[i], game.Run("show"));
        }
        Assert.True(stats.hasMachineGun && stats.hasGlassEngine && stats.hasBerserkerCore && stats.hasColossusShots && stats.hasOverloadCircuit);
        // 20 x 0.6 + 0.4 + 0.3; damage 5 x 0.6 x 0.8; crit chance set to 0.05; multiplier (1.5 + 1) x 0.25
        Assert.Equal(12.7f, health.MaxHealth, 4);
        // The HUD slider's top must follow the new maximum of 12.7.
        Assert.Equal(12.7f, Game.Element<UnityEngine.UIElements.Slider>("HealthSlider").highValue, 4);
        Assert.Equal(2.4f, stats.GetStats(StatType.Damage), 4);
        Assert.Equal(0.05f, stats.GetStats(StatType.CritChance), 4);
        Assert.Equal(0.625f, stats.GetStats(StatType.CritMultiplier), 4);
    }

    [Fact]
    public void ItemPickupGoesIntoTheInventory()
    {
        using Game game = Game.Level();
        // Standing at (-3, 2) picks up the item there: it becomes the first inventory entry and
        // its pickup object is gone.
        Game.Put("Player", -3f, 2f);
        game.Run("wait 2");
        Assert.Equal("Tuning Fork", Player.GetComponent<InventoryManager>().items[0].itemName);
        Assert.Null(GameObject.Find("ItemPickup"));
    }

    [Fact]
    public void SpikesHurtEveryHalfSecondWhileEnabled()
    {
        using Game game = Game.Level();
        var health = Player.GetComponent<HealthManager>();
        // A maximum of 100 keeps the player alive and makes each 10-point spike hit easy to count.
        health.SetMaxHealth(100f);
        game.Run("wait 30");
        // Standing on the spikes while they are disabled costs nothing over 10 frames.
        Game.Put("Player", 3f, 2f);
        game.Run("wait 10");
        Assert.Equal(100f, health.CurrentHealth);
        // Enabling hurts at once, 100 to 90 within one frame.
        game.Run("send Spikes EnableDamage", "wait 1");
        Assert.Equal(90f, health.CurrentHealth);
        // 21 frames after the hit is still short of the 25 frames in half a second, so no second
        // hit yet.
        game.Run("wait 20");
        Assert.Equal(90f, health.CurrentHealth);
        // At 31 frames the second hit has landed, 90 to 80; after DisableDamage, 50 more frames
        // add none.
        game.Run("wait 10", "send Spikes DisableDamage", "wait 50");
        Assert.Equal(80f, health.CurrentHealth);
    }
}
