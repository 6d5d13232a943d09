/*
 * Emits copies of EmitSource at frequency per second until Amount have been emitted. Each copy is
 * placed and aimed according to EmitShape. After that, each frame moves the copies by a simulated
 * velocity with gravity until their duration runs out. Per-copy state lives in _runningGO and
 * _runningGOInfo, two lists kept in step index by index. Every add and remove touches both lists.
 * Start picks the emit method, hides the template and starts playback. Copies come from the
 * collectables pool when it holds one, and are instantiated otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

public class EmiterSkillObject : SkillObject {

	/// <summary>
	/// Simulated motion state for one emitted copy, stored at the same index as that copy.
	/// </summary>
	public class GameObjectInfo
	{
		public Vector3 Position;
		public Quaternion Rotation;
		public Vector3 Velocity;
		public float Duration;
	}
	#region Emit Setting

	public EmitShapeTypes EmitShape = EmitShapeTypes.Cone;
	public bool EmitFromShell;
	public float size = 1;
	public Vector3 boxSize = new Vector3(1,1,1);
	public float angle = 30;
	public float gravityScale = 0.5f;
	
	public float speed = 5;
	public float duration = 2;
	public float minDuration = 1;
	public bool randomDuration;
	
	public GameObject EmitSource;

	public int Amount = 100;
	public float frequency = 10;
	public float StartDelay;

	public float Duration{
		// Each read draws a new random value when randomDuration is set, so CreateEmitSource reads
		// it once per copy.
		get{return  randomDuration ? Random.Range(minDuration,duration) : duration;}
	}

	public float deltaTime{
		get{return Time.deltaTime;}
	}
	#endregion

	int amountCounter;
	float frequencyCounter;
	private GameObjectInstance src_inst;
	/// <summary>
	/// Static counter shared by every emitter, so Guids get distinct numbers across all of them.
	/// </summary>
	protected static int gameObjectID = 0;

	List<GameObject> _runningGO = new List<GameObject>();
	List<GameObjectInfo> _runningGOInfo = new List<GameObjectInfo>();

	protected override void Start ()
	{
		base.Start ();

		InitEmitAction();

		if(EmitSource){
			src_inst = EmitSource.GetComponent<GameObjectInstance>();
			if(!src_inst)src_inst = EmitSource.AddComponent<GameObjectInstance>();
			src_inst.ID = src_inst.name;
			// The template itself is hidden; only the emitted copies are activated.
			EmitSource.SetActive(false);
		}
		// Plays for as long as emitting takes. Amount 100 at frequency 10 gives 9.9 s from first
		// to last emission, plus StartDelay.
		StartPlay((Amount - 1)/frequency + StartDelay);
	}

	protected override void Update ()
	{
		base.Update ();
		UpdateRunningInfo();
		UpdateRunningGO();

		if(amountCounter < Amount){
			
			// Accumulates fractional emissions. At frequency 10 and deltaTime 0.25 the counter
			// gains 2.5, so two copies are emitted and 0.5 carries over.
			frequencyCounter += deltaTime * frequency;
			while(frequencyCounter >= 1){
				EmitAction();
				amountCounter++;
				frequencyCounter-=1;
			}
		}
	}

	/// <summary>
	/// Resets the count and stops tracking running copies. The copies themselves stay active.
	/// </summary>
	public override void StartPlay (float time,bool includeChild)
	{
		base.StartPlay (time,includeChild);
		amountCounter = 0;
		_runningGO.Clear();
		_runningGOInfo.Clear();
	}

	void UpdateRunningInfo(){
		for(int i = 0;i < _runningGOInfo.Count;i++){
			// Takes a full step when the remaining duration covers the frame. Otherwise it steps
			// only the remaining time and drives Duration negative. Example: 0.01 left with
			// deltaTime 0.02 moves 0.01 s worth and leaves -0.01.
			if(_runningGOInfo[i].Duration >= deltaTime){
				_runningGOInfo[i].Position += _runningGOInfo[i].Velocity * deltaTime;
				_runningGOInfo[i].Velocity += Physics.gravity * gravityScale * deltaTime;
				_runningGOInfo[i].Duration -= deltaTime;
			}
			else if(_runningGOInfo[i].Duration > 0)
			{
				_runningGOInfo[i].Position += _runningGOInfo[i].Velocity * _runningGOInfo[i].Duration;
				_runningGOInfo[i].Velocity += Physics.gravity * gravityScale * _runningGOInfo[i].Duration;
				_runningGOInfo[i].Duration -= deltaTime;
			}
		}
	}

	void UpdateRunningGO(){
		for(int i = 0;i < _runningGO.Count;){
			if(_runningGO[i]){
				// Moves the copy with Translate, whose default is local space. The Position field
				// is applied only at spawn.
				_runningGO[i].transform.Translate(_runningGOInfo[i].Velocity * deltaTime);
				// Drops copies that were deactivated elsewhere or whose duration has gone
				// negative. continue keeps i on the element that shifted into place.
				if( !_runningGO[i].activeInHierarchy || _runningGOInfo[i].Duration < 0){
                    _runningGO.RemoveAt(i);
                    _runningGOInfo.RemoveAt(i); 
                   	continue;
				}
			}
			else{
                // A destroyed copy compares as null and is dropped from both lists.
                _runningGO.RemoveAt(i);
                _runningGOInfo.RemoveAt(i);
                continue;
			}
			i++;
		}
	}

	void OnDisable ()
	{
        
	}

	public void OnValidate(){
		angle = Mathf.Clamp(angle,0,90);
		size = Mathf.Max(0,size);
		StartDelay = Mathf.Max(0,StartDelay);
		duration = Mathf.Max(0,duration);
		minDuration = Mathf.Max(0,minDuration);
	}

	/// <summary>
	/// Any shape without its own case falls back to SimpleEmit.
	/// </summary>
	private void InitEmitAction(){
		switch(EmitShape){
			case EmitShapeTypes.Cone:EmitAction = ConeEmit;break;
			case EmitShapeTypes.SemiSphere:EmitAction = SemiSphereEmit;break;
			case EmitShapeTypes.Sphere:EmitAction = SphereEmit;break;
			case EmitShapeTypes.Box:EmitAction = BoxEmit;break;
			case EmitShapeTypes.Circle:EmitAction = CircleEmit;break;
			default:EmitAction = SimpleEmit;break;
		}
	}

	public override void StartPlay (float time)
	{
		base.StartPlay (time);
		amountCounter = 0;
		// Delays the first emission. StartDelay 0.5 at frequency 10 gives -4, so 0.5 s of
		// accumulation is needed to reach 1. With no delay, the next Update emits at once.
		frequencyCounter = 1 - StartDelay * frequency;
		// Resolves the shape again, so an EmitShape change applies on replay.
		InitEmitAction();
	}

    [ContextMenu("Run")]
	private void StartPlaye(){
		StartPlay((Amount - 1)/frequency + StartDelay);
	}

	System.Action EmitAction;

	/// <summary>
	/// Keeps the defaults from CreateEmitSource: start at the emitter and move along transform.up
	/// at speed.
	/// </summary>
	private void SimpleEmit(){
		int index = CreateEmitSource();
		if(index < 0)return;
		
		if(_runningGO[index]){
			_runningGO[index].SetActive(true);
			_runningGO[index].transform.position = _runningGOInfo[index].Position;
			if(_runningGO[index].GetComponent<Rigidbody2D>()){
				_runningGO[index].GetComponent<Rigidbody2D>().AddForce(transform.up * speed,ForceMode2D.Impulse);
			}
		}
	}

	Matrix4x4 opretorM44 = new Matrix4x4();
	private void ConeEmit(){
		int index = CreateEmitSource();
		if(index < 0)return;
		// Tilts up by angle (fixed on the shell, random otherwise) and adds a random yaw, giving a
		// unit direction inside the cone. The 0.01 minimum keeps its horizontal part nonzero, so
		// the normalize below cannot return zero.
		opretorM44.SetTRS(Vector3.zero,
		                  Quaternion.Euler(EmitFromShell ? Mathf.Max(0.01f,angle) : Random.Range(0.01f,angle),
		                                   Random.Range(0,360),
		                                   0),
		                  Vector3.one);
		_runningGOInfo[index].Velocity = opretorM44.MultiplyPoint(Vector3.up);
		// The start point lies on a disc of radius size, in the same horizontal direction as the
		// velocity.
		_runningGOInfo[index].Position =  new Vector3(_runningGOInfo[index].Velocity.x,0,_runningGOInfo[index].Velocity.z).normalized * (EmitFromShell ? size : Random.Range(0,size));
		_runningGOInfo[index].Velocity = transform.TransformDirection(_runningGOInfo[index].Velocity) * speed;
		_runningGOInfo[index].Position = transform.TransformPoint(_runningGOInfo[index].Position);

		if(_runningGO[index]){
			_runningGO[index].SetActive(true);
			_runningGO[index].transform.position = _runningGOInfo[index].Position;
			if(_runningGO[index].GetComponent<Rigidbody2D>()){
				_runningGO[index].GetComponent<Rigidbody2D>().AddForce(transform.up * speed,ForceMode2D.Impulse);
			}
		}
	}

	private void SphereEmit(){
		int index = CreateEmitSource();
		if(index < 0)return;

		// The direction is uniform over the sphere, so it is not transformed into the emitter's
		// frame. Without EmitFromShell, copies start at the emitter's centre.
		_runningGOInfo[index].Velocity = Random.onUnitSphere.normalized;
		if(EmitFromShell)_runningGOInfo[index].Position += _runningGOInfo[index].Velocity * size;
		_runningGOInfo[index].Velocity *= speed;


		if(_runningGO[index]){
			_runningGO[index].SetActive(true);
			_runningGO[index].transform.position = _runningGOInfo[index].Position;
			if(_runningGO[index].GetComponent<Rigidbody2D>()){
				_runningGO[index].GetComponent<Rigidbody2D>().AddForce(transform.up * speed,ForceMode2D.Impulse);
			}
		}
	}

	private void SemiSphereEmit(){
		int index = CreateEmitSource();
		if(index < 0)return;
		
		_runningGOInfo[index].Velocity = Random.onUnitSphere.normalized;
		// Forces local upward directions before the transform, giving the upper hemisphere.
		_runningGOInfo[index].Velocity.y = Mathf.Abs(_runningGOInfo[index].Velocity.y);
		_runningGOInfo[index].Velocity = transform.TransformDirection(_runningGOInfo[index].Velocity);
		if(EmitFromShell)_runningGOInfo[index].Position += _runningGOInfo[index].Velocity * size;
		_runningGOInfo[index].Velocity  *= speed;
		


		if(_runningGO[index]){
			_runningGO[index].SetActive(true);
			_runningGO[index].transform.position = _runningGOInfo[index].Position;
			if(_runningGO[index].GetComponent<Rigidbody2D>()){
				_runningGO[index].GetComponent<Rigidbody2D>().AddForce(transform.up * speed,ForceMode2D.Impulse);
			}
		}
	}

	private void BoxEmit(){
		int index = CreateEmitSource();
		if(index < 0)return;

		// Picks a point inside a box centred on the emitter. Velocity keeps the default
		// transform.up * speed.
		_runningGOInfo[index].Position.x = Random.Range(-0.5f,0.5f) * boxSize.x;
		_runningGOInfo[index].Position.y = Random.Range(-0.5f,0.5f) * boxSize.y;
		_runningGOInfo[index].Position.z = Random.Range(-0.5f,0.5f) * boxSize.z;
		if(EmitFromShell){
			int axis = Random.Range(0,3);
			// On the shell, one random axis is snapped to the face at ±half of that axis's size.
			_runningGOInfo[index].Position[axis] = Mathf.Sign(Random.Range(-1f,1)) * 0.5f * boxSize[axis];
		}
		_runningGOInfo[index].Position = transform.TransformPoint(_runningGOInfo[index].Position);

		if(_runningGO[index]){
			_runningGO[index].SetActive(true);
			_runningGO[index].transform.position = _runningGOInfo[index].Position;
			if(_runningGO[index].GetComponent<Rigidbody2D>()){
				_runningGO[index].GetComponent<Rigidbody2D>().AddForce(transform.up * speed,ForceMode2D.Impulse);
			}
		}
	}

	private void CircleEmit(){
		int index = CreateEmitSource();
		if(index < 0)return;

		// Flattens the direction to the XY plane before normalizing. It is not transformed into
		// the emitter's frame.
		_runningGOInfo[index].Velocity = Random.onUnitSphere;
		_runningGOInfo[index].Velocity.z = 0;
		_runningGOInfo[index].Velocity.Normalize();
		if(EmitFromShell)_runningGOInfo[index].Position += _runningGOInfo[index].Velocity * size;
		_runningGOInfo[index].Velocity  *= speed;
		

		if(_runningGO[index]){
			_runningGO[index].SetActive(true);
			_runningGO[index].transform.position = _runningGOInfo[index].Position;
			if(_runningGO[index].GetComponent<Rigidbody2D>()){
				_runningGO[index].GetComponent<Rigidbody2D>().AddForce(transform.up * speed,ForceMode2D.Impulse);
			}
		}
	}

	#region Create Emit Source

	/// <summary>
	/// Registers a new copy with default info and returns Count - 1. That is -1 without an
	/// EmitSource, and also when nothing has been tracked yet.
	/// </summary>
	private int CreateEmitSource(){

		if(EmitSource){

			GameObject emitGO = null;

			emitGO = GetEmitSource();

			if(emitGO && !_runningGO.Contains(emitGO)){

				_runningGO.Add(emitGO);

				var info = new GameObjectInfo();
				info.Duration = Duration;
				info.Velocity = transform.up * speed;
				info.Position = transform.position;
				info.Rotation = Quaternion.identity;
				
				_runningGOInfo.Add(info);
			}			

			return _runningGOInfo.Count - 1;
		}
		return -1;
	}

	/// <summary>
	/// Instantiates a copy when there is no pool manager or it has no instance under the source's
	/// name, and adds AutoInvisibleRecycle to the copy's first renderer. Otherwise it spawns from
	/// the pool at the emitter. Outside play mode it returns null.
	/// </summary>
	GameObject GetEmitSource(){
		if(EmitSource && Application.isPlaying){
            if (!GameObjectPoolManager<CollectablesManager>.Instance || !GameObjectPoolManager<CollectablesManager>.Instance.HasGameObjectInstance(EmitSource.name))
            {
				var go = GameObject.Instantiate(EmitSource) as GameObject;

				var inst = go.GetComponent<GameObjectInstance>();
				if(!inst){
                    go.AddComponent<GameObjectInstance>().ID = EmitSource.name;
                    go.AddComponent<GameObjectInstance>().Guid = EmitSource.name + (gameObjectID++);
				}else{
					inst.ID = EmitSource.name;
                    inst.Guid = EmitSource.name + (gameObjectID++);
				}

				var r = go.GetComponentInChildren<Renderer>(true);
				if(r){
					var Autorecycle =r.gameObject.AddComponent<AutoInvisibleRecycle>();
					Autorecycle.target = go;
					Autorecycle.recycleTargetType = AutoInvisibleRecycle.RecycleTargetTypes.AssignTarget;
				}

				return go;
			}
			return GameObjectPoolManager<CollectablesManager>.Instance.SpawnGameObject(EmitSource.name,transform.position);
		}
		return null;
	}
	#endregion
}
