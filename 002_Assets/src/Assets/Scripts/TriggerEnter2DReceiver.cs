/*
 * Forces its collider into trigger mode and relays each trigger entry to callBack, with itself as
 * sender.
 */
using UnityEngine;

[RequireComponent (typeof(Collider2D))]
public class TriggerEnter2DReceiver : MonoBehaviour
{
	public int Tag;
	public GameObject CallBackTarget;
	public System.Action<TriggerEnter2DReceiver, Collider2D> callBack;

	private Collider2D _cachedCollider;

	private Collider2D CachedCollider {
		get {
			// Re-fetches the collider whenever the cached one is missing or destroyed, using
			// Unity's object truth test.
			if (!_cachedCollider)
				_cachedCollider = GetComponent<Collider2D> ();
			return _cachedCollider;
		}
	}

	void Start ()
	{
		CachedCollider.isTrigger = true;
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		if (callBack != null)
			callBack (this, other);
	}

	/// <summary>
	/// 強制關閉一次Collider來清掉OnTriggerEnter2D被delegate過的Target.
	/// </summary>
	public void FlashCollider ()
	{
		CachedCollider.enabled = false;
		CachedCollider.enabled = true;
	}
}
