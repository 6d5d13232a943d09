/*
 * Waits for resource updating to finish while showing a blinking updating label, then swaps to the
 * common UI, shows the main UI and unpauses the game; destroying it hides the main UI.
 */
using UnityEngine;
using System.Collections;

public class StartScreenControl : MonoBehaviour {
	[SerializeField] private TextMesh Label;
	private UIManager _uiManager;

	// Use this for initialization
	void Start () {
		_uiManager = UnitySingleton<UIManager>.Instance;

		StartCoroutine(WaitingLoading());
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// 等待更新载入资源
	/// </summary>
	/// <returns>The loading.</returns>
	IEnumerator WaitingLoading() {
		while (ResourceCenter.IsUpdating) {
			if (Label) {
				// The text switches each whole second of game time, so the dots appear to blink.
				Label.text = ((int)(Time.time) % 2 == 0) ? "Updating. ." : "Updating . ";
			}
			yield return null;
		}
		if (Label) {
			Label.text = string.Empty;
		}

		yield return null;
		UnitySingleton<UIManager>.Instance.SwapToCommonUI();

		yield return null;

		_uiManager.ShowUI(UIType.Main);
		UnitySingleton<GameManager>.Instance.PauseGame(false);
	}

	void OnDestroy() {
		if (_uiManager) {
			_uiManager.HideUI(UIType.Main);
		}
	}
}
