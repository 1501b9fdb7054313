/*
 * Keeps a flag for whether a player-tagged collider is inside its trigger and, when asked to open,
 * plays the open animation once and spawns loot. Loot is one randomly chosen prefab per spawn
 * point, and the opened flag makes any later open calls do nothing.
 */
using UnityEngine;

public class Chest : MonoBehaviour
{
    [SerializeField] private GameObject[] lootPrefabs;
    [SerializeField] private string openTriggerName = "open";
    [SerializeField] private Transform[] spawnPoints; // assign locations to spawn loot near chest

    private Animator animator;
    /// <summary>
    /// Only written by the trigger callbacks here; OpenChest does not check it.
    /// </summary>
    [HideInInspector] public bool playerInRange = false;
    private bool isOpened = false;
    [SerializeField] private string playerTag = "player";

    private void Awake()
    {
        // Find the child object with Animator
        animator = GetComponentInChildren<Animator>();

        if (animator == null)
            Debug.LogError("Animator not found in children!");
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag(playerTag))
        {
            playerInRange = true;
        Debug.Log("Player entered chest trigger");
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag(playerTag))
        {
            playerInRange = false;
        Debug.Log("Player exited chest trigger");
        }
    }

    public void OpenChest()
    {
        if (isOpened) return;
        
        // Set before animating and spawning, so a second call returns at once even if spawning
        // fails partway.
        isOpened = true;

        if (animator != null)
            animator.SetTrigger(openTriggerName);

        Debug.Log("Chest opened, spawning loot...");

        SpawnLoot();
    }
    
    void SpawnLoot()
    {
    for (int i = 0; i < spawnPoints.Length; i++)
    {
        // An empty loot list exits before anything spawns; an empty spawn point list also spawns
        // nothing.
        if (lootPrefabs.Length == 0) return;

        // The int overload of Random.Range excludes its upper bound, so the index stays within the
        // array and the same prefab may be picked for several points.
        GameObject prefab = lootPrefabs[Random.Range(0, lootPrefabs.Length)];

        Instantiate(prefab, spawnPoints[i].position, Quaternion.identity);

        Debug.Log("Spawned loot: " + prefab.name + " at " + spawnPoints[i].position);
    }
    }
}
