/*
 * Plays a skill effect for a set time, ends it through the animator's End trigger, then
 * deactivates itself, optionally following a target's X position. StartPlay activates the object,
 * registers SkillEffectUpdate in the update delegate, sets the end time and propagates to child
 * SkillObjects, and Update runs that delegate every frame. Start wires each child Collider2D to
 * PlayerTriggerEnter through a receiver component, and that handler applies CarrySkill once to the
 * player whose NetworkPlayerId equals TargetPlayerID, until the next StartPlay clears isHit.
 */
using UnityEngine;

public class SkillObject : MonoBehaviour
{
	#region Visual (music note effect image)

	protected Animator anim;

	protected const string TRIGGER_PARAM_END = "End";

	private float SkillEffectEndTime;
	/// <summary>
	/// Hash of the animator state recorded right after the End trigger is fired; 0 means the
	/// trigger has not been sent yet.
	/// </summary>
	private int SkillEffectStateHash;
	/// <summary>
	/// Set once the end animation has been timed, so the next expiry deactivates the object.
	/// </summary>
	private bool SkillEndEffect = false;

	#endregion

	public bool TrackingTarget = false;

    #region Player Tracking

    public GameObject Target;
	/// <summary>
	/// Horizontal offset kept from Target's X in LateUpdate, while Y and Z stay unchanged.
	/// </summary>
	public float RelativeX = 0;

    #endregion

	public Skill CarrySkill;
	public int TargetPlayerID;
	private bool isHit = false;

	protected virtual void Start()
	{
		anim = GetComponent<Animator>();
		if (anim)
		{
			anim.logWarnings = false;
		}

		//Collider2D觸發事件需要加個相對應的接受物件
		foreach (var collider2D in GetComponentsInChildren<Collider2D>(true))
		{
			// Inactive children are included, and an existing receiver is reused so each collider
			// keeps one receiver whose callback is replaced.
			TriggerEnter2DReceiver receiver = collider2D.GetComponent<TriggerEnter2DReceiver>();
			if (!receiver)
			{
				receiver = collider2D.gameObject.AddComponent<TriggerEnter2DReceiver>();
			}
			receiver.callBack = PlayerTriggerEnter;
		}
	}

    private System.Action updateFunction;

    #region Update Functions

    protected virtual void Update()
    {
        if (updateFunction != null)
        {
            updateFunction();
        }
    }

    private void LateUpdate()
    {
        if (TrackingTarget)
        {
            if (Target)
            {
                this.transform.position = new Vector3(
                    Target.transform.position.x + RelativeX, 
                    this.transform.position.y, 
                    this.transform.position.z);
            }
            else
            {
                // A destroyed target switches tracking off rather than being checked again.
                TrackingTarget = false;
            }
        }
    }

    #region optional effect updates

    /// <summary>
    /// After the end time passes it first fires End and records the state hash; on the next frame,
    /// if the state has not changed, it waits for a pending next state's length or deactivates when
    /// none is pending, and if the state did change it waits the current state's length. The expiry
    /// after that deactivates and unregisters. Without an Animator it just deactivates at the end
    /// time.
    /// </summary>
    private void SkillEffectUpdate()
    {
        if (Time.time > SkillEffectEndTime)
        {
            if (anim)
            {
                if (!SkillEndEffect)
                {
                    if (SkillEffectStateHash == 0) //Idle
                    {
                        anim.SetTrigger(TRIGGER_PARAM_END);
                        SkillEffectStateHash = anim.GetCurrentAnimatorStateInfo(0).nameHash;
                    }
                    else //非Idle, Trigger結束
                    {
                        SkillEndEffect = true;
                        if (SkillEffectStateHash == anim.GetCurrentAnimatorStateInfo(0).nameHash)
                        {
                            //trigger尚未進入end, 等待
                            if(anim.GetNextAnimatorStateInfo(0).nameHash != 0)
                            {
                                SkillEffectEndTime = Time.time + anim.GetNextAnimatorStateInfo(0).length;
                            }
                            else
                            {
                                //強迫重置
                                SkillEffectStateHash = 0;
                                gameObject.SetActive(false);
                                updateFunction -= SkillEffectUpdate;
                            }
                        }
                        else
                        {
                            SkillEffectEndTime = Time.time + anim.GetCurrentAnimatorStateInfo(0).length;
                        }
                    }
                }
                else
                {
                    SkillEffectStateHash = 0;
                    gameObject.SetActive(false);
                    updateFunction -= SkillEffectUpdate;
                }
            }
            else
            {
                gameObject.SetActive(false);
                updateFunction -= SkillEffectUpdate;
            }
        }
    }

    #endregion

    #region Play Functions

    public virtual void StartPlay()
    {
        // The parameterless forms play until StopPlay and include children.
        StartPlay(float.PositiveInfinity);
    }

    public virtual void StartPlay(bool includeChild)
    {
        StartPlay(float.PositiveInfinity, includeChild);
    }

    public virtual void StartPlay(float time)
    {
        StartPlay(time, true);
    }

    public virtual void StartPlay(float time, bool includeChild)
    {
        gameObject.SetActive(true);
        // Removing before adding keeps the delegate from holding SkillEffectUpdate twice on a
        // replay.
        updateFunction -= SkillEffectUpdate;
        updateFunction += SkillEffectUpdate;
		SkillEffectEndTime = Time.time + time;
		SkillEndEffect = false;

        if (includeChild)
        {
            // GetComponentsInChildren also returns this component, so its own StartPlay runs again
            // with includeChild false; that flag stops recursion, since the search already covers
            // all descendants.
            foreach (SkillObject child in GetComponentsInChildren<SkillObject>(true))
            {
                child.StartPlay(time, false);
            }
        }

	    isHit = false;
    }

    /// <summary>
    /// Setting the end time to 0 makes the next SkillEffectUpdate start the end sequence; it also
    /// drops the tracking target.
    /// </summary>
    public void StopPlay()
    {
        SkillEffectEndTime = 0;
        Target = null;
    }

    #endregion Play Functions

    #endregion Update Functions

	#region Collider
	private void PlayerTriggerEnter(TriggerEnter2DReceiver triggerReceiver, Collider2D other)
	{
		if(isHit) return;

		// 角色碰撞
		PlayerControl player = other.GetComponent<PlayerControl>();
		// Other players pass through without using up the single hit.
		if (player && player.NetworkPlayerId == TargetPlayerID)
		{
			player.HitBySkill(CarrySkill);
			isHit = true;
		}

		return;
	}
	#endregion
}
