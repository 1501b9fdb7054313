/*
 * Moves and attacks for one enemy. Each physics step, FixedUpdate builds a target direction from a
 * periodic random turn, the player direction while PlayerAwarenessController reports awareness,
 * and an obstacle normal when a circle cast hits; it then sets velocity according to
 * currentAttackType. Melee mode closes to meleeRange and fires the Attack animator trigger. Ranged
 * mode holds a distance band around preferredRangedDistance, while Update shoots projectiles on a
 * cooldown and turns to face the player. BossController switches currentAttackType per attack.
 * DealMeleeDamage, DealSpinDamage and EndAttack are public entry points, and EndAttack is the only
 * place isAttacking is cleared.
 */
using UnityEngine;
using System.Collections;

public class EnemyMovement : MonoBehaviour
{
    public enum AttackType
    {
        None,
        Melee,
        Ranged
    }

    /// <summary>
    /// Public so BossController can set it per attack. None, or any value not listed in
    /// SetVelocity's switch, makes the enemy stand still.
    /// </summary>
    public AttackType currentAttackType;

    [SerializeField] private EnemyAttributes ea;
    [SerializeField] private LayerMask playerLayer;
    [SerializeField] private float meleeRange = 1.2f;
    [SerializeField] private float preferredRangedDistance = 6f;
    /// <summary>
    /// With 6 and 1, the ranged enemy holds still while it is between 5 and 7 units from the
    /// player.
    /// </summary>
    [SerializeField] private float rangedTolerance = 1f;

    private Animator animator;
    private Rigidbody2D rb;
    private PlayerAwarenessController pac;
    private bool isAttacking = false;
    /// <summary>
    /// isAttacking freezes movement until EndAttack is called. attackStarting blocks a second
    /// TriggerAttackCoroutine during the frame before isAttacking becomes true.
    /// </summary>
    private bool attackStarting = false;
    private Vector2 targetDirection;
    private float changeDirectionCooldown;
    [SerializeField] private float meleeDamage = 20f;
    [SerializeField] private float spinDamage = 15f;
    [SerializeField] private float attackRange = 1.5f;
    private float spinTimer = 0f;
    /// <summary>
    /// Minimum gap between spin damage ticks; spinTimer counts down toward it in Update.
    /// </summary>
    private float spinDamageCooldown = 0.5f;
    private RaycastHit2D[] obstacleCollisions;
    private float obstacleAvoidanceCooldown;
    private Vector2 obstacleAvoidanceTargetDirection;

