/*
 * An elemental orb pickup in six types, three plain and three special. After the duplicate test
 * and the base handling, it passes CurrentOrbType and the triggering player to
 * MainLevelControl.GainOrb.
 */
using UnityEngine;

public class Orb : Collectable
{
	public enum OrbType
	{
		Water,
		Fire,
		Wind,
		WaterSpecial,
		FireSpecial,
		WindSpecial,
	}

	public OrbType CurrentOrbType;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }

    public override void TriggerEffect(PlayerControl playerControl)
    {
        if (playerControl && usedID.Contains(playerControl.NetworkPlayerId))
        {
            return;
        }

        base.TriggerEffect(playerControl);
        if (UnitySingleton<GameManager>.Instance.MainLevelControl != null)
        {
			UnitySingleton<GameManager>.Instance.MainLevelControl.GainOrb(playerControl, CurrentOrbType);
        }
    }
}
