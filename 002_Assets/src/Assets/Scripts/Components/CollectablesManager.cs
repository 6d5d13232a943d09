/*
 * A balloon pickup whose Start replaces itself with an Orb. It adds an Orb component carrying the
 * same TriggerSound, picks a random element and copies the sprite of the matching orb prefab onto
 * this renderer. It then destroys the Balloon component, leaving the Orb to handle later triggers.
 */
using SpeedRunning.Config;
using UnityEngine;

public class Balloon : Collectable
{
    private SpriteRenderer m_renderer;

	// Use this for initialization
    protected override void Start()
    {
        base.Start();

        Sprite setSprite = getSprite();
        if(setSprite != null)
        {
		    m_renderer = GetComponent<SpriteRenderer>();
            m_renderer.sprite = setSprite;
        }

        Orb orb = gameObject.AddComponent<Orb>();
        orb.TriggerSound = TriggerSound;

		// Fetched again because getSprite may have returned null, in which case m_renderer was
		// never set above.
		m_renderer = GetComponent<SpriteRenderer>();
        GameObject orbBase = null;
		float valueRate = 0.95f;
		// Random.Range with int bounds excludes 3, so the three elements are equally likely.
		// Within each element, Random.value below 0.95 gives the plain orb, so the special orb
		// appears about 5% of the time.
		switch (Random.Range(0, 3)) {
		case 0:
			if(Random.value < valueRate){
				orb.CurrentOrbType = Orb.OrbType.Wind;
                orbBase = ResourceCenter.LoadFromResources<GameObject>("Prefabs/Collectables/Orb_G");
			}else{
				orb.CurrentOrbType = Orb.OrbType.WindSpecial;
                orbBase = ResourceCenter.LoadFromResources<GameObject>("Prefabs/Collectables/BigOrb_G");
			}
			break;
		case 1:
			if(Random.value < valueRate){
				orb.CurrentOrbType = Orb.OrbType.Water;
                orbBase = ResourceCenter.LoadFromResources<GameObject>("Prefabs/Collectables/Orb_B");
			}else{
				orb.CurrentOrbType = Orb.OrbType.WaterSpecial;
                orbBase = ResourceCenter.LoadFromResources<GameObject>("Prefabs/Collectables/BigOrb_B");
			}
			break;
		case 2:
			if(Random.value < valueRate){
				orb.CurrentOrbType = Orb.OrbType.Fire;
                orbBase = ResourceCenter.LoadFromResources<GameObject>("Prefabs/Collectables/Orb_R");
			}else{
				orb.CurrentOrbType = Orb.OrbType.FireSpecial;
                orbBase = ResourceCenter.LoadFromResources<GameObject>("Prefabs/Collectables/BigOrb_R");
			}
			break;
		}

        // When the prefab loads, its first SpriteRenderer, searched including inactive children,
        // replaces the balloon sprite set from getSprite.
        if (orbBase) {
            SpriteRenderer setRenderer = orbBase.GetComponentInChildren<SpriteRenderer>(true);
            if (setRenderer)
            {
                m_renderer.sprite = setRenderer.sprite;
            }
        }
        // Destroy takes effect at the end of the frame; after that, the Balloon's own
        // TriggerEffect no longer runs for this object.
        GameObject.Destroy(this);
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }

    public override void TriggerEffect(PlayerControl playerControl = null)
    {
        base.TriggerEffect(playerControl);

        if (UnitySingleton<GameManager>.Instance.MainLevelControl != null)
        {
            UnitySingleton<GameManager>.Instance.MainLevelControl.GainObject(playerControl, LevelControl.CollectionTypes.Balloon);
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
		// Without a GameManager instance, id stays 0, and the ability lookup below is made with
		// that value.
		if (UnitySingleton<GameManager>.Instance)
			id = GameConfig.GetScoreAbilityID(UnitySingleton<GameManager>.Instance.BallonBonusLevel);

        AbilityData abilityData = DataTableManager.GetData(EnumDataTables.Ability, id) as AbilityData;
        if (abilityData.ID!=0)
        {
            return SpriteResourceLoader.GetBalloonSprite(abilityData.Icon);
        }

        return null;
    }
}
