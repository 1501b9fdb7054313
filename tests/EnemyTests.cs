/*
 * Plays Level1's enemies and boss through the Game harness and asserts on positions, animator
 * flags, health and logged output after scripted frames. Every test starts from Level, which also
 * sets the player's health to 1000, the figure the damage checks count down from. WaitFor polls
 * frame by frame for an object spawned under a clone name. ShootAt holds Attack while re-aiming
 * the mouse at a target each frame. Most tests set up a case by moving objects directly with
 * Game.Put.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Enemies, the combat room, the arena lock and the boss fight in Level1.
/// </summary>
public class EnemyTests
{
    private static HealthManager PlayerHealth => Game.Find<HealthManager>("Player");

    private static Game Level()
    {
        Game game = Game.Level();
        // Current health goes to 1000 as well, since the first 5-point hit below is expected to
        // leave 995.
        PlayerHealth.SetMaxHealth(1000f);
        return game;
    }

    private static float Distance(string a, string b) =>
        Vector2.Distance(GameObject.Find(a).transform.position, GameObject.Find(b).transform.position);

    // Runs frames until an object of that name is there
    private static GameObject WaitFor(Game game, string name, int frames = 500)
    {
        for (int i = 0; i < frames && GameObject.Find(name) == null; i++) game.Run("wait 1");
        Assert.NotNull(GameObject.Find(name));
        return GameObject.Find(name);
    }

    // Holds Attack with the mouse on the target, as seen from the player at the camera's centre
    private static void ShootAt(Game game, Transform target, int frames, float belowHealth = 1f)
    {
        var health = target.GetComponent<HealthManager>();
        game.Run("hold Attack");
        // Ends after the frame limit, once the target is inactive, or when its health falls below
        // belowHealth; the default 1 keeps shooting until its health is under 1.
        for (int i = 0; i < frames && target.gameObject.activeSelf && health.CurrentHealth >= belowHealth; i++)
        {
            // The mouse is given as the target's offset from the player: a target at (5, 2) with
            // the player at (2, 1) gives Mouse(3, 1).
            Vector2 aim = target.position - PlayerHealth.transform.position;
            game.Run(Game.Mouse(aim.x, aim.y), "wait 1");
        }
        game.Run("release Attack");
    }

    [Fact]
    public void MeleeEnemyWalksUpAttacksAndDealsDamage()
    {
        using Game game = Level();
        GameObject.Find("SprayEnemy").SetActive(false);
        Game.Put("Player", 12f, 0f);
        GameObject enemy = WaitFor(game, "MeleeEnemy(Clone)");
        game.Run("wait 60");
        Assert.InRange(Distance("Player", "MeleeEnemy(Clone)"), 0f, 1.25f);
        Assert.True(enemy.GetComponent<Animator>().GetBool("Attack"));

        // The animation's events: once per cooldown, melee 20, spin 15 at most every 0.5 s
        game.Run("send MeleeEnemy(Clone) DealDamage", "send MeleeEnemy(Clone) DealDamage");
        Assert.Equal(995f, PlayerHealth.CurrentHealth);
        game.Run("wait 50", "send MeleeEnemy(Clone) DealDamage");
        Assert.Equal(990f, PlayerHealth.CurrentHealth);
        game.Run("send MeleeEnemy(Clone) DealMeleeDamage");
        Assert.Equal(970f, PlayerHealth.CurrentHealth);
        // The second spin, 10 frames after the first, does nothing, so 955 stays; a third, 30
        // frames after the first, lands for 940.
        game.Run("send MeleeEnemy(Clone) DealSpinDamage", "wait 10", "send MeleeEnemy(Clone) DealSpinDamage");
        Assert.Equal(955f, PlayerHealth.CurrentHealth);
        game.Run("wait 20", "send MeleeEnemy(Clone) DealSpinDamage");
        Assert.Equal(940f, PlayerHealth.CurrentHealth);

        // Attacking, it stands until EndAttack
        Vector3 before = enemy.transform.position;
        Game.Put("Player", 12f, -4f);
        game.Run("wait 10");
        // The player has moved 4 units down, yet the enemy has not moved in 10 frames; after
        // EndAttack it moves again.
        Assert.Equal(before, enemy.transform.position);
        game.Run("send MeleeEnemy(Clone) EndAttack", "wait 10");
        Assert.NotEqual(before, enemy.transform.position);
    }

    [Fact]
    public void RangedEnemyKeepsItsDistanceAndFires()
    {
        using Game game = Level();
        Game.Put("Player", 14f, 5f);
        string shots = game.Run("wait 50");
        Assert.InRange(Distance("Player", "SprayEnemy"), 5f, 5.3f);
        Game.Put("Player", 10f, 5f);
        shots += game.Run("wait 90");
        Assert.InRange(Distance("Player", "SprayEnemy"), 6.7f, 7f);
        // A shot every 1.5 s; the one that reaches the player hurts it
        Assert.Equal(2, shots.Split("Attempting to Shoot()").Length - 1);
        Assert.True(PlayerHealth.CurrentHealth <= 990f);

        // Walls remove projectiles; so does their lifetime
        Game.Put("SprayEnemy", 18f, 5f);
        Game.Put("Player", 18f, 10f);
        float health = PlayerHealth.CurrentHealth;
        // With the enemy at y = 5 and the player at y = 10, the followed projectile's last
        // recorded place must be between y 6.5 and 8.5, and the player must take no damage.
        float lastY = game.Follow(WaitFor(game, "EnemyProjectile(Clone)", 100).transform).place.y;
        Assert.InRange(lastY, 6.5f, 8.5f);
        Assert.Equal(health, PlayerHealth.CurrentHealth);
        GameObject held = WaitFor(game, "EnemyProjectile(Clone)", 100);
        // The projectile is stopped in place so that only its lifetime can remove it: it is
        // present after 240 frames and gone after 260.
        held.GetComponent<Rigidbody2D>().linearVelocity = Vector2.zero;
        game.Run("wait 240");
        Assert.NotNull(held);
        game.Run("wait 20");
        // == null is Unity's overloaded equality, which is true once the object is destroyed even
        // though the reference is still held.
        Assert.True(held == null);
    }

    [Fact]
    public void ObstacleAvoidanceTurnsAnEnemyFromTheWall()
    {
        using Game game = Level();
        var movement = Game.Find<EnemyMovement>("SprayEnemy");
        movement.currentAttackType = EnemyMovement.AttackType.Melee;
        // The player behind the bottom wall: the way there is blocked
        Game.Put("SprayEnemy", 18f, -6.5f);
        Game.Put("Player", 18f, -9.7f);
        game.Run("wait 2");
        // The player is 3.2 units below, yet the enemy must move up faster than 1 unit per second,
        // away from the wall.
        Assert.True(Game.Find<Rigidbody2D>("SprayEnemy").linearVelocity.y > 1f);
    }

    [Fact]
    public void SpawnedEnemiesGetTheirHealthAndAttacksSetTheirTriggers()
    {
        using Game game = Level();
        Assert.Equal(20f, Game.Find<HealthManager>("SprayEnemy").CurrentHealth);
        game.Run("send SprayEnemy Attack");
        Assert.True(Game.Find<Animator>("SprayEnemy").GetBool("Attack"));

        Game.Put("Player", 12f, 0f);
        Animator melee = WaitFor(game, "MeleeEnemy(Clone)").GetComponent<Animator>();
        game.Run("wait 1");
        Assert.Equal(30f, Game.Find<HealthManager>("MeleeEnemy(Clone)").CurrentHealth);
        game.Run("send MeleeEnemy(Clone) AttackSwingL", "send MeleeEnemy(Clone) AttackSwingR", "send MeleeEnemy(Clone) AttackStab");
        Assert.True(melee.GetBool("SwingL") && melee.GetBool("SwingR") && melee.GetBool("Stab"));
    }

    [Fact]
    public void ADeadEnemyLeavesTheScene()
    {
        using Game game = Level();
        // 20 damage is the spray enemy's whole starting health, so the show listing no longer
        // names it.
        Game.Find<HealthManager>("SprayEnemy").TakeDamage(20f);
        Assert.DoesNotContain("SprayEnemy", game.Run("show"));
    }

    [Fact]
    public void CombatRoomLocksSpawnsAndUnlocksWhenAllHaveDied()
    {
        using Game game = Level();
        // Walking right for 115 frames takes the player into the combat room, and RoomLock must
        // then be on.
        game.Run("hold Move 1 0", "wait 115", "release Move", "wait 2");
        GameObject roomLock = GameObject.Find("RoomLock");
        Assert.True(roomLock.activeSelf);
        game.Run("wait 260");
        int spawned = Game.Count("MeleeEnemy(Clone)");
        Assert.True(spawned >= 4, $"{spawned}");
        game.Run("wait 150");
        Assert.Equal(spawned, Game.Count("MeleeEnemy(Clone)"));

        // Shot one at a time: each leaves at 0, and the room opens after the last
        while (Game.Count("MeleeEnemy(Clone)") > 0)
        {
            Assert.True(roomLock.activeSelf);
            Assert.NotNull(GameObject.Find("CombatRoom"));
            HealthManager enemy = Game.Find<HealthManager>("MeleeEnemy(Clone)");
            // Each clone is shot until its health is under 1; the lock and the CombatRoom object
            // must remain while any clone is left.
            ShootAt(game, enemy.transform, 500);
            Assert.Equal(0f, enemy.CurrentHealth);
            Assert.False(enemy.gameObject.activeSelf);
        }
        game.Run("wait 2");
        Assert.False(roomLock.activeSelf);
        Assert.Null(GameObject.Find("CombatRoom"));
        Assert.DoesNotContain("MeleeEnemy", game.Run("show"));
    }

    [Fact]
    public void ArenaLockTurnsOnOnce()
    {
        using Game game = Level();
        Game.Put("Player", 24f, 0f);
        game.Run("wait 2");
        GameObject arenaLock = GameObject.Find("ArenaLock");
        Assert.NotNull(arenaLock);
        arenaLock.SetActive(false);
        Game.Put("Player", 20f, 0f);
        game.Run("wait 2");
        Game.Put("Player", 24f, 0f);
        game.Run("wait 2");
        Assert.False(arenaLock.activeSelf);
    }

    [Fact]
    public void BossSpawnsOnceTakesShotsAndStageTwoAttacksBelowSixtyPercent()
    {
        using Game game = Level();
        // Into the spawn point, then back to 3 units left of the boss, inside the boss area, to shoot it
        Game.Put("Player", 28f, 0f);
        game.Run("hold Move 1 0");
        GameObject boss = WaitFor(game, "Boss(Clone)", 100);
        game.Run("hold Move -1 0");
        while (PlayerHealth.transform.position.x > boss.transform.position.x - 3f) game.Run("wait 1");
        game.Run("release Move");
        // belowHealth 100 stops the shooting as soon as the boss's health, 100 at the start, drops
        // below it.
        ShootAt(game, boss.transform, 200, 100f);
        Assert.True(boss.GetComponent<HealthManager>().CurrentHealth < 100f);

        Game.Put("Player", 28f, 0f);
        game.Run("wait 2");
        Game.Put("Player", 34f, 0f);
        game.Run("wait 2");
        Assert.Equal(1, Game.Count("Boss(Clone)"));

        // Stage 1 never summons, and the boss stands still through a spiral, whose attack type is None
        Animator animator = boss.GetComponent<Animator>();
        Rigidbody2D body = boss.GetComponent<Rigidbody2D>();
        int spiralFrames = 0;
        for (int i = 0; i < 600; i++)
        {
            game.Run("wait 1");
            Assert.False(animator.GetBool("Spawn"));
            spiralFrames = animator.GetBool("Swing") ? spiralFrames + 1 : 0;
            // spiralFrames counts consecutive frames with Swing set. From the second such frame
            // on, the boss's velocity must be zero, which leaves it one frame to stop.
            if (spiralFrames > 1) Assert.Equal(Vector2.zero, body.linearVelocity);
        }
        // The shots took it below 100, so 40 more leave it under 60 of its 100, which must bring a
        // minion within 1500 frames.
        boss.GetComponent<HealthManager>().TakeDamage(40f);
        WaitFor(game, "MeleeEnemy(Clone)", 1500);
    }

    [Fact]
    public void BossBulletsAndPuddlesHurtThePlayerAndEnd()
    {
        using Game game = Level();
        Game.Put("Player", 34f, 0f);
        GameObject boss = WaitFor(game, "Boss(Clone)", 5);
        boss.GetComponent<EnemyMovement>().enabled = false;

        // A spiral bullet: put the player in its way
        Transform bullet = WaitFor(game, "BossBullet(Clone)").transform;
        // A point 0.8 units ahead of the bullet along its velocity puts the player in its path;
        // within one frame the bullet must be gone and 10 health with it.
        Vector2 ahead = (Vector2)bullet.position + bullet.GetComponent<Rigidbody2D>().linearVelocity.normalized * 0.8f;
        Game.Put("Player", ahead.x, ahead.y);
        float health = PlayerHealth.CurrentHealth;
        game.Run("wait 1");
        Assert.True(bullet == null);
        Assert.Equal(health - 10f, PlayerHealth.CurrentHealth);

        // Another one flies on to a wall
        Game.Put("Player", 34f, 0f);
        Vector3 last = game.Follow(WaitFor(game, "BossBullet(Clone)").transform).place;
        // The last place must lie past one of these bounds: x above 38.5, x below -7.9, or y
        // beyond 6.5 either way.
        Assert.True(last.x > 38.5f || last.x < -7.9f || Mathf.Abs(last.y) > 6.5f, $"{last}");

        // A puddle explodes after its delay, within its radius
        Transform puddle = WaitFor(game, "Puddle(Clone)", 1000).transform;
        Game.Put("Player", puddle.position.x + 1.5f, puddle.position.y);
        health = PlayerHealth.CurrentHealth;
        // 1.5 units from the puddle, nothing happens in 95 frames, but within 10 more frames the
        // puddle is destroyed and at least 10 health is lost.
        game.Run("wait 95");
        Assert.NotNull(puddle);
        Assert.Equal(health, PlayerHealth.CurrentHealth);
        game.Run("wait 10");
        Assert.True(puddle == null);
        Assert.True(PlayerHealth.CurrentHealth <= health - 10f);
    }

    [Fact]
    public void BossWaitsOnItsMinionsHasAShieldAndDies()
    {
        using Game game = Level();
        Game.Put("Player", 34f, 0f);
        GameObject boss = WaitFor(game, "Boss(Clone)", 5);
        var bossHealth = boss.GetComponent<HealthManager>();
        Animator animator = boss.GetComponent<Animator>();
        // Taking 50 of the boss's 100 health must bring three minions.
        bossHealth.TakeDamage(50f);
        WaitFor(game, "MeleeEnemy(Clone)", 1500);
        game.Run("wait 1");
        HealthManager[] minions = System.Array.FindAll(Object.FindObjectsByType<HealthManager>(FindObjectsSortMode.None),
            h => h.name == "MeleeEnemy(Clone)");
        Assert.Equal(3, minions.Length);
        minions[0].TakeDamage(100f);
        minions[1].TakeDamage(100f);
        game.Run("wait 300");
        // With one minion still alive, Spawn stays set even after 300 frames; killing the last
        // minion clears it within two frames.
        Assert.True(animator.GetBool("Spawn"));
        minions[2].TakeDamage(100f);
        game.Run("wait 2");
        Assert.False(animator.GetBool("Spawn"));

        game.Run("send Boss(Clone) ShieldActive");
        bossHealth.TakeDamage(10f);
        // While the shield is on, the 10 damage is ignored and health stays at 50; after
        // ShieldInctive, the next 50 kills the boss.
        Assert.Equal(50f, bossHealth.CurrentHealth);
        game.Run("send Boss(Clone) ShieldInctive");
        bossHealth.TakeDamage(50f);
        Assert.Contains("Boss died", game.Run("wait 1"));
        // The dead boss stays active with BossController and EnemyMovement disabled, and 250
        // frames later none of its bullets or puddles are left.
        Assert.True(boss.activeSelf);
        Assert.False(boss.GetComponent<BossController>().enabled);
        Assert.False(boss.GetComponent<EnemyMovement>().enabled);
        game.Run("wait 250");
        Assert.Equal(0, Game.Count("BossBullet(Clone)") + Game.Count("Puddle(Clone)"));
    }

    [Fact]
    public void BossAreaSwitchesMusicColoursAndSaturation()
    {
        using Game game = Level();
        Game.Put("Player", 28f, 0f);
        // The trailing newline makes the check match the value 2 exactly, not a longer number
        // starting with 2.
        Assert.Contains("[FMOD] event:/Music/Music scene = 2\n", game.Run("wait 2"));
        var sprite = Game.Find<SpriteRenderer>("Player");
        game.Run("send BossArea BossFightStarted", "wait 101");
        Assert.Equal(2f, sprite.color.r);

        var saturation = Game.Find<UnityEngine.Rendering.Volume>("GlobalVolume").profile.components[0] as UnityEngine.Rendering.Universal.ColorAdjustments;
        Assert.Contains("[FMOD] event:/Music/Music scene = 1\n", game.Run("send BossArea BossFightEnded", "wait 50"));
        // After the fight ends, the saturation is around -50 at 50 frames and exactly 0 after 101,
        // when the player and weapon colours are back at 1.
        Assert.InRange(saturation.saturation.value, -51f, -49f);
        game.Run("wait 51");
        Assert.Equal(0f, saturation.saturation.value);
        Assert.Equal(1f, sprite.color.r);
        Assert.Equal(1f, Game.Find<SpriteRenderer>("Weapon").color.g);
    }
}
