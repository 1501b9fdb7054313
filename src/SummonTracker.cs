/*
 * Connects a summoned enemy's HealthManager death event to the EnemySpawnAttack that spawned it,
 * and reports that death once.
 */
using UnityEngine;

public class SummonTracker : MonoBehaviour
{
    private EnemySpawnAttack esa;
    private HealthManager health;
    private bool notified = false;

    public void Init(EnemySpawnAttack attack)
    {
        esa = attack;

        health = GetComponent<HealthManager>();
        // Without a HealthManager, no listener is added and this summon's death is never reported.
        if (health != null)
        {
            // use your existing event
            health.onDied.AddListener(HandleDeath);
        }
    }

    void HandleDeath()
    {
        // The flag stops the summon count dropping twice if onDied fires more than once for this
        // object.
        if (notified) return;
        notified = true;

        esa?.OnSummonDied();
    }
}
