/*
 * Moves a skill-carrying object from a start point toward a fixed position or a tracked
 * GameObject, along a straight line, a quadratic Bezier curve or a gravity parabola, and reports
 * hits to players. StartMove resets its state, places the object and re-assigns MoveType, so the
 * per-frame delegate and curve points are rebuilt from the new start and target. LateUpdate then
 * runs that delegate, turns the object to face its motion, and ends it when its lifetime expires
 * or a traced target disappears. Reaching the end of the path only disables the component, while
 * hits and timeouts call Finished, which invokes the callback given to StartMove. Enabled
 * instances are kept in a shared static list that OnEnable and OnDisable maintain.
 */
using UnityEngine;
using System.Collections.Generic;


public class Projectile : SkillCarrier
{
	//載體移動類型 (不轉、線性、貝茲、拋物線)
	[SerializeField]
	private MoveTypes _moveType = MoveTypes.Linear;

	//載體移動速度參考座標系
	public Space MoveSpace = Space.Self;

	//載體的類型
	public HitTypes ProjectileType = HitTypes.Normal;
	public InterActiveTypes InterActiveType = InterActiveTypes.Player;
	
	//載體的持續時間類型 (用行進速度或演出時間, 來控制時間)
	public DurationTypes DurationType = DurationTypes.Speed;
	//載體的生命周期
	public float LifeTime = float.PositiveInfinity;
	/// <summary>
	/// Absolute Time.time at which LateUpdate finishes the projectile; the default infinite
	/// LifeTime makes this infinite too, so it never expires.
	/// </summary>
	private float deadTime;

	//持續時間(行進時間)
	public float duration;
	/// <summary>
	/// Elapsed seconds in Time mode, or the curve parameter from 0 to 1 in Bezier Speed mode;
	/// StartMove resets it to 0.
	/// </summary>
	private float counter;
	
	//移動速度
	public float moveSpeed;
	//是否自動面向移動方向
	public bool FaceMoveDirection = true;
	//自訂標記
	public int intTag;

	//Callback
	private System.Action<Projectile> finishedCallBack = null;

	public GameObject Target = null;
	private Vector3 startPos = Vector3.zero;
	private Vector3 _targetPos = Vector3.zero;

	//是否開啟2D貝茲運算
	public bool _2DBezier = false;
	//貝茲最高程度
	public float BezierRandomSize = 5;
	//是否要自動設置最高程度
	public bool AutoBezierRandomSize = true;

	//爆炸範圍 (0表示沒有)
	public float ExplodeRange = 0;
	//擊中的最大數量 (若爆炸範圍內有太多, 會使偵測範圍不足)
	public int ExplodeHitCount = 5;

	//Getter Setter
	public override Skill CarrySkill
	{
		get { return base.CarrySkill; }
		set
		{
			base.CarrySkill = value;
			if (value != null)
			{
				// A negative range from the skill is clamped to 0, which means no explosion.
				ExplodeRange = Mathf.Max(0, value.GetExplodeRange());
			}
		}
	}

	#region 拋物線相關

	//初始速度
	public float IniYVelocity;
	//重力影響
	public float GravityFactor = 1;
	private float YVelocity;
	//最低的高度
	public float ParabolaMinY = -10;

	#endregion

	public MoveTypes MoveType
	{
		get { return _moveType; }
		// Any assignment, even of the same value, rebuilds updateAction, and for Bezier it draws a
		// new random control point; StartMove relies on this. With Fixed the delegate is null, so
		// LateUpdate moves nothing.
		set
		{
			_moveType = value;
			switch (_moveType)
			{
				case MoveTypes.Fixed: //直/瞬移到目標
					updateAction = null;
					break;
				case MoveTypes.Linear: //直線移動
					updateAction = LinearMove;
					break;
				case MoveTypes.Bezier: //2D貝茲曲線
					updateAction = BezierMove;
					BezierPoints = new Vector3[3];
					BezierPoints[0] = startPos;
					BezierPoints[2] = TargetPosition;
					if (AutoBezierRandomSize)
					{
						// Example: start (0,0,0) and target (4,0,0) give a spread of 6.
						BezierRandomSize = Vector3.Distance(startPos, TargetPosition)*1.5f;
					}

					if (_2DBezier)
					{
						// The control point blends a random point near the start with one near the
						// target at a random fraction; the 2D variant gives no z offset because
						// insideUnitCircle is a Vector2.
						BezierPoints[1] = Vector3.Lerp(startPos + (Vector3) Random.insideUnitCircle*BezierRandomSize,
						                               TargetPosition +
						                               (Vector3) Random.insideUnitCircle*BezierRandomSize, Random.value);
					}
					else
					{
						BezierPoints[1] = Vector3.Lerp(startPos + Random.insideUnitSphere*BezierRandomSize,
						                               TargetPosition + Random.insideUnitSphere*BezierRandomSize,
						                               Random.value);
					}
					break;
				case MoveTypes.Parabola:
					// Each launch restarts the arc from the initial vertical speed.
					YVelocity = IniYVelocity;
					updateAction = ParabolaMove;
					break;
				default:
					break;
			}
		}
	}

