/*
 * Score pickup that runs the base effect, then reports its ScoreValue to the main level control as
 * a Score collection, if a main level control exists.
 */
using UnityEngine;

public class Score : Collectable
{
	[SerializeField] private int ScoreValue;

	public override void TriggerEffect (PlayerControl playerControl = null)
	{
		base.TriggerEffect (playerControl);

		if (UnitySingleton<GameManager>.Instance.MainLevelControl != null)
		{
			UnitySingleton<GameManager>.Instance.MainLevelControl.GainObject (playerControl, LevelControl.CollectionTypes.Score, new float[] { ScoreValue });
		}
	}

	void OnValidate ()
	{
		ScoreValue = Mathf.Max (0, ScoreValue);
	}
}
