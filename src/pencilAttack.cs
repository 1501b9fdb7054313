/*
 * Exposes three attack calls, each firing its animator trigger by name.
 */
using UnityEngine;

public class pencilAttack : MonoBehaviour
{
    [Header("Animator & Attack Parameters")]
    [SerializeField] private Animator animator;

    /// <summary>
    /// These strings must match the Animator's trigger parameter names exactly.
    /// </summary>
    private readonly string swingL = "SwingL";
    private readonly string swingR = "SwingR";
    private readonly string stab = "Stab";

    public void AttackSwingL()
    {
        animator.SetTrigger(swingL);
    }
    public void AttackSwingR()
    {
        animator.SetTrigger(swingR);
    }
    public void AttackStab()
    {
        animator.SetTrigger(stab);
    }
}
