/*
 * Drives the in-level HUD: the next-rank target, enemy HP, the items and treasures in use, pause
 * and unpause, the item hint and the left/right control buttons. Awake stores the latest component
 * in a static instance, which the static hint methods route through. OnEnable subscribes to
 * GameManager pause notifications and to MainLevelControl score and enemy notifications. It also
 * reloads the rank list, fills the item and treasure slots, and binds each control button to jump
 * or slide. OnDisable drops the pause and score subscriptions. Unpausing runs in two steps:
 * UnpauseButtonClick starts a countdown tween, and the game resumes only when that tween finishes.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class LevelUIControl : MonoBehaviour 
{
    /// <summary>
    /// DataTableManager string ids: a format string for the item hint and the text of the
    /// leave-game dialog.
    /// </summary>
    private const ushort UseItemHintFormat = 5236;
    private const ushort LeaveGameHint = 5237;

    /// <summary>
    /// Indexed directly by the BackPackTypeIndex value in ShowItemHint, so HighSprint and RelayWhip
    /// must both be valid indices into this two-element array.
    /// </summary>
    private static readonly ushort[] ItemNameID = new ushort[] { 5260, 5262 };

    /// <summary>
    /// Last component to run Awake wins; the static hint methods do nothing while it is null or
    /// destroyed.
    /// </summary>
    private static LevelUIControl instance;

    /// <summary>
    /// Position in rankDataList whose previous entry, nextScoreRank - 1, is the next score to beat;
    /// 0 or less means nobody is left to display.
    /// </summary>
    private int nextScoreRank;

    private List<RankData> rankDataList;

    [SerializeField]
    private GameObject nextRankDisplay;
    [SerializeField]
    private UILabel nextRankScoreGapLabel;
    [SerializeField]
    private UILabel nextRankPlayerName;
    [SerializeField]
    private UILabel nextRankPlayerRank;
    [SerializeField]
    private UITexture nextRankPlayerPic;

    [SerializeField]
    private GameObject useItemHintObject;
    [SerializeField]
    private UILabel useItemHint;
    [SerializeField]
    private MultiStateSprite useItemIcon;
    /// <summary>
    /// BackPackTypeIndex of the hint currently shown, or -1 when no hint is active; UseItem acts on
    /// it.
    /// </summary>
    private int itemIndex = -1;

    [SerializeField]
    private MultiSpriteProgressBar enemyHPBar;
    private TweenMultiSpriteProgressBar enemyHPBarTween;
    [SerializeField]
    private MultiStateSprite enemyIcon;

    [SerializeField]
    private UIButton useSkillBtn;

    [SerializeField]
    private GameObject pauseUI;
    [SerializeField]
    private TweenNumberUI unpauseCountDown;
    [SerializeField]
    private UISprite unpauseCountDownBG;

    [SerializeField]
    private MultiStateSprite[] usingItem = new MultiStateSprite[0];
    [SerializeField]
    private MultiStateSprite[] usingItemBorder = new MultiStateSprite[0];
    [SerializeField]
    private UISprite[] equipTreasure = new UISprite[0];
    [SerializeField]
    private MultiStateSprite[] equipTreasureBorder = new MultiStateSprite[0];

    /// <summary>
    /// Time.time at which Update closes the item hint; it starts at 0, so the hint is closed on the
    /// first frame.
    /// </summary>
    private float itemHintCloseTime;

    [SerializeField]
    private MultiStateSprite controlIconLeft;
    [SerializeField]
    private MultiStateSprite controlIconRight;

    /// <summary>
    /// Chosen in OnEnable as JumpControl or SlideControl; they stay null until the first enable,
    /// and the press/release handlers check for that.
    /// </summary>
    private System.Action<bool> actionControlLeft;
    private System.Action<bool> actionControlRight;

    [SerializeField]
    private UIButton RandomBoxButton;
    private UILabel testRandomBoxSkillID;

    void Awake()
    {
        // A second instance is only logged and then replaces the first.
        if (instance != null)
        {
            "LevelUIControl duplicate instance".DebugError();
        }
        instance = this;

        if (enemyHPBar)
        {
            enemyHPBarTween = enemyHPBar.GetComponent<TweenMultiSpriteProgressBar>();
            // When a tween component is present, the bar's own behaviour is disabled and
            // EnemyChange animates HP through the tween instead of writing Value directly.
            if(enemyHPBarTween)
            {
                enemyHPBar.enabled = false;
            }
        }

        if (unpauseCountDown)
        {
            // Registered once here rather than in OnEnable, so repeated enable/disable cycles do
            // not add the finish callback more than once.
            EventDelegate.Add(unpauseCountDown.onFinished, UnpauseCountDownFinish);
            unpauseCountDown.gameObject.SetActive(false);
        }
        if(unpauseCountDownBG)
        {
            unpauseCountDownBG.gameObject.SetActive(false);
        }

        if (RandomBoxButton)
        {
            // Label that shows the random box skill id; one is created under the button when none
            // exists, so Update can always write to it whenever RandomBoxButton is set.
            testRandomBoxSkillID = RandomBoxButton.GetComponentInChildren<UILabel>();
            if(!testRandomBoxSkillID)
            {
                testRandomBoxSkillID = NGUITools.AddChild<UILabel>(RandomBoxButton.gameObject);
            }
        }
    }

    void OnEnable()
    {
        GameManager.Instance.WatchGameIsPause(Pause);

        if (GameManager.Instance.MainLevelControl)
        {
            GameManager.Instance.MainLevelControl.OberverScore(CurrentScoreChange);
            // Pushes the current score right away instead of waiting for the next change
            // notification.
            CurrentScoreChange(GameManager.Instance.MainLevelControl.CurrentScore);
            GameManager.Instance.MainLevelControl.OberverEnemy(EnemyChange);
        }

        rankDataList = GameManager.Instance.GetRankData();
        // Starts one below the last index. With an empty list this gives -1, which hides the
        // display and skips the search in CurrentScoreChange.
        nextScoreRank = rankDataList.Count - 1;
        if (nextRankDisplay)
        {
            nextRankDisplay.SetActive(nextScoreRank > 0);
        }

        if (useItemHintObject)
        {
            useItemHintObject.SetActive(false);
        }

        // Item ids checked, in slot order. The icon state set below is the position i in this
        // array, not the id, so item 5 shows icon state 3.
        int[] itemOrder = new int[] { 0, 1, 2, 5 };

        int useItemCount = 0;
        for (int i = 0; i < itemOrder.Length; ++i)
        {
            // Slots are packed from the left in itemOrder order. At most min(usingItem.Length,
            // usingItemBorder.Length) slots are filled, and any further active items are not
            // shown.
            if (GameManager.Instance.GetItemUsing(itemOrder[i]) && useItemCount < usingItem.Length && useItemCount < usingItemBorder.Length)
            {
                usingItem[useItemCount].Visible = true;
                usingItem[useItemCount].SetState(i);

                usingItemBorder[useItemCount].SetState((int)StringData.ItemBorderDisplayLevel.Common);

                ++useItemCount;
            }
        }
        // Continues from the first free slot and hides every remaining slot, so icons left from a
        // previous enable do not stay visible.
        for (; useItemCount < usingItem.Length && useItemCount < usingItemBorder.Length; ++useItemCount)
        {
            usingItem[useItemCount].Visible = false;
            usingItemBorder[useItemCount].SetState((int)StringData.ItemBorderDisplayLevel.None);
        }

        // Treasure slots map one-to-one to equip positions; an empty position hides the icon and
        // clears the border, otherwise the border state takes the treasure's Rare value.
        for (int i = 0; i < equipTreasure.Length && i < equipTreasureBorder.Length; ++i)
        {
            Treasure equipedTreasure = GameManager.Instance.GetCurrentEquipedTreasure(i);
            if (equipedTreasure != null)
            {
                equipTreasure[i].enabled = true;
                equipTreasure[i].spriteName = equipedTreasure.Icon;
                equipTreasureBorder[i].SetState(equipedTreasure.Rare);
            }
            else
            {
                equipTreasure[i].enabled = false;
                equipTreasureBorder[i].SetState((int)StringData.TreasureBorderDisplayLevel.None);
            }
        }

        if (enemyHPBar)
        {
            enemyHPBar.gameObject.SetActive(false);
        }

        if (pauseUI)
        {
            pauseUI.gameObject.SetActive(false);
        }

        // The tutorial always uses the default layout, left = jump (icon state 0) and right =
        // slide (icon state 1). Only outside the tutorial, with LeftRightControlOn set, are the
        // two swapped.
        if (TutorialManager.Instance.IsInTutorial)
        {
            actionControlLeft = JumpControl;
            if (controlIconLeft)
            {
                controlIconLeft.SetState(0);
            }

            actionControlRight = SlideControl;
            if (controlIconRight)
            {
                controlIconRight.SetState(1);
            }
        }
        else if (!GameSettingsManager.LeftRightControlOn)
        {
            actionControlLeft = JumpControl;
            if (controlIconLeft)
            {
                controlIconLeft.SetState(0);
            }

            actionControlRight = SlideControl;
            if (controlIconRight)
            {
                controlIconRight.SetState(1);
            }
        }
        else
        {
            actionControlLeft = SlideControl;
            if (controlIconLeft)
            {
                controlIconLeft.SetState(1);
            }

            actionControlRight = JumpControl;
            if (controlIconRight)
            {
                controlIconRight.SetState(0);
            }
        }
    }

    void OnDisable()
    {
        GameManager.Instance.StopWatchGameIsPause(Pause);

        if (useItemHintObject)
        {
            useItemHintObject.SetActive(false);
        }

        if (GameManager.Instance.MainLevelControl)
        {
            GameManager.Instance.MainLevelControl.StopOberverScore(CurrentScoreChange);
        }
    }

    void Update()
    {
        // Once the hint time has passed, itemIndex is also reset, so a late UseItem click does
        // nothing.
        if (Time.time > itemHintCloseTime)
        {
            if (useItemHintObject)
            {
                useItemHintObject.SetActive(false);
            }
            itemIndex = -1;
        }

        if (useSkillBtn)
        {
            useSkillBtn.isEnabled = GameManager.Instance.MainLevelControl.IsPlayerSkillReady();
        }

        // The button is visible only while the player holds a random box skill, and its label
        // shows that skill's ID.
        if(RandomBoxButton)
        {
            if(GameManager.Instance.MainLevelControl.MainPlayerControl.RandomBoxSkill != null)
            {
                RandomBoxButton.gameObject.SetActive(true);
                testRandomBoxSkillID.text = GameManager.Instance.MainLevelControl.MainPlayerControl.RandomBoxSkill.ID.ToString();
            }
            else
            {
                RandomBoxButton.gameObject.SetActive(false);
            }
        }
    }

    private void CurrentScoreChange(object value)
    {
        uint score = Convert.ToUInt32(value);
        // Walks toward index 0, stepping past each entry whose Score is below the current score,
        // and stops at the first entry the player has not yet passed. This relies on entries
        // nearer index 0 having higher scores, and the index only ever decreases until OnEnable
        // resets it. Example: scores [900, 500, 200, x] start at 3 (target 200). A score of 600
        // passes 200 and 500 and stops at 1, so the target is 900, the gap is 300 and the shown
        // rank is "1".
        while(nextScoreRank > 0)
        {
            if(score <= rankDataList[nextScoreRank - 1].Score)
            {
                break;
            }
            --nextScoreRank;
        }

        // Once every entry has been passed, the next-rank widget is hidden.
        if (nextScoreRank <= 0)
        {
            if (nextRankDisplay)
            {
                nextRankDisplay.SetActive(false);
            }
        }
        else
        {
            RankData keepData = rankDataList[nextScoreRank - 1];
            if(keepData != null)
            {
                if (nextRankDisplay)
                {
                    nextRankDisplay.SetActive(true);
                }
                if (nextRankScoreGapLabel)
                {
                    // The loop's break condition ensures score <= keepData.Score here, so the gap
                    // is never negative.
                    nextRankScoreGapLabel.text = (keepData.Score - score).ToString();
                }
                if (nextRankPlayerName)
                {
                    nextRankPlayerName.text = keepData.Name;
                }
                if (nextRankPlayerRank)
                {
                    nextRankPlayerRank.text = nextScoreRank.ToString();
                }
                // The picture is updated only when FriendRankDisplayer already holds a texture for
                // that id; otherwise the previous texture stays.
                if (nextRankPlayerPic && FriendRankDisplayer.FBPictures.ContainsKey(keepData.Fbid))
                {
                    nextRankPlayerPic.mainTexture = FriendRankDisplayer.FBPictures[keepData.Fbid];
                }
            }
        }
    }

    private void EnemyChange(object value)
    {
        if (!enemyHPBar)
        {
            return;
        }

        // Any value that is not an NPC, including null, hides the HP bar.
        NPC npc = value as NPC;
        if (npc != null)
        {
            if (!enemyHPBar.gameObject.activeSelf)
            {
                enemyHPBar.gameObject.SetActive(true);
            }

            enemyHPBar.MaxValue = npc.MaxHP;

            if (enemyHPBarTween)
            {
                enemyHPBarTween.to = npc.CurrentHP;
                // While the tween is running only its target changes, so the animation re-aims at
                // the new HP without restarting. When idle, it starts from the currently shown
                // value.
                if(!enemyHPBarTween.enabled)
                {
                    enemyHPBarTween.from = enemyHPBar.Value;

                    HelpTools.ReplayTween(enemyHPBarTween);
                }
            }
            else
            {
                enemyHPBar.Value = npc.CurrentHP;
            }

            if (enemyIcon)
            {
                // Element values are shifted down by one for the icon state, so element 1 shows
                // state 0.
                enemyIcon.SetState(npc.MobElement - 1);
            }
        }
        else
        {
            enemyHPBar.gameObject.SetActive(false);
        }
    }

    public static void ShowHighSprintHint(float time)
    {
        if (instance)
        {
            instance.ShowItemHint((int)StringData.BackPackTypeIndex.HighSprint, time);
        }
    }

    public static void ShowRelayHint(float time)
    {
        if (instance)
        {
            instance.ShowItemHint((int)StringData.BackPackTypeIndex.RelayWhip, time);
        }
    }

    private void ShowItemHint(int index, float time)
    {
        // Only HighSprint and RelayWhip have a hint; any other index returns before itemIndex or
        // the timer change.
        switch ((StringData.BackPackTypeIndex)index)
        {
            case StringData.BackPackTypeIndex.HighSprint:
            case StringData.BackPackTypeIndex.RelayWhip:
                break;
            default:
                return;
        }

        // All three hint widgets are required; without them itemIndex stays unchanged and UseItem
        // keeps doing nothing.
        if (useItemHintObject && useItemHint && useItemIcon)
        {
            itemIndex = index;
            itemHintCloseTime = Time.time + time;
            useItemHintObject.SetActive(true);
            // The item name is inserted into the format string from UseItemHintFormat; the same
            // itemIndex picks both the name id and the icon state.
            useItemHint.text = string.Format(DataTableManager.GetString(UseItemHintFormat), DataTableManager.GetString(ItemNameID[itemIndex]));
            useItemIcon.SetState(itemIndex);
        }
    }

    /// <summary>
    /// Acts on the item from the last hint still open. With itemIndex at -1 it returns without
    /// touching the hint.
    /// </summary>
    public void UseItem()
    {
        switch ((StringData.BackPackTypeIndex)itemIndex)
        {
            case StringData.BackPackTypeIndex.HighSprint:
                if(GameManager.Instance.MainLevelControl)
                {
                    GameManager.Instance.MainLevelControl.UseBoost();
                }
                break;
            case StringData.BackPackTypeIndex.RelayWhip:
                if (GameManager.Instance.MainLevelControl)
                {
                    GameManager.Instance.MainLevelControl.UseRelay();
                }
                break;
            default:
                return;
        }
        
        if (useItemHintObject)
        {
            useItemHintObject.SetActive(false);
        }
    }

    /// <summary>
    /// Callback from GameManager's pause watch. Only a pause outside the tutorial shows the pause
    /// menu and clears any running countdown; unpause notifications are ignored here.
    /// </summary>
    private void Pause(bool isPause)
    {
        if (isPause && !TutorialManager.Instance.IsInTutorial)
        {
            if (unpauseCountDown)
            {
                unpauseCountDown.gameObject.SetActive(false);
            }
            if (unpauseCountDownBG)
            {
                unpauseCountDownBG.gameObject.SetActive(false);
            }
            if (pauseUI)
            {
                pauseUI.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Pauses the game and shows the same menu state as Pause, independent of the tutorial check.
    /// </summary>
    public void PauseButtonClick()
    {
        GameManager.Instance.PauseGame(true);

        if (unpauseCountDown)
        {
            unpauseCountDown.gameObject.SetActive(false);
        }
        if (unpauseCountDownBG)
        {
            unpauseCountDownBG.gameObject.SetActive(false);
        }
        if (pauseUI)
        {
            pauseUI.gameObject.SetActive(true);
        }
    }

    public void UnpauseButtonClick()
    {
        // The game stays paused during the countdown; UnpauseCountDownFinish resumes it when the
        // tween ends.
        if(GameManager.Instance.gameIsPause)
        {
            if (unpauseCountDown)
            {
                unpauseCountDown.gameObject.SetActive(true);
                HelpTools.ReplayTween(unpauseCountDown);
            }
            if(unpauseCountDownBG)
            {
                unpauseCountDownBG.gameObject.SetActive(true);

                // The player's bounds are enlarged by 1.2 times its scale. Their corners are
                // projected from the main camera to screen space and then into UI world space to
                // place the countdown background.
                Bounds playerBound = new Bounds(GameManager.Instance.MainLevelControl.Player.transform.position, GameManager.Instance.MainLevelControl.Player.transform.lossyScale * 1.2f);

                Vector3 home = UICamera.mainCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(playerBound.max));
                Vector3 center = UICamera.mainCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(playerBound.center));
                home.z = center.z = 0;
                // When the background, placed at the top corner, would reach above 360 in its
                // parent's local space, it moves to the bottom corner's height instead.
                if(unpauseCountDownBG.transform.parent.InverseTransformPoint(home).y + unpauseCountDownBG.height > 360)
                {
                    home.y =  UICamera.mainCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(playerBound.min)).y;
                }
                unpauseCountDownBG.transform.position = home;
                // Turns the background so its up axis points from the player's centre toward where
                // it is placed, away from the player.
                unpauseCountDownBG.transform.up = -(center - home).normalized;
            }
            if (pauseUI)
            {
                pauseUI.gameObject.SetActive(false);
            }
        }
    }

    public void LeaveButtonClick()
    {
        // Confirmation dialog using the hint text and two button captions from string ids 5068 and
        // 5067, with LeaveComfirm passed as the callback.
        SharedMsgUI.Instance.ShowMsg(DataTableManager.GetString(LeaveGameHint), DataTableManager.GetString(5068), DataTableManager.GetString(5067), LeaveComfirm);
    }

    void LeaveComfirm()
    {
        if (pauseUI)
        {
            pauseUI.gameObject.SetActive(false);
        }
        // Hides the pause menu before leaving, passing 0 to LeaveStage.
        GameManager.Instance.MainLevelControl.LeaveStage(0);
    }

    /// <summary>
    /// Finish callback of the countdown tween registered in Awake; it hides the countdown widgets
    /// and then unpauses.
    /// </summary>
    private void UnpauseCountDownFinish()
    {
        if (unpauseCountDown)
        {
            unpauseCountDown.gameObject.SetActive(false);
        }

        if(unpauseCountDownBG)
        {
            unpauseCountDownBG.gameObject.SetActive(false);
        }

        GameManager.Instance.PauseGame(false);
    }

    /// <summary>
    /// Press and release pass true and false to whichever action OnEnable bound to this side.
    /// </summary>
    public void ControlLeftPress()
    {
        if (actionControlLeft != null)
        {
            actionControlLeft(true);
        }
    }

    public void ControlLeftRelease()
    {
        if (actionControlLeft != null)
        {
            actionControlLeft(false);
        }
    }

    public void ControlRightPress()
    {
        if (actionControlRight != null)
        {
            actionControlRight(true);
        }
    }

    public void ControlRightRelease()
    {
        if (actionControlRight != null)
        {
            actionControlRight(false);
        }
    }

    private void JumpControl(bool isPressed)
    {
        if(GameManager.Instance.MainLevelControl != null)
        {
            GameManager.Instance.MainLevelControl.PlayerJump(isPressed);
        }
    }
    
    private void SlideControl(bool isPressed)
    {
        if (GameManager.Instance.MainLevelControl != null)
        {
            GameManager.Instance.MainLevelControl.PlayerSlide(isPressed);
        }
    }
    
    /// <summary>
    /// Does nothing when no level control is present.
    /// </summary>
    public void RandomBoxClick()
    {
        if (GameManager.Instance.MainLevelControl != null)
        {
            GameManager.Instance.MainLevelControl.UseRandomBoxSkill();
        }

    }
}
