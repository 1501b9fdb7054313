/*
 * Runs a spiral bullet attack. Each frame for duration seconds, it orbits firePoint around the
 * anchor at spinSpeed degrees per second. When enough time for one shot has built up, it spawns a
 * bullet at firePoint with firePoint's rotation and an impulse along firePoint.up. An IsSpinning
 * bool on the boss's own Animator is set for the attack and cleared after it.
 */
using UnityEngine;
using System.Collections;

public class SpiralAttack : BossAttackPattern
{
    [SerializeField] private GameObject anchor;             // Boss or rotation center
    [SerializeField] private Transform firePoint;           // Rotating point where bullets spawn
    [SerializeField] private GameObject bulletPrefab;       // Bullet prefab
    [SerializeField] private Animator animator;             // Boss animator

    /// <summary>
    /// At 360, firePoint completes one full orbit per second.
    /// </summary>
    [SerializeField] private float spinSpeed = 360f;        // Degrees per second
    [SerializeField] private float fireForce = 20f;         // Bullet speed

    // Attack timing
    [Header("Attack Settings")]
    [SerializeField] private float duration = 3f;           // Attack length

    [Tooltip("Bullets per second. Higher = faster shooting.")]
    [SerializeField] private float fireRate = 10f;


    public override IEnumerator Execute(BossController boss)
    {
        Debug.Log("Direction: " + firePoint.up);
        Debug.Log("Bullet spawned at: " + firePoint.position);

        float timer = 0f;
        // Example: a fireRate of 10 gives a 0.1-second interval. A fireRate of 0 gives an infinite
        // interval, so no bullets spawn.
        float shootInterval = 1f / fireRate;
        float shootTimer = 0f;

        Debug.Log("SpiralAttack started");

        // Trigger animation
        if (boss.TryGetComponent<Animator>(out Animator anim))
            anim.SetBool("IsSpinning", true);


        while (timer < duration)
        {
            // ROTATE THE SPIN POINT AROUND ANCHOR
            firePoint.RotateAround(
                anchor.transform.position,
                Vector3.forward,
                spinSpeed * Time.deltaTime
            );

            shootTimer += Time.deltaTime;

            if (shootTimer >= shootInterval)
            {
                // The timer resets to zero rather than subtracting the interval, so leftover time
                // is dropped and at most one bullet spawns per frame. With 0.04-second frames and
                // a 0.1-second interval, the timer reads 0.04, 0.08, 0.12 and then fires, giving
                // about 8.3 bullets per second.
                shootTimer = 0f;

                GameObject bullet = Instantiate(
                    bulletPrefab,
                    firePoint.position,
                    firePoint.rotation
                );

                Rigidbody2D rb = bullet.GetComponent<Rigidbody2D>();

                if (rb != null)
                {
                    // The impulse follows firePoint.up, which turns as firePoint orbits, so
                    // successive bullets spread in a spiral.
                    rb.AddForce(firePoint.up * fireForce, ForceMode2D.Impulse);
                }
            }

            timer += Time.deltaTime;
            yield return null;
        }


        // Reset animation
        if (boss.TryGetComponent<Animator>(out Animator anim2))
            anim2.SetBool("IsSpinning", false);

    }
}
