/*
 * Damages player- or enemy-tagged objects standing in its trigger while damage is enabled, at most
 * once per damageInterval. Other code arms and disarms it through EnableDamage and DisableDamage,
 * and the editor gizmo shows which state it is in.
 */
using UnityEngine;

public class SpikeDamage : MonoBehaviour
{
    [SerializeField] private float damage = 10f;
    [SerializeField] private float damageInterval = 0.5f;
    
    private bool canDamage = false;
    /// <summary>
    /// Shared by all targets, so one hit on anyone starts the cooldown for everyone.
    /// </summary>
    private float lastDamageTime = 0f;
    private BoxCollider2D col;

    private void Awake()
    {
        col = GetComponent<BoxCollider2D>();
        if (col == null)
        {
            Debug.LogError("SpikeDamage requires a BoxCollider2D!");
        }
    }

    public void EnableDamage()
    {
        canDamage = true;
    }

    public void DisableDamage()
    {
        canDamage = false;
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (!canDamage) return;
        // With a 0.5 interval and a hit at time 3.0, the next hit is allowed from 3.5.
        if (Time.time < lastDamageTime + damageInterval) return;

        // Tags and health are read from the root object, so child colliders of a character still
        // count.
        Transform root = other.transform.root;

        if (!root.CompareTag("player") && !root.CompareTag("enemy")) return;

        HealthManager health = root.GetComponent<HealthManager>();
        if (health != null)
        {
            // The cooldown starts only when a HealthManager was actually found.
            lastDamageTime = Time.time;
            health.TakeDamage(damage);
            Debug.Log(root.tag + " took spike damage!");
        }
        else
        {
            Debug.LogWarning("HealthManager missing on root object!");
        }
    }

    private void OnDrawGizmos()
    {
        BoxCollider2D col = GetComponent<BoxCollider2D>();
        if (col == null) return;

        // Red while damage is armed, green while disarmed.
        Gizmos.color = canDamage ? Color.red : Color.green;

        Vector2 size = col.size;        // UNSCALED
        Vector2 offset = col.offset;    // LOCAL

        // Draw using LOCAL space + object’s transform matrix
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.DrawWireCube(offset, size);
    }
}
