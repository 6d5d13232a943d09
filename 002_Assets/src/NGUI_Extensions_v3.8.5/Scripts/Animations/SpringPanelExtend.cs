/*
 * Adds an onBegin callback to SpringPanel that receives the spring target once per enable;
 * disabling the component resets that guard.
 */
using UnityEngine;

public class SpringPanelExtend : SpringPanel 
{
	public delegate void OnBegin(Vector3 pos);
	public OnBegin onBegin;
	private bool beginTriggered;

	void OnEnable () 
	{
		if (beginTriggered)return;
		if (onBegin != null) {
			beginTriggered = true;
			onBegin(target);
		}
	}
	
	void OnDisable () { beginTriggered = false; }
}
