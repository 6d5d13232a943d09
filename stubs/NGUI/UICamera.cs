// Stand-in for NGUI (asset-store UI library): UICamera hands a host's click or press to an object as a touch would.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public GameObject current;
		public GameObject pressed;
		public float pressTime;
	}

	public delegate void OnScreenResize();
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public static List<UICamera> list = new List<UICamera>();
	public static OnScreenResize onScreenResize;
	public static VoidDelegate onClick;
	public static BoolDelegate onPress;
	public static GameObject genericEventHandler;
	public static UICamera current;
	public static Camera currentCamera;
	public static MouseOrTouch currentTouch;
	public static int currentTouchID = -100;
	public static GameObject hoveredObject;
	static GameObject mSelected;
	static GameObject mPressed;

	public Camera cachedCamera { get { return GetComponent<Camera>(); } }

	public static UICamera eventHandler
	{
		get
		{
			foreach (UICamera cam in list) if (cam != null && cam.enabled && cam.gameObject.activeInHierarchy) return cam;
			return null;
		}
	}

	public static Camera mainCamera
	{
		get { UICamera cam = eventHandler; return cam != null ? cam.cachedCamera : null; }
	}

	public static GameObject selectedObject
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			GameObject old = mSelected;
			mSelected = value;
			if (old != null) Notify(old, "OnSelect", false);
			if (value != null) Notify(value, "OnSelect", true);
		}
	}

	void Awake() { if (!list.Contains(this)) list.Add(this); }
	void OnDestroy() { list.Remove(this); }

	public static UICamera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		foreach (UICamera cam in list)
		{
			Camera c = cam != null ? cam.cachedCamera : null;
			if (c != null && (c.cullingMask & mask) != 0) return cam;
		}
		return null;
	}

	// Sends a message to the object and to the generic event handler, as NGUI does for each touch event.
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy)
		{
			if (obj == null) go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
			else go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		}
		if (genericEventHandler != null && genericEventHandler != go)
		{
			if (obj == null) genericEventHandler.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
			else genericEventHandler.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		}
	}

	// A touch reaches an active object whose collider (if any) is on and whose button (if any) is enabled.
	public static bool IsHittable(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		Collider c = go.GetComponent<Collider>();
		if (c != null && !c.enabled) return false;
		UIButton b = go.GetComponent<UIButton>();
		return b == null || b.isEnabled;
	}

	static bool Begin(GameObject go)
	{
		if (!IsHittable(go)) return false;
		current = FindCameraForLayer(go.layer) ?? eventHandler;
		currentCamera = current != null ? current.cachedCamera : null;
		if (currentTouch == null) currentTouch = new MouseOrTouch();
		currentTouch.current = go;
		currentTouchID = 0;
		hoveredObject = go;
		return true;
	}

	static void End()
	{
		current = null;
		currentCamera = null;
		currentTouch = null;
		currentTouchID = -100;
	}

	// A host presses (true) or releases (false) a finger on the object; a release over the object the touch pressed clicks it.
	public static bool Press(GameObject go, bool pressed)
	{
		if (!Begin(go)) return false;
		try
		{
			if (pressed)
			{
				mPressed = go;
				currentTouch.pressTime = Time.unscaledTime;
				selectedObject = go;
			}
			currentTouch.pressed = mPressed;
			if (onPress != null) onPress(go, pressed);
			Notify(go, "OnPress", pressed);
			if (!pressed && mPressed == go)
			{
				if (onClick != null) onClick(go);
				Notify(go, "OnClick", null);
			}
			if (!pressed) mPressed = null;
		}
		finally { End(); }
		return true;
	}

	// A host taps the object as a touch does: press, then the release that clicks it.
	public static bool Click(GameObject go)
	{
		return Press(go, true) && Press(go, false);
	}
}
