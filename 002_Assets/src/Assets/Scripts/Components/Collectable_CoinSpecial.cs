/*
 * Special coin pickup: a player not yet in usedID runs the base effect, then the configured amount
 * is credited to the main level control, if it exists.
 */
using UnityEngine;

public class CoinSpecial : Collectable {
    [SerializeField]
	int amount = 100;
    private SpriteRenderer m_renderer;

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
        // A null player skips the usedID check, so the effect still runs and GainObject is passed
        // null.
        if (playerControl && usedID.Contains(playerControl.NetworkPlayerId))
        {
            return;
        }

        base.TriggerEffect(playerControl);

        if (UnitySingleton<GameManager>.Instance.MainLevelControl != null)
        {
            UnitySingleton<GameManager>.Instance.MainLevelControl.GainObject(playerControl, LevelControl.CollectionTypes.Coin_Special, amount);
        }
    }
}
