/*
 * A component whose Start and Update hooks are empty, so it adds no behavior.
 */
using UnityEngine;

public class PetSummonResultUI : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
