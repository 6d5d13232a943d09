/*
 * Logs each OnEnable and OnDisable call to show when the component is switched.
 */
using UnityEngine;

public class EnableTest : MonoBehaviour
{
	void OnEnable()
	{
		Debug.Log("OnEnable");
	}

	void OnDisable()
	{
		Debug.Log("OnDisable");
	}
}
