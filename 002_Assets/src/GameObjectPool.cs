/*
 * Keeps inactive GameObjects in one stack per key so they can be reused instead of loaded again.
 * GetGameObjectInstance pops and reactivates a stored object, or falls back to
 * GameObjectLoadAction. RecycleInstance parks an object under its GameObjectInstance.ID. The timed
 * overload queues the object, and Update passes it on once its due time has passed.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectPool : MonoBehaviour
{

	public delegate GameObject LoadAction(string name);
	public LoadAction GameObjectLoadAction;
	public bool DestroyPoolWhenClear = false;
	Dictionary<string, Stack<GameObject>> m_GameObjectInstances = new Dictionary<string, Stack<GameObject>>();
	Dictionary<GameObject, float> delayRecycle = new Dictionary<GameObject, float>();
	List<GameObject> tempList = new List<GameObject>();

	/// <summary>
	/// Starts disabled so that Update runs only after a timed recycle enables the component; Update
	/// disables it again once the queue is empty.
	/// </summary>
	void Start()
	{
		this.enabled = false;
	}
	void Update()
	{
		if (delayRecycle.Count > 0)
		{
			foreach (KeyValuePair<GameObject, float> item in delayRecycle)
			{
				if (Time.time > item.Value)
				{
					tempList.Add(item.Key);
				}
			}
			// Removal happens in a second pass because a Dictionary cannot be changed while it is
			// being enumerated.
			foreach (GameObject go in tempList)
			{
				delayRecycle.Remove(go);
				RecycleInstance(go);
			}
			tempList.Clear();
			if (delayRecycle.Count == 0)
			{
				this.enabled = false;
			}
		}
		else
		{
			this.enabled = false;
		}
	}
	/// <summary>
	/// Returns null when the stack is missing or empty and no load action is set. A freshly loaded
	/// object joins a stack only after it is recycled.
	/// </summary>
	public GameObject GetGameObjectInstance(string name)
	{
		GameObject temp = null;

		if (m_GameObjectInstances.ContainsKey(name))
		{
			if (m_GameObjectInstances[name].Count > 0)
			{
				temp = m_GameObjectInstances[name].Pop();
				temp.transform.parent = null;
				temp.SetActive(true);
			}
			else if (GameObjectLoadAction != null)
			{
				temp = GameObjectLoadAction(name);
			}
		}
		else if (GameObjectLoadAction != null)
		{
			temp = GameObjectLoadAction(name);
		}
		return temp;
	}



	/// <summary>
	/// A repeated call for an object that is already queued keeps the first due time. For example,
	/// Delay 2 at Time.time 10 makes the object due after time 12.
	/// </summary>
	public void RecycleInstance(GameObject go, float Delay)
	{
		

		this.enabled = true;

		if (!delayRecycle.ContainsKey(go))
		{
			delayRecycle.Add(go, Time.time + Delay);
		}
	}

	public void RecycleInstance(GameObject go)
	{

		// An object without a GameObjectInstance is left untouched, neither hidden nor stored.
		GameObjectInstance instance = go.GetComponent<GameObjectInstance>();
		if (instance == null)
		{
			return;
		}

		if (m_GameObjectInstances.ContainsKey(instance.ID))
		{
			go.transform.parent = transform;
			go.SetActive(false);
			m_GameObjectInstances[instance.ID].Push(go);
		}
		else
		{
			go.transform.parent = transform;
			go.SetActive(false);
			Stack<GameObject> stack = new Stack<GameObject>();
			stack.Push(go);
			m_GameObjectInstances.Add(instance.ID, stack);
		}
	}

	public void ReleasePool()
	{
		foreach (KeyValuePair<string, Stack<GameObject>> kp in m_GameObjectInstances)
		{
			// Without DestroyPoolWhenClear, the stored objects stay as inactive children of this
			// object and are only dropped from the stacks.
			if (DestroyPoolWhenClear)
			{
				foreach (GameObject go in kp.Value)
				{
					if (go)
					{
						Destroy(go);
					}
				}
			}
			kp.Value.Clear();
		}
		m_GameObjectInstances.Clear();
	}

	void OnDestroy()
	{
		ReleasePool();
	}


	public bool HasGameObjectInstance(string name)
	{
		if (m_GameObjectInstances.ContainsKey(name) && m_GameObjectInstances[name].Count > 0)
		{
			return true;
		}
		return false;
	}




}
