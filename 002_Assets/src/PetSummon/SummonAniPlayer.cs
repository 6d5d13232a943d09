/*
 * Plays the summon reveal animation for one reward and reports back when it ends. SetSummonResult
 * picks one of four animator objects from the reward type and its rarity, loads the result sprite
 * into the matching slot, plays the summon sound and activates that animator. Update then polls
 * the animator each frame until its base layer reaches the state named "Finished", hides it and
 * calls the stored callback with the stored args. The static Instance points at the most recently
 * awoken component and is cleared when that component is destroyed.
 */
using System;
using UnityEngine;

public class SummonAniPlayer : MonoBehaviour
{
    private const string SUMMON_SOUND_EFFECT = "Sound/sr_Gashapon_1";

    public SpriteRenderer ResultSpriteRenderer;
    public PetSummonAniControl AnimatorC;
    public PetSummonAniControl AnimatorA;
    public PetSummonAniControl AnimatorB;
    public PetSummonAniControl AnimatorS;

    /// <summary>
    /// Animator chosen by the last SetSummonResult call; Update does nothing while it is null, so
    /// nothing is polled before the first summon.
    /// </summary>
    private PetSummonAniControl currentAnimator;

    public UI2DSprite ResultSpriteA;
    public UI2DSprite ResultSpriteB;
    public UI2DSprite ResultSpriteS;

    private static SummonAniPlayer _instance;

    private Action<object> _finishAction;
    private object _args;
    /// <summary>
    /// Set once the current animation has finished so Update stops polling and the callback cannot
    /// fire twice; each SetSummonResult path resets it to false.
    /// </summary>
    private bool animationEnd;

    public static SummonAniPlayer Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (currentAnimator == null)
        {
            return;
        }

        if (animationEnd)
        {
            return;
        }

        // Only base layer 0 is checked; until that state is reached, RefreshBG runs every frame
        // instead.
        if (currentAnimator.animator.GetCurrentAnimatorStateInfo(0).IsName("Finished"))
        {
            currentAnimator.SetActive(false);
            animationEnd = true;
            if (_finishAction != null)
            {
                // The callback receives the args object given to SetSummonResult and is cleared
                // after it runs.
                _finishAction(_args);
                _finishAction = null;
            }
        }
        else
        {
            currentAnimator.RefreshBG();
        }
    }

    void OnDestroy()
    {
        _instance = null;
    }

    /// <summary>
    /// Types skateboard and treasure choose the animator by rarity (1 or 2 to B, 3 to A, 4 to S)
    /// and return early; every other type string falls through to the shared C path, which shows
    /// its sprite on ResultSpriteRenderer.
    /// </summary>
    public void SetSummonResult(string type, object args, Action<object> afterFinish)
    {
        _finishAction = afterFinish;
        _args = args;
        string spriteName = string.Empty;
        switch (type)
        {
            case "skateboard":
                // args is converted here and parsed on the next line, so it must be a string
                // holding a number in ushort range. Example: "7" formats as UI/PetIcon/Icon_pet07
                // because D2 pads to two digits, while "12" gives Icon_pet12.
                var data = UnitySingleton<GameManager>.Instance.GetSkateboard((ushort)Convert.ToUInt32(args));
                spriteName = string.Format("UI/PetIcon/Icon_pet{0:D2}", ushort.Parse(args as string));

                switch (data.SkateboardRare)
                {
                    case 1:
                        ResultSpriteB.sprite2D = ResourceCenter.Load(spriteName) as Sprite;
                        currentAnimator = AnimatorB;
                        break;
                    case 2:
                        ResultSpriteB.sprite2D = ResourceCenter.Load(spriteName) as Sprite;
                        currentAnimator = AnimatorB;
                        break;
                    case 3:
                        ResultSpriteA.sprite2D = ResourceCenter.Load(spriteName) as Sprite;
                        currentAnimator = AnimatorA;
                        break;
                    case 4:
                        ResultSpriteS.sprite2D = ResourceCenter.Load(spriteName) as Sprite;
                        currentAnimator = AnimatorS;
                        break;
                }

                AudioController.PlaySE2D(ResourceCenter.Load(SUMMON_SOUND_EFFECT) as AudioClip);
                currentAnimator.SetActive(true);
                animationEnd = false;
                return;
            case "char":
                // No padding here: args "7" gives UI/CharacterIcon/Icon_Role7.
                spriteName = String.Format("UI/CharacterIcon/Icon_Role{0}", ushort.Parse(args as String));
                break;
            case "goldcoin":
                spriteName = "UI/FriendGift/store_coin_05";
                break;
            case "jewel":
                spriteName = "UI/FriendGift/store_jewel_07";
                break;
            case "ap":
                spriteName = "UI/FriendGift/store_hp_01-19";
                break;
            case "treasure":
                var tData = UnitySingleton<GameManager>.Instance.GetTreasure((ushort)Convert.ToUInt32(args));
                // The icon path comes from the treasure record's Icon field rather than from args.
                spriteName = string.Format("UI/TreasureIcon/{0}", tData.Icon);
                switch (tData.Rare)
                {
                    case 1:
                        ResultSpriteB.sprite2D = ResourceCenter.Load(spriteName) as Sprite;
                        currentAnimator = AnimatorB;
                        break;
                    case 2:
                        ResultSpriteB.sprite2D = ResourceCenter.Load(spriteName) as Sprite;
                        currentAnimator = AnimatorB;
                        break;
                    case 3:
                        ResultSpriteA.sprite2D = ResourceCenter.Load(spriteName) as Sprite;
                        currentAnimator = AnimatorA;
                        break;
                    case 4:
                        ResultSpriteS.sprite2D = ResourceCenter.Load(spriteName) as Sprite;
                        currentAnimator = AnimatorS;
                        break;
                }

                AudioController.PlaySE2D(ResourceCenter.Load(SUMMON_SOUND_EFFECT) as AudioClip);
                currentAnimator.SetActive(true);
                animationEnd = false;
                return;
        }

        AudioController.PlaySE2D(ResourceCenter.Load(SUMMON_SOUND_EFFECT) as AudioClip);
        ResultSpriteRenderer.sprite = ResourceCenter.Load(spriteName) as Sprite;
        currentAnimator = AnimatorC;
        currentAnimator.SetActive(true);
        animationEnd = false;
        return;
    }
}
