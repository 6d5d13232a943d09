/*
 * Drives a character automatically. A trigger box built by CreateAutoControl is as wide as
 * SCANSIZE and as tall as the camera view, and it turns nearby floors, obstacles, collectables and
 * skill carriers into EventZone records as they enter; it removes or unlinks them as they exit.
 * Each LateUpdate first grants timed orb and coin charges from AIData. DoAction then scores
 * jumping, sliding and passing against every live zone and issues Jump, Slide, pet-skill and
 * random-box calls, and afterwards come the goal check and a forced jump for a stalled character.
 * The trigger callbacks and DoAction share WatchingCollider and EventList, and the jump metrics
 * are recomputed only when JumpForce or Speed change.
 */
using UnityEngine;
using System.Collections.Generic;

public class AutoControl : MonoBehaviour {

    /// <summary>
    /// These are relative weights for the scoring pass. Avoiding a damaging obstacle (1000)
    /// outweighs any collectable, so a hazard response wins whenever both apply. Random boxes (10)
    /// beat orbs and buff auras (5), which beat coins (1).
    /// </summary>
    private const float SCORE_DAMAGE_DODGE = 1000f;
    private const float SCORE_BLOCK_DODGE = 100f;
    private const float SCORE_COIN = 1f;
    private const float SCORE_RANDOMBOX = 10f;
    private const float SCORE_SKILLORB = 5f;
    private const float SCORE_BUFFAURA = 5f;

    /// <summary>
    /// Width of the scan trigger. The box is centred on the character, so it sees about 6.3 units
    /// ahead and 6.3 behind.
    /// </summary>
    protected const float SCANSIZE = 12.6f;

    /// <summary>
    /// One observed feature of the track. Gaps use StartPositionX and EndPositionX to bound the
    /// floorless stretch; other types read their collider bounds directly.
    /// </summary>
    protected class EventZone
    {
        private static readonly Bounds EmptyBounds = new Bounds();

        public enum EventTypes
        {
            BlockObstacle,
            DamageObstacle,
            Gap,
            TraceProjectile,
            Projectile,
            Aura,
            CollectableObject
        }

        /// <summary>
        /// Gap only. StartPositionX is the right edge of the floor before the gap, and EndPositionX
        /// is the left edge of the next floor on the same layer. EndPositionX stays positive
        /// infinity until such a floor is seen, and both become negative infinity when the gap is
        /// voided.
        /// </summary>
        public float StartPositionX;
        public float EndPositionX;
        /// <summary>
        /// For gaps, MainCollider1 is the floor before the gap and MainCollider2 the floor after
        /// it; other types use only MainCollider1.
        /// </summary>
        public Collider2D MainCollider1;
        public Collider2D MainCollider2;
        public EventTypes EventType;
        /// <summary>
        /// Gap only: 0 for the base floor layer, 1 for the mid floor, 2 for the upper floor.
        /// DoAction compares it with the character's current layer.
        /// </summary>
        public int PlatformLayer;
        public float Weight;
        /// <summary>
        /// Value of reaching a collectable or aura, set when the zone is created. It is -1 for
        /// auras whose skill has any non-positive effect.
        /// </summary>
        public float EventScore;

        /// <summary>
        /// A zone stays alive while either collider exists and is active and enabled. DoAction
        /// drops it once this is false, which is how voided gaps and exited obstacles leave the
        /// list.
        /// </summary>
        public bool ColliderExists { get { return (MainCollider1 && MainCollider1.isActiveAndEnabled) || (MainCollider2 && MainCollider2.isActiveAndEnabled); } }
        /// <summary>
        /// Falls back to a zero-size box at the origin when MainCollider1 is gone.
        /// </summary>
        public Bounds ColliderBound { get { return (MainCollider1) ? MainCollider1.bounds : EmptyBounds; } }
    }

    public enum AIRanks
    {
        Rank1,
        Rank2,
        Rank3,
        Rank4
    }

    protected PlayerControl _control;
    /// <summary>
    /// Follows the character's posture: it is the stand collider while that is enabled, otherwise
    /// the slide collider, so height tests shrink while sliding.
    /// </summary>
    protected Collider2D controlCollider { get { return _control.StandCollider.enabled ? _control.StandCollider : _control.SlideCollider; } }
    private Rigidbody2D _controlerRigidbody;
    /// <summary>
    /// Fetched on first use and cached. It depends on _control, which CreateAutoControl sets only
    /// after Awake has run.
    /// </summary>
    private Rigidbody2D controlerRigidbody {
        get {
            if (!_controlerRigidbody) {
                _controlerRigidbody = _control.GetComponent<Rigidbody2D>();
            }
            return _controlerRigidbody;
        }
    }
    /// <summary>
    /// The scanner's y follows the level camera so that its camera-tall box covers the visible
    /// height. Any exception from the lookup chain yields 0 instead.
    /// </summary>
    protected static float ObserverYPos { get { try { return UnitySingleton<GameManager>.Instance.MainLevelControl.LevelCamera.transform.position.y; } catch { return 0f; } } }

