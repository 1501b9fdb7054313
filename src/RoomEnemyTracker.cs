/*
 * Links one spawned enemy to its room controller, telling the room once when the enemy's
 * HealthManager raises its died event.
 */
using UnityEngine;

public class RoomEnemyTracker : MonoBehaviour
{
    private RoomCombatController room;
    private HealthManager health;
    private bool notified;

    public void Init(RoomCombatController controller)
    {
        room = controller;
        health = GetComponent<HealthManager>();
        // Without a HealthManager no listener is added, so this enemy is never subtracted from the
        // room's count.
        if (health != null)
        {
            health.onDied.AddListener(HandleDeath);
        }
    }

    private void HandleDeath()
    {
        // Guards against onDied firing more than once for the same enemy.
        if (notified) return;
        notified = true;
        room?.OnEnemyDied();
    }
}
