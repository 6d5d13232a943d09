/*
 * Runs a scripted tutorial level. StartTutorial opens an offline room and loads the tutorial
 * scene. When that scene is loaded, OnLevelWasLoaded switches to the level UI, looks up the HUD
 * buttons by transform path and disables all of them. A call to TutorialEventTrigger enters one
 * event: the game pauses, a dialogue is shown with a focus target, the continue input is hooked
 * and the event's button mask is applied. It also queues observer events, which LateUpdate checks
 * every frame until their conditions are met. Continue undoes the hooks, applies the
 * after-continue mask and resumes the game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using SpeedRunning.Config;

public class TutorialManager : UnitySingleton<TutorialManager>
{
    [Serializable]
    public class TutorialEvent
    {
        /// <summary>
        /// This is a string table ID, passed to ShowTutorialDialogue as the dialogue text.
        /// </summary>
        public int DisplayStringID;
        public FocusObjectTypes FocusButton;
        public GameObject FocusObject;
        public bool PauseWhenTriggered = true;
        public OperatingTypes ContinueOperating = OperatingTypes.AnyKey;
        /// <summary>
        /// Bit n disables the button whose OperatingTypes value is n, and a cleared bit enables it.
        /// For example, 5 (binary 101) disables Jump and all skill buttons and enables the others.
        /// The mask is applied when the event is entered.
        /// </summary>
        public int BlockOperatings;
        /// <summary>
        /// This mask is applied the same way, but when the player continues, so the buttons can
        /// change once the dialogue closes.
        /// </summary>
        public int BlockOperatingsAfterContinue;
    }

    [Serializable]
    public class ObserverEventTrigger
    {
        /// <summary>
        /// None fires as soon as no dialogue is active. SkillCharged fires once any orb count
        /// reaches the charge requirement. JumpVertex fires near the top of a jump.
        /// </summary>
        public enum ObserverTypes
        {
            None,
            SkillCharged,
            JumpVertex,
        }
        public ObserverTypes ObserverType;
        public TutorialEvent Event;
    }

    public enum FocusObjectTypes
    {
        None,
        SpeedBoostButton,
        JumpButton,
        SlideButton,
        SkillButton,
        GamePauseButton,
        RandomBoxButton,
        ProgressIcon,
        TreasureIcon,
        OtherObject,
    }

    public enum OperatingTypes
    {
        /// <summary>
        /// AnyKey and None map to no button, so their bits in a block mask have no effect.
        /// JumpButton through GamePauseButton use bits 0 to 4.
        /// </summary>
        AnyKey = -1,
        JumpButton,
        SlideButton,
        SkillButton,
        RandomBoxButton,
        GamePauseButton,
        None,
    }

    [SerializeField]
    private string TutorialLevelName = "level_guide_1_1";

    /// <summary>
    /// Each path is resolved against the level UI root in SetUpButton, and that fills the UIButton
    /// field below it.
    /// </summary>
    [SerializeField]
    private string JumpButtonTransformPath;
    private UIButton JumpButton;

    [SerializeField]
    private string SlideButtonTransformPath;
    private UIButton SlideButton;

    [SerializeField]
    private string[] SkillButtonTransformPaths;
    private UIButton[] SkillButtons;

    [SerializeField]
    private string GamePauseButtonTransformPath;
    private UIButton GamePauseButton;

    [SerializeField]
    private string RandomBoxButtonTransformPath;
    private UIButton RandomBoxButton;

    [SerializeField]
    private string SelfRaceProgressTransformPath;
    private UISprite SelfRaceProgressIcon;

    [SerializeField]
    private string TreasureIconTransformPath;
    private UISprite TreasureIcon;

    private bool m_IsInTutorial = false;

    public bool IsInTutorial
    {
        get { return m_IsInTutorial; }
    }

    /// <summary>
    /// This flag is set only in EnterEvent, once an event that focuses the random box button has
    /// been entered.
    /// </summary>
    private bool m_canUseRandomBox = false;

    public bool CanUseRandomBox
    {
        get { return m_canUseRandomBox; }
    }

    /// <summary>
    /// This is the event whose dialogue is showing, or null when none is. Observers of type None
    /// wait for it to become null.
    /// </summary>
    private TutorialEvent curTutorialEvent;
    /// <summary>
    /// The list is created in StartTutorial, which must therefore run before any trigger or
    /// LateUpdate reads it.
    /// </summary>
    private List<ObserverEventTrigger> observerEventList;

    private void LeaveComfirm()
    {
        UIManager.Instance.HideTutorialDialogue();
        // The skip button leaves the stage with no delay and does not call EndTutorial.
        GameManager.Instance.MainLevelControl.LeaveStage(0f);
    }

    public void StartTutorial()
    {
        m_IsInTutorial = true;
        // Offline mode is switched on before the offline room is created. The observer list is
        // then renewed, so entries from an earlier run are dropped.
        MultiplayerManager.Instance.OfflineMode = true;
        MultiplayerManager.Instance.CreateOffLineRoom();
        UnitySingleton<LevelManager>.Instance.ResetTutorialScene();
        UnitySingleton<GameManager>.Instance.ChangeToScene(TutorialLevelName);
        observerEventList = new List<ObserverEventTrigger>();
    }

    public void EndTutorial()
    {
        // The guard makes repeated calls do nothing. The final BlockButton(0) enables every HUD
        // button again.
        if (!m_IsInTutorial) return;

        m_IsInTutorial = false;

        MultiplayerManager.Instance.OfflineMode = false;

        UIManager.Instance.HideTutorialDialogue();

        MultiplayerManager.Instance.Disconnect();

        PlayerPrefs.SetInt("tutorial_done", 1);

        BlockButton(0);
    }

    public void SkipTutorial()
    {
        // Unlike EndTutorial, this has no guard and does not hide the dialogue or re-enable
        // buttons. It only clears the flag, leaves offline mode and records completion.
        m_IsInTutorial = false;

        MultiplayerManager.Instance.OfflineMode = false;

        MultiplayerManager.Instance.Disconnect();

        PlayerPrefs.SetInt("tutorial_done", 1);
    }

    public void SetUpButton()
    {
        GameObject uiObj = UIManager.Instance.GetLevelUIObject();

        if (uiObj)
        {
            Transform buttonObj = uiObj.transform.FindChild(JumpButtonTransformPath);
            if (buttonObj)
                JumpButton = buttonObj.GetComponent<UIButton>();

            buttonObj = uiObj.transform.FindChild(SlideButtonTransformPath);
            if (buttonObj)
                SlideButton = buttonObj.GetComponent<UIButton>();

            // The array matches the number of paths. A path with no child leaves null in its slot,
            // which the skill loops elsewhere in this class check for.
            SkillButtons = new UIButton[SkillButtonTransformPaths.Length];
            for (int i = 0; i < SkillButtonTransformPaths.Length; ++i)
            {
                buttonObj = uiObj.transform.FindChild(SkillButtonTransformPaths[i]);
                if (buttonObj)
                    SkillButtons[i] = buttonObj.GetComponent<UIButton>();
            }

            buttonObj = uiObj.transform.FindChild(GamePauseButtonTransformPath);
            if (buttonObj)
                GamePauseButton = buttonObj.GetComponent<UIButton>();
            buttonObj = uiObj.transform.FindChild(RandomBoxButtonTransformPath);
            if (buttonObj)
                RandomBoxButton = buttonObj.GetComponent<UIButton>();

            buttonObj = uiObj.transform.FindChild(SelfRaceProgressTransformPath);
            if (buttonObj)
                SelfRaceProgressIcon = buttonObj.GetComponent<UISprite>();

            buttonObj = uiObj.transform.FindChild(TreasureIconTransformPath);
            if (buttonObj)
                TreasureIcon = buttonObj.GetComponent<UISprite>();
        }
        // EventDelegate.Set replaces any existing handlers, so calling SetUpButton again does not
        // stack duplicate skip handlers.
        EventDelegate.Set(UIManager.Instance.TutorialDialogueUI.transform.FindChild("SkipButton").GetComponent<UIButton>().onClick, LeaveComfirm);
    }

    private GameObject GetFocusObject(FocusObjectTypes focusObj)
    {
        switch (focusObj)
        {
            case FocusObjectTypes.JumpButton:
                return JumpButton.gameObject;
            case FocusObjectTypes.SlideButton:
                return SlideButton.gameObject;
            // The first skill slot with a charge of 1 or more is chosen, or slot 0 if none has
            // one. For example, charges 0.4, 1.0 and 0.2 focus slot 1.
            case FocusObjectTypes.SkillButton:
                for (int i = 0; i < SkillButtons.Length; ++i )
                {
                    if (GameManager.Instance.MainLevelControl.GetPetSkillChargeProgress(i) >= 1.0f)
                        return SkillButtons[i].gameObject;
                }
                return SkillButtons[0].gameObject;
            case FocusObjectTypes.GamePauseButton:
                return GamePauseButton.gameObject;
            case FocusObjectTypes.RandomBoxButton:
                return RandomBoxButton.gameObject;
            case FocusObjectTypes.ProgressIcon:
                return SelfRaceProgressIcon.gameObject;
            case FocusObjectTypes.TreasureIcon:
                return TreasureIcon.gameObject;
            default:
                return null;
        }
    }

    private UIButton GetOperatingButton(OperatingTypes operatBtn)
    {
        switch (operatBtn)
        {
            case OperatingTypes.JumpButton:
                return JumpButton;
            case OperatingTypes.SlideButton:
                return SlideButton;
            case OperatingTypes.SkillButton:
                // Only slot 0 is returned here, so callers that deal with skills loop over
                // SkillButtons themselves.
                return SkillButtons[0];
            case OperatingTypes.GamePauseButton:
                return GamePauseButton;
            case OperatingTypes.RandomBoxButton:
                return RandomBoxButton;
            default:
                return null;
        }
    }

    /// <summary>
    /// Every enum value is visited. Skill buttons are all switched together by bit 2, and the other
    /// values go through GetOperatingButton. Called with -1, every button is disabled; called with
    /// 0, every button is enabled.
    /// </summary>
    private void BlockButton(int blockButtonMask)
    {
        foreach (var operat in Enum.GetValues(typeof(OperatingTypes)))
        {
            if ((OperatingTypes)operat == OperatingTypes.SkillButton)
            {
                for (int i = 0; i < SkillButtons.Length; ++i )
                {
                    if(SkillButtons[i])
                        SkillButtons[i].isEnabled = ((1 << (int)operat) & blockButtonMask) == 0;
                }
                continue;
            }
            UIButton button = GetOperatingButton((OperatingTypes)operat);
            if (button)
                button.isEnabled = ((1 << (int)operat) & blockButtonMask) == 0;
        }
    }

    public void Continue()
    {
        // The continue hooks are removed first, so another click on the same button cannot call
        // Continue again.
        CleanContinueReceive();

        if (curTutorialEvent != null)
        {
            BlockButton(curTutorialEvent.BlockOperatingsAfterContinue);
            curTutorialEvent = null;
        }

        UIManager.Instance.HideTutorialDialogue();
        GameManager.Instance.PauseGame(false);
    }

    /// <summary>
    /// This adapter gives Continue the GameObject parameter that UICamera.onClick expects.
    /// </summary>
    private void Continue_General(GameObject go)
    {
        Continue();
    }

    private void CleanContinueReceive()
    {
        // Continue is removed from every button and from the global click hook, whichever one the
        // current event actually attached.
        foreach (var operat in Enum.GetValues(typeof(OperatingTypes)))
        {
            if ((OperatingTypes)operat == OperatingTypes.SkillButton)
            {
                for (int i = 0; i < SkillButtons.Length; ++i)
                {
                    if (SkillButtons[i])
                        EventDelegate.Remove(SkillButtons[i].onClick, this.Continue);
                }
            }
            else
            {
                UIButton button = GetOperatingButton((OperatingTypes)operat);
                if (button)
                    EventDelegate.Remove(button.onClick, this.Continue);
            }
        }
        UICamera.onClick -= Continue_General;
    }

    private void EnterEvent(TutorialEvent tutorialevent)
    {
        if (tutorialevent == null) return;

        curTutorialEvent = tutorialevent;

        GameManager.Instance.PauseGame(true);

        switch (tutorialevent.ContinueOperating)
        {
            case OperatingTypes.AnyKey:
                // Removing before adding keeps at most one Continue_General subscription, even if
                // several AnyKey events are entered in a row.
                UICamera.onClick -= Continue_General;
                UICamera.onClick += Continue_General;
                break;
            case OperatingTypes.SkillButton:
                for (int i = 0; i < SkillButtons.Length; ++i)
                {
                    if (SkillButtons[i])
                        EventDelegate.Add(SkillButtons[i].onClick, this.Continue);
                }
                break;
            default:
                UIButton button = GetOperatingButton(tutorialevent.ContinueOperating);
                if (button)
                    EventDelegate.Add(button.onClick, this.Continue);
                break;
        }

        GameObject focusObj = null;
        Camera operatCamera = null;
        // A world object is framed with the main camera. HUD elements use the NGUI camera that
        // renders their layer, so the dialogue can locate the focus target on screen.
        if (tutorialevent.FocusButton == FocusObjectTypes.OtherObject)
        {
            focusObj = tutorialevent.FocusObject;
            operatCamera = Camera.main;
        }
        else
        {
            GameObject selectButton = GetFocusObject(tutorialevent.FocusButton);
            if (selectButton)
            {
                focusObj = selectButton.gameObject;
                UICamera operatUICamera = UICamera.FindCameraForLayer(selectButton.gameObject.layer);
                if (operatUICamera)
                    operatCamera = operatUICamera.cachedCamera;
            }
        }

        if (tutorialevent.FocusButton == TutorialManager.FocusObjectTypes.RandomBoxButton)
            m_canUseRandomBox = true;
        // The block mask is applied after the continue input has been hooked, and just before the
        // dialogue appears.
        BlockButton(tutorialevent.BlockOperatings);

        UIManager.Instance.ShowTutorialDialogue(tutorialevent.DisplayStringID, focusObj, operatCamera);
    }

    public void TutorialEventTrigger_Instance(TutorialEvent tutorialevent, params ObserverEventTrigger[] sequenceEvent)
    {
        EnterEvent(tutorialevent);

        // Queued observers are appended after the main event has been entered, and are checked in
        // order by LateUpdate.
        observerEventList.AddRange(sequenceEvent);
    }

    public static void TutorialEventTrigger(TutorialEvent tutorialevent, params ObserverEventTrigger[] sequenceEvent)
    {
        // When no instance exists, the event is silently dropped.
        if (UnitySingleton<TutorialManager>.Instance)
        {
            UnitySingleton<TutorialManager>.Instance.TutorialEventTrigger_Instance(tutorialevent, sequenceEvent);
        }
    }

    public void LateUpdate()
    {
        if (m_IsInTutorial)
        {
            // The index moves on only when an entry stays. After RemoveAt, continue checks the
            // same index again, which now holds the next entry.
            for (int i = 0; i < observerEventList.Count; )
            {
                switch (observerEventList[i].ObserverType)
                {
                    case ObserverEventTrigger.ObserverTypes.JumpVertex:
                        PlayerControl player = GameManager.Instance.MainLevelControl.MainPlayerControl;
                        Rigidbody2D playerBody = player.GetComponent<Rigidbody2D>();
                        if (!player.IsGround && playerBody)
                        {
                            // The jump counts as at its top when vertical speed is no more than
                            // two frames of gravity. For example, with gravity -9.81 and deltaTime
                            // 0.02 the limit is 0.3924, so an airborne speed of 0.3 fires the
                            // event.
                            if (Mathf.Abs(playerBody.velocity.y) <= Mathf.Abs(Physics2D.gravity.y * Time.deltaTime * 2.0f))
                            {
                                EnterEvent(observerEventList[i].Event);
                                observerEventList.RemoveAt(i);
                                continue;
                            }
                        }
                        break;
                    case ObserverEventTrigger.ObserverTypes.SkillCharged:
                        PlayerControl player1 = GameManager.Instance.MainLevelControl.MainPlayerControl;

                        bool isSkillChanged = false;
                        for (int k = 0; k < player1.GainOrbCounts.Length; ++k )
                        {
                            // Any single slot reaching PetSkillChargeRequireOrbs is enough to
                            // fire. The break leaves the orb loop so the removed entry is not used
                            // again.
                            if(player1.GainOrbCounts[k] >= player1.Attribute.PetSkillChargeRequireOrbs)
                            {
                                EnterEvent(observerEventList[i].Event);
                                observerEventList.RemoveAt(i);
                                isSkillChanged = true;
                                break;
                            }
                        }

                        if (isSkillChanged)
                            continue;

                        break;
                    case ObserverEventTrigger.ObserverTypes.None:
                        // EnterEvent sets curTutorialEvent, so once one None entry fires, the next
                        // None entries wait for Continue. This chains them one dialogue at a time.
                        if (curTutorialEvent == null)
                        {
                            EnterEvent(observerEventList[i].Event);
                            observerEventList.RemoveAt(i);
                            continue;
                        }
                        break;
                }
                ++i;
            }
        }
    }

    private IEnumerator OnLevelWasLoaded(int level)
    {
        // The UI swap runs after two frame ends, and the button lookup runs one frame end after
        // the swap. All buttons are then disabled until an event mask enables some of them.
        if (IsInTutorial && SceneManager_OLD.IsLastLoadedScene(TutorialLevelName))
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            UIManager.Instance.SwapToLevelUI();
            yield return new WaitForEndOfFrame();
            SetUpButton();
            BlockButton(-1);
        }
    }
}
