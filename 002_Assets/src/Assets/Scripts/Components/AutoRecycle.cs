using UnityEngine;
using System.Collections;

public class AutoRecycle : MonoBehaviour {
	
	public float lastforSeconds = 1.0f;
	
	/// <summary>
	/// Restarted on every enable, so each reuse from the pool gets the full lastforSeconds.
	/// </summary>
	void OnEnable()
	{
		StartCoroutine(recycleAfterSeconds());
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private IEnumerator recycleAfterSeconds()
	{
		yield return new WaitForSeconds(lastforSeconds);
		
		GameObjectPoolManager<CollectablesManager>.Instance.RecycleGameObject(this.gameObject);
	}
}
