using UnityEngine;

public class BossSpawnPoint : MonoBehaviour
{
    public System.Action<GameObject> OnEnemySpawned;

    [SerializeField] private GameObject bossPrefab;
    [SerializeField] private bool spawned = false;
    private bool canSpawn = true;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // The tag comparison is case-sensitive, so the player object has to be tagged exactly
        // "player".
        if (collision.CompareTag("player") && canSpawn && !spawned)
        {
            // Instantiate the enemy at this position
            GameObject enemyGO = Instantiate(bossPrefab, transform.position, Quaternion.identity);

            // Notify the parent to track this enemy
            OnEnemySpawned?.Invoke(enemyGO);

            // Stop the spawner from spawning multiple times
            StopSpawning();
        }
    }


    /// <summary>
    /// Public so outside code can turn off this spawner before it is ever triggered.
    /// </summary>
    public void StopSpawning()
    {
        canSpawn = false;
        spawned = true;
    }
}
