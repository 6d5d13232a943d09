/*
 * Registers each level root with the level manager and appends it to a static list, so the oldest
 * level comes first. It also finds the obstacle layer. In Start it adds finish-line and
 * celebration props when the current level is the game's start or end level. Through the static
 * list, other code can read the x position of the oldest level still present and remove that level
 * first.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelDesign : MonoBehaviour {
	public Transform LevelObstacleRoot;
	public float LevelLength = 200;

	private static List<LevelDesign> _allLevelDesign = new List<LevelDesign>();
	public static float AllLevelDesignMinX {
		get {
			if (_allLevelDesign.Count > 0) {
				return _allLevelDesign[0].transform.position.x;
			} else {
				// With no levels registered, negative infinity lets every x compare as greater.
				return Mathf.NegativeInfinity;
			}
		}
	}

	// Use this for initialization
	void Awake () {
		UnitySingleton<LevelManager>.Instance.SetCurrentLevelRoot(gameObject);

		if (!LevelObstacleRoot) {
			// Falls back to a child named ObstaclesLayer only when no root was set in the
			// inspector.
			Transform obstaclesLayer = transform.Find("ObstaclesLayer");
			if (obstaclesLayer) {
				LevelObstacleRoot = obstaclesLayer;
			}
		}

		_allLevelDesign.Add(this);
	}
	
	void Start () {
		// 特定关卡对象初始化
		if (UnitySingleton<LevelManager>.Instance.CurrentLevelName == UnitySingleton<GameManager>.Instance.StartLevelName) {
			Transform foregroundLayer = transform.Find("ForegroundLayer");
			GameObject lineObj = Instantiate(ResourceCenter.Load("Prefabs/SpeedRunning2_new/Line")) as GameObject;
			lineObj.transform.parent = foregroundLayer;
			lineObj.transform.localPosition = new Vector3(1f, -3.26f, -1f);
		}

		// 特定关卡对象初始化
		if (UnitySingleton<LevelManager>.Instance.CurrentLevelName == UnitySingleton<GameManager>.Instance.EndLevelName) {
			Transform foregroundLayer = transform.Find("ForegroundLayer");
			if (foregroundLayer) {
				GameObject ufoFlagObj = new GameObject("UFOFlag");
				UFOFlagCreater flagCreater = ufoFlagObj.AddComponent<UFOFlagCreater>();
				ufoFlagObj.transform.parent = foregroundLayer;
				ufoFlagObj.transform.localPosition = new Vector3(29f, 0f, 0f);

				GameObject lineObj = Instantiate(ResourceCenter.Load("Prefabs/SpeedRunning2_new/Line")) as GameObject;
				lineObj.transform.parent = foregroundLayer;
				lineObj.transform.localPosition = new Vector3(28f, -3.26f, -1f);

				GameObject balloonObj = Instantiate(ResourceCenter.Load("Prefabs/SpeedRunning2_new/balloon")) as GameObject;
				balloonObj.transform.parent = foregroundLayer;
				balloonObj.transform.localPosition = new Vector3(28f, -4.55f, 4f);

				GameObject sprayObj = Instantiate(ResourceCenter.Load("Prefabs/SpeedRunning2_new/spray_paper")) as GameObject;
				sprayObj.transform.parent = foregroundLayer;
				sprayObj.transform.localPosition = new Vector3(28f, 2.72f, 4f);
			}
		}
	}
	
	void OnDestroy() {
		_allLevelDesign.Remove(this);
	}

	/// <summary>
	/// Destroy takes effect later, so the entry is taken out of the list at once. The Remove call
	/// that OnDestroy makes afterwards then finds nothing. An entry whose object is already
	/// destroyed is still dropped from the list.
	/// </summary>
	public static void RemoveMostFrontLevelDesignObject() {
		if (_allLevelDesign.Count > 0) {
			if (_allLevelDesign[0]) {
				Destroy(_allLevelDesign[0].gameObject);
			}
			_allLevelDesign.RemoveAt(0);
		}
	}
}
