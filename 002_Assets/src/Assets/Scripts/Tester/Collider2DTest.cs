/*
 * Debug component that logs both objects' names and rigidbody details whenever a 2D trigger or
 * collision starts, framed by warnings so each report stands out.
 */
using UnityEngine;

public class Collider2DTest : MonoBehaviour
{
	void OnTriggerEnter2D(Collider2D other)
	{
        Debug.LogWarning("TriggerEnter");
		Debug.Log("This : " + gameObject.name);
		Debug.Log("Other : " + other.name);
		// Compares a Rigidbody2D on the collider's own GameObject with the attached one, which may
		// sit on a parent.
		Debug.Log("Other Rigidbody : " + other.GetComponent<Rigidbody2D>());
		Debug.Log("Other Attached Rigidbody : " + other.attachedRigidbody);
        Debug.LogWarning("====================");
	}

    void OnCollisionEnter2D(Collision2D coll)
    {
        Debug.LogWarning("CollisionEnter");
        Debug.Log("This : " + gameObject.name);
        Debug.Log("Other : " + coll.collider.name);
        Debug.Log("Other Rigidbody : " + coll.rigidbody);
        Debug.LogWarning("====================");
    }

}
