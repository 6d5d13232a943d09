/*
 * Projectile whose child TriggerEnter2DReceiver colliders report hits. On a hit, unless MultiHit
 * is set, every other receiver's collider is disabled at once. The hit collider is disabled on the
 * next run of updateAction. StartMove enables all receivers again and gives them the projectile's
 * tag.
 */
using UnityEngine;

public class MultiColliderProjectile : Projectile {

	public bool MultiHit;
	TriggerEnter2DReceiver[] receivers;

	protected override void Start ()
	{
		base.Start ();
		receivers = GetComponentsInChildren<TriggerEnter2DReceiver>(true);
		foreach(var r in receivers){
			r.callBack = Receiver_TriggerEnter;
		}
	}

	Collider2D closeingCollider;

	void Receiver_TriggerEnter (TriggerEnter2DReceiver receiver, Collider2D other)
	{
		if(!MultiHit)foreach(var r in receivers)if(r != receiver)r.GetComponent<Collider2D>().enabled = false;
		closeingCollider = receiver.GetComponent<Collider2D>();
		// Removes before adding, so repeated hits in one frame subscribe DelayDisableCollider only
		// once.
		updateAction -= DelayDisableCollider;
		updateAction += DelayDisableCollider;
	}

	void DelayDisableCollider(){
		if(closeingCollider)closeingCollider.enabled = false;
		updateAction -= DelayDisableCollider;
	}

    protected override void StartMove(Vector3 startPosition, System.Action<Projectile> callBack = null) {
		base.StartMove(startPosition, callBack);
		if(receivers!=null)foreach(var r in receivers){
			r.GetComponent<Collider2D>().enabled = true;
			r.Tag = intTag;
		}
	}
}
