/*
 * Plays the UIPlayTween on the same GameObject forward every time this object is enabled, fetching
 * it once and caching it.
 */
using UnityEngine;

[RequireComponent(typeof(UIPlayTween))]
public class SimpleTriggerPlayTween : MonoBehaviour
{
	private UIPlayTween _playTween;
	private UIPlayTween cachPlayTween
	{
		get
		{
			if (_playTween == null)
			{
				_playTween = GetComponent<UIPlayTween>();
			}
			return _playTween;
		}
	}
	void OnEnable()
	{
		cachPlayTween.Play(true);
	}
}
