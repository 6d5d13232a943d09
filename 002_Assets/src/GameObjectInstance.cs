/*
 * Carries the key GameObjectPool stores this object under, and keeps the object across scene
 * loads.
 */
using UnityEngine;

public class GameObjectInstance : MonoBehaviour
{
	public string ID;
	public string Guid;
    void Start()
    {
		DontDestroyOnLoad (gameObject);
    }
    void Update()
    {

    }
    void OnDestroy()
    {
    }

}
