/*
 * Random-box pickup that ignores players already in usedID. Otherwise it runs the base effect and,
 * when a main level control exists, grants that player a random box by network id.
 */
using UnityEngine;
using Assets.Scripts.Button_Commands;

public class RandomBox : Collectable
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
		if (playerControl && this.usedID.Contains (playerControl.NetworkPlayerId))
			return;
		base.TriggerEffect (playerControl);

		if (playerControl && UnitySingleton<GameManager>.Instance.MainLevelControl != null)
		{
			UnitySingleton<GameManager>.Instance.MainLevelControl.GainRandomBox(playerControl.NetworkPlayerId);
		}
	}
}
