/*
 * Trigger-only skill object that runs its chosen function on contact. With DestroyObstacle, an
 * object tagged Obstacle or BlockObstacle that has an ObstacleRoot root gets all its colliders
 * disabled. It is then knocked away with an impulse and destroyed after 2 s. Other tagged objects
 * are destroyed at once.
 */
using UnityEngine;
[RequireComponent(typeof(Collider2D),typeof(Rigidbody2D))]
public class FunctionalSkillObject : SkillObject {

	public enum FunctionTypes{
		None,
		DestroyObstacle,						//Destroy Obstacle ,Must Has Rigidbody2D
	}

	public FunctionTypes FunctionType;

	protected override void Start ()
	{
		base.Start ();

		GetComponent<Collider2D>().isTrigger = true;

		if(GetComponent<Rigidbody2D>() != null){
			// Kinematic, so the body follows its script rather than the physics simulation while
			// still reporting triggers.
			GetComponent<Rigidbody2D>().isKinematic = true;
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		switch(FunctionType)
		{
			case FunctionTypes.DestroyObstacle:
				DestroyObstacleFunction(other);
				break;
		}
	}

	void DestroyObstacleFunction(Collider2D other){
		if(other.tag == "Obstacle" || other.tag == "BlockObstacle"){

			var oi = other.GetComponent<ObstacleRoot>();
			if(oi != null && oi.Root != null)
			{
				var go = oi.Root;
				// Disables colliders under the root, including inactive ones, so the flying debris
				// triggers nothing further.
				foreach(var t in go.GetComponentsInChildren<Collider2D>(true))t.enabled = false;

                if (go.GetComponent<Rigidbody2D>() == null)
                {
                    go.AddComponent<Rigidbody2D>();
                }
                go.GetComponent<Rigidbody2D>().gravityScale = 0.5f;
                // The impulse is (10, 0..10) applied at this skill's position, so the debris flies
                // right and up.
                go.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2(10, Random.Range(0, 10f)), transform.position, ForceMode2D.Impulse);
                GameObject.Destroy(go, 2);
			}
			else{
				GameObject.Destroy(other.gameObject);
			}
		}
	}
}
