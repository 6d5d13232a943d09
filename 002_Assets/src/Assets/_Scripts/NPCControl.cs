/*
 * Awake takes the first child Animator when none is assigned; each damage method fires its trigger
 * only if an Animator exists.
 */
using UnityEngine;

/// 關卡中的敵人(怪物)
public class NPCControl : MonoBehaviour
{
    public Animator animator;

    void Awake()
    {
        if (!animator)
            animator = GetComponentInChildren<Animator>();
    }

    public void Damaged(int damage)
    {
        if (animator)
            animator.SetTrigger("DamageTrigger");
    }

    public void BigDamaged(int damage)
    {
        if (animator)
            animator.SetTrigger("BigDamageTrigger");
    }
}
