// Stand-in for NGUI (asset-store UI library): NGUITools and NGUIText helpers as the game calls them; no font is rendered.
using System.Text;
using UnityEngine;

public static class NGUITools
{
	public static float soundVolume = 1f;

	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static T AddChild<T>(GameObject parent) where T : Component
	{
		GameObject go = AddChild(parent);
		go.name = typeof(T).Name;
		return go.AddComponent<T>();
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	public static Camera FindCameraForLayer(int layer)
	{
		UICamera ui = UICamera.FindCameraForLayer(layer);
		if (ui != null) return ui.cachedCamera;
		foreach (Camera cam in Camera.allCameras) if ((cam.cullingMask & (1 << layer)) != 0) return cam;
		return null;
	}

	// Nothing draws, so no panel has to be told that a widget moved.
	public static void MarkParentAsChanged(GameObject go) { }

	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i) SetLayer(t.GetChild(i).gameObject, layer);
	}
}

public static class NGUIText
{
	public static int finalSize = 16;
	public static Font dynamicFont;

	static readonly string[] sTags = { "-", "b", "/b", "i", "/i", "u", "/u", "s", "/s", "sub", "/sub", "sup", "/sup", "c", "/c", "/url" };

	// Length of the markup tag that starts at index i ("[FF0000]", "[-]", "[b]", "[url=..]"...), or 0.
	static int TagLength(string text, int i)
	{
		if (text[i] != '[') return 0;
		int close = text.IndexOf(']', i + 1);
		if (close < 0) return 0;
		string tag = text.Substring(i + 1, close - i - 1);
		bool tagged = System.Array.IndexOf(sTags, tag) >= 0 || tag.StartsWith("url=");
		if (!tagged && (tag.Length == 6 || tag.Length == 8))
		{
			tagged = true;
			foreach (char c in tag) if (!System.Uri.IsHexDigit(c)) { tagged = false; break; }
		}
		return tagged ? close - i + 1 : 0;
	}

	public static string StripSymbols(string text)
	{
		if (string.IsNullOrEmpty(text)) return text;
		StringBuilder sb = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; )
		{
			int n = TagLength(text, i);
			if (n > 0) { i += n; continue; }
			sb.Append(text[i++]);
		}
		return sb.ToString();
	}

	// No glyphs here: a wide (CJK) character takes finalSize, any other half of it; each line is finalSize high.
	public static Vector2 CalculatePrintedSize(string text)
	{
		if (string.IsNullOrEmpty(text)) return Vector2.zero;
		float width = 0f, line = 0f;
		int lines = 1;
		foreach (char c in text)
		{
			if (c == '\n') { ++lines; line = 0f; continue; }
			line += c >= 0x2E80 ? finalSize : finalSize * 0.5f;
			if (line > width) width = line;
		}
		return new Vector2(width, lines * finalSize);
	}
}