    /// <summary>
    /// Seconds the character may lag behind its expected advance before StuckDetect forces a jump.
    /// </summary>
    private const float stuckTimeThresholds = 0.4f;

    protected int layerMask;

    protected float nextCastScanX = float.NegativeInfinity;

    /// <summary>
    /// Builds the scanner on a new GameObject parented under the character, and returns null when
    /// no target is given.
    /// </summary>
    public static AutoControl CreateAutoControl(PlayerControl targetControl)
    {
        if (!targetControl)
        {
            return null;
        }
        GameObject go = new GameObject("AutoControl");
        AutoControl output = go.AddComponent<AutoControl>();
        // The Rigidbody2D lets the trigger collider receive trigger callbacks. Zero gravity and
        // frozen rotation keep the body from falling or spinning on its own.
        Rigidbody2D thisRigidbody = go.AddComponent<Rigidbody2D>();
        thisRigidbody.mass = 0f;
        thisRigidbody.gravityScale = 0f;
        thisRigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;
        BoxCollider2D thisCollider = go.AddComponent<BoxCollider2D>();
        Vector2 colliderSize = Vector2.zero;
        colliderSize.x = SCANSIZE;
        // Box height equals the full orthographic view height, since orthographicSize is half of
        // it, so the whole visible height is scanned.
        colliderSize.y = UnitySingleton<GameManager>.Instance.MainLevelControl.LevelCamera.GetComponent<Camera>().orthographicSize * 2f;
        thisCollider.size = colliderSize;
        thisCollider.isTrigger = true;
        go.layer = 31;
        // Awake has already run inside AddComponent and found no PlayerControl on the new object,
        // so the character is supplied here.
        output._control = targetControl;
        output.transform.parent = targetControl.transform;
        return output;
    }

    /// <summary>
    /// Reads the PlayerControl from this object, which finds one only when the component sits on
    /// the character itself.
    /// </summary>
    protected void Awake()
    {
        _control = this.gameObject.GetComponent<PlayerControl>();
        layerMask = 230401;
    }

    /// <summary>
    /// Seeds lastPosition so the first StuckDetect compares against a real position.
    /// </summary>
    private void Start()
    {
        if (_control)
        {
            lastPosition = _control.transform.position;
        }
    }

    /// <summary>
    /// Per frame the order is: timed charges, the decision pass, the goal check, then stuck
    /// handling, which sees the position after this frame's actions.
    /// </summary>
    protected void LateUpdate()
    {
        ExtraEffect();
        DoAction();
        // Checked only while the goal flag is clear. Past CurrentLevelLength the character is
        // reported through NPCReachedGoal with its colour index, then marked and stopped.
        if (!_control.HasReachedGoal)
        {
            if (_control.transform.position.x > UnitySingleton<LevelManager>.Instance.CurrentLevelLength)
            {
                MultiplayerManager.Instance.NPCReachedGoal((byte)_control.ColorIndex);

                _control.ReachedGoal();
                _control.StopRunning();
            }

        }

        StuckDetect();
    }


    /// <summary>
    /// Forces a jump when the character has gained less than one frame's expected travel for longer
    /// than stuckTimeThresholds.
    /// </summary>
    protected void StuckDetect()
    {
        // Whenever the character is not meant to move (not running, disabled, dead or finished),
        // the timer is reset so the pause never counts as being stuck.
        if (!_control.IsRunning || _control.Attribute.IsDisable || _control.IsDead || _control.HasReachedGoal)
        {
            stuckDectectTime = Time.time;
            return;
        }
        // Example: Speed 8 and a 0.016 s frame expect 0.128 units of x progress. A smaller gain
        // keeps the timer running, and after 0.4 s of such frames Jump(true) is called and the
        // timer restarts.
        float frameOffset = Time.deltaTime * _control.Speed;
        if (lastPosition.x + frameOffset > _control.transform.position.x)
        {
            if (Time.time > stuckDectectTime + stuckTimeThresholds)
            {
                _control.Jump(true);
                stuckDectectTime = Time.time;
            }
        }
        else
        {
            stuckDectectTime = Time.time;
        }
        lastPosition = _control.transform.position;
    }

