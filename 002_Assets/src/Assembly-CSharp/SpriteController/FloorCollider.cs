using UnityEngine;

public class FloorCollider : MonoBehaviour {
	// 以下標記的都是跟地板有關連 位置有影響
	#region Floor Height Limit
	const float baseGroundY = -3.88f;
	const float midPlatformY = -1.8f;
	const float upPlatformY = -0.35f;
	const float underGroundSpringY = -6.87f; // 地底彈簧位置
	const float platformSizeY = 0.1f;

	/// <summary>
	/// The current col type.
	/// </summary>
	public ColliderType CurrentCollderType;

	public enum ColliderType{
		BaseGround = 0,
		MidPlatform,
		UpPlatform,
		UndergroundSpring,
	}
	#endregion
	// Use this for initialization
	void Start () {
		// Vector3 is a struct, so these are copies. The edits below take effect only when they are
		// written back at the end.
		Vector3 pos = gameObject.transform.position;
		Vector3 scale = gameObject.transform.localScale;

		// 初期化為不是 trigger
		if (gameObject.GetComponent<Collider2D>())
		{
			// Every type starts as a solid collider. Only the spring case turns it back into a
			// trigger, and only if it is a BoxCollider2D.
			gameObject.GetComponent<Collider2D>().isTrigger = false;
		}

		// Only y changes. x, z and the other scale axes keep their scene values, and the spring
		// keeps its scale entirely.
		switch (CurrentCollderType) {
		case ColliderType.BaseGround:
			pos.y = baseGroundY;
			scale.y = 1f;
			gameObject.layer = LayerMask.NameToLayer("Floor");
			break;

		case ColliderType.MidPlatform:
			// 設定位置
			pos.y = midPlatformY;
			// 設定大小
			scale.y = platformSizeY;
			// 設定正確 Layer
			gameObject.layer = LayerMask.NameToLayer("PlatformMid");
			break;

		case ColliderType.UpPlatform:
			// 設定位置
			pos.y = upPlatformY;
			// 設定大小
			scale.y = platformSizeY;
			// 設定正確 Layer
			gameObject.layer = LayerMask.NameToLayer("PlatformUp");

			break;
		case ColliderType.UndergroundSpring:
			// 設定位置
			pos.y = underGroundSpringY;
			// 設定 Tag
			gameObject.tag = "Spring";
			// 設定成 Default
			gameObject.layer = 0;
			// 設定 collider 為 trigger
			BoxCollider2D springCol = gameObject.GetComponent<BoxCollider2D>();
			if(springCol)
			{
				springCol.isTrigger = true;
			}
			break;
		}

		// 改變
		gameObject.transform.position = pos;
		gameObject.transform.localScale = scale;

	}
	// Update is called once per frame
	void Update () {

	}

}
