using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Order in which the four notes fire; the values map to ChangeTemplate indices 0 to 3.
/// </summary>
public enum AttackTemplateType
{
    WeakToStrong,
    StrongToWeak,
    AlternatingOuter,
    InnerChaos
}

/// <summary>
/// Fires a chain of four notes. Each waits for the previous one to end, and the chain stops on the
/// first enemy hit.
/// </summary>
public class PlayerShooting : MonoBehaviour
{
    [SerializeField] private Transform firePoint; // where bullets spawn

    // lists for prefabs and their matching attributes
    [Header("Available Notes (Sorted by Damage Ascending)")]
    [SerializeField] private GameObject[] availablePrefabs = new GameObject[4];
    [SerializeField] private NoteAttributes[] availableNotes = new NoteAttributes[4];

    // this one gets filled by whichever template you picked
    [Header("Runtime Selected Notes (Auto Filled)")]
    [SerializeField] private GameObject[] selectedNotes = new GameObject[4];
    /// <summary>
    /// The index must match selectedNotes so each prefab gets its own lifetime.
    /// </summary>
    [SerializeField] private NoteAttributes[] noteAttributes = new NoteAttributes[4]; // must line up with selectedNotes

    [SerializeField] private float fireForce = 10f;

    // reference to player stats so we can get attack power, crit chance, etc.
    private PlayerStatsController stats;
    private HealthManager playerHealth;

    // basic states
    private bool isAttacking;
    private bool canMachineGun;
    [SerializeField] private float machineGunFireRate = 0.1f; // time between shots
    private float lastShotTime;

    // used to wait for projectile to hit something before continuing the sequence; kept per note,
    // so machine gun chains that run at once each wait on their own
    private readonly Dictionary<NoteProjectile, (Vector2 deathPos, bool hitEnemy)> endedNotes =
        new Dictionary<NoteProjectile, (Vector2 deathPos, bool hitEnemy)>();

    // which template is active right now
    private AttackTemplateType currentTemplate;

    // remembers last fire direction so the chain attack doesn't get confused
    private Vector2 lastShootDirection;

    private void Awake()
    {
        stats = GetComponentInParent<PlayerStatsController>();
        // Health is read from the parent for the berserker scaling; a missing HealthManager fails
        // when a chain starts.
        playerHealth = GetComponentInParent<HealthManager>();

        if (stats == null)
            Debug.LogError("PlayerStatsController missing!");
    }

    private void Start()
    {
        // default template at the start
        ApplyTemplate(AttackTemplateType.WeakToStrong);
    }

    // called by UI or buttons to switch templates
    public void ChangeTemplate(int templateIndex)
    {
        // An index outside 0 to 3 falls into the default case and leaves the previous order in
        // place.
        ApplyTemplate((AttackTemplateType)templateIndex);
    }

    // changes which notes you're using and in what order
    private void ApplyTemplate(AttackTemplateType template)
    {
        currentTemplate = template;

        switch (template)
        {
            // Unknown values keep the current arrays unchanged.
            default:
                break;

            case AttackTemplateType.WeakToStrong:
                SetOrder(0, 1, 2, 3); // weakest to strongest
                break;

            case AttackTemplateType.StrongToWeak:
                SetOrder(3, 2, 1, 0); // strongest first
                break;

            case AttackTemplateType.AlternatingOuter:
                SetOrder(0, 3, 1, 2); // outer notes first
                break;

            case AttackTemplateType.InnerChaos:
                SetOrder(2, 1, 3, 0); // mix of weak and strong
                break;
        }
    }

    // copies the prefabs + attributes into the runtime arrays based on picked order
    private void SetOrder(int a, int b, int c, int d)
    {
        selectedNotes[0] = availablePrefabs[a];
        selectedNotes[1] = availablePrefabs[b];
        selectedNotes[2] = availablePrefabs[c];
        selectedNotes[3] = availablePrefabs[d];

        noteAttributes[0] = availableNotes[a];
        noteAttributes[1] = availableNotes[b];
        noteAttributes[2] = availableNotes[c];
        noteAttributes[3] = availableNotes[d];
    }

