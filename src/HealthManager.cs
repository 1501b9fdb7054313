/*
 * Tracks current and maximum health, raises onHealthChanged with both values after each change,
 * and raises onDied when damage brings health to zero. A shield flag turns damage off entirely.
 * Healing and setters clamp to the maximum, and PlayerDie reloads the active scene after a short
 * pause.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class HealthManager : MonoBehaviour
{
    [SerializeField] float currentHealth = 0f, maxHealth = 0f;

    [Header("Animation")]
    Animator animator;
    [SerializeField] private string hitTriggerName = "Hit";

    public UnityEvent onDied;
    public UnityEvent<float, float> onHealthChanged;
    public float CurrentHealth {
        get {
            return currentHealth;    
        }
    }
    public float MaxHealth {
        get {
            return maxHealth;
        }
    }

    bool isInvulnerable = false;

    void Awake()
    {
        // The animator may live on a child; if none is found, hits simply skip the animation.
        animator = GetComponentInChildren<Animator>();
    }

    public void ShieldActive()
    {
        isInvulnerable = true;
        Debug.Log("shield active");
    }
    public void ShieldInctive()
    {
        isInvulnerable = false;
        Debug.Log("shield inactive");
    }
    public void TakeDamage(float damageAmount)
    {
        if(isInvulnerable)
        {
            return;
        }
        // Once health is zero, further damage neither replays the hit animation nor raises onDied
        // again.
        if (currentHealth == 0) { return; }
        

        currentHealth -= damageAmount;
        // With 15 health and 20 damage the value reaches -5 and is clamped to 0, which then raises
        // onDied.
        if (currentHealth<0) {currentHealth = 0;}

        if (animator != null)
        {
            animator.SetTrigger(hitTriggerName);
        }

        onHealthChanged?.Invoke(currentHealth, maxHealth);

        if (currentHealth == 0 )
        {
            onDied?.Invoke();
        }
    }

    public void SetHealth(float amount)
    {
        currentHealth = amount;
        // Only the upper bound is clamped here; the value is otherwise taken as given.
        if(currentHealth > maxHealth) currentHealth = maxHealth;
        onHealthChanged?.Invoke(currentHealth, maxHealth);
    }

    public void AddHealth(float amountToAdd)
    {
        // At full health the call returns with no change event.
        if(currentHealth == maxHealth)
        {
            return;
        }
        
        currentHealth += amountToAdd;
        // With max 100 and current 90, adding 25 gives 115, clamped to 100.
        if(currentHealth > maxHealth) currentHealth = maxHealth;
        onHealthChanged?.Invoke(currentHealth, maxHealth);
    }

    public void SetMaxHealth(float newMaxHealth, bool refillHealth = true)
    {
        maxHealth = newMaxHealth;

        if (refillHealth)
            currentHealth = maxHealth;
        else
            currentHealth = Mathf.Min(currentHealth, maxHealth);
            
        onHealthChanged?.Invoke(currentHealth, maxHealth);
    }

    public void PlayerDie()
    {
        StartCoroutine(ReloadSceneAfterDelay());
    }

    IEnumerator ReloadSceneAfterDelay()
    {
        // Waits for the end of the current frame, then half a second, before the death sound and
        // reload.
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.5f);

        AudioManager.instance.PlayOneShot(FMODEvents.instance.death, this.transform.position);

        // Reload the scene
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
}
