/*
 * 3D counterpart of the 2D logger: on trigger or collision enter it logs this object's name, the
 * other collider's name and its rigidbody, framed by warning lines.
 */
using UnityEngine;

public class ColliderTest : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        Debug.LogWarning("TriggerEnter");
        Debug.Log("This : " + gameObject.name);
        Debug.Log("Other : " + other.name);
        // Checks only for a Rigidbody on the collider's own GameObject.
        Debug.Log("Other Rigidbody : " + other.GetComponent<Rigidbody>());
        Debug.LogWarning("====================");
    }

    void OnCollisionEnter(Collision coll)
    {
        Debug.LogWarning("CollisionEnter");
        Debug.Log("This : " + gameObject.name);
        Debug.Log("Other : " + coll.collider.name);
        Debug.Log("Other Rigidbody : " + coll.rigidbody);
        Debug.LogWarning("====================");
    }

}
