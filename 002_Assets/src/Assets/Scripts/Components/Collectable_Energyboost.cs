/*
 * An energy pickup whose energy value and ValueType, plain value or percentage, go to
 * MainLevelControl.GainENBoost when a non-NPC player triggers it. Repeat triggers by the same
 * player are stopped before the base call.
 */
using UnityEngine;

public class Energyboost : Collectable
{
    public enum ValueTypes
    {
        Value,
        Percentage,
    }

    [SerializeField]
    ValueTypes ValueType;
    [SerializeField]
    float energy = 200;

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
        {
            return;
        }

        base.TriggerEffect(playerControl);
        if (playerControl && playerControl.IsNPC)
            return;
        UnitySingleton<GameManager>.Instance.MainLevelControl.GainENBoost(energy, ValueType);
    }
}
