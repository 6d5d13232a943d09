/*
 * A coin pickup that sets its sprite each time it is enabled, using the ability icon that matches
 * GameManager.CoinBonusLevel. When triggered, it reports a Coin gain to MainLevelControl.
 */
using UnityEngine;
using SpeedRunning.Config;

public class Coin : Collectable
{
    private SpriteRenderer m_renderer;
    
	// Use this for initialization
    protected override void Start()
    {
        base.Start();
    }
    
    /// <summary>
    ///  這個來源是寫在Collectable的start中 但是由於pool在抓出來會先叫用Onenable 所以特別獨立出來
    /// </summary>
    void OnEnable()
    {
        Sprite setSprite = getSprite();
        if (setSprite != null)
        {
            m_renderer = GetComponent<SpriteRenderer>();
            m_renderer.sprite = setSprite;
        }
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }

    public override void TriggerEffect(PlayerControl playerControl=null)
    {
        // This early return matters because the base method's own duplicate test ends only the
        // base call. Without it, a second trigger by the same player would reach GainObject again.
        if (playerControl && usedID.Contains(playerControl.NetworkPlayerId))
        {
            return;
        }

        base.TriggerEffect(playerControl);
        if (UnitySingleton<GameManager>.Instance.MainLevelControl != null)
        {
            UnitySingleton<GameManager>.Instance.MainLevelControl.GainObject(playerControl, LevelControl.CollectionTypes.Coin);
        }
    }

    private Sprite getSprite()
    {
        //因為在編輯階段時會取不到靜態物件 因此會發生錯誤 所以建倆個變數代替
        if (LevelEditorControl.IsEditingMode)
        {
            return null;
        }

        int id = 0;
        id = GameConfig.GetMoneyAbilityID(UnitySingleton<GameManager>.Instance.CoinBonusLevel);

        AbilityData abilityData = DataTableManager.GetData(EnumDataTables.Ability, id) as AbilityData;

        // An ability ID of 0 means no icon is chosen, and the renderer keeps its current sprite.
        if (abilityData.ID!=0)
        {
            return SpriteResourceLoader.GetCoinSprite(abilityData.Icon);
        }

        return null;
    }
}
