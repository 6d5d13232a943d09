using UnityEngine;

/// <summary>
/// Holds a level ID set in the inspector; it has no behaviour of its own.
/// </summary>
public class LevelIDHolder : MonoBehaviour
{
    public int ID;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
