/*
 * Runs a boss fight loop. A coroutine started in Start picks a random attack from the list for the
 * current health stage, runs it to the end, then waits a fixed delay, and repeats. Update
 * recomputes the stage every frame from HealthManager and triggers death once health reaches zero.
 * Death stops the coroutines and disables both EnemyMovement and this component. While an attack
 * runs, its attackType is written into EnemyMovement and a matching animator bool is set;
 * afterwards these go back to Ranged and false.
 */
using UnityEngine;
using System.Collections;

public class BossController : MonoBehaviour
{
    public enum BossStage
    {
        Stage1,
        Stage2
    }

    [Header("Attack Patterns")]
    [SerializeField] private BossAttackPattern[] stage1pattern;
    [SerializeField] private BossAttackPattern[] stage2pattern;

    [Header("Attack Settings")]
    [SerializeField] private float delayBetweenAttacks = 2f;

    [Header("Boss References")]
    [SerializeField] private EnemyMovement em;
    [SerializeField] private HealthManager hm;
    [SerializeField] private Animator animator;

    private BossStage currentStage;
    /// <summary>
    /// Stays true for the whole of RunRandomAttack, including frames spent re-rolling past busy
    /// summon attacks.
    /// </summary>
    private bool isRunningAttack;
    private bool isDead;

    void Awake()
    {
        // Inspector references take priority; these lookups only fill gaps from components on the
        // same GameObject.
        if (em == null)
        {
            em = GetComponent<EnemyMovement>();
        }

        if (hm == null)
        {
            hm = GetComponent<HealthManager>();
        }
    }

    void Start()
    {
        Debug.Log("Boss Start running");
        StartCoroutine(AttackLoop());
    }

    void Update()
    {
        CheckStage();
        CheckDeath();
    }

    void CheckStage()
    {
        // The stage is recomputed in both directions every frame. With MaxHealth 100, health of 60
        // or less gives Stage2, and healing back above 60 returns to Stage1.
        if (hm.CurrentHealth <= hm.MaxHealth * 0.6f)
            currentStage = BossStage.Stage2;
        else
            currentStage = BossStage.Stage1;
    }

    void CheckDeath()
    {
        // The isDead guard makes Die run only once, even if health stays at or below zero on later
        // frames.
        if (hm.CurrentHealth <= 0 && !isDead)
        {
            Die();
        }
    }

    void Die()
    {
        Debug.Log("Boss died");
        isDead = true;

        // Stop attack behavior
        StopAllCoroutines();

        // Disable EnemyMovement so the AI brain stops running
        if (em != null)
            em.enabled = false;

        // Stop looping idle
        if (animator != null)
            animator.SetBool("Death", true);

        // Disable BossController itself so Update() stops
        this.enabled = false;

    }



    IEnumerator AttackLoop()
    {
        while (!isDead)
        {
            if (!isRunningAttack)
            {
                // Yielding the nested coroutine makes this loop wait until the whole attack,
                // including its Execute, has finished before the delay starts.
                yield return StartCoroutine(RunRandomAttack());
                yield return new WaitForSeconds(delayBetweenAttacks);
            }

            // The extra one-frame yield keeps the loop from cycling without a yield when no attack
            // was started.
            yield return null;
        }
    }

    /// <summary>
    /// The stage is read once, when the attack is picked, so a stage change during an attack only
    /// affects the next pick.
    /// </summary>
    IEnumerator RunRandomAttack()
    {
        isRunningAttack = true;

        // PICK ATTACK LIST
        BossAttackPattern[] currentList =
            (currentStage == BossStage.Stage1) ? stage1pattern : stage2pattern;

        // An empty list logs a warning, clears the flag and ends at once, so AttackLoop just waits
        // out the delay and tries again.
        if (currentList.Length == 0)
        {
            Debug.LogWarning("No attacks assigned for current stage!");
            isRunningAttack = false;
            yield break;
        }

        BossAttackPattern chosenAttack = null;

        // 🔒 MINION RULE: keep re-rolling until attack is valid
        while (chosenAttack == null)
        {
            // The int overload of Random.Range excludes the upper bound, so index covers 0 to
            // Length-1. A spawn attack whose summons are still alive is re-rolled on the next
            // frame. If every entry is such an attack, picking stalls until a summon dies.
            int index = Random.Range(0, currentList.Length);
            BossAttackPattern candidate = currentList[index];

            // Check if minion summon is still alive
            EnemySpawnAttack spawnAttack = candidate as EnemySpawnAttack;

            if (spawnAttack != null && spawnAttack.aliveSummons > 0)
            {
                // ❌ Summon busy → skip for now
                yield return null;
                continue;
            }

            // ✅ valid attack
            chosenAttack = candidate;
        }

        // MOVEMENT BEHAVIOR PER ATTACK
        if (em != null)
            em.currentAttackType = chosenAttack.attackType;

        // TRIGGER CORRECT ANIMATION
        if (animator != null)
        {
            // The animation bool is chosen by concrete pattern type; any other pattern type runs
            // with no bool set.
            if (chosenAttack is SpiralAttack)
            {
                animator.SetBool("Swing", true);
            }
            else if (chosenAttack is SpinPuddleAttack)
            {
                animator.SetBool("Spin", true);
            }
            else if (chosenAttack is EnemySpawnAttack)
            {
                animator.SetBool("Spawn", true);
            }
        }

        // RUN THE ATTACK EFFECT
        yield return StartCoroutine(chosenAttack.Execute(this));

        // RESTORE MOVEMENT
        if (em != null)
            em.currentAttackType = EnemyMovement.AttackType.Ranged;

        // RESET ANIMATIONS BACK TO IDLE
        if (animator != null)
        {
            // All three bools are cleared no matter which one was set, so the animator returns to
            // idle.
            animator.SetBool("Swing", false);
            animator.SetBool("Spin", false);
            animator.SetBool("Spawn", false);
        }

        // Cleared last, so AttackLoop cannot start another attack until the movement and animation
        // reset above is done.
        isRunningAttack = false;
    }
}
