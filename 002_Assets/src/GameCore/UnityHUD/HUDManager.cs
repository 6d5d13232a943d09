/*
 * Pops up floating numbers such as damage or heal values through a single static instance. Each
 * kind index selects a template in SourceDMGTextObject. GetValueDisplay takes a pooled copy of
 * that kind or clones the template, and ShowValue_Instance converts the screen position through
 * the UI camera and shows it. When a copy disables itself, OnDamageDisplayHide returns it to its
 * kind's pool, keeping up to usedDMGTextSize per kind and destroying the rest. InstanceIDMap
 * records each clone's kind so that the hide event can find its pool.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HUDManager : MonoBehaviour {
	/// <summary>
	/// The enum values double as kind indices: Damaged 0, Normal 1, Strengthen 2.
	/// </summary>
	public enum GeneralUITypeEnum { Damaged, Normal, Strengthen }

	static HUDManager instance;
	
	public NumberDisplayEffect[] SourceDMGTextObject = new NumberDisplayEffect[0];
	/// <summary>
	/// Limit on hidden copies kept per kind; copies beyond it are destroyed when they hide.
	/// </summary>
	public int usedDMGTextSize = 10;
	
	List<NumberDisplayEffect>[] usedDMGTextObject;

	Dictionary<int, int> InstanceIDMap = new Dictionary<int, int>();
	Camera _ucCamera;
	Camera uiCamera
	{
		get
		{
			if(_ucCamera == null)
			{
				// Looked up lazily and cached; the search runs again whenever the cached camera is
				// null.
				_ucCamera = NGUITools.FindCameraForLayer(gameObject.layer);
			}
			return _ucCamera;
		}
	}

	void Awake () {
		if(instance != null)
		{
			// A second HUDManager destroys only this component, not its GameObject, and the first
			// instance stays in place.
			Destroy(this);
			return;
		}
		instance = this;
		usedDMGTextObject = new List<NumberDisplayEffect>[SourceDMGTextObject.Length];
		for(int i = 0 ; i < usedDMGTextObject.Length ; i ++)
		{
			usedDMGTextObject[i] = new List<NumberDisplayEffect>();
		}
		
		foreach(NumberDisplayEffect obj in SourceDMGTextObject)
		{
			if(obj != null)
			{
				// Templates are hidden; only their clones are ever shown.
				obj.gameObject.SetActive(false);
			}
		}
	}
	
	void OnDestroy()
	{
		if(usedDMGTextObject != null)
		{
			for(int i = 0 ; i < usedDMGTextObject.Length ; i ++)
			{
				foreach (NumberDisplayEffect obj in usedDMGTextObject[i])
				{
					obj.UnregisterOnDisableEvent(OnDamageDisplayHide);
				}
			}
		}
	}
	
	NumberDisplayEffect GetValueDisplay(int kindIndex)
	{
		// An out-of-range or empty template slot returns null, and the caller shows nothing.
		if(HelpTools.ArrayBoundCheck(SourceDMGTextObject, kindIndex) && SourceDMGTextObject[kindIndex])
		{
			NumberDisplayEffect textObject;
			if(usedDMGTextObject[kindIndex].Count > 0)
			{
				textObject = usedDMGTextObject[kindIndex][0];
				// Taken out of the pool so the same copy cannot be handed out twice.
				usedDMGTextObject[kindIndex].RemoveAt(0);
				return textObject;
			}
			else
			{
				textObject = (NumberDisplayEffect)Instantiate(SourceDMGTextObject[kindIndex]);
				textObject.transform.parent = SourceDMGTextObject[kindIndex].transform.parent;
				textObject.transform.localScale = SourceDMGTextObject[kindIndex].transform.localScale;
				NGUITools.MarkParentAsChanged(textObject.gameObject);
				textObject.gameObject.SetActive(false);
				// The hide callback is hooked once, at creation. Pooled copies keep it, and
				// OnDestroy unhooks the copies still in the pools.
				textObject.RegisterOnDisableEvent(OnDamageDisplayHide);

				if(!InstanceIDMap.ContainsKey(textObject.GetInstanceID()))
					InstanceIDMap.Add(textObject.GetInstanceID(), kindIndex);
				else
					InstanceIDMap[textObject.GetInstanceID()] = kindIndex;
			}
			return textObject;
		}
		return null;
	}
	
	void ShowValue_Instance(int kindIndex, int value, Vector3 screenPosition)
	{
		// Nothing is shown while the HUD is inactive.
		if(!this.gameObject.activeInHierarchy)
			return;
		
		NumberDisplayEffect textObject = GetValueDisplay(kindIndex);
		if(textObject != null)
		{
			Vector3 UIposition = screenPosition;
			if(uiCamera != null)
			{
				UIposition = uiCamera.ScreenToWorldPoint(UIposition);
			}
			
			textObject.Show(value, UIposition);
		}
	}

	void OnDamageDisplayHide(NumberDisplayEffect dmgDisplay)
	{
		if(dmgDisplay == null)
			return;

		int instanceID = dmgDisplay.GetInstanceID();
		int kindID;
		if(!InstanceIDMap.TryGetValue(instanceID, out kindID))
		{
			Destroy(dmgDisplay.gameObject);
			return;
		}

		if(usedDMGTextObject[kindID].Count < usedDMGTextSize)
		{
			usedDMGTextObject[kindID].Add(dmgDisplay);
			if(dmgDisplay.gameObject.activeSelf)
				dmgDisplay.gameObject.SetActive(false);
		}
		else
		{
			InstanceIDMap.Remove(instanceID);
			Destroy(dmgDisplay.gameObject);
		}
	}
	
	public static void ShowValue(int kindIndex, int value, Vector3 screenPosition)
	{
		if(instance != null)
		{
			instance.ShowValue_Instance(kindIndex, value, screenPosition);
		}
	}

	public static void ShowValue(GeneralUITypeEnum type, int value, Vector3 screenPosition)
	{
		ShowValue((int)type, value, screenPosition);
	}

	public static void ShowHealValue(int value, Vector3 screenPosition)
	{
		if(instance != null)
		{
			// Index 1 is the heal kind here, and ShowDamageValue below uses index 0.
			instance.ShowValue_Instance(1, value, screenPosition);
		}
	}
	
	public static void ShowDamageValue(int value, Vector3 screenPosition)
	{
		if(instance != null)
		{
			instance.ShowValue_Instance(0, value, screenPosition);
		}
	}
}