    [SerializeField] private Transform firePoint;
    [SerializeField] private GameObject projectilePrefab;
    [SerializeField] private float projectileForce = 15f;
    private float shootTimer = 0f;
    [SerializeField] private float shootCooldown = 1.5f;
    private float attackCooldown = 0f;
    private float lastShootTime = float.NegativeInfinity;

    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        pac = GetComponent<PlayerAwarenessController>();
        animator = GetComponent<Animator>();
        targetDirection = transform.up;
        // Fixed buffer for the circle cast; hits beyond its 10 slots are not reported.
        obstacleCollisions = new RaycastHit2D[10];
        shootTimer = 0f;
        lastShootTime = float.NegativeInfinity;
    }


    void Update()
    {
        // Counted down in Update, so spin damage is gated by frame time rather than by the physics
        // step.
        if (spinTimer > 0) spinTimer -= Time.deltaTime;

        // Shooting is checked every frame in Ranged mode, but HandleRangedAttack only fires once
        // shootCooldown has passed.
        if (currentAttackType == AttackType.Ranged)
        {
            HandleRangedAttack();
        }

        // Keep sprite facing the player while aware (healthy behavior for ranged)
        if (pac != null && pac.awareOfPlayer && currentAttackType == AttackType.Ranged)
        {
            Vector2 dirToPlayer = pac.directionToPlayer;
            // Skips a near-zero vector, which has no usable direction to face.
            if (dirToPlayer.sqrMagnitude > 1e-6f)
            {
                transform.up = dirToPlayer.normalized;
            }
        }
    }

    void FixedUpdate()
    {
        UpdateTargetDirection();
        SetVelocity();
    }

    private void UpdateTargetDirection()
    {
        // Each step may overwrite targetDirection, so later steps win: obstacle avoidance
        // overrides player targeting, which overrides the random turn.
        HandleRandomDirectionChange();
        HandlePlayerTargeting();
        HandleObstacles();
    }

    private void HandleRandomDirectionChange()
    {
        // Called from FixedUpdate, where Time.deltaTime returns the fixed timestep.
        changeDirectionCooldown -= Time.deltaTime;

        if (changeDirectionCooldown <= 0)
        {
            // Turns the current heading by a random angle between -90 and 90 degrees about Z, then
            // waits 1 to 5 seconds before the next turn. Example: heading up, turned by +90,
            // becomes heading left.
            Quaternion rotation = Quaternion.AngleAxis(Random.Range(-90f, 90f), Vector3.forward);
            targetDirection = rotation * targetDirection;
            changeDirectionCooldown = Random.Range(1f, 5f);
        }
    }

    private void HandlePlayerTargeting()
    {
        // While the player is known, the player direction replaces the random heading every step.
        if (pac.awareOfPlayer)
        {
            targetDirection = pac.directionToPlayer;
        }
    }

    private void HandleObstacles()
    {
        // The cooldown keeps one avoidance normal for 0.5 seconds, so successive hits during that
        // time reuse it instead of switching direction.
        obstacleAvoidanceCooldown -= Time.deltaTime;
        ContactFilter2D filter = new ContactFilter2D();
        filter.SetLayerMask(ea.obstacleLayerMask);

        var nCollisions = Physics2D.CircleCast(transform.position, ea.obstacleCheckCircleRadius, targetDirection, filter, obstacleCollisions, ea.obstacleCheckDistance);

        for (var i = 0; i < nCollisions; i++)
        {
            var c = obstacleCollisions[i];
            // Hits on this enemy's own collider are ignored. Only the first hit on another
            // collider is used, because of the break below.
            if (c.collider.gameObject == gameObject)
                continue;

            // Obstacle detected, rotate target direction away from obstacle
            if (obstacleAvoidanceCooldown <= 0)
            {
                obstacleAvoidanceTargetDirection = c.normal;
                obstacleAvoidanceCooldown = 0.5f;
            }

            // Applied on every step that detects an obstacle, even while the stored normal is
            // older than this hit.
            targetDirection = obstacleAvoidanceTargetDirection;
            break;
        }
    }

    private void HandleRangedAttack()
    {
        if (pac == null)
        {
            Debug.LogWarning("EnemyMovement: PlayerAwarenessController (pac) is null");
            return;
        }

        if (!pac.awareOfPlayer)
        {
            return;
        }

        if (pac.PlayerTransform == null)
        {
            Debug.LogWarning("EnemyMovement: pac.PlayerTransform is null");
            return;
        }

        float distance = Vector2.Distance(transform.position, pac.PlayerTransform.position);
        float minDist = preferredRangedDistance - rangedTolerance;
        float maxDist = preferredRangedDistance + rangedTolerance;
        // distance, minDist and maxDist only feed this log; whether to shoot depends on the
        // cooldown alone.
        Debug.Log($"EnemyMovement: Ranged check dist={distance:F2} min={minDist:F2} max={maxDist:F2} shootTimer={shootTimer:F2}");

        // lastShootTime starts at negative infinity, so the first check passes at once; after
        // that, at most one shot fires per shootCooldown. The time is stamped even when Shoot
        // returns early.
        if (Time.time - lastShootTime >= shootCooldown)
        {
            Debug.Log("EnemyMovement: Attempting to Shoot()");
            Shoot();
            lastShootTime = Time.time;
        }
    }

    private void Shoot()
    {
        Vector2 dirToPlayer = pac.directionToPlayer;

        if (projectilePrefab == null || firePoint == null)
        {
            Debug.LogWarning("EnemyMovement: projectilePrefab or firePoint is null");
            return;
        }

        // Spawned with no rotation, then turned to face the player. The impulse changes its
        // velocity by projectileForce divided by its Rigidbody2D mass.
        GameObject projectile = Instantiate(projectilePrefab, firePoint.position, Quaternion.identity);

        // Rotate projectile to face direction
        if (projectile != null)
        {
            projectile.transform.up = dirToPlayer.normalized;
        }

        Rigidbody2D rb = projectile.GetComponent<Rigidbody2D>();
        if (rb != null)
        {
            rb.AddForce(dirToPlayer.normalized * projectileForce, ForceMode2D.Impulse);
            Debug.Log($"EnemyMovement: Fired projectile towards {dirToPlayer.normalized} with speed {projectileForce}");
        }
        else
        {
            Debug.LogWarning("EnemyMovement: spawned projectile has no Rigidbody2D");
        }
    }

    private void SetVelocity()
    {
        // While an attack animation is playing, the enemy stays still whatever the mode.
        if (isAttacking)
        {
            rb.linearVelocity = Vector2.zero;
            animator.SetFloat("Speed", 0f);
            return;
        }

        // An unaware enemy, or one with no player transform, stands still instead of wandering.
        if (!pac.awareOfPlayer || pac.PlayerTransform == null)
        {
            rb.linearVelocity = Vector2.zero;
            animator.SetFloat("Speed", 0f);
            return;
        }

        float distance = Vector2.Distance(transform.position, pac.PlayerTransform.position);

        switch (currentAttackType)
        {
            case AttackType.Melee:
                // Approaches along targetDirection until within meleeRange, then stops and starts
                // the attack.
                if (distance > meleeRange)
                {
                    rb.linearVelocity = targetDirection.normalized * ea.speed;
                }
                else
                {
                    rb.linearVelocity = Vector2.zero;
                    // Reached every physics step while in range; one attack starts until isAttacking
                    // becomes true.
                    if (!attackStarting)
                        StartCoroutine(TriggerAttackCoroutine());
                }
                break;

            case AttackType.Ranged:
                float minDist = preferredRangedDistance - rangedTolerance;
                float maxDist = preferredRangedDistance + rangedTolerance;

                // Backs away along the reverse of targetDirection when too close and advances when
                // too far. targetDirection is the player direction while aware, unless obstacle
                // avoidance has replaced it.
                if (distance < minDist)
                {
                    rb.linearVelocity = -targetDirection.normalized * ea.speed;
                }
                else if (distance > maxDist)
                {
                    rb.linearVelocity = targetDirection.normalized * ea.speed;
                }
                else
                {
                    rb.linearVelocity = Vector2.zero;
                }
                break;

            default:
                rb.linearVelocity = Vector2.zero;
                break;
        }

        // The Speed parameter uses the velocity actually applied, so it reads 0 inside the ranged
        // band or in melee range.
        animator.SetFloat("Speed", rb.linearVelocity.magnitude);
    }

    public void DealMeleeDamage()
    {
        // Uses attackRange (1.5 by default), not meleeRange. Each collider found with a
        // HealthManager takes meleeDamage.
        Collider2D[] hits = Physics2D.OverlapCircleAll(transform.position, attackRange, playerLayer);

        foreach (Collider2D hit in hits)
        {
            HealthManager hp = hit.GetComponent<HealthManager>();
            if (hp != null)
            {
                hp.TakeDamage(meleeDamage);
            }
        }
    }

    public void DealSpinDamage()
    {
        // Example: with spinDamageCooldown 0.5, calls at 0.0 and 0.3 seconds yield one hit, and
        // the next hit can land at 0.5.
        if (spinTimer > 0) return; // still cooling down — skip this tick

        spinTimer = spinDamageCooldown;


        Collider2D[] hits = Physics2D.OverlapCircleAll(transform.position, attackRange, playerLayer);

        foreach (Collider2D hit in hits)
        {
            if (hit.TryGetComponent<HealthManager>(out var hp))
                hp.TakeDamage(spinDamage);
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, attackRange);
    }


    // The attack animation needs to call this so that the enemy can start moving again after
    public void EndAttack() 
    {
        isAttacking = false;
    }

    private System.Collections.IEnumerator TriggerAttackCoroutine()
    { 
        attackStarting = true;

        // Reset the trigger so it always fires next frame
        animator.ResetTrigger("Attack");

        // Trigger attack animation
        animator.SetTrigger("Attack");

        // Wait until the Animator has processed the trigger
        yield return null;

        // Set only after one frame has passed; until then SetVelocity keeps reaching the in-range
        // branch, and attackStarting stops it from starting a second coroutine.
        isAttacking = true;
        attackStarting = false;
    }
}