    // called when player clicks to shoot
    public void Shoot(Vector2 direction)
    {
        // The direction is stored so notes fired later in the chain keep the aim from the moment
        // of firing.
        lastShootDirection = direction.normalized;

        // unlock machine gun only once when you get the item
        if (stats.hasMachineGun)
            UnlockMachineGun();

        // machine gun spam
        if (canMachineGun)
        {
            // In machine gun mode only the cooldown limits firing, so several chains can run at
            // once.
            if (Time.time - lastShotTime < machineGunFireRate)
                return; // too soon to shoot again

            // Cooldown example: with a rate of 0.1, calls at 1.00 and 1.05 s give only one shot.
            lastShotTime = Time.time;
        }
        else
        {
            // if already doing chain attack don't start another one
            if (isAttacking)
                return;
        }

        // make the firePoint face the mouse direction
        if (firePoint != null)
        {
            float angle = Mathf.Atan2(lastShootDirection.y, lastShootDirection.x) * Mathf.Rad2Deg;
            firePoint.rotation = Quaternion.Euler(0, 0, angle);
        }

        // start the 4-note attack
        StartCoroutine(AttackSequence());
    }

    // shoots 4 notes in order. if one misses the chain keeps going from last position
    private IEnumerator AttackSequence()
    {
        isAttacking = true;

        // store where the bullet should start spawning from
        Vector2 pos = firePoint.position;
        Quaternion spawnRotation = firePoint.rotation;

        // how much hp player has left (0 to 1)
        float hpPercent = playerHealth.CurrentHealth / playerHealth.MaxHealth;

        for (int i = 0; i < 4; i++)
        {
            // spawn the note prefab with calculated spawn rotation
            GameObject note = Instantiate(selectedNotes[i], pos, spawnRotation);

            // give it forward motion using the STORED direction not live input
            Rigidbody2D rb = note.GetComponent<Rigidbody2D>();
            // Every note is pushed along the stored direction, including notes started from a miss
            // position.
            rb.AddForce(lastShootDirection * fireForce, ForceMode2D.Impulse);

            // calculate actual damage with crit and buffs
            float baseDamage = stats.GetStats(StatType.Damage);
            float critChance = stats.GetStats(StatType.CritChance);
            float critMult = stats.GetStats(StatType.CritMultiplier);

            float finalDamage = baseDamage;

            // berserker core - more damage when hp is low
            if (stats.hasBerserkerCore)
            {
                // Example: at 40% health the bonus is 1 + 0.6 × 1.5 = 1.9; at full health it is
                // 1.0, and at zero health it is 2.5.
                float berserkerBonus = 1f + (1f - hpPercent) * 1.5f;
                finalDamage *= berserkerBonus;
            }

            // roll for crit
            if (UnityEngine.Random.value <= critChance)
            {
                finalDamage *= critMult;
                if (stats.hasOverloadCircuit)
                    stats.AddCritStack();
            }
            else
            {
                // Any non-crit note clears all overload stacks.
                if (stats.hasOverloadCircuit)
                    stats.ResetCritStack();
            }

            // add bonus from crit chain stacks
            finalDamage *= (1f + stats.GetCritChainBonus());

            // give the bullet its damage and lifetime
            NoteProjectile noteScript = note.GetComponent<NoteProjectile>();
            // Damage is set after the impulse, so the projectile must not deal damage before
            // Initialize runs.
            noteScript.Initialize(this, finalDamage, noteAttributes[i].lifetime);

            // wait until THIS bullet finishes (hits something or despawns)
            (Vector2 deathPos, bool hitEnemy) end;
            while (!endedNotes.Remove(noteScript, out end))
                yield return null;

            // if bullet hit an enemy stop the sequence
            if (end.hitEnemy)
                break;

            // if missed continue from where the bullet died
            pos = end.deathPos;
        }

        isAttacking = false;
    }

    // called by NoteProjectile when it gets destroyed either by hitting stuff or timing out
    public void OnProjectileDestroyed(NoteProjectile note, Vector2 deathPos, bool hitEnemy)
    {
        // The only way the waiting loop in AttackSequence is released.
        endedNotes[note] = (deathPos, hitEnemy);
    }

    public void UnlockMachineGun()
    {
        canMachineGun = true;
    }
}
