/*
 * Speed-boost pickup that ignores players already in usedID and runs the base effect. For non-NPC
 * pickups it then grants the boost to the main player control, not to the triggering control.
 */
using UnityEngine;

public class Speedboost : Collectable
{
	protected override void Start ()
	{
		base.Start ();
	}

	protected override void Update ()
	{
		base.Update ();
	}

	public override void TriggerEffect (PlayerControl playerControl = null)
	{
		if (playerControl && usedID.Contains (playerControl.NetworkPlayerId))
			return;
		base.TriggerEffect (playerControl);
		if (playerControl && playerControl.IsNPC)
			return;

		UnitySingleton<GameManager>.Instance.MainLevelControl.MainPlayerControl.GetSpeedBoostItem ();
	}
}
