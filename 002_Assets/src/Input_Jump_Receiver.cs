/*
 * Forwards press and release events from a UI widget to the level's player jump, ignoring them
 * while no level control exists.
 */
using UnityEngine;

[RequireComponent(typeof(UIEventListener))]
public class Input_Jump_Receiver : MonoBehaviour {

	// Use this for initialization
	void Start () {
		UIEventListener lis = GetComponent<UIEventListener>();
		lis.onPress += ReceiveOnPress;
	}
	
    void ReceiveOnPress(GameObject gameObject, bool isPressed)
    {
		if (UnitySingleton<GameManager>.Instance.MainLevelControl!=null)
				UnitySingleton<GameManager>.Instance.MainLevelControl.PlayerJump(isPressed);
    }
}
