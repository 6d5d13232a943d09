using UnityEngine;

/// <summary>
/// 地板產生器
/// </summary>
public class FloorCreater : MonoBehaviour
{
	#region Variables

	public string m_spriteName;
	#endregion

	#region Unity cycle
	// Use this for initialization
	void Start()
	{
		// With no child SpriteRenderer nothing is looked up. A null sprite from the loader leaves
		// the prefab's sprite in place.
		SpriteRenderer mySprite = gameObject.GetComponentInChildren<SpriteRenderer>();

		if (mySprite != null)
		{
			var temp = getSprite(m_spriteName);
			if (temp != null)
			{
				mySprite.sprite = temp;
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
	}
	#endregion

	#region Api
	/// <summary>
	/// Must run before Start, which reads m_spriteName. Otherwise Start uses the inspector value.
	/// </summary>
	public void InitPrefabInfo(string name)
	{
		m_spriteName = name;
	}
	#endregion

	#region Help method
	/// <summary>
	/// Gets the Floor sprite.
	/// </summary>
	/// <param name="floorID">Floor ID.</param>
	Sprite getSprite(string floorID)
	{
		string temp = string.Empty;
		// 取得目前背景要換的 sprite 名字

		string spriteName = LevelManager.Instance.GetObstacleName(BackgroundManager.Instance.CurrentBackground, floorID);

		// A name for the current background wins. The raw floor id is used when the lookup returns
		// null or empty.
		if (string.IsNullOrEmpty(spriteName))
		{
			temp = floorID;
		}
		else
		{
			temp = spriteName;
		}
		return SpriteResourceLoader.GetFloorSprite(temp);

	}
	#endregion




}
