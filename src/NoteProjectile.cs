/*
 * Holds note projectile settings in an asset, and drives a player note that damages what it hits,
 * breaks box tiles, and reports its end to its shooter. The shooter calls Initialize first, which
 * sets damage, optional colossus scaling and the lifetime. Every way the note ends, by expiry or
 * by collision, passes through OnDestroy, which tells the owner where the note ended and whether
 * it counted as a hit.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

[CreateAssetMenu(fileName = "Note Attributes")]
public class NoteAttributes : ScriptableObject
{
    [SerializeField] public float damage;
    [SerializeField] public float lifetime = 2f;
}

public class NoteProjectile : MonoBehaviour
{
    private PlayerShooting owner;
    private bool hitEnemy = false;
    private float damage;

    // called by PlayerShooting when spawning
    public void Initialize(PlayerShooting shooter, float dmg, float lifetime)
    {
        owner = shooter;
        damage = dmg;

        var statsController = shooter.GetComponentInParent<PlayerStatsController>();
        if (statsController != null)
        {
            if (statsController.hasColossusShots)
            {
                // Scale based on current dmg
                float scale = 2.0f + (damage / 100f); // for example, damage = 10 → scale = 2.1
                transform.localScale *= scale;
            }
        }

        Destroy(gameObject, lifetime);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Player and fence colliders are passed through without destroying the note.
        if (collision.CompareTag("player")) return;
        if (collision.CompareTag("fence")) return;
        if (collision.CompareTag("box") && collision.TryGetComponent<Tilemap>(out Tilemap tilemap))
        {
            AudioManager.instance.PlayOneShot(FMODEvents.instance.boxBreak, transform.position);

            //find closest world point on collider
            Vector3 hitPos = collision.ClosestPoint(transform.position);

            //Convert to cell in tilemap
            Vector3Int cell = tilemap.WorldToCell(hitPos);


            // If the hit point maps to an empty cell, the box branch is skipped and the note falls
            // through to the damage check and is destroyed.
            if (tilemap.GetTile(cell) != null)
            {
                tilemap.SetTile(cell, null);
                // Breaking a box tile also counts as a hit for the owner's report.
                hitEnemy = true;

                // Hiding the sprite and disabling the collider right away stops further triggers
                // during the short wait before destruction.
                GetComponent<SpriteRenderer>().enabled = false;
                GetComponent<Collider2D>().enabled = false;

                Destroy(gameObject, 0.01f);
                return;
            }
        }

        if (collision.TryGetComponent<HealthManager>(out HealthManager health))
        {
            health.TakeDamage(damage);
            hitEnemy = true; // only drops if it actually damaged enemy
        }
        // Any other collider destroys the note, whether or not it took damage.
        Destroy(this.gameObject);

    }

    private void OnDestroy()
    {
        // If projectile expires without hitting, drop anyway
        if (owner != null) owner.OnProjectileDestroyed(this, transform.position, hitEnemy);
    }
}
