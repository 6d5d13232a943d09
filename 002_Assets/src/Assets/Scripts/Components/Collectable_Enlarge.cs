/*
 * An enlarge pickup. After the duplicate and NPC checks it calls GetEnlargeItem on the level's
 * main player control, not on the playerControl that triggered it.
 */
using UnityEngine;

public class Enlarge : Collectable
{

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

    public override void TriggerEffect(PlayerControl playerControl = null)
    {
        if (playerControl && usedID.Contains(playerControl.NetworkPlayerId))
            return;
        base.TriggerEffect(playerControl);
        if (playerControl && playerControl.IsNPC)
            return;
        UnitySingleton<GameManager>.Instance.MainLevelControl.MainPlayerControl.GetEnlargeItem();
    }
}
