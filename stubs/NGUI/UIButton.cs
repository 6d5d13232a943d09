// Stand-in for NGUI (asset-store UI library): buttons and listeners that react to the messages UICamera sends.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField] bool mIsEnabled = true;
	[SerializeField] string mNormalSprite;

	public bool isEnabled
	{
		// A button with no collider counts as enabled here, where NGUI's button needs an enabled
		// collider to be enabled.
		get { Collider c = GetComponent<Collider>(); return enabled && mIsEnabled && (c == null || c.enabled); }
		set { mIsEnabled = value; Collider c = GetComponent<Collider>(); if (c != null) c.enabled = value; }
	}

	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			UISprite sprite = GetComponent<UISprite>();
			if (sprite != null) sprite.spriteName = value;
		}
	}

	public void OnClick()
	{
		if (!isEnabled) return;
		UIButton prev = current;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = prev; }
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public VoidDelegate onClick;
	public BoolDelegate onPress;

	public void OnClick() { if (onClick != null) onClick(gameObject); }
	public void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
}
