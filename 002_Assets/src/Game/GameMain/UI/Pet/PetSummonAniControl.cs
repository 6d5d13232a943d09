/*
 * Exposes the summon animation's Animator, toggles its own GameObject, and restarts the sky
 * background.
 */
using UnityEngine;

public class PetSummonAniControl : MonoBehaviour
{
    [SerializeField]
    private GameObject skyBG;
    public Animator animator;

    public void SetActive(bool active)
    {
        base.gameObject.SetActive(active);
    }

    public void RefreshBG()
    {
        // Off then on in one call makes Unity rerun the background's OnDisable and OnEnable.
        skyBG.SetActive(false);
        skyBG.SetActive(true);
    }
}
