/*
 * Destroys itself after lifeTime seconds, or earlier on touching a player (damaging it if it has a
 * HealthManager) or a wall.
 */
using UnityEngine;

public class EnemyProjectile : MonoBehaviour
{
    [SerializeField] private float damage = 10f;
    [SerializeField] private float lifeTime = 5f;

    void Start()
    {
        Destroy(gameObject, lifeTime);
    }
    
    private void OnTriggerEnter2D(Collider2D collision)
    {
        
        if (collision.CompareTag("player"))
        {
            if (collision.TryGetComponent<HealthManager>(out HealthManager healthManager))
            {
                healthManager.TakeDamage(damage);
            }

            // The projectile is removed on any player hit, even when no HealthManager was found.
            Destroy(gameObject);
        }
        
        if (collision.CompareTag("wall"))
        {
           Destroy(gameObject);
        }
    }
}
