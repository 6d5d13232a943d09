/*
 * Pools "road" floor tiles from Prefabs/ForegroundLayer. Init preloads 50 tiles, and SpawnFloor
 * stores the requested sprite name in currentSprite before spawning; AfterObjSetup reads that
 * field to set the tile's sprite, Foreground layer and order 0.
 */
using UnityEngine;

public class FloorManager : GameObjectPoolManager< FloorManager >
{
	private string currentSprite = string.Empty;
	public override void Start()
	{
		managerName = "FloorManager";
		prefabPath = "Prefabs/ForegroundLayer";
		base.Start();
	}
	
	public override void Init()
	{		
		for(int i = 0; i < 50; i++)
		{
			GameObject floor = LoadGameObject("road", null);
			RecycleGameObject(floor);
		}
	}
	
	
	public void SpawnFloor(string spritename, Vector3 position, Transform parent)
	{	
		currentSprite = spritename;
		SpawnGameObject("road", position, parent);
	}

	public override void BeforeRecycle(GameObject go)
	{
	}
	
	public override void AfterObjSetup(GameObject go)
	{
		SpriteRenderer sp = go.GetComponentInChildren<SpriteRenderer>();
		if(sp != null)
		{
			sp.sortingLayerName = "Foreground";
			sp.sortingOrder = 0;
			
			Sprite mysprite = SpriteResourceLoader.GetFloorSprite(currentSprite);
			// If no floor sprite matches the name, the prefab's own sprite is kept.
			if(mysprite != null)
			{
				sp.sprite = mysprite;
			}
		}
	}
}
