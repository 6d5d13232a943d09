/*
 * Forwards a 2D collision to callBack, passing itself so one handler can serve many receivers,
 * then disables its own collider.
 */
using UnityEngine;

[RequireComponent (typeof(Collider2D))]
public class CollisionEnter2DReceiver : MonoBehaviour
{
	public int Tag;
	public System.Action<CollisionEnter2DReceiver, Collision2D> callBack;

	void OnCollisionEnter2D (Collision2D collision)
	{
		if (callBack != null)
			callBack (this, collision);

		//為避免在同一個collider內碰撞到兩個以上的實體,於第一次碰撞後將Collider隱藏
		GetComponent<Collider2D> ().enabled = false;
	}

}
