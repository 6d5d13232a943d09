using UnityEngine;
using System.Collections;

public class SpringControl : MonoBehaviour {
	[SerializeField] private Animator m_Animator;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// 触发播放动画
	/// </summary>
	public void TriggerAnim() {
		m_Animator.SetTrigger("IsTriggered");
	}

	/// <summary>
	/// Sets the bool for a single frame, giving the animator a one-shot pulse.
	/// </summary>
	IEnumerator PlayAnimOnce(string param) {
		m_Animator.SetBool(param, true);
		yield return null;
		m_Animator.SetBool(param, false);
	}
}
