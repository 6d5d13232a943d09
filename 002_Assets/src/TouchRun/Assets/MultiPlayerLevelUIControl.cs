/*
 * Drives the in-race HUD for a multiplayer run. On enable it hides hit notices, shows equipped
 * treasures, mirrors the controls when left-right mode is on, assigns players to rank markers and
 * wires up the pet skill buttons. Every frame, Update invokes the updateAction delegate. That
 * delegate starts as BaseUpdate, which refreshes skill readiness, pet charge fill, marker
 * positions along the progress track and the rank icon; it also carries RandomBoxUpdate while a
 * random box rolls. Button handlers forward jump, slide, random box, pet skill and leave requests
 * to GameManager's main level control. Static wrappers reach the live instance set in Awake and do
 * nothing while none exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;

public class MultiPlayerLevelUIControl : MonoBehaviour
{
    private const ushort UseItemHintFormat = 5236;
    private const ushort LeaveGameHint = 5237;

    /// <summary>
    /// Set by Awake and used by the static methods, which skip their work while it is null; a
    /// second instance logs an error and then replaces the first.
    /// </summary>
    private static MultiPlayerLevelUIControl instance;

    /// <summary>
    /// Maps a network player ID to the marker showing that player's progress; InitPlayer_Instance
    /// fills it and BaseUpdate reads it every frame.
    /// </summary>
    private Dictionary<int, RankDisplay> playerDisplay = new Dictionary<int, RankDisplay>();
    /// <summary>
    /// Local positions in the marker's parent space that progress 0 and progress 1 map to;
    /// OnDrawGizmosSelected draws the line between them.
    /// </summary>
    public Vector3 RaceProgressStartPosition;
    public Vector3 RaceProgressEndPosition;

    [SerializeField]
    private RankDisplay selfRankDisplay;
    [SerializeField]
    private RankDisplay[] playerRankDisplay;
    [SerializeField]
    private MultiStateSprite rankDisplayIcon;

    [SerializeField]
    private UISprite[] equipTreasure = new UISprite[0];
    [SerializeField]
    private MultiStateSprite[] equipTreasureBorder = new MultiStateSprite[0];

    [SerializeField]
    private GameObject pauseUI;
    System.Action<bool> actionControlUp;
    System.Action<bool> actionControlDown;
    [SerializeField]
    private GameObject ControlDevices;
    [SerializeField]
    private UIButton RandomBoxButton;
    [SerializeField]
    private UISprite RandomBoxButtonIcon;
    private UITweener RandomBoxButtonIconEffect;
    [SerializeField]
    private UIButton useSkillBtn;
    [SerializeField]
    private PetSkillIconButton[] PetSkillButtons = new PetSkillIconButton[0];

    [SerializeField]
    private GameObject[] HitNotifyWindowsRight = new GameObject[0];
    [SerializeField]
    private GameObject[] HitNotifyWindowsLeft = new GameObject[0];

    [Serializable]
    public struct PetSkillIconButton
    {
        public UIButton Button;
        public UISprite FillMask;
        public UISprite FillIcon;
        public UISprite FadeIcon;

        public void SetIcon(string iconName)
        {
            if (this.FillIcon)
            {
                this.FillIcon.spriteName = iconName;
            }
            if (this.FadeIcon)
            {
                this.FadeIcon.spriteName = iconName;
            }
        }

        public void SetFillAmount(float value)
        {
            if (this.FillIcon)
            {
                this.FillIcon.fillAmount = value;
            }
            if (this.FillMask)
            {
                this.FillMask.fillAmount = value;
            }
        }
    }

    [Serializable]
    public class RankDisplay
    {
        [HideInInspector]
        public int PlayerID;
        public GameObject RootGO;
        public UISprite PlayerIcon;
    }

    /// <summary>
    /// Group 2 captures the trailing digits of a sprite name: "hero12" yields "12", "a_01" yields
    /// "01" (which does not equal the ID text "1"), and "abc" does not match at all.
    /// </summary>
    static Regex characterIconRegex = new Regex(@"(\w*?)([0-9]+$)");

    static readonly ushort[] ItemNameID = { 5260, 5262 };

    private void Awake()
    {
        if (instance != null)
        {
            CommonFunction.DebugError("MultiPlayerLevelUIControl duplicate instance");
        }
        instance = this;

        if (RandomBoxButtonIcon)
        {
            RandomBoxButtonIconEffect = this.RandomBoxButtonIcon.GetComponent<UITweener>();
        }

        // Must be set before the first Update, which invokes updateAction without a null check.
        updateAction = BaseUpdate;
    }

    private void OnEnable()
    {
        // A notice whose hide coroutine stopped when the object was deactivated would otherwise
        // stay visible, so every notice is hidden on each enable.
        foreach (GameObject go in HitNotifyWindowsRight)
        {
            go.SetActive(false);
        }
        foreach (GameObject go in HitNotifyWindowsLeft)
        {
            go.SetActive(false);
        }

        // Slot i shows the treasure GameManager reports as equipped at index i; an empty slot
        // disables the sprite instead of clearing its name.
        for (int i = 0; i < equipTreasure.Length; i++)
        {
            Treasure equipTreasureInstance = UnitySingleton<GameManager>.Instance.GetCurrentEquipedTreasure(i);
            if (equipTreasureInstance != null)
            {
                equipTreasure[i].enabled = true;
                equipTreasure[i].spriteName = equipTreasureInstance.Icon;
            }
            else
            {
                equipTreasure[i].enabled = false;
            }
        }

        if (this.pauseUI)
        {
            this.pauseUI.gameObject.SetActive(false);
        }

        actionControlUp = JumpControl;
        actionControlDown = SlideControl;

        // The tutorial always uses normal orientation; otherwise a negative X scale mirrors the
        // whole control layout when the left-right option is on.
        if (UnitySingleton<TutorialManager>.Instance.IsInTutorial)
        {
            ControlDevices.transform.localScale = Vector3.one;
        }
        else if (!GameSettingsManager.LeftRightControlOn)
        {
            ControlDevices.transform.localScale = Vector3.one;
        }
        else
        {
            ControlDevices.transform.localScale = new Vector3(-1, 1, 1);
        }
        InitPlayer_Instance(MultiplayerManager.NetworkPlayers, MultiplayerManager.Instance.LocalPlayerId);
        Skill[] petSkillList = UnitySingleton<GameManager>.Instance.MainLevelControl.MainPlayerControl.Attribute.petSkills;
        // Only the first min(skill count, button count) buttons are set up here; for example, 2
        // pet skills and 3 buttons leave the third button with its old icon and no handler bound
        // here.
        for (int i = 0; i < petSkillList.Length && i < PetSkillButtons.Length; i++)
        {
            this.PetSkillButtons[i].SetIcon(petSkillList[i].SkillIcon);
            this.PetSkillButtons[i].SetFillAmount(0);
            // NGUI's EventDelegate.Set replaces earlier onClick delegates, so enabling again does
            // not stack handlers; all buttons share one handler, which finds its index from
            // UIButton.current.
            EventDelegate.Set(this.PetSkillButtons[i].Button.onClick, PetSkillButtonClick);
        }
    }

    private void OnDisable()
    {
    }

    private void Update()
    {
        updateAction();
    }

    /// <summary>
    /// Multicast delegate: BaseUpdate, plus RandomBoxUpdate while a roll runs; Update invokes them
    /// in subscription order each frame.
    /// </summary>
    Action updateAction;

    void BaseUpdate()
    {
        if (useSkillBtn)
        {
            useSkillBtn.isEnabled = UnitySingleton<GameManager>.Instance.MainLevelControl.IsPlayerSkillReady();
        }

        // Every button is refreshed, including any that OnEnable did not bind, using the charge
        // progress of the same index.
        for(int i = 0; i < this.PetSkillButtons.Length; i++)
        {
            this.PetSkillButtons[i].SetFillAmount(UnitySingleton<GameManager>.Instance.MainLevelControl.GetPetSkillChargeProgress(i));
        }

        foreach (KeyValuePair<int, RankDisplay> item in playerDisplay)
        {
            // Vector3.Lerp clamps t to 0..1, so progress 0.5 places the marker midway and 1.3 pins
            // it at the end. A negative value hides the marker, and nothing here shows it again
            // until InitPlayer_Instance runs on the next enable.
            float progress = UnitySingleton<GameManager>.Instance.MainLevelControl.GetPlayerProgress(item.Key);
            if (progress >= 0)
            {
                item.Value.RootGO.transform.localPosition = Vector3.Lerp(RaceProgressStartPosition, RaceProgressEndPosition, progress);
            }
            else
            {
                item.Value.RootGO.SetActive(false);
            }
        }
        // Rank is 1-based and the sprite states are 0-based: rank 1 selects state 0 and rank 3
        // selects state 2.
        this.rankDisplayIcon.SetState(UnitySingleton<GameManager>.Instance.MainLevelControl.GetCurrentRank() - 1);
    }

    /// <summary>
    /// Only ever opens the pause panel, and only outside the tutorial; a false argument leaves the
    /// panel as it is.
    /// </summary>
    private void Pause(bool isPause)
    {
        if (isPause && !UnitySingleton<TutorialManager>.Instance.IsInTutorial)
        {
            if (this.pauseUI)
            {
                this.pauseUI.gameObject.SetActive(true);
            }
        }
    }

    public void PauseButtonClick()
    {
        if (this.pauseUI)
        {
            this.pauseUI.gameObject.SetActive(true);
        }
    }

    public void UnpauseButtonClick()
    {
        if (this.pauseUI)
        {
            this.pauseUI.gameObject.SetActive(false);
        }
    }

    public void LeaveButtonClick()
    {
        // The dialog text comes from string-table entries; LeaveComfirm is passed as the first
        // callback and null as the second.
        SharedMsgUI.Instance.ShowMsg(DataTableManager.GetString(LeaveGameHint),
                                     DataTableManager.GetString(5068),
                                     DataTableManager.GetString(5067),
                                     LeaveComfirm,
                                     null);
    }

    private void LeaveComfirm()
    {
        if (this.pauseUI)
        {
            this.pauseUI.gameObject.SetActive(false);
        }
        UnitySingleton<GameManager>.Instance.MainLevelControl.LeaveStage(0);
    }

    /// <summary>
    /// Press and release pass true and false to the jump and slide delegates bound in OnEnable;
    /// before the first OnEnable they are null and the calls do nothing.
    /// </summary>
    public void ControlUpPress()
    {
        if (actionControlUp != null)
        {
            actionControlUp(true);
        }
    }
    public void ControlUpRelease()
    {
        if (actionControlUp != null)
        {
            actionControlUp(false);
        }
    }
    public void ControlDownPress()
    {
        if (actionControlDown != null)
        {
            actionControlDown(true);
        }
    }
    public void ControlDownRelease()
    {
        if (actionControlDown != null)
        {
            actionControlDown(false);
        }
    }

    void JumpControl(bool isPressed)
    {
        // Input is dropped while GameManager has no main level control.
        if (UnitySingleton<GameManager>.Instance.MainLevelControl != null)
        {
            UnitySingleton<GameManager>.Instance.MainLevelControl.PlayerJump(isPressed);
        }
    }

    void SlideControl(bool isPressed)
    {
        if (UnitySingleton<GameManager>.Instance.MainLevelControl != null)
        {
            UnitySingleton<GameManager>.Instance.MainLevelControl.PlayerSlide(isPressed);
        }
    }

    public void RandomBoxClick()
    {
        if (UnitySingleton<GameManager>.Instance.MainLevelControl != null)
        {
            UnitySingleton<GameManager>.Instance.MainLevelControl.UseRandomBoxSkill();
        }
    }

    void PetSkillButtonClick()
    {
        // The index of the button matching UIButton.current becomes the pet skill index; a click
        // from a button not in the array does nothing.
        for (int i = 0; i < this.PetSkillButtons.Length; i++)
        {
            if (PetSkillButtons[i].Button == UIButton.current)
            {
                UnitySingleton<GameManager>.Instance.MainLevelControl.UsePetSkill(i);
                break;
            }
        }
    }

    void InitPlayer_Instance(List<PlayerControl> players, int mainPlayerID)
    {
        // Rebuilt on each enable: the local player uses selfRankDisplay and others take
        // playerRankDisplay slots in list order. For example, players [local, B, C, D] with 2
        // slots put B in slot 0 and C in slot 1, and D gets no marker. A duplicate NetworkPlayerId
        // makes Dictionary.Add throw.
        playerDisplay.Clear();
        int displayAmount = 0;

        foreach (PlayerControl item in players)
        {
            RankDisplay targetDisplay;
            if (item.NetworkPlayerId == mainPlayerID)
            {
                targetDisplay = this.selfRankDisplay;
            }
            else if (displayAmount < playerRankDisplay.Length)
            {
                targetDisplay = playerRankDisplay[displayAmount];
                displayAmount++;
            }
            else
            {
                continue;
            }

            playerDisplay.Add(item.NetworkPlayerId, targetDisplay);
            if(targetDisplay.PlayerIcon.atlas != null)
            {
                UISpriteData targetData = null;
                // The whole atlas is scanned, so the last sprite whose trailing digits equal
                // testCharacterID as text wins; no match blanks the icon.
                foreach(UISpriteData data in targetDisplay.PlayerIcon.atlas.spriteList)
                {
                    if (characterIconRegex.IsMatch(data.name))
                    {
                        if (characterIconRegex.Match(data.name).Groups[2].ToString().Equals(item.Attribute.testCharacterID.ToString()))
                        {
                            targetData = data;
                        }
                    }
                }

                if(targetData != null)
                {
                    targetDisplay.PlayerIcon.spriteName = targetData.name;
                }
                else
                {
                    targetDisplay.PlayerIcon.spriteName = string.Empty;
                }
            }
            targetDisplay.RootGO.SetActive(true);
        }

        // Hides the slots left unused; for example, 1 remote player with 3 slots hides slots 1 and
        // 2.
        for (int i = displayAmount; i < playerRankDisplay.Length; i++)
        {
            playerRankDisplay[i].RootGO.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the button with a fixed icon and enables it at once; a null or empty icon hides the
    /// button.
    /// </summary>
    public static void SetRandomBoxSkillIcon(string skillIcon)
    {
        if (instance)
        {
            instance.SetRandomBoxSkillIcon_Instance(skillIcon);
        }
    }

    void SetRandomBoxSkillIcon_Instance(string skillIcon)
    {
        if (RandomBoxButton)
        {
            if (string.IsNullOrEmpty(skillIcon))
            {
                RandomBoxButton.gameObject.SetActive(false);
            }
            else
            {
                RandomBoxButton.gameObject.SetActive(true);
                RandomBoxButton.isEnabled = true;
                if (RandomBoxButtonIcon)
                {
                    RandomBoxButtonIcon.spriteName = skillIcon;
                }
            }
        }
    }

    List<string> randomBoxItemIcons = new List<string>();

    /// <summary>
    /// Rolling variant: the button appears disabled, entries from randomList flash for 2 seconds
    /// through RandomBoxUpdate, then skillIcon is shown and the button is enabled. An empty list
    /// shows skillIcon at once and leaves the button disabled.
    /// </summary>
    public static void SetRandomBoxSkillIcon(string skillIcon, List<string> randomList)
    {
        if (instance)
        {
            instance.SetRandomBoxSkillIcon_Instance(skillIcon, randomList);
        }
    }

    void SetRandomBoxSkillIcon_Instance(string skillIcon, List<string> randomList)
    {
        if (RandomBoxButton)
        {
            if (string.IsNullOrEmpty(skillIcon))
            {
                RandomBoxButton.gameObject.SetActive(false);
            }
            else
            {
                RandomBoxButton.gameObject.SetActive(true);
                RandomBoxButton.isEnabled = false;

                randomBoxItemIconName = skillIcon;
                randomBoxItemIcons.Clear();
                // The entries are copied into the field, so later changes to the caller's list do
                // not affect the roll.
                randomBoxItemIcons.AddRange(randomList);
                if (RandomBoxButtonIconEffect)
                {
                    // Stops the icon tween at its start so that RandomBoxUpdate can replay it when
                    // the roll ends.
                    RandomBoxButtonIconEffect.ResetToBeginning();
                    RandomBoxButtonIconEffect.enabled = false;
                }
                if (this.RandomBoxButtonIcon)
                {
                    if (randomList.Count > 0)
                    {
                        randomBoxDuration = 2f;
                        // Removing first keeps RandomBoxUpdate subscribed only once, so a second
                        // call mid-roll restarts the 2 second timer instead of running two rolls.
                        updateAction -= RandomBoxUpdate;
                        updateAction += RandomBoxUpdate;
                    }
                    else
                    {
                        this.RandomBoxButtonIcon.spriteName = skillIcon;
                    }
                }
            }
        }
    }

    float randomBoxDuration = 0;
    float randomBoxChangeIconDuration = 0;
    string randomBoxItemIconName;

    /// <summary>
    /// Both timers count down by frame time. Whenever the 0.05 s timer drops below zero, the icon
    /// swaps to a random entry, about every 3 frames at 60 fps. That timer starts at 0, so the
    /// first roll swaps on its first frame. Random.Range with int arguments excludes the upper
    /// bound, so the index stays inside the list.
    /// </summary>
    void RandomBoxUpdate()
    {
        randomBoxDuration -= Time.deltaTime;
        randomBoxChangeIconDuration -= Time.deltaTime;
        if (randomBoxChangeIconDuration < 0)
        {
            randomBoxChangeIconDuration = 0.05f;
            RandomBoxButtonIcon.spriteName = randomBoxItemIcons[UnityEngine.Random.Range(0, randomBoxItemIcons.Count)];
        }
        if (randomBoxDuration < 0)
        {
            // When the roll ends, the button is enabled, this method unsubscribes itself, the real
            // icon is shown and its tween replayed.
            RandomBoxButton.isEnabled = true;
            updateAction -= RandomBoxUpdate;

            RandomBoxButtonIcon.spriteName = randomBoxItemIconName;
            if (RandomBoxButtonIconEffect)
            {
                HelpTools.ReplayTween(RandomBoxButtonIconEffect);
            }
        }
    }

    void OnDrawGizmosSelected()
    {
        // The Unity editor draws gizmos; the endpoints are local to the marker's parent, so they
        // are converted to world space first.
        if (selfRankDisplay.RootGO && selfRankDisplay.RootGO.transform.parent)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawLine(selfRankDisplay.RootGO.transform.parent.TransformPoint(RaceProgressStartPosition), selfRankDisplay.RootGO.transform.parent.TransformPoint(RaceProgressEndPosition));
        }
    }

    public static void ShowNotifyWindow(bool rightside, int whichone, float duration)
    {
        if(instance)
        {
            instance.ShowNotifyWindow_Instance(rightside, whichone, duration);
        }
    }

    void ShowNotifyWindow_Instance(bool rightside, int whichone, float duration)
    {
        StartCoroutine(showNotifyWindow(rightside, whichone, duration));
    }

    /// <summary>
    /// Shows one notice for duration seconds, then hides it; whichone outside the side's array
    /// throws IndexOutOfRangeException. Overlapping calls for the same notice hide it at the first
    /// call's expiry.
    /// </summary>
    IEnumerator showNotifyWindow(bool rightside, int whichone, float duration)
    {
        if (rightside)
        {
            HitNotifyWindowsRight[whichone].SetActive(true);
        }
        else
        {
            HitNotifyWindowsLeft[whichone].SetActive(true);
        }

        yield return new WaitForSeconds(duration);

        if (rightside)
        {
            HitNotifyWindowsRight[whichone].SetActive(false);
        }
        else
        {
            HitNotifyWindowsLeft[whichone].SetActive(false);
        }
    }
}
