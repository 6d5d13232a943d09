/*
 * Clears level UI, pooled collectables and effects and the background, then forces garbage
 * collection. It waits for unused assets to unload behind a loading indicator and then returns to
 * the start screen.
 */
using UnityEngine;
using System.Collections;

public class ReleaseResourceControl : MonoBehaviour {

	// Use this for initialization
	IEnumerator Start () {
		SharedMsgUI.Instance.ShowLoading(true);
		UnitySingleton<UIManager>.Instance.ReleaseLevelUI();
		GameObjectPoolManager<CollectablesManager>.Instance.ClearPool();
		GameObjectPoolManager<EffectManager>.Instance.ClearPool();
		UnitySingleton<BackgroundManager>.Instance.DestroyBackground();
		System.GC.Collect();
		yield return Resources.UnloadUnusedAssets();
		SharedMsgUI.Instance.ShowLoading(false);
		UnitySingleton<GameManager>.Instance.ChangeToStartScreen();
	}
	
}
