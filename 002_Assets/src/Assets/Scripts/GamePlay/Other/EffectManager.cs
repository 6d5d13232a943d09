/*
 * Pools effect prefabs from Prefabs/Effect without preloading any. Recycled effects are moved to
 * their local origin and deactivated, set-up effects render on the UI layer at order 2, and
 * ClearPool releases the whole pool.
 */
using UnityEngine;

public class EffectManager : GameObjectPoolManager<EffectManager>
{
	public override void Start()
	{
		managerName = "EffectManager";
		prefabPath = "Prefabs/Effect";
		base.Start();
	}
	
	public override void Init()
	{
		if(HasInit)
			return;
		
		HasInit = true;
	}	
	
	public override void BeforeRecycle(GameObject go)
	{
		if(go == null)
			return;
		
		go.transform.localPosition = Vector3.zero;
		go.SetActive(false);
	}
	
	public override void AfterObjSetup(GameObject go)
	{
		if(go == null)
			return;
		
		SpriteRenderer sp = go.GetComponentInChildren<SpriteRenderer>();
		if(sp != null)
		{
			sp.sortingLayerName = "UI";
			sp.sortingOrder = 2;
		}
	}
	
	public void ClearPool()
	{
		m_Pool.ReleasePool();
	}
}
