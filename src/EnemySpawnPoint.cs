/*
 * Spawns copies of one prefab at this point after random delays and hands each new enemy to
 * OnEnemySpawned subscribers. Nothing spawns until BeginSpawning turns it on and draws the first
 * delay, and StopSpawning halts the countdown.
 */
using System;
using UnityEngine;

public class EnemySpawnPoint : MonoBehaviour
{
    public Action<GameObject> OnEnemySpawned;

    [SerializeField] private GameObject enemyPrefab;
    [SerializeField] private float minSpawnTime;
    [SerializeField] private float maxSpawnTime;
    private float spawnTimeCooldown;

    private bool canSpawn;

    // Update is called once per frame
    void Update()
    {
        if (!canSpawn) return;

        spawnTimeCooldown -= Time.deltaTime;
        if (spawnTimeCooldown <= 0)
        {
            GameObject newEnemy = Instantiate(enemyPrefab, transform.position, Quaternion.identity);
            OnEnemySpawned?.Invoke(newEnemy);
            ResetCooldown();
        }
    }

    public void BeginSpawning()
    {
        canSpawn = true;
        ResetCooldown();
    }

    public void StopSpawning()
    {
        canSpawn = false;
    }

    private void ResetCooldown()
    {
        // A fresh delay between min and max spawn time is drawn after every spawn.
        spawnTimeCooldown = UnityEngine.Random.Range(minSpawnTime, maxSpawnTime);
    }
}