	/// <summary>
	/// Reads and writes in the chosen space, so all movement math shares a space with startPos and
	/// _targetPos.
	/// </summary>
	private Vector3 Position
	{
		get
		{
			if (MoveSpace == Space.World)
			{
				return transform.position;
			}
			else
			{
				return transform.localPosition;
			}
		}
		set
		{
			if (MoveSpace == Space.World)
			{
				transform.position = value;
			}
			else
			{
				transform.localPosition = value;
			}
		}
	}

	private Vector3 TargetPosition
	{
		get
		{
			// The live target position is used only while tracing and while the target exists;
			// otherwise the snapshot taken in StartMove is used. In Self space the target is
			// converted into the parent's local space, or used as is when there is no parent.
			if (Trace && Target)
			{
				if (MoveSpace == Space.World)
				{
					return Target.transform.position;
				}
				else
				{
					return transform.parent ? transform.parent.InverseTransformPoint(Target.transform.position) : Target.transform.position;
				}
			}
			else
			{
				return _targetPos;
			}
		}
	}

	/// <summary>
	/// Gives the origin for the contact linecast and the explosion cast.
	/// </summary>
	public Vector3 ObjectCenter
	{
		get
		{
			if (GetComponent<Collider2D>())
			{
				return GetComponent<Collider2D>().bounds.center;
			}
			return transform.position;
		}
	}

	private bool Trace = false;

	protected virtual void Start()
	{
		if (GetComponent<Collider>())
		{
			GetComponent<Collider>().isTrigger = true;
		}
		if (GetComponent<Collider2D>())
		{
			GetComponent<Collider2D>().isTrigger = true;
		}

		// The buffer is sized once here, so every cast returns at most ExplodeHitCount results,
		// and later changes to that count have no effect.
		hit = new RaycastHit2D[ExplodeHitCount];
	}

	private void OnEnable()
	{
		if (enabledList == null)
		{
			enabledList = new List<Projectile>();
		}
		enabledList.Add(this);
		// StartMove reactivates the object and sets enabled, so each launch passes through here
		// and restarts the lifetime.
		deadTime = Time.time + LifeTime;
	}

	private void OnDisable()
	{
		if (enabledList != null) enabledList.Remove(this);
	}

	protected System.Action updateAction;

	private void LateUpdate()
	{
		if (updateAction != null)
		{
			if (FaceMoveDirection)
			{
				// The position is taken before moving so the facing follows this frame's
				// displacement along the object's x axis.
				Vector3 nowPos = Position;
				updateAction.Invoke();
				transform.right = (Position - nowPos).normalized;
			}
			else
			{
				updateAction.Invoke();
			}
		}

		if (Time.time > deadTime)
		{
			Finished();
		}

		if (Trace)
		{
			if (!Target)
			{
				Finished();
			}
		}
	}

	/// <summary>
	/// Re-applies the MoveType setter when the value is edited in the editor, and keeps
	/// GravityFactor at or above 0.01.
	/// </summary>
	private void OnValidate()
	{
		//修改Prefub屬性給物件用
		MoveType = _moveType;
		ExplodeRange = Mathf.Max(0, ExplodeRange);
		GravityFactor = Mathf.Max(0.01f, GravityFactor);
	}

	#region CreationTime
	private float m_createTime;
	public void SetCreationTime(float createtime)
	{
		m_createTime = createtime;
	}
	#endregion

	public static List<Projectile> enabledList;

	/// <summary>
	/// The target's position is stored now, so a fixed destination remains if tracing is off.
	/// </summary>
	public void StartMove(Vector3 startPosition, GameObject target, bool trace, System.Action<Projectile> callBack = null)
	{
		Trace = trace;
		Target = target;
		if (Target)
		{
			if (MoveSpace == Space.World)
			{
				_targetPos = Target.transform.position;
			}
			else
			{
				_targetPos = transform.parent ? transform.parent.InverseTransformPoint(Target.transform.position) : Target.transform.position;
			}
		}
		StartMove(startPosition, callBack);
	}

