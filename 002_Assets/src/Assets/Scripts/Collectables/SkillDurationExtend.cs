/*
 * Collectable that, when triggered, passes its duration to the main level control as a skill
 * duration extension.
 */
using UnityEngine;

public class SkillDurationExtend : Collectable
{
	public float duration = 0.5f;

	public override void TriggerEffect (PlayerControl playerControl = null)
	{
		// With a null player the usedID check is skipped and the effect still applies.
		if (playerControl && usedID.Contains (playerControl.NetworkPlayerId))
			return;
		base.TriggerEffect (playerControl);

		UnitySingleton<GameManager>.Instance.MainLevelControl.GainObject (playerControl, LevelControl.CollectionTypes.SkillDurationExtend, new float[]{ duration });
	}
}
