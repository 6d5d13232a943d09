/*
 * A pooled manager for collectables. Start sets the pool name and prefab folder before base.Start.
 * Init runs only once and prewarms the pool with 5 "normalCoin" objects and 2 of each of four
 * boost prefabs, loading each object and recycling it straight away.
 */
using UnityEngine;

// Manager for all Collectables in the game. Includes coins and boosts
public class CollectablesManager : GameObjectPoolManager< CollectablesManager >
{
	public override void Start()
	{
		managerName = "CollectablesManager";
		prefabPath = "Prefabs/Collectables";
		base.Start();
	}
	
	public override void Init()
	{		
		if(HasInit)
			return;
		HasInit = true;
		
		for(int i = 0; i < 5; i++)
		{		
			GameObject goldCoin = LoadGameObject("normalCoin", null);
			RecycleGameObject(goldCoin);
		}
		
		for(int i = 0; i < 2; i++)
		{		
			GameObject goldCoin = LoadGameObject("StunTimeUp", null);
			RecycleGameObject(goldCoin);
		}
		
		for(int i = 0; i < 2; i++)
		{		
			GameObject goldCoin = LoadGameObject("HoldFoodUp", null);
			RecycleGameObject(goldCoin);
		}
		
		for(int i = 0; i < 2; i++)
		{		
			GameObject goldCoin = LoadGameObject("FlyUp", null);
			RecycleGameObject(goldCoin);
		}
		
		for(int i = 0; i < 2; i++)
		{		
			GameObject goldCoin = LoadGameObject("HighJump", null);
			RecycleGameObject(goldCoin);
		}
	}

	public override void BeforeRecycle(GameObject go)
	{
		// Puts the child Collectable back at its parent's origin and resets its effect before the
		// object returns to the pool.
		Collectable collectable = go.GetComponentInChildren<Collectable>();
		if(collectable != null)
		{
			collectable.transform.localPosition = Vector3.zero;
			collectable.ResetEffectPosition();
		}
	}
	
	public override void AfterObjSetup(GameObject go)
	{
		SpriteRenderer[] sps = go.GetComponentsInChildren<SpriteRenderer>(true);
		foreach(var sprite in sps)
		{
			sprite.sortingLayerName = "Foreground";
			// Orders below 50 are raised by 50, so 3 becomes 53, while 60 stays 60; every
			// collectable sprite thus sorts at 50 or above within Foreground.
			if(sprite.sortingOrder < 50)
				sprite.sortingOrder = 50 + sprite.sortingOrder;
		}
	}
	
	public bool HasGameObjectInstance(string name)
	{
		return m_Pool.HasGameObjectInstance(name);
	}
	
	public void ClearPool()
	{
		m_Pool.ReleasePool();
	}
}
