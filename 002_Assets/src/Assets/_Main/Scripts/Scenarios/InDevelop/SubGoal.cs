/*
 * On the player's first entry into this trigger, it additively loads the next scene if one is
 * named, destroys the level before the current one, and records the current level as the previous
 * one.
 */
using UnityEngine;
using System.Collections;

public class SubGoal : MonoBehaviour {
	private bool hasFinished = false;

	public string NextScene = "level3";

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter2D (Collider2D other) {
		if (other.tag == "Player" && !hasFinished) {
			
			if (!string.IsNullOrEmpty(NextScene)) {
				StartCoroutine(LoadSceneAdditive());
			}
			
			// This is set at once, so later trigger entries do nothing even while the scene is
			// still loading.
			hasFinished = true;

			// 销毁上一个关卡
			if (UnitySingleton<LevelManager>.Instance.PreviousLevelRoot != null) {
				Destroy(UnitySingleton<LevelManager>.Instance.PreviousLevelRoot);
			}

			// 置换关卡变量
			UnitySingleton<LevelManager>.Instance.SetPreviousLevelRoot(UnitySingleton<LevelManager>.Instance.CurrentLevelRoot);
		}
	}

	IEnumerator LoadSceneAdditive() {
		yield return ResourceCenter.LoadLevelAdditiveAsync(NextScene);
	}
}
