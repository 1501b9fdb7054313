/*
 * Deals melee damage to one collider on the Player layer within the attribute asset's attackRange,
 * rate-limited by cooldown against Time.time.
 */
using UnityEngine;

public class EnemyAttack : MonoBehaviour
{
    [SerializeField] private EnemyAttributes ea;
    [SerializeField] private Animator animator;

    [SerializeField] public float cooldown;
    [SerializeField] public float lastAttackTime;

    //Used by the enemy's attack animation to deal damage
    public void DealDamage()
    {
        if (Time.time - lastAttackTime < cooldown) return;

        // The timestamp is updated before the hit test, so a swing that hits nothing still uses up
        // the cooldown. Example: with cooldown 1 and a last swing at 10.0, a call at 10.5 returns
        // early and a call at 11.0 proceeds.
        lastAttackTime = Time.time;


        // OverlapCircle returns a single collider, so at most one target is damaged per call.
        Collider2D hit = Physics2D.OverlapCircle(
            transform.position,
            ea.attackRange,
            LayerMask.GetMask("Player")
        );

        if (hit != null)
        {
            HealthManager hp = hit.GetComponent<HealthManager>();
            if (hp != null)
            {
                hp.TakeDamage(ea.damage);

                Debug.Log("Player took damage: " + ea.damage);
            }
        }
    }


    void OnCollisionEnter2D(Collision2D collision)
    {
        return;
    }
}
