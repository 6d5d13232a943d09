/*
 * Drives a 2D runner character's physics, facing, collision layer and animator parameters.
 * FixedUpdate samples the rigidbody, probes platforms with a downward raycast and ground with an
 * overlap circle, switches the object's layer to match what it stands on, and clears the
 * double-jump flag on landing. Move takes horizontal input plus slide and jump flags, sets the
 * velocity, applies jumps and reports which move happened. Update counts down a damage flash that
 * pulses sprite alpha and toggles the level's infinity floor. Trigger callbacks route
 * collectables, obstacles and springs to PlayerControl, and the remaining public methods set
 * animator parameters for effects.
 */
using UnityEngine;

public class PlatformerCharacter2D : MonoBehaviour
{
    private PlayerControl control;

    /// <summary>
    /// Falls back to defaultSpeed (10) when Awake found no PlayerControl on this object.
    /// </summary>
    private float maxSpeed
    {
        get
        {
            if (control != null)
                return control.Speed;
            else
                return defaultSpeed;
        }
    }
    [SerializeField]
    private bool airControl;
    [SerializeField]
    private LayerMask whatIsGround;
    [SerializeField]
    private LayerMask whatIsPlatform;

    private Transform groundCheck;
    private bool grounded = false;
    private Transform ceilingCheck;
    private GroupAnimatorControl anim;
    private bool doubleJump = false;
    private float flashingLastTime = 0;

    public bool DoubleJump { get { return doubleJump; } }
    public bool IsGround { get { return grounded; } }
    /// <summary>
    /// True while the flash timer is positive, and during that time obstacle triggers are ignored.
    /// </summary>
    public bool Invincible { get { return flashingLastTime > 0; } }

    private Rigidbody2D _cachedRigidbody;

    /// <summary>
    /// Fetched lazily, and Unity's bool conversion also treats a destroyed component as missing, so
    /// it is fetched again in that case.
    /// </summary>
    private Rigidbody2D CachedRigidbody
    {
        get
        {
            if (!_cachedRigidbody)
            {
                _cachedRigidbody = GetComponent<Rigidbody2D>();
            }
            return _cachedRigidbody;
        }
    }

    /// <summary>
    /// Public copy of the rigidbody velocity, refreshed at the start of every FixedUpdate.
    /// </summary>
    public Vector2 Velocity;

    private SpriteRenderer[] m_renderer;
    private bool facingRight = true;					// For determining which way the player is currently facing.

    private float defaultSpeed = 10f;
    public float jumpForce = 2000f;
    [Range(0, 1)]
    [SerializeField]
    private float crouchSpeed = .36f;

    private Collider2D currentGround = null;

    private float groundedRadius = .5f; // Radius of the overlap circle to determine if grounded
    private float ceilingRadius = .01f; // Radius of the overlap circle to determine if the player can stand up
    /// <summary>
    /// Set by GoDownPlatform, it stops checkCurrentGround from reassigning the platform layer, so
    /// the character can drop through for a few physics steps.
    /// </summary>
    private bool isSlidingDown = false;
    private float flashingFrequency = 30f;
    private Color m_color = Color.white;
    private int frameCounter = 0;

    private Color SpriteColor
    {
        get
        {
            return m_color;
        }
        set
        {
            m_color = value;
            if (m_renderer != null)
            {
                foreach (var spr in m_renderer)
                {
                    spr.color = m_color;
                }
            }
        }
    }

    private void Awake()
    {
        // Setting up references.
        groundCheck = transform.Find("GroundCheck");
        ceilingCheck = transform.Find("CeilingCheck");
        anim = GetComponent<GroupAnimatorControl>();
        if (!anim)
        {
            anim = gameObject.AddComponent<GroupAnimatorControl>();
        }
        control = GetComponent<PlayerControl>();

        IniSpriteRendererFromChild();
    }