    /// <summary>
    /// Tuning for the timed charges and the AI_Jump rolls. When it is null, no charges are granted,
    /// base-layer gaps are always recorded, and damaging obstacles are not recorded at all.
    /// </summary>
    public AIData AIExtraEffectData;

    /// <summary>
    /// Time.time after which the next orb or coin may be granted. Both start at 0, so charging
    /// begins as soon as the character runs.
    /// </summary>
    private float NextChargeOrb;
    private float NextChargeCoin;

    protected void ExtraEffect()
    {
        if (!_control.IsRunning)
        {
            return;
        }
        if (AIExtraEffectData == null)
        {
            return;
        }
        if (Time.time > NextChargeOrb)
        {
            // One roll picks at most one orb slot by comparing it with AI_Red, then AI_Blue and
            // AI_Green after subtracting the earlier shares, which amounts to cumulative bands.
            // Example: with Red 0.2, Blue 0.3 and Green 0.1, a roll of 0.45 fails red and passes
            // blue (0.3 > 0.25), giving slot 2. A roll of 0.7 leaves 0.2 after the subtractions,
            // which is above 0.1, so no orb is given.
            float rate = Random.value;
            if (AIExtraEffectData.AI_Red > rate)
            {
                _control.GainOrbCounts[0]++;
            }
            else if (AIExtraEffectData.AI_Blue > rate - AIExtraEffectData.AI_Red)
            {
                _control.GainOrbCounts[2]++;
            }
            else if (AIExtraEffectData.AI_Green > rate - AIExtraEffectData.AI_Red - AIExtraEffectData.AI_Blue)
            {
                _control.GainOrbCounts[1]++;
            }
            // The orb timer advances whether or not an orb was granted.
            NextChargeOrb = Time.time + AIExtraEffectData.Skillball_seconds;
        }
        // Spreads CharacterSkillChargeRequireCoins coins over Skill_seconds. With 10 s and 20
        // coins, one coin is added every 0.5 s. A zero requirement skips coin charging.
        if (Time.time > NextChargeCoin && _control.Attribute.CharacterSkillChargeRequireCoins>0)
        {
            NextChargeCoin = Time.time + (float)AIExtraEffectData.Skill_seconds / (float)_control.Attribute.CharacterSkillChargeRequireCoins;
            _control.GainCoinCount++;
        }
    }

