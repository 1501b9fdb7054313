using UnityEngine;

/// <summary>
/// Recomputes each frame whether the player is within ea.playerAwarnessDistance and the unit
/// direction toward them.
/// </summary>
public class PlayerAwarenessController : MonoBehaviour
{
    [SerializeField] private EnemyAttributes ea;
    public bool awareOfPlayer { get; private set; }
    public Vector2 directionToPlayer { get; private set; }

    private Transform player;
    public Transform PlayerTransform => player;

    void Awake()
    {
        // Expects exactly one PlayerController in the scene at Awake; if none exists this throws.
        player = FindAnyObjectByType<PlayerController>().transform;
    }

    void Update()
    {
        //calculare the distance to the player in vector form
        Vector2 enemyToPlayerVector = player.position - transform.position;
        //get a 2 dimentional vector with the length of one unit
        directionToPlayer = enemyToPlayerVector.normalized;

        // The boundary is inclusive, so a player exactly at the distance counts as noticed.
        if (enemyToPlayerVector.magnitude <= ea.playerAwarnessDistance)
        {
            awareOfPlayer = true;
        }
        else
        {
            awareOfPlayer = false;
        }
    }
}
