/*
 * Scene component that owns an Aura for its carried skill. Its trigger colliders add players to
 * the aura and remove them again. Every frame, Update runs updateAction. That always includes
 * UpdateAura, which drops players beyond the collider's extent and ticks the aura. When
 * DropToFloor is set, it also includes DropAction, which lets the object fall onto the floor below
 * it.
 */
using UnityEngine;

public class AuraGenerator : SkillCarrier
{
	public int SkillID;
	
	private Aura aura;
    public override Skill CarrySkill
    {
        get { return base.CarrySkill; }
        // Returns early when the same skill is assigned again, so the existing Aura and its player
        // list are kept.
        set { if(aura != null && aura.EffectSkill == value)return;aura = new Aura(value); base.CarrySkill = value; }
    }

	public bool DropToFloor;
	public float IniYVelocity;
	private float YVelocity;
	public float GravityFactor = 1;
	public LayerMask FloorLayer;
	private System.Action updateAction;

    void Awake()
    {
        updateAction = UpdateAura;
    }

	private Vector3 floorPos;
	/// <summary>
	/// Squared distance beyond which a tracked player is pruned. It stays unlimited when there is
	/// no collider.
	/// </summary>
	float maxDistanceSqr = float.MaxValue;
	void Start(){
		if(GetComponent<Collider>()){
			GetComponent<Collider>().isTrigger = true;
			// A collider with extents (1,2,0) gives 5, so players farther than about 2.24 units
			// are removed.
			maxDistanceSqr = GetComponent<Collider>().bounds.extents.sqrMagnitude;
		}
		if(GetComponent<Collider2D>()){
			GetComponent<Collider2D>().isTrigger = true;
			// Runs after the 3D check, so a Collider2D takes precedence when both colliders exist.
			maxDistanceSqr = GetComponent<Collider2D>().bounds.extents.sqrMagnitude;
		}
		if(SkillID != 0)CarrySkill = new Skill((ushort)SkillID);
	}

	void OnEnable(){
		// Removes DropAction first, so enabling the object again never subscribes it twice.
		updateAction -= DropAction;
		if(DropToFloor){
			var r2 = Physics2D.Linecast(transform.position,transform.position + Vector3.down * 50,FloorLayer);
			var pos = transform.position.y;
			if(GetComponent<Collider2D>()){
				pos = GetComponent<Collider2D>().bounds.min.y;
			}
			// Offsets the object so the bottom of its collider lands on the hit point. Example:
			// y=5, bounds.min.y=4, hit at y=0 gives a floorPos y of 1.
			if(r2.collider != null)floorPos = transform.position + Vector3.down * (pos - r2.point.y);
			else floorPos = transform.position;
				
			YVelocity = IniYVelocity;
			updateAction += DropAction;
		}
	}


	void Update(){
		updateAction();
	}

    void UpdateAura()
    {
        if (aura != null)
        {
            aura.RemovePlayer(CheckPlayerDistance);
            aura.Update();
        }
    }

	void DropAction(){
		YVelocity += Physics2D.gravity.y * GravityFactor * Time.deltaTime;
		// Gravity pushes YVelocity negative, so -YVelocity is a forward step. A positive
		// IniYVelocity moves the object away from the floor at first. MoveTowards lands exactly on
		// floorPos, which lets the equality check below end the drop.
		transform.position = Vector3.MoveTowards(transform.position,floorPos,-YVelocity * Time.deltaTime);
		
		if(transform.position == floorPos)updateAction -= DropAction;
	}

	void OnTriggerEnter2D(Collider2D other)
	{
        if (aura != null && other)aura.AddPlayer(other.GetComponent<PlayerControl>());
	}

	void OnTriggerExit2D(Collider2D other)
	{
        if (aura != null && other)aura.RemovePlayer(other.GetComponent<PlayerControl>());
	}

	#region Editor

	void OnValidate(){
		GravityFactor = Mathf.Max(0.01f,GravityFactor);
	}

    void Reset()
    {
        // Defaults the mask to the layer named "Floor" when the component is reset.
        FloorLayer = 1 << LayerMask.NameToLayer("Floor");
    }
	#endregion
	
	/// <summary>
	/// Used as the prune predicate: it returns true when the player is outside maxDistanceSqr.
	/// </summary>
	bool CheckPlayerDistance(PlayerControl pc){
		return (pc.transform.position - transform.position).sqrMagnitude > maxDistanceSqr;
	}
}
