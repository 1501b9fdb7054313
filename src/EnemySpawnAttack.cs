/*
 * Runs a summon attack. It spawns numberOfMinions enemies around the boss, attaches a
 * SummonTracker to each and counts them. The coroutine then waits until the count reaches zero.
 * Meanwhile BossController stays inside this attack, and its re-roll rule reads aliveSummons. Each
 * tracker lowers the count through OnSummonDied.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemySpawnAttack : BossAttackPattern
{
    [Header("Spawn Settings")]
    [SerializeField] private GameObject[] enemySpawnPoints;
    [SerializeField] private GameObject enemyPrefab;
    [SerializeField] private float spawnDuration = 5f;
    [SerializeField] private Animator animator;

    [Header("Summon Settings")]
    [SerializeField] private int numberOfMinions = 5;
    [SerializeField] private float spawnDistanceFromPlayer = 3f;
    [SerializeField] private float spreadAngle = 45f;

    private List<EnemySpawnPoint> activeSpawnPoints = new List<EnemySpawnPoint>();

    private int aliveSummonsInternal;
    public int aliveSummons => aliveSummonsInternal;

    public override IEnumerator Execute(BossController boss)
    {
        // reset count at start of attack
        aliveSummonsInternal = 0;

        if (animator != null)
        {
            animator.SetBool("ShieldActive", true);
        }

        // Get player
        Transform player =
            boss.GetComponent<PlayerAwarenessController>().PlayerTransform;

        // Each minion gets its own random angle within spreadAngle of the boss-to-player
        // direction. Example: with spreadAngle 45, directions fall within 45 degrees either side
        // of the player direction.
        for (int i = 0; i < numberOfMinions; i++)
        {
            // base direction: boss → player
            Vector2 baseDirection =
                (player.position - boss.transform.position).normalized;

            // apply random spread
            Vector2 finalDirection =
                Quaternion.AngleAxis(
                    Random.Range(-spreadAngle, spreadAngle),
                    Vector3.forward
                ) * baseDirection;

            // Despite its name, spawnDistanceFromPlayer is measured from the boss: with a value of
            // 3, every minion lands 3 units from the boss.
            Vector3 spawnPos =
                boss.transform.position +
                (Vector3)(finalDirection * spawnDistanceFromPlayer);

            // spawn minion
            GameObject minion =
                Instantiate(enemyPrefab, spawnPos, Quaternion.identity);

            // The tracker only reports deaths when the spawned prefab has a HealthManager; only
            // deaths it reports lower the count.
            minion.AddComponent<SummonTracker>().Init(this);

            aliveSummonsInternal++;
        }

        // wait until ALL are dead
        yield return new WaitUntil(() => aliveSummonsInternal <= 0);

        if (animator != null)
        {
            animator.SetBool("ShieldActive", false);
        }
    }

    // called by tracker when one summon dies
    public void OnSummonDied()
    {
        // Clamped at zero, so extra reports cannot push the count negative.
        aliveSummonsInternal = Mathf.Max(0, aliveSummonsInternal - 1);
    }

    /// <summary>
    /// Registers an enemy created elsewhere in the same way Execute registers its own summons, and
    /// logs the new count.
    /// </summary>
    private void HandleEnemySpawned(GameObject enemy)
    {
        enemy.AddComponent<SummonTracker>().Init(this);
        aliveSummonsInternal++;
        Debug.Log("Summon spawned. Alive = " + aliveSummonsInternal);
    }
}
