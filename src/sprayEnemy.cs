/*
 * Fires the animator's Attack trigger when Attack is called; nothing else.
 */
using UnityEngine;

public class sprayEnemy : MonoBehaviour
{
    [Header("Animator & Attack Parameter")]
    [SerializeField] private Animator animator;

    private readonly string attackTrigger = "Attack";

    public void Attack()
    {
        animator.SetTrigger(attackTrigger);
    }
}
