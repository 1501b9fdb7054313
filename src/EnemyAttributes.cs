/*
 * Holds tuning values shared by enemies as a ScriptableObject asset: movement, health, player
 * awareness, damage and range, obstacle-avoidance cast settings, and cooldown. The values are set
 * on the asset, and the private setters mean code only reads them.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Enemy Attributes", menuName = "Scriptable Objects/Enemy Attributes")]
public class EnemyAttributes : ScriptableObject
{
    [field: SerializeField] public float speed { get; private set; }
    [field: SerializeField] public float rotationSpeed { get; private set; }
    /// <summary>
    /// EnemySpawnController copies this into HealthManager as the starting health.
    /// </summary>
    [field: SerializeField] public float health { get; private set; }


    // Player awareness

    [field: SerializeField] public float playerAwarnessDistance { get; private set; }
    [field: SerializeField] public float damage { get; private set; }
    /// <summary>
    /// The initializers for attackRange and cooldown only apply when a new asset is created; saved
    /// assets keep their serialized values.
    /// </summary>
    [field: SerializeField] public float attackRange { get; private set; } = 1.2f;

    // Obstacle avoidance

    [field: SerializeField] public float obstacleCheckCircleRadius { get; private set; }
    /// <summary>
    /// EnemyMovement's circle cast sweeps a circle of obstacleCheckCircleRadius for this distance
    /// along the target direction, and counts hits only on obstacleLayerMask.
    /// </summary>
    [field: SerializeField] public float obstacleCheckDistance { get; private set; }
    [field: SerializeField] public LayerMask obstacleLayerMask { get; private set; }

    [field: SerializeField] public float cooldown { get; private set; } = 1f;
}
