/*
 * Serves as a generic base for per-type object pools. A subclass T supplies managerName and
 * prefabPath, and Awake publishes the instance as the static Instance. Start attaches an inactive
 * GameObjectPool child unless a subclass already set one. SpawnGameObject reuses a pooled instance
 * by name or instantiates the prefab found at prefabPath/name through ResourceCenter, then places
 * it and registers it by its GameObjectInstance Guid in GameObjectsInScene. Recycling runs the
 * BeforeRecycle hook, returns the object to the pool and unregisters it;
 * RecycleAllGameObjectsInScene does this for every tracked object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 遊戲物件池管理員。
/// </summary>
/// <typeparam name="T">用來初始化新的管理物件的 Class。</typeparam>
public class GameObjectPoolManager<T> : MonoBehaviour where T: GameObjectPoolManager<T> {

	/// <summary>
	/// 用來初始化新的物件。
	/// </summary>
	protected GameObjectPool m_Pool;


	private static T m_instance;

	/// <summary>
	/// 自身物件。
	/// </summary>
	/// <value>The instance.</value>
	public static T Instance { 
		get {
			return m_instance;
		}
	}

	protected bool HasInit = false;
	protected string managerName = "Defalut";
	protected string prefabPath = string.Empty;

	protected Dictionary<string, GameObject> GameObjectsInScene = new Dictionary<string, GameObject>();


	/// <summary>
	/// Whichever instance of T wakes last becomes Instance; it is null before any Awake.
	/// </summary>
	private void Awake() {
		m_instance = (T)this;
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	public virtual void Start() {
		// Skipped when a subclass assigned its own pool first; spawning before a pool exists
		// throws, and SpawnGameObject catches that and returns null.
		if (m_Pool == null) {
			GameObject go = new GameObject("pool: " + managerName);
			m_Pool = go.AddComponent<GameObjectPool>();
			go.transform.parent = transform;
			go.SetActive(false); // adding the pool component enables the gameobject
			m_Pool.DestroyPoolWhenClear = true;
		}
	}	

	protected void OnDestroy() {
		m_Pool = null;
	}
	
	/// <summary>
	/// Init this instance.
	/// </summary>
	public virtual void Init() {
	}

	/// <summary>
	/// Spawns the game object.
	/// </summary>
	/// <returns>The game object.</returns>
	/// <param name="name">物件名稱。</param>
	/// <param name="position">初始化位置。</param>
	/// <param name="parent">.</param>
	public GameObject SpawnGameObject(string name, Vector3 position, Transform parent = null) {
		
		// Any exception is logged against this manager and the caller gets null.
		try {
			GameObject go;
			
			if (LoadGameObjectFromPool(name, out go)) {
				SetupGameObject(go, position, parent);
				return go;
			}
			
			else {
				// LoadGameObject runs the callback before returning, so the object returned here
				// is already placed and registered; it is null when the prefab is missing.
				return LoadGameObject(name, (loaded) => {
					SetupGameObject(loaded, position, parent);
				});
			}
		}
		catch (System.Exception ex) {
			Debug.LogException(ex, this);
		}
		return null;
	}

	/// <summary>
	/// Recycles the game object.
	/// </summary>
	/// <param name="go">Go.</param>
	public void RecycleGameObject(GameObject go) {
		// The object reaches the pool before its Guid is dropped from the scene registry.
		recycleHelper(go);
		var goi = go.GetComponent<GameObjectInstance>();
		if (goi != null && GameObjectsInScene.ContainsKey(goi.Guid)) {
			GameObjectsInScene.Remove(goi.Guid);
		}
	}

	/// <summary>
	/// Befores the recycle.
	/// </summary>
	/// <param name="go">Go.</param>
	public virtual void BeforeRecycle(GameObject go) { }

	/// <summary>
	/// Recycles the helper.
	/// </summary>
	/// <param name="go">Go.</param>
	protected void recycleHelper(GameObject go) {
		BeforeRecycle(go);
		m_Pool.RecycleInstance(go);
	}
	
	private void SetupGameObject(GameObject go, Vector3 position, Transform parent)
	{
		// The parent is set before the world position, so the position is not shifted by the new
		// parent; scale is reset to one.
		var t = go.transform;
		t.parent = parent;
		t.localScale = Vector3.one;
		t.position = position;
		
		var goi = go.GetComponent<GameObjectInstance>();
		if (goi != null) {
			// A Guid already registered is logged and left unregistered, but AfterObjSetup still
			// runs.
			if (GameObjectsInScene.ContainsKey(goi.Guid)) {
				UnitySingleton<DebugManager>.Instance.LogError("This obj: " + goi.Guid + " is in use. Cannot add this to the scene.");
			} else {
				GameObjectsInScene.Add(goi.Guid, go);
			}
		}
		AfterObjSetup(go);
	}

	/// <summary>
	/// Afters the object setup.
	/// </summary>
	/// <param name="go">Go.</param>
	public virtual void AfterObjSetup(GameObject go) { }
	
	private bool LoadGameObjectFromPool(string name, out GameObject go)
	{
		go = m_Pool.GetGameObjectInstance(name);
		if (go != null) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// 從暫存區中取出物件。
	/// </summary>
	/// <returns>新的道路物件。</returns>
	/// <param name="name">緩存池內的物件名稱。</param>
	/// <param name="action">Action.</param>
	protected GameObject LoadGameObject(string name, Action<GameObject> action) {
		// The path is prefabPath and name joined by "/", so an empty prefabPath gives a leading
		// slash.
		GameObject prefab = ResourceCenter.Load(prefabPath + "/" + name) as GameObject;
		GameObject gameObject = null;
		if (prefab != null)
		{
			gameObject = (GameObject)GameObject.Instantiate(prefab);
			InitializeComponents(name, gameObject);
			
			if (gameObject == null) {
				UnitySingleton<DebugManager>.Instance.LogError(managerName + ".LoadGameObject(string, Action<GameObject>): Instantiate gameobject " + prefab + " name: " + name + " failure.");
			}
			
			if (action != null)
				action(gameObject);
		}
		else
		{
			Debug.LogWarning("Cache miss occurred! Obj id: " + name);
		}
		
		return gameObject;
	}
	
	private void InitializeComponents(string id, GameObject obj)
	{
		var goi = obj.GetComponent<GameObjectInstance>();
		
		// The name is stored as ID only when the component is newly added; an existing component
		// keeps its ID.
		if (goi == null) {
			goi = obj.AddComponent<GameObjectInstance>();
			goi.ID = id;
		}
		
		// Each Guid is the instance name plus a counter that never resets; the counter is static
		// in a generic class, so every closed type T has its own.
		goi.Guid = obj.name + gameObjectID++;
	}
	
	protected static int gameObjectID = 0;

	public void RecycleAllGameObjectsInScene() {
		// Goes through recycleHelper because RecycleGameObject would remove entries from the
		// dictionary during the loop; the whole registry is cleared afterwards, and destroyed
		// objects are skipped.
		foreach (var obj in GameObjectsInScene) {
			if (obj.Value == null) continue;
			recycleHelper(obj.Value);
		}
		GameObjectsInScene.Clear();
	}
}
