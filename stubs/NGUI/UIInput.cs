// Stand-in for NGUI (asset-store UI library): progress bars, sliders, text inputs and text lists keep their values and run their events.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	[SerializeField] UIWidget mFG;
	[SerializeField] UIWidget mBG;
	[SerializeField] protected float mValue = 1f;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public UIWidget foregroundWidget { get { return mFG; } set { mFG = value; } }
	public UIWidget backgroundWidget { get { return mBG; } set { mBG = value; } }

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			// Only a sprite foreground follows the value, through its fillAmount, where NGUI also
			// resizes a foreground that is not a filled sprite.
			UISprite sprite = mFG as UISprite;
			if (sprite != null) sprite.fillAmount = v;
			UIProgressBar prev = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = prev; }
		}
	}
}

public class UISlider : UIProgressBar
{
}

public class UIInput : MonoBehaviour
{
	public static UIInput current;
	public static UIInput selection;

	UILabel mLabel;
	[SerializeField] string mValue = "";
	public int characterLimit = 0;
	/// <summary>
	/// Nothing here runs onSubmit, which NGUI runs when Enter is pressed in a selected input.
	/// </summary>
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public UILabel label
	{
		get { if (mLabel == null) mLabel = GetComponentInChildren<UILabel>(); return mLabel; }
		set { mLabel = value; }
	}

	public string value
	{
		get { return mValue; }
		set
		{
			string v = value ?? "";
			if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
			if (mValue == v) return;
			mValue = v;
			if (label != null) label.text = v;
			UIInput prev = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = prev; }
		}
	}

	public bool isSelected
	{
		get { return selection == this; }
		set
		{
			if (value) UICamera.selectedObject = gameObject;
			else if (selection == this) UICamera.selectedObject = null;
			if (value) selection = this;
			else if (selection == this) selection = null;
		}
	}

	public void OnSelect(bool isSelected)
	{
		if (isSelected) selection = this;
		else if (selection == this) selection = null;
	}
}

public class UITextList : MonoBehaviour
{
	public UILabel textLabel;
	public int paragraphHistory = 100;

	List<string> mParagraphs = new List<string>();

	public void Add(string text)
	{
		mParagraphs.Add(text ?? "");
		while (paragraphHistory > 0 && mParagraphs.Count > paragraphHistory) mParagraphs.RemoveAt(0);
		Refresh();
	}

	public void Clear()
	{
		mParagraphs.Clear();
		Refresh();
	}

	void Refresh()
	{
		if (textLabel == null) textLabel = GetComponentInChildren<UILabel>();
		if (textLabel != null) textLabel.text = string.Join("\n", mParagraphs.ToArray());
	}
}
