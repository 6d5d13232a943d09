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
		base.TriggerEffect (playerControl);

		UnitySingleton<GameManager>.Instance.MainLevelControl.MainPlayerControl.GetSpeedBoostItem ();
	}
}
