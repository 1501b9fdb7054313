/*
 * Runs a room encounter once the player enters: locks the room, lets the spawn points spawn for
 * spawnDuration seconds, stops them, and waits until every counted enemy has died before unlocking
 * and destroying itself. Each spawned enemy raises a spawn event that adds to the alive count and
 * attaches a RoomEnemyTracker, which calls OnEnemyDied once when that enemy's HealthManager dies.
 * The boss spawn point is only listened to here; its spawns count toward the same total but it is
 * not started or stopped.
 */
using System.Collections;
using UnityEngine;

public class RoomCombatController : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] private string playerTag = "player";
    [SerializeField] private bool triggerOnce = true;
    [SerializeField] private float spawnDuration = 5f;

    [Header("Spawning")]
    [SerializeField] private EnemySpawnPoint[] spawnPoints;
    [SerializeField] private BossSpawnPoint bossSpawnPoint;

    [Header("Room Locking")]
    [SerializeField] private GameObject lockTilemap;

    private bool activated;
    /// <summary>
    /// Counts spawned enemies not yet reported dead; the room unlocks when it reaches zero.
    /// </summary>
    private int aliveEnemies;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (activated && triggerOnce) return;
        if (!collision.CompareTag(playerTag)) return;

        activated = true;
        StartCoroutine(RoomRoutine());
    }

    private IEnumerator RoomRoutine()
    {
        if (lockTilemap != null)
            lockTilemap.SetActive(true);

        aliveEnemies = 0;

        foreach (var sp in spawnPoints)
        {
            if (sp != null)
            {
                // ensure we don't subscribe multiple times
                sp.OnEnemySpawned -= HandleEnemySpawned;
                sp.OnEnemySpawned += HandleEnemySpawned;
                sp.BeginSpawning();
            }
        }

        if (bossSpawnPoint != null)
        {
            bossSpawnPoint.OnEnemySpawned -= HandleEnemySpawned;
            bossSpawnPoint.OnEnemySpawned += HandleEnemySpawned;
        }

        // Allow initial spawns to happen for a bit
        yield return new WaitForSeconds(spawnDuration);

        // Stop spawning once fight begins
        foreach (var sp in spawnPoints)
        {
            if (sp != null) sp.StopSpawning();
        }

        // Wait until every spawned enemy is dead
        yield return new WaitUntil(() => aliveEnemies <= 0);

        if (lockTilemap != null)
           lockTilemap.SetActive(false);

        // Clean up this controller when the room is complete
        foreach (var sp in spawnPoints)
        {
            if (sp != null) sp.OnEnemySpawned -= HandleEnemySpawned;
        }
        if (bossSpawnPoint != null)
            bossSpawnPoint.OnEnemySpawned -= HandleEnemySpawned;
        // Destroying the controller also removes its trigger, so the room cannot run a second
        // time.
        Destroy(gameObject);
    }

    private void HandleEnemySpawned(GameObject enemy)
    {
        if (enemy == null) return;
        aliveEnemies++;

        // Attach or get a tracker to decrement the counter when this enemy dies
        var tracker = enemy.GetComponent<RoomEnemyTracker>();
        // An enemy that already has a tracker keeps its earlier controller and is not bound to
        // this room.
        if (tracker == null)
        {
            tracker = enemy.AddComponent<RoomEnemyTracker>();
            tracker.Init(this);
        }
    }

    public void OnEnemyDied()
    {
        // Clamped so extra death reports cannot push the count below zero.
        aliveEnemies = Mathf.Max(0, aliveEnemies - 1);
    }
}
