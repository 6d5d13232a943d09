/*
 * Persists across scene loads and registers itself with UIManager as the lobby UI holder on Awake.
 */
using UnityEngine;

public class LobbyUIContainer : MonoBehaviour {
	[SerializeField]
	public GameObject MultiplayerRoomUI;

	[SerializeField]
	public GameObject ChatWindowUI;

	public void Awake() {
		DontDestroyOnLoad(this);
		
		UnitySingleton<UIManager>.Instance.LobbyUIContainer = this;
	}
}
