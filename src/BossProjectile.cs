/*
 * Deals the damage stored in its EnemyAttributes to a player with a HealthManager and then
 * destroys itself, also disappears on walls, and passes through everything else.
 */
using UnityEngine;

public class BossProjectile : MonoBehaviour
{
    [SerializeField] EnemyAttributes ea;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // A player collider without a HealthManager fails this test and, not being a wall, is
        // ignored.
        if (collision.TryGetComponent<HealthManager>(out var health) && collision.CompareTag("player"))
        {
            health.TakeDamage(ea.damage);
        }
        else if (collision.CompareTag("wall"))
        {
            Destroy(gameObject);
            return;
        }
        else return;

        Destroy(this.gameObject);
    }
}