    /// <summary>
    /// Scores three options against every live zone and acts on the best one: jumping, sliding, or
    /// passing, which means staying as is.
    /// </summary>
    protected virtual void DoAction()
    {
        if (_control.IsDead)
        {
            return;
        }
        if (_control.HasReachedGoal)
        {
            return;
        }

        // Keeps the scanner centred on the character in x and on the camera in y.
        this.transform.position = new Vector3(_control.transform.position.x, ObserverYPos, _control.transform.position.z);

        // Recomputed only when JumpForce changes. JumpForce * fixedDeltaTime is taken as launch
        // speed v, v/|g| as the time to apex t, and v*t + 0.5*g*t² as peak height; t is then
        // doubled to the full airtime. Example: v = 10 and g = -9.81 give t ≈ 1.02 s, height ≈ 5.1
        // and airtime ≈ 2.04 s.
        if (lastJumpForce != _control.JumpForce)
        {
            lastJumpForce = _control.JumpForce;
            float jumpHeight = _control.JumpForce * Time.fixedDeltaTime;
            jumpDuration = jumpHeight / Mathf.Abs(Physics2D.gravity.y);
            this.jumpHeight = jumpHeight * jumpDuration + 0.5f * Physics2D.gravity.y * jumpDuration * jumpDuration;
            jumpDuration = jumpDuration * 2;
        }
        // Horizontal distance covered in one jump. With Speed 6 and an airtime of 2.04 s it is
        // about 12.2 units.
        if (lastSpeed != _control.Speed)
        {
            lastSpeed = _control.Speed;
            jumpLength = _control.Speed * jumpDuration;
        }

        float jumpScore = 0;
        float slideScore = 0;
        float passScore = 0;

        // 0 on the base character layer, 1 on the mid layer, 2 on the upper layer, matching
        // EventZone.PlatformLayer.
        int currentLayer = 0;

        if (_control.gameObject.layer == LayerConst.CHARACTER_MID_LAYER)
        {
            currentLayer = 1;
        }
        else if (_control.gameObject.layer == LayerConst.CHARACTER_UP_LAYER)
        {
            currentLayer = 2;
        }

        // Removes destroyed or inactive colliders from the watch list so they can be added again
        // if they re-enter. The index advances only when nothing was removed, so no entry is
        // skipped.
        int index = 0;
        while (index < WatchingCollider.Count)
        {
            if (!WatchingCollider[index] || !WatchingCollider[index].gameObject.activeInHierarchy)
            {
                WatchingCollider.RemoveAt(index);
            }
            else
            {
                index++;
            }
        }

        // Drops zones whose colliders are all gone or disabled before scoring starts.
        index = 0;
        while (index < EventList.Count)
        {
            if (!EventList[index].ColliderExists)
            {
                EventList.RemoveAt(index);
            }
            else
            {
                index++;
            }
        }

        float PosX = _control.transform.position.x;

        foreach (EventZone EZE in EventList)
        {
            switch (EZE.EventType)
            {
                case EventZone.EventTypes.DamageObstacle:
                    // A damaging obstacle directly above the character lowers the jump score, and
                    // one directly below lowers the slide score, each by twice the dodge score.
                    // The shared obstacle logic then runs as well.
                    switch (IsVerticalIntersect(EZE.MainCollider1))
                    {
                        case 1:
                            jumpScore -= SCORE_DAMAGE_DODGE * 2f;
                            break;
                        case -1:
                            slideScore -= SCORE_DAMAGE_DODGE * 2f;
                            break;
                    }
                    goto case EventZone.EventTypes.BlockObstacle;
                case EventZone.EventTypes.BlockObstacle:
                case EventZone.EventTypes.Projectile:
                    // Obstacle reactions are scored only while vertical speed is about zero, so
                    // nothing is added mid-rise or mid-fall.
                    if (!Mathf.Approximately(controlerRigidbody.velocity.y, 0f))
                    {
                        break;
                    }
                    float selfScore = (EZE.EventType == EventZone.EventTypes.DamageObstacle) ? SCORE_DAMAGE_DODGE : SCORE_BLOCK_DODGE;
                    // For an obstacle at the character's height whose top is more than two jump
                    // heights above the character's feet, a jump cannot clear it. Sliding then
                    // scores while the character's x is between one body width before the obstacle
                    // and its far edge.
                    if (IsHorizontalIntersect(EZE.MainCollider1))
                    {
                        if (EZE.MainCollider1.bounds.max.y > controlCollider.bounds.min.y + jumpHeight * 2)
                        {
                            if (PosX > EZE.ColliderBound.min.x - controlCollider.bounds.size.x &&
                                PosX < EZE.ColliderBound.max.x)
                            {
                                slideScore += selfScore;
                            }
                        }
                        else
                        {
                            // Otherwise a jump must start within a run-up window before the
                            // obstacle: a full jumpLength when its top is above one jump height,
                            // half of it for lower obstacles. Example: with jumpLength 12 and an
                            // obstacle starting at x = 50, a jump scores from x > 38 (x > 44 for a
                            // low one) until its max.x.
                            float trueSize = 0f;
                            if (EZE.ColliderBound.max.y > controlCollider.bounds.min.y + jumpHeight)
                            {
                                trueSize = jumpLength;
                            }
                            else
                            {
                                trueSize = jumpLength / 2;
                            }
                            if (PosX > EZE.ColliderBound.min.x - trueSize &&
                                PosX < EZE.ColliderBound.max.x)
                            {
                                jumpScore += selfScore;
                                // On a raised layer with floor below, an equal slide score is
                                // added too; the decision below gives ties to jumping.
                                if (currentLayer != 0 && HasGround(PosX, currentLayer - 1))
                                {
                                    slideScore += selfScore;
                                }
                            }
                        }
                    }
                    else if (IsVerticalIntersect(EZE.MainCollider1) == 1)
                    {
                        if (EZE.MainCollider1.bounds.min.y < controlCollider.bounds.max.y + jumpHeight)
                        {
                            jumpScore -= selfScore;
                        }
                    }
                    break;
                case EventZone.EventTypes.Gap:
                    // Gaps are ignored during a double jump and while rising. On a raised layer
                    // they are also ignored while any floor at or below the current layer lies
                    // under the character's front edge.
                    if (!_control.IsDoubleJump)
                    {
                        if (controlerRigidbody.velocity.y > 0)
                        {
                            break;
                        }

                        if (currentLayer != 0)
                        {
                            if (HasGround(PosX + controlCollider.bounds.extents.x, currentLayer))
                            {
                                break;
                            }
                        }

                        // Only gaps on the character's own layer matter.
                        if (currentLayer != EZE.PlatformLayer)
                        {
                            break;
                        }

                        // The gap window runs from half a body width before the edge up to the
                        // next floor. Inside it, a jump is scored when vertical speed is about
                        // zero, or when next frame's predicted y drops below the top of the floor
                        // before the gap.
                        if (PosX > EZE.StartPositionX - controlCollider.bounds.extents.x &&
                              PosX < EZE.EndPositionX)
                        {
                            if (Mathf.Approximately(controlerRigidbody.velocity.y, 0f) ||
                                _control.transform.position.y + _control.GetComponent<Rigidbody2D>().velocity.y * Time.deltaTime < EZE.ColliderBound.max.y)
                            {
                                jumpScore += SCORE_DAMAGE_DODGE;
                            }
                        }
                    }
                    break;
                // A projectile aimed at this character triggers the first charged pet skill with
                // effect type 0x25, if there is one.
                case EventZone.EventTypes.TraceProjectile:
                    int protectedSkillIndex = HasProtectedSkill();
                    if (protectedSkillIndex >= 0)
                    {
                        _control.UsePetSkill(protectedSkillIndex);
                    }
                    break;
                case EventZone.EventTypes.Aura:
                case EventZone.EventTypes.CollectableObject:
                    // Only items still ahead count, and those whose centre is farther than half a
                    // jump away are worth a tenth.
                    if (EZE.MainCollider1.bounds.max.x > PosX)
                    {
                        float TraceScore = EZE.EventScore;
                        if (EZE.MainCollider1.transform.position.x > PosX + jumpLength / 2f)
                        {
                            TraceScore *= 0.1f;
                        }
                        // An item above the character scores a jump only if the layer above has
                        // floor half a jumpLength ahead. An item below scores a slide, and an item
                        // at the character's height scores for passing.
                        if (!IsHorizontalIntersect(EZE.MainCollider1))
                        {
                            if (controlCollider.bounds.max.y < EZE.ColliderBound.min.y)
                            {
                                if (IsHorizontalIntersect(EZE.MainCollider1) || HasGround_SpecifiedLayer(PosX + jumpLength / 2, currentLayer + 1))
                                {
                                    jumpScore += TraceScore;
                                }
                            }
                            else
                            {
                                slideScore += TraceScore;
                            }                  
                        }
                        else
                        {
                            passScore += TraceScore;
                        }
                    }
                    break;
            }
        }

        // Ties between jump and slide go to jumping, but each option must beat passScore. With all
        // scores at 0 nothing is triggered and any slide is released. A jump is issued only while
        // the character is not rising.
        if (jumpScore >= slideScore && jumpScore > passScore)
        {
            if (controlerRigidbody.velocity.y <= 0f)
            {
                _control.Jump(true);
            }
        }
        // Sliding needs floor underneath, either the base layer or ground on a lower layer; on a
        // raised layer without it, the slide is released. With floor underneath, a slide starts
        // only when vertical speed is about zero.
        if (slideScore > jumpScore && slideScore > passScore)
        {
            if (currentLayer == 0 || HasGround(PosX, currentLayer - 1))
            {
                if (Mathf.Approximately(controlerRigidbody.velocity.y, 0f))
                {
                    _control.Slide(true);
                }
            }
            else
            {
                _control.Slide(false);
            }
        }
        else
        {
            _control.Slide(false);
        }

        // Fires every charged pet skill except those IsProtectedSkill matches, which are kept for
        // TraceProjectile zones. Target skills are also held back while no other player is ahead.
        for (int i = 0; i < _control.GainOrbCounts.Length; i++)
        {
            if (_control.Attribute.petSkills[i] == null)
            {
                continue;
            }
            if (_control.GainOrbCounts[i] >= _control.Attribute.PetSkillChargeRequireOrbs)
            {
                if (IsProtectedSkill(_control.Attribute.petSkills[i]))
                {
                    continue;
                }
                if (IsTargetSkill(_control.Attribute.petSkills[i]) && !HasTarget())
                {
                    continue;
                }
                _control.UsePetSkill(i);
            }
        }

        // A held random box skill is used at once.
        if (_control.RandomBoxSkill != null)
        {
            _control.UseRandomBoxSkill();
        }
    }

