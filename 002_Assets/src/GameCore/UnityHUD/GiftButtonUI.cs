using UnityEngine;

/// <summary>
/// Holds only which gift package this button stands for.
/// </summary>
public class GiftButtonUI : MonoBehaviour {
	public enum GiftPackage
	{
		Package1,
		Package2,
		Package3,
		Package4,
		Package5,
	}

	public GiftPackage MyPackageType;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
