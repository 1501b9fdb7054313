/*
 * Base for boss attacks: a coroutine to run, plus the movement mode to use while it runs.
 */
using UnityEngine;
using System.Collections;

public abstract class BossAttackPattern : MonoBehaviour
{
    public EnemyMovement.AttackType attackType;

    public abstract IEnumerator Execute(BossController boss);
}
