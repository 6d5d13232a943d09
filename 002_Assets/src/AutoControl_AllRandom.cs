/*
 * Replaces the scanning AI with timer-driven randomness but keeps the base LateUpdate flow. It
 * jumps every 0–1.5 s and slides for 1–3 s followed by a 2–4 s rest. It casts the first charged
 * pet skill and then pauses, and uses a random box item after a 2.5–5 s delay.
 */
using UnityEngine;

public class AutoControl_AllRandom : AutoControl
{
    private float RandomJumpNextTime;
    private float RandomSlideNextTime;
    private float RandomSlideEndTime;
    private float RandomCastSkillTime;
    private float RandomUseItemTime;

    protected override void DoAction()
    {
        if (_control.HasReachedGoal)
        {
            return;
        }

        if (Time.time > RandomJumpNextTime)
        {
            RandomJumpNextTime = Time.time + Random.Range(0f, 1.5f);
            _control.Jump(true);
        }

        if (Time.time > RandomSlideNextTime)
        {
            RandomSlideEndTime = Time.time + Random.Range(1f, 3f);
            RandomSlideNextTime = RandomSlideEndTime + Random.Range(2f, 4f);
            _control.Slide(true);
        }
        else if (Time.time > RandomSlideEndTime)
        {
            _control.Slide(false);
        }

        if (Time.time > RandomCastSkillTime)
        {
            for (int i = 0; i < _control.GainOrbCounts.Length; i++)
            {
                if (_control.GainOrbCounts[i] >= _control.Attribute.PetSkillChargeRequireOrbs)
                {
                    _control.UsePetSkill(i);
                    // The int overload of Random.Range excludes its maximum, so the pause is 3 or
                    // 4 seconds.
                    RandomCastSkillTime = Time.time + Random.Range(3, 5);
                    break;
                }
            }
        }

        if (_control.RandomBoxSkill != null)
        {
            // Positive infinity marks an unscheduled item timer; it is set back whenever no item
            // is held.
            if (float.IsPositiveInfinity(RandomUseItemTime))
            {
                RandomUseItemTime = Time.time + Random.Range(2.5f, 5f);
            }
            if (Time.time > RandomUseItemTime)
            {
                // NPCs use the item directly, and other characters use it through the level
                // control.
                if (_control.IsNPC)
                {
                    _control.UseRandomBoxSkill();
                }
                else
                {
                    UnitySingleton<GameManager>.Instance.MainLevelControl.UseRandomBoxSkill();
                }
            }
        }
        else
        {
            RandomUseItemTime = float.PositiveInfinity;
        }


    }

    /// <summary>
    /// Suppresses the base gizmos.
    /// </summary>
    protected override void OnDrawGizmos()
    {

    }

}