	/// <summary>
	/// Clears Target so TargetPosition returns the given point.
	/// </summary>
	public void StartMove(Vector3 startPosition, Vector3 target, System.Action<Projectile> callBack = null)
	{
		Target = null;
		_targetPos = target;
		StartMove(startPosition, callBack);
	}

	/// <summary>
	/// startPos must be set before MoveType is re-assigned, because the Bezier setup reads it; the
	/// start position is written while the object is inactive, and the flags are reset so hits are
	/// processed again.
	/// </summary>
	protected virtual void StartMove(Vector3 startPosition, System.Action<Projectile> callBack = null)
	{
		startPos = startPosition;
		gameObject.SetActive(false);
		Position = startPosition;
		gameObject.SetActive(true);
		MoveType = MoveType;

		finishedCallBack = callBack;
		enabled = true;
		counter = 0;
		isFinish = false;
		isMoveEnd = false;

		if (GetComponent<ParticleSystem>())
		{
			GetComponent<ParticleSystem>().Play();
			GetComponent<ParticleSystem>().enableEmission = true;
		}

		if (GetComponent<Renderer>())
		{
			GetComponent<Renderer>().enabled = true;
		}
	}

	/// <summary>
	/// 當前角度不轉向移動方向
	/// end = target
	/// </summary>
	private void LinearMove()
	{
		// In Speed mode MoveTowards lands exactly on the target, so the equality test ends the
		// move. In Time mode, with duration 2, after 0.5 s the object sits at 25% of the way.
		switch (DurationType)
		{
			case DurationTypes.Speed:
				Position = Vector3.MoveTowards(Position, TargetPosition, Time.deltaTime*moveSpeed);
				if (Position == TargetPosition)
				{
					StopMove();
				}
				break;
			case DurationTypes.Time:
				counter += Time.deltaTime;
				Position = Vector3.Lerp(startPos, TargetPosition, Mathf.Clamp01(counter/duration));
				if (counter > duration)
				{
					StopMove();
				}
				break;
                case DurationTypes.SpeedSynced:
                    // Position comes from the shared clock minus the time given to
                    // SetCreationTime, not from frame deltas; for example, speed 10 and 0.3 s
                    // elapsed give 3 units along the start-to-target direction.
                    float time = MultiplayerManager.Time - m_createTime;
                    Position = startPos + (TargetPosition - startPos).normalized * time * moveSpeed;
                    //如果超過終點則強迫校正(若不校正, 會造成體感距離相差遠)
                    if (((Position - startPos).sqrMagnitude) > ((TargetPosition - startPos).sqrMagnitude))
                    {
                        Position = TargetPosition;
                    }
                    // While tracing, the object stays clamped at the moving target instead of
                    // stopping.
                    if (!Trace && Vector3.Distance(Position, TargetPosition) < 0.001f) { StopMove(); } //移動到末端就強迫停止
                    break;
		}
	}

	private Vector3[] BezierPoints;

	/// <summary>
	/// 由start, end, target三點組成2D貝茲曲線, 並沿該曲線移動
	/// end = Random from start~target
	/// </summary>
	private void BezierMove()
	{
		if (Trace)
		{
			//設定貝茲曲線的錨點為物件的座標
			BezierPoints[2] = TargetPosition;
		}
		switch (DurationType)
		{
			case DurationTypes.Speed:
			{
				// Approximates arc length: the chord to a sample 0.01 further along the curve sets
				// how fast the parameter advances. Example: chord 0.5, speed 10, delta 0.02 gives
				// a step of 0.01*10*0.02/0.5 = 0.004.
				float offset = 0.01f;
				Vector3 point = HelpMathTool.GetBezierPoint(BezierPoints, Mathf.Clamp01(counter + offset));
				float dist = Vector3.Distance(Position, point);
				counter += offset*moveSpeed*Time.deltaTime/dist;
				Position = HelpMathTool.GetBezierPoint(BezierPoints, Mathf.Clamp01(counter));
				if (counter >= 1)
				{
					StopMove();
				}
				break;
			}
			case DurationTypes.Time:
				counter += Time.deltaTime;
				Position = HelpMathTool.GetBezierPoint(BezierPoints, Mathf.Clamp01(counter/duration));
				if (counter > duration)
				{
					StopMove();
				}
				break;
		}
	}

	/// <summary>
	/// 拋物線(只有x速度)
	/// </summary>
	private void ParabolaMove()
	{
		// Horizontal speed is constant along x; vertical speed is integrated with 2D gravity
		// scaled by GravityFactor.
		Position += new Vector3(moveSpeed, YVelocity)*Time.deltaTime;
		YVelocity += Physics2D.gravity.y*GravityFactor*Time.deltaTime;
		if (Position.y < ParabolaMinY)
		{
			StopMove();
		}
	}