    /// <summary>
    /// Casts a ray of length groundedRadius straight down from GroundCheck against whatIsPlatform
    /// and picks the character layer from the hit platform's layer. When nothing is hit,
    /// currentGround keeps the last platform hit.
    /// </summary>
    private void checkCurrentGround()
    {
        if (!isSlidingDown)
        {
            var hit = Physics2D.Raycast(groundCheck.position, -Vector2.up, groundedRadius, whatIsPlatform);
            if (hit)
            {
                if (hit.collider.gameObject.layer == LayerMask.NameToLayer("PlatformUp"))
                {
                    gameObject.layer = LayerMask.NameToLayer("CharactersOnUpPlatform");
                }
                else
                {
                    gameObject.layer = LayerMask.NameToLayer("CharactersOnMidPlatform");
                }
                currentGround = hit.collider;
            }
        }
    }

    private void FixedUpdate()
    {
        Velocity = CachedRigidbody.velocity;

        // Counts physics steps while dropping through a platform. The platform check is skipped
        // for five steps, and on the sixth step the counter passes 5, both values reset, and
        // checkCurrentGround runs again.
        if (isSlidingDown)
        {
            ++frameCounter;
        }

        // only delay 5 frames
        if (frameCounter > 5)
        {
            isSlidingDown = false;
            frameCounter = 0;
        }

        checkCurrentGround();

        // The player is grounded if a circlecast to the groundcheck position hits anything designated as ground

        Collider2D groundedCollider = Physics2D.OverlapCircle(groundCheck.position, groundedRadius, whatIsGround);
        // Standing on the Floor layer overrides any platform layer that checkCurrentGround set
        // just before.
        if (groundedCollider != null &&
            groundedCollider.gameObject.layer == LayerMask.NameToLayer("Floor"))
        {
            gameObject.layer = LayerMask.NameToLayer("Characters");
        }
        // Collider2D converts to false when null, so a missed overlap means not grounded.
        bool isGround = (bool)groundedCollider;
        // JustGround fires only on the step where the state changes from airborne to grounded, not
        // on every grounded step.
        if (isGround && grounded != isGround)
        {
            control.JustGround();
        }
        grounded = isGround;

        anim.SetBool("Ground", grounded);

        // Landing restores the double jump, because Move only allows an airborne jump while
        // doubleJump is false.
        if (grounded)
        {
            doubleJump = false;
        }
    }

    private void Update()
    {
        // Alpha follows the sine of 30 times the remaining time, which gives one full pulse about
        // every 0.21 seconds until the timer runs out.
        if (flashingLastTime > 0)
        {
            flashingLastTime -= Time.deltaTime;
            var value = Mathf.Sin(flashingFrequency * flashingLastTime);
            var temp = SpriteColor;
            temp.a = value;
            SpriteColor = temp;

            // Once the timer drops below zero, StopFlash restores opaque white, and the infinity
            // floor is turned off unless the player is currently walking on it.
            if (flashingLastTime < 0)
            {
                StopFlash();
                if (!control.WalkingOnAirFloor)
                {
                    GameManager.Instance.MainLevelControl.TriggerInfinityFloor(false);
                }
            }
        }

        anim.SetFloat("VelocityY", CachedRigidbody.velocity.y);
    }

