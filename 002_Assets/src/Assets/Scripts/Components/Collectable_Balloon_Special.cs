/*
 * Balloon pickup: a player not yet listed in usedID runs the base Collectable effect, then the
 * main level control, if it exists, is told which balloon size was collected.
 */
using UnityEngine;

public class Balloon_Special : Collectable
{
    enum BalloonType { Large,Medium}

    [SerializeField]
    BalloonType mType;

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

        if (UnitySingleton<GameManager>.Instance.MainLevelControl != null)
        {
            // Any type other than Medium, which here means only Large, maps to Balloon_Large.
            UnitySingleton<GameManager>.Instance.MainLevelControl.GainObject(playerControl, mType == BalloonType.Medium ? LevelControl.CollectionTypes.Balloon_Medium : LevelControl.CollectionTypes.Balloon_Large);
        }
    }
}
