/*
 * Applies its synergy to a player that touches it, announces the synergy type on a static event
 * shared by all collectibles, and then destroys itself.
 */
using UnityEngine;
using UnityEngine.Events;

public class StatCollectible : MonoBehaviour
{
    public BaseSynergy synergy;

    // Global event
    public static UnityEvent<SynergyType> OnSynergyCollected = new UnityEvent<SynergyType>();

    private void OnTriggerEnter2D(Collider2D other)
    {
        // The PlayerStatsController must sit on the same object as the entering collider.
        if (other.TryGetComponent<PlayerStatsController>(out var playerStats))
        {
            ApplySynergy(playerStats);
            Destroy(gameObject);
        }
    }

    private void ApplySynergy(PlayerStatsController playerStats)
    {
        synergy.Apply(playerStats);

        // Notify global event
        OnSynergyCollected?.Invoke(synergy.synergyType);

        Debug.Log($"[StatCollectible] Synergy collected: {synergy.synergyType}");
    }
}
