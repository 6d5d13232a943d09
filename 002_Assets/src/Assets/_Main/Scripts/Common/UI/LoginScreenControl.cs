using UnityEngine;

public class LoginScreenControl : MonoBehaviour {
	private UIManager _uiManager;
	
	// Use this for initialization
	void Start () {
		_uiManager = UnitySingleton<UIManager>.Instance;
		_uiManager.ShowUI(UIType.Login);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnDestroy() {
		// Null when Start never ran, and then the login UI was never shown.
		if (_uiManager != null) {
			_uiManager.HideUI(UIType.Login);
		}
	}
}
