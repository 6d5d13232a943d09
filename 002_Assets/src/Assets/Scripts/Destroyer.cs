/*
 * Destroys Obstacle-tagged colliders that enter its trigger, and returns the parent object of
 * Collectable-tagged ones to the collectables pool.
 */
using UnityEngine;

public class Destroyer : MonoBehaviour
{
	void OnTriggerEnter2D (Collider2D other)
	{
		if (other.tag == "Obstacle") {
			Destroy (other.gameObject);
		}
		if (other.tag == "Collectable" && other.transform.parent != null)
			GameObjectPoolManager<CollectablesManager>.Instance.RecycleGameObject (other.transform.parent.gameObject);
	}
}
