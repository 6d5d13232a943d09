/*
 * Shows NumberUI's formatted value in the UILabel on the same GameObject, rewriting the label text
 * each time Value is set.
 */
using UnityEngine;
[RequireComponent(typeof(UILabel))]
public class NumberText : NumberUI
{

	private UILabel mText;

	public override int Value
	{
		get
		{
			return base.Value;
		}
		set
		{
			base.Value = value;
			cachedText.text = formatedValue;
		}
	}
	public UILabel cachedText
	{
        get
        {
			if (mText == null)
			{
				mText = GetComponent<UILabel>();
			}
			return mText;
		}
	}
}
