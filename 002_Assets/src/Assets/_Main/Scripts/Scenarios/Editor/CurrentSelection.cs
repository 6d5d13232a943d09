using UnityEngine;

public class CurrentSelection : MonoBehaviour {
	public CurrentSelection () {}
	// Use this for initialization
	void Start () {
		SpriteRenderer sr = gameObject.GetComponentInChildren<SpriteRenderer>();
		if (sr) {
			sr.color = Color.gray;
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnDestroy() {
		// Undoes the gray tint set in Start on the same child sprite.
		SpriteRenderer sr = gameObject.GetComponentInChildren<SpriteRenderer>();
		if (sr) {
			sr.color = Color.white;
		}
	}
}
