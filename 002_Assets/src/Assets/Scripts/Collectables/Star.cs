/*
 * Star pickup whose Start, Update and TriggerEffect only pass through to the base Collectable
 * behaviour.
 */
using UnityEngine;

public class Star : Collectable
{
	#region SerializeField

	[SerializeField] private uint score = 10;

	#endregion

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
		base.TriggerEffect (playerControl);
	}
}
