/*
 * Waits a set delay after spawning, fires the explosion animation, then damages every
 * HealthManager in a circle on the player layer and destroys itself. Explode is public and
 * guarded, so an outside call and the timed routine together still damage only once.
 */
using System.Collections;
using UnityEngine;

public class ExplodingPuddle : MonoBehaviour
{
    [SerializeField] private float explodeDelay = 2f;
    [SerializeField] private float explosionRadius = 2f;
    [SerializeField] private int damage = 10;
    [SerializeField] private LayerMask playerLayer;
    [SerializeField] private Animator animator; // drag your Animator here in the prefab
    private bool hasExploded;

    private void Start()
    {
        StartCoroutine(ExplodeRoutine());
    }

    private IEnumerator ExplodeRoutine()
    {
        // The delay starts at Start, so it runs from the puddle's first frame.
        yield return new WaitForSeconds(explodeDelay);

        if (animator != null)
        {
            animator.SetTrigger("Explode");

            // Wait for this frame to finish so animator actually changes state
            yield return null;
        }

        Explode();
    }

    public void Explode()
    {
        if (hasExploded) return;
        hasExploded = true;

        // Only colliders on playerLayer are found, and the HealthManager must sit on the same
        // object as the hit collider.
        var hits = Physics2D.OverlapCircleAll(transform.position, explosionRadius, playerLayer);
        foreach (var hit in hits)
        {
            if (hit.TryGetComponent<HealthManager>(out var health))
            {
                health.TakeDamage(damage);
            }
        }

        Destroy(gameObject); // destroy the puddle
    }

    /// <summary>
    /// Shows the damage radius in the editor when the puddle is selected.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, explosionRadius);
    }
}