	/// <summary>
	/// Hides the visuals and halts updates without setting isFinish or invoking the callback.
	/// </summary>
	public void Stop()
	{
		enabled = false;
		if (GetComponent<ParticleSystem>())
		{
			GetComponent<ParticleSystem>().Stop();
			GetComponent<ParticleSystem>().enableEmission = false;
		}

		if (GetComponent<Renderer>())
		{
			GetComponent<Renderer>().enabled = false;
		}
	}

	public void ResetTarget(GameObject newTarget)
	{
		Target = newTarget;
	}

	#region test

	[ContextMenu("Test1")]
	void Test1()
	{
		StartMove(Vector3.up, null);
	}

	void Test2(Projectile projectileData)
	{
		Test1();
	}

	/// <summary>
	/// Shows the start-to-target line, the explosion radius, and a preview of the parabola in 0.1 s
	/// steps, capped at 50 segments.
	/// </summary>
	void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawLine(startPos, TargetPosition);

		Gizmos.color = Color.red;
		if (ExplodeRange > 0)
		{
			Gizmos.DrawWireSphere(GetComponent<Collider2D>().bounds.center, ExplodeRange);
		}

		if (MoveType == MoveTypes.Parabola)
		{
			Gizmos.color = Color.blue;
			var start = transform.position;
			var end = transform.position;
			float offset = 0.1f;
			int count = 0;
			float yVelocity = IniYVelocity;
			while (start.y > ParabolaMinY && count < 50)
			{
				end = start + new Vector3(moveSpeed, yVelocity)*offset;
				Gizmos.DrawLine(start, end);

				start = end;
				yVelocity += Physics2D.gravity.y*GravityFactor*offset;
				count++;
			}
		}
	}

	#endregion

	#region Collider

	private bool isFinish = false;
	private bool isMoveEnd = false;

	private RaycastHit2D[] hit;

	void OnTriggerEnter2D(Collider2D other)
	{
		if (isFinish) return;

		// The linecast is limited to the other object's layer to find the contact point, and falls
		// back to this object's position.
		int layerMask = 1 << other.gameObject.layer;
		Vector3 point;
		if (Physics2D.LinecastNonAlloc(ObjectCenter, other.transform.position, hit, layerMask) > 0)
		{
			point = hit[0].point;
		}
		else
		{
			point = transform.position;
		}

		Hit(other.gameObject, point);
	}


	/// <summary>
	/// Only a player owned locally (IsMine) who is not the caster is hit; a player who fails this
	/// test is ignored and the projectile keeps going. A non-player ends the projectile only for
	/// Normal type with EveryThing interaction.
	/// </summary>
	public void Hit(GameObject gameObject, Vector3 point)
	{
		#region 物件碰撞

		var player = gameObject.GetComponent<PlayerControl>();
		if (player)
		{
			//玩家有不同類型, 且不是自己擁有
			if (CarrySkill != null && player.IsMine && player != CarrySkill.Caster)
			{
				player.HitBySkillCarrier(this);
				//範圍型: 擊中&爆炸範圍內的玩家, 不再重複偵測物件
				if (ExplodeRange > 0)
				{
					// A zero-direction circle cast acts as an overlap test, limited by the buffer
					// size; the directly hit object is skipped so it is not hit twice.
					int num = Physics2D.CircleCastNonAlloc(ObjectCenter, ExplodeRange, Vector2.zero, hit);
					for (int i = 0; i < num; i++)
					{
						if (hit[i].transform.gameObject == gameObject)
						{
							continue;
						}
						player = hit[i].transform.GetComponent<PlayerControl>();
						if (player && player != CarrySkill.Caster)
						{
							player.HitBySkillCarrier(this);
						}
					}
				}

				Finished();
			}
			return;
		}

		//一般狀態下, 碰到任何物件皆算有效
		if (ProjectileType == HitTypes.Normal && InterActiveType == InterActiveTypes.EveryThing)
		{
			Finished();
			return;
		}

		#endregion
	}

	/// <summary>
	/// 停止移動
	/// </summary>
	private void StopMove()
	{
		// Reaching the end of the path does not set isFinish, so triggers can still call Hit and
		// Finished afterwards.
		isMoveEnd = true;
		enabled = false;
	}

	/// <summary>
	/// 結束, 同時釋放資源
	/// </summary>
	public void Finished()
	{
		// isFinish makes later trigger entries return at once; the callback receives this
		// projectile.
		enabled = false;
		isFinish = true;
		if (finishedCallBack != null)
		{
			finishedCallBack.Invoke(this);
		}
	}

	#endregion
}