    /// <summary>
    /// Returns Run by default, Slide only when sliding while grounded, and Jump or DoubleJump when
    /// a jump is applied. For example, move 1 with slide on gives 1 × 0.36 × 10 = 3.6 horizontal
    /// speed at default speed.
    /// </summary>
    public MoveTypes Move(float move, bool slide, bool jump)
    {
        var type = MoveTypes.Run;

        if (slide && grounded)
        {
            type = MoveTypes.Slide;
        }
        anim.SetBool("Slide", slide);
        //only control the player if grounded or airControl is turned on
        if (grounded || airControl)
        {
            // Reduce the speed if crouching by the crouchSpeed multiplier
            move = (slide ? move * crouchSpeed : move);

            // Move the character
            CachedRigidbody.velocity = new Vector2(move * maxSpeed, GetComponent<Rigidbody2D>().velocity.y);

            // If the input is moving the player right and the player is facing left...
            if (move > 0 && !facingRight)
            {
                // ... flip the player.
                Flip();
            }
            // Otherwise if the input is moving the player left and the player is facing right...
            else if (move < 0 && facingRight)
            {
                // ... flip the player.
                Flip();
            }
            // The Run animator parameter is set to true if the player is running.
            anim.SetBool("Run", move != 0);
        }
        // If the player should jump...
        if (grounded || !doubleJump)
        {
            // A jump is allowed when grounded or while the double jump is unused, and never while
            // springing. An airborne jump sets doubleJump, which blocks further jumps until
            // FixedUpdate sees ground again.
            if (jump && !m_isSpringing)
            {
                if (grounded)
                {
                    anim.SetTrigger("JumpTrigger");
                    type = MoveTypes.Jump;
                }
                else
                {
                    anim.SetTrigger("Jump2Trigger");
                    type = MoveTypes.DoubleJump;
                }



                // Add a vertical force to the player.
                if (grounded || !doubleJump)
                {
                    // Vertical velocity is zeroed before the force is added, so a mid-fall double
                    // jump gives the same lift as a jump from the ground.
                    CachedRigidbody.velocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x, 0);
                    CachedRigidbody.AddForce(new Vector2(0, jumpForce));
                    isSlidingDown = false;
                }
                               
                // when it's not grounded, it means that it's a double jump
                if (!grounded)
                {
                    doubleJump = true;
                }
            }
        }
        return type;
    }

    /// <summary>
    /// Mirrors the character by negating the local x scale, which flips every child sprite along
    /// with it.
    /// </summary>
    private void Flip()
    {
        // Switch the way the player is labelled as facing.
        facingRight = !facingRight;

        // Multiply the player's x local scale by -1.
        Vector3 theScale = transform.localScale;
        theScale.x *= -1;
        transform.localScale = theScale;
    }

    private bool m_isSpringing = false;
    public bool IsSpringing { get { return m_isSpringing; } }

    /// <summary>
    /// Only the locally owned, living character reacts. Collectables apply their effect, obstacles
    /// bump or damage unless invincible, and springs kill the character outside the tutorial.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (!control.IsMine)
        {
            return;
        }
        if (control.IsDead)
        {
            return;
        }

        if (other.tag == "Collectable")
        {
            Collectable collect = other.gameObject.GetComponent<Collectable>();
            collect.TriggerEffect(control);
        }
        else if (other.tag == "Obstacle")
        {
            if (Invincible)
            {
                return;
            }
            if (control)
            {
                control.Bumped(other.gameObject);
            }
            else
			{
				this.Damaged();
			}
        }
        else if (other.tag == "Spring" && control && control.IsMine)
        {
            if(!TutorialManager.Instance.IsInTutorial)
            {
                control.Dead(true);
            }
        }
    }

    /// <summary>
    /// Leaving a Floor-layer trigger while springing ends the spring state and makes the stand and
    /// slide colliders solid again.
    /// </summary>
    private void OnTriggerExit2D(Collider2D other)
    {
        if(m_isSpringing && other.gameObject.layer == LayerMask.NameToLayer("Floor"))
        {
            m_isSpringing = false;

            if (control.StandCollider)
                control.StandCollider.isTrigger = false;
            if (control.SlideCollider)
                control.SlideCollider.isTrigger = false;
        }
    }

    public enum MoveTypes
    {
        Run,
        Jump,
        DoubleJump,
        Slide,
    }

    // Animation

    public void GotMagnet()
    {
    }

    /// <summary>
    /// Boost and enlarge animations cancel any damage flash first, so the sprites return to full
    /// white.
    /// </summary>
    public void PlaySpeedBoost()
    {
        StopFlash();
        anim.SetBool("Sprint", true);
    }

    public void StopSpeedBoost()
    {
        anim.SetBool("Sprint", false);
    }

    public void PlayHighSpeedBoost()
    {
        StopFlash();
        anim.SetBool("HighSprint", true);
    }

    public void StopHighSpeedBoost()
    {
        anim.SetBool("HighSprint", false);
    }

    public void MagnetStart()
    {
        anim.SetBool("Magnet", true);
    }

    public void MagnetEnd()
    {
        anim.SetBool("Magnet", false);
    }

    public void EnlargeStart(float size)
    {
        StopFlash();
        anim.SetFloat("Size", size);
        anim.SetBool("Enlarge", true);
    }

    public void EnlargeEnd()
    {
        anim.SetBool("Enlarge", false);
    }

    public void IniAnimatorFromChild()
    {
        anim.IniAnimatorFromChild();
    }

    /// <summary>
    /// Gathers every sprite renderer under this object, including inactive ones, except those under
    /// the SkillMeterEffect child, so the flash alpha never touches effect sprites. The current
    /// colour is then reapplied. Awake calls this once; call it again when the child sprites
    /// change.
    /// </summary>
    public void IniSpriteRendererFromChild()
    {
        StopFlash();
        // renderer
        var renderer = new System.Collections.Generic.List<SpriteRenderer >(gameObject.GetComponentsInChildren<SpriteRenderer>(true));
        var effectParent = gameObject.GetComponentInChildren<SkillMeterEffect>(true);
        if (effectParent)
        {
            var effect = effectParent.GetComponentsInChildren<SpriteRenderer>(true);
            foreach (var spr in effect)
            {
                renderer.Remove(spr);
            }
        }
        m_renderer = renderer.ToArray();
        foreach (var spr in m_renderer)
        {
            spr.color = m_color;
        }
    }

    /// <summary>
    /// Starts a three-second flash, which also grants invincibility, unless the character is dead.
    /// The damage animation triggers in either case.
    /// </summary>
    public void Damaged()
    {
        if (!control.IsDead)
        {
            Flash(3);
        }
        anim.SetTrigger("DamageTrigger");
    }

    /// <summary>
    /// Keeps the longer of the remaining and requested times, so with 2 seconds left, Flash(1)
    /// leaves 2. The infinity floor is enabled on every call.
    /// </summary>
    public void Flash(float time)
    {
        flashingLastTime = Mathf.Max(flashingLastTime, time);
        GameManager.Instance.MainLevelControl.TriggerInfinityFloor(true);
    }

    public void StopFlash()
    {
        flashingLastTime = 0;
        SpriteColor = Color.white;
    }



    public void PlayDead()
    {
        StopFlash();
        anim.SetBool("Dead", true);
    }

    public void PetAttack(bool attack)
    {
        anim.SetBool("PetAttack", attack);
    }

    public void PlayRevive()
    {
        anim.SetBool("Dead", false);
        anim.SetTrigger("Revive");
    }

    public void DisableState(bool isDisable)
    {
        anim.SetBool("Disable", isDisable);
    }

    /// <summary>
    /// Drops through only when the platform last stood on sits above y = -3. It switches to the
    /// Characters layer and opens the six-step window in which FixedUpdate skips the platform
    /// check.
    /// </summary>
    public void GoDownPlatform()
    {
        if (currentGround)
        {
            if (currentGround.transform.position.y > -3)
            {
                gameObject.layer = LayerMask.NameToLayer("Characters");
                isSlidingDown = true;
            }
        }
    }

    /// <summary>
    /// Skipped when no animator group is present.
    /// </summary>
    public void AddAnimator(GameObject go)
    {
        if (anim)
        {
            anim.AddAnimator(go);
        }
    }

    public void RemoveAnimator(GameObject go)
    {
        if (anim)
        {
            anim.RemoveAnimator(go);
        }
    }
}
