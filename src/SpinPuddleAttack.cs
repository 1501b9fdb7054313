using UnityEngine;

using System.Collections;

public class SpinPuddleAttack : BossAttackPattern
{
    [SerializeField] private Transform firePoint;     // rotating throw point
    [SerializeField] private Transform anchor;         // boss center to spin
    [SerializeField] private GameObject puddlePrefab;  // puddle/zone prefab

    [SerializeField] private float duration = 4f;      // how long attack lasts
    [SerializeField] private float spinSpeed = 360f;   // fast spin
    [SerializeField] private float dropRate = 0.4f;    // seconds between drops
    [SerializeField] private float throwDistance = 3f; // how far around boss to drop
    [SerializeField] private float spreadAngle = 20f;  // random spread

    /// <summary>
    /// Spins the fire point for duration seconds and drops a puddle every dropRate seconds near the
    /// boss, aimed toward the player. With the defaults this gives about 10 puddles, 3 units out,
    /// within ±20°.
    /// </summary>
    public override IEnumerator Execute(BossController boss)
    {        
        float timer = 0f;
        float dropTimer = 0f;

        Transform player =
            boss.GetComponent<PlayerAwarenessController>().PlayerTransform;

        // Timing is frame-based, so the last drop can fall slightly before or after the exact
        // time.
        while (timer < duration)
        {
            // rotate spin point around anchor
            firePoint.RotateAround(
                anchor.position,
                Vector3.forward,
                spinSpeed * Time.deltaTime
            );

            dropTimer += Time.deltaTime;

            // drop puddle at this interval
            if (dropTimer >= dropRate)
            {
                // Resetting to zero discards any overshoot, so the real interval is a little
                // longer than dropRate on slow frames.
                dropTimer = 0f;

                // direction towards player
                Vector2 baseDirection =
                    (player.position - boss.transform.position).normalized;

                // apply random spread
                Vector2 finalDirection =
                    Quaternion.AngleAxis(
                        Random.Range(-spreadAngle, spreadAngle),
                        Vector3.forward
                    ) * baseDirection;

                // spawn position around boss
                Vector3 dropPos =
                    boss.transform.position +
                    (Vector3)(finalDirection * throwDistance);

                // create puddle
                Instantiate(
                    puddlePrefab,
                    dropPos,
                    Quaternion.identity
                );
            }

            timer += Time.deltaTime;
            yield return null;
        }
    }
}