    /// <summary>
    /// Colliders seen by the trigger. The Contains check in OnTriggerEnter2D stops a collider from
    /// creating a second zone while it stays listed.
    /// </summary>
    protected List<Collider2D> WatchingCollider = new List<Collider2D>();
    /// <summary>
    /// Zones scored in each DoAction. OnTriggerEnter2D fills the list, and both OnTriggerExit2D and
    /// DoAction prune it.
    /// </summary>
    protected List<EventZone> EventList = new List<EventZone>();

    /// <summary>
    /// Classifies each newly seen collider into a zone: floors by layer, obstacles and collectables
    /// by tag, and anything else by its SkillCarrier.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (!WatchingCollider.Contains(other))
        {
            WatchingCollider.Add(other);

            // A floor records a gap beginning at its right edge, left open-ended until a following
            // floor is seen.
            if (other.gameObject.layer == LayerConst.FLOOR_LAYER ||
                other.gameObject.layer == LayerConst.FLOOR_MID_LAYER ||
                other.gameObject.layer == LayerConst.FLOOR_UP_LAYER)
            {
                int PlatformLayer = 0;
                if (other.gameObject.layer == LayerConst.FLOOR_MID_LAYER)
                {
                    PlatformLayer = 1;
                }
                else if (other.gameObject.layer == LayerConst.FLOOR_UP_LAYER)
                {
                    PlatformLayer = 2;
                }
                if (PlatformLayer != 0 || AIExtraEffectData == null || Random.value < AIExtraEffectData.AI_Jump)
                {//該層無地板，或與AI程序無關
                    EventList.Add(new EventZone()
                    {
                        MainCollider1 = other,
                        StartPositionX = other.bounds.max.x,
                        EndPositionX = float.PositiveInfinity,
                        EventType = EventZone.EventTypes.Gap,
                        PlatformLayer = PlatformLayer
                    });
                }

                // Links the new floor to earlier zones on the same layer, leaving zones that end
                // before it alone. If it starts less than 0.1 past a zone's start, the floors
                // count as continuous and the gap is voided: its collider is cleared and both
                // bounds go to negative infinity. Otherwise the gap ends at the new floor's left
                // edge. Example: a gap starting at 20 and a floor entering with min.x 26 give a
                // 20–26 gap.
                foreach (EventZone EZE in EventList)
                {
                    if (!EZE.MainCollider1 || EZE.MainCollider1 == other)
                    {
                        continue;
                    }
                    if (EZE.MainCollider1.gameObject.layer == other.gameObject.layer)
                    {
                        if (EZE.EndPositionX < other.bounds.min.x)
                        {
                            continue;
                        }
                        if (other.bounds.min.x - EZE.StartPositionX < 0.1f)
                        {
                            EZE.MainCollider1 = null;
                            EZE.StartPositionX = float.NegativeInfinity;
                            EZE.EndPositionX = float.NegativeInfinity;
                        }
                        else
                        {
                            EZE.MainCollider2 = other;
                            EZE.EndPositionX = other.bounds.min.x;
                        }
                    }
                }
            }
            else if (other.gameObject.tag == "Obstacle")
            {
                // Damaging obstacles are recorded only when AIData is present and the AI_Jump roll
                // passes, so a lower AI_Jump leaves more of them unanswered.
                if (AIExtraEffectData != null && Random.value < AIExtraEffectData.AI_Jump)
                {
                    EventList.Add(new EventZone()
                    {
                        MainCollider1 = other,
                        EventType = EventZone.EventTypes.DamageObstacle
                    });
                }
            }
            else if (other.gameObject.tag == "BlockObstacle")
            {
                EventList.Add(new EventZone()
                {
                    MainCollider1 = other,
                    EventType = EventZone.EventTypes.BlockObstacle
                });
            }
            else if (other.gameObject.tag == "Collectable")
            {
                Collectable thisCollectable = other.GetComponent<Collectable>();
                EventZone thisEvent = new EventZone()
                {
                    MainCollider1 = other,
                    EventType = EventZone.EventTypes.CollectableObject
                };
                EventList.Add(thisEvent);
                // The zone is listed before its score is set. Collectables of other kinds keep a
                // score of 0.
                if (thisCollectable as RandomBox)
                {
                    thisEvent.EventScore = SCORE_RANDOMBOX;
                }
                else if (thisCollectable as Coin)
                {
                    thisEvent.EventScore = SCORE_COIN;
                }
                else if (thisCollectable as Orb)
                {
                    thisEvent.EventScore = SCORE_SKILLORB;
                }
            }
            else
            {
                // Skill carriers without a skill, or cast by this character, are ignored.
                SkillCarrier thisSkillCarrier = other.GetComponent<SkillCarrier>();
                if (thisSkillCarrier == null || thisSkillCarrier.CarrySkill == null || _control.Equals(thisSkillCarrier.CarrySkill.Caster))
                {
                    return;
                }
                if (thisSkillCarrier is AuraGenerator)
                {
                    EventList.Add(new EventZone()
                    {
                        MainCollider1 = other,
                        EventType = EventZone.EventTypes.Aura,
                        EventScore = IsNegativeSkill(thisSkillCarrier.CarrySkill) ? -1f : SCORE_BUFFAURA
                    });
                }
                else if (thisSkillCarrier is Projectile)
                {
                    // Projectiles targeting this character become TraceProjectile zones. Others
                    // become plain Projectile zones, which are scored like block obstacles.
                    EventList.Add(new EventZone()
                    {
                        MainCollider1 = other,
                        EventType = (((thisSkillCarrier as Projectile).Target == _control.gameObject) ? EventZone.EventTypes.TraceProjectile : EventZone.EventTypes.Projectile)
                    });
                }
            }

        }
    }

    /// <summary>
    /// Non-gap zones for the leaving collider are removed at once. Gap zones only lose collider
    /// references, and DoAction drops them once ColliderExists turns false.
    /// </summary>
    void OnTriggerExit2D(Collider2D other)
    {
        WatchingCollider.Remove(other);

        EventList.RemoveAll(ez => ez.EventType != EventZone.EventTypes.Gap && ez.MainCollider1 == other);
        foreach (EventZone EZE in EventList)
        {
            if (EZE.EventType == EventZone.EventTypes.Gap)
            {
                if (EZE.MainCollider1 == other)
                {
                    EZE.MainCollider1 = null;
                }
                else if (EZE.MainCollider2)
                {
                    EZE.MainCollider2 = null;
                }
            }
        }
    }

    /// <summary>
    /// Editor drawing: yellow boxes around zone colliders and the scanner. While jumping, it also
    /// draws a red two-segment estimate of the arc from jumpDuration, jumpHeight and Speed.
    /// </summary>
    protected virtual void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        foreach (EventZone EZE in EventList)
        {
            if (EZE.MainCollider1)
            {
                Gizmos.DrawWireCube(EZE.MainCollider1.bounds.center + Vector3.back * 0.1f, EZE.MainCollider1.bounds.size);
            }
            if (EZE.MainCollider2)
            {
                Gizmos.DrawWireCube(EZE.MainCollider2.bounds.center + Vector3.back * 0.1f, EZE.MainCollider2.bounds.size);
            }
        }

        if (GetComponent<Collider2D>())
        {
            Gizmos.DrawWireCube(GetComponent<Collider2D>().bounds.center + Vector3.back * 0.1f, GetComponent<Collider2D>().bounds.size);
        }

        Gizmos.color = (Color.green);

        if (_control.IsJump)
        {
            Debug.DrawLine(_control.transform.position,
                _control.transform.position + new Vector3(jumpDuration / 2 * _control.Speed, jumpHeight), Color.red, jumpDuration);
            Debug.DrawLine(_control.transform.position + new Vector3(jumpDuration / 2 * _control.Speed, jumpHeight),
                _control.transform.position + new Vector3(jumpDuration * _control.Speed, 0), Color.red, jumpDuration);
        }
    }

    /// <summary>
    /// On the end level, moves the scanner back to x = CurrentLevelLength at a fixed y if it lies
    /// beyond that point.
    /// </summary>
    protected void OnLevelWasLoaded(int level)
    {
        if (UnitySingleton<LevelManager>.Instance.CurrentLevelName == UnitySingleton<GameManager>.Instance.EndLevelName)
        {
            if (this.transform.position.x > UnitySingleton<LevelManager>.Instance.CurrentLevelLength)
            {
                this.transform.position = new Vector3(UnitySingleton<LevelManager>.Instance.CurrentLevelLength, -2.505f);
            }
        }
    }

    /// <summary>
    /// Negative infinity guarantees that the first DoAction computes the jump metrics.
    /// </summary>
    private float lastJumpForce = float.NegativeInfinity;
    private float lastSpeed = float.NegativeInfinity;
    /// <summary>
    /// Derived in DoAction: full airtime, peak height and horizontal jump distance.
    /// </summary>
    private float jumpDuration;
    private float jumpHeight;
    private float jumpLength;
    /// <summary>
    /// Time of the last stuck-timer reset, and the position seen by the previous StuckDetect.
    /// </summary>
    private float stuckDectectTime;
    private Vector2 lastPosition;

    /// <summary>
    /// True when any effect type of the skill equals 0x25, the same value HasProtectedSkill looks
    /// for.
    /// </summary>
    private bool IsProtectedSkill(Skill skill)
    {
        if (skill == null)
        {
            return false;
        }
        byte ProtectType = 0x25;
        for (int i = 0; i < skill.effectTypes.Length; i++)
        {
            if (skill.effectTypes[i] == ProtectType)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the index of the first pet skill slot that is charged and has effect type 0x25, or
    /// -1 if there is none.
    /// </summary>
    private int HasProtectedSkill()
    {
        byte ProtectType = 0x25;
        for (int j = 0; j < _control.GainOrbCounts.Length; j++)
        {
            if (_control.Attribute.petSkills[j] == null)
            {
                continue;
            }
            if (_control.GainOrbCounts[j] < _control.Attribute.PetSkillChargeRequireOrbs)
            {
                continue;
            }
            for (int i = 0; i < _control.Attribute.petSkills[j].effectTypes.Length; i++)
            {
                if (_control.Attribute.petSkills[j].effectTypes[i] == ProtectType)
                {
                    return j;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Skills whose SkillMoveType is 4, 6, 8 or 9 count as needing a target.
    /// </summary>
    private bool IsTargetSkill(Skill skill)
    {
        if (skill == null)
        {
            return false;
        }
        switch (skill.SkillMoveType)
        {
            case 4:
            case 6:
            case 8:
            case 9:
                return true;
        }
        return false;
    }

    /// <summary>
    /// True when some other player that has not reached the goal is ahead in x.
    /// </summary>
    private bool HasTarget()
    {
        foreach (PlayerControl control in MultiplayerManager.NetworkPlayers)
        {
            if (control == this)
            {
                continue;
            }
            if (control.HasReachedGoal)
            {
                continue;
            }
            if (control.transform.position.x > _control.transform.position.x)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A skill counts as negative if any of its effect types is not positive according to
    /// BuffEffect.
    /// </summary>
    private bool IsNegativeSkill(Skill skill)
    {
        if (skill == null)
        {
            return false;
        }
        for (int i = 0; i < skill.effectTypes.Length; i++)
        {
            if (!BuffEffect.IsPositiveEffect(skill.effectTypes[i]))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True unless a gap on exactly this layer covers PosX. Layers 3 and above always return false.
    /// </summary>
    private bool HasGround_SpecifiedLayer(float PosX, int curLayer)
    {
        if (curLayer >= 3)
        {
            return false;
        }
        foreach (EventZone EZE in EventList)
        {
            if (EZE.EventType == EventZone.EventTypes.Gap && EZE.PlatformLayer == curLayer &&
              PosX > EZE.StartPositionX && PosX < EZE.EndPositionX)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Bitmask check across layers: bits 0 through curLayer start set, and each gap on a layer at
    /// or below curLayer that covers PosX clears its bit. The result is true while any of those
    /// layers still has floor. Example: curLayer 1 gives 0b11; gaps on layers 0 and 1 clear both
    /// bits and return false, while a gap only on layer 1 leaves 0b01 and returns true.
    /// </summary>
    private bool HasGround(float PosX, int curLayer)
    {
        int flag = Mathf.RoundToInt(Mathf.Pow(2, curLayer + 1)) - 1;
        foreach (EventZone EZE in EventList)
        {
            if (EZE.EventType == EventZone.EventTypes.Gap && EZE.PlatformLayer <= curLayer &&
              PosX > EZE.StartPositionX && PosX < EZE.EndPositionX)
            {
                flag &= ~(1 << (EZE.PlatformLayer & 0x1f));
            }
        }
        return flag > 0;
    }

    /// <summary>
    /// Moves the collider's box to the character's x before testing overlap, so the result reflects
    /// only whether the y-ranges overlap, meaning the collider is at the character's height at any
    /// distance.
    /// </summary>
    private bool IsHorizontalIntersect(Collider2D col2D)
    {
        Bounds bounds = col2D.bounds;
        bounds.center = new Vector3(controlCollider.bounds.center.x, bounds.center.y, controlCollider.bounds.center.z);
        bool result = controlCollider.bounds.Intersects(bounds);
        return result;
    }

    /// <summary>
    /// Moves the collider's box to the character's y, so overlap means the x-ranges overlap. It
    /// then returns 1 if the collider's centre is above the character's, -1 if at or below, and 0
    /// when the x-ranges do not overlap.
    /// </summary>
    private int IsVerticalIntersect(Collider2D col2D)
    {
        Bounds bounds = col2D.bounds;
        bounds.center = new Vector3(bounds.center.x, controlCollider.bounds.center.y, controlCollider.bounds.center.z);
        bool result = controlCollider.bounds.Intersects(bounds);
        if (result)
        {
            if (col2D.bounds.center.y > controlCollider.bounds.center.y)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }
        return 0;
    }

}
