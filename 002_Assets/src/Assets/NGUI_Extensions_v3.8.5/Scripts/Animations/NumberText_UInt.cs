/*
 * Writes NumberUI_UInt's formatted unsigned value into the UILabel required on this GameObject
 * whenever Value is assigned.
 */
using UnityEngine;
[RequireComponent(typeof(UILabel))]
public class NumberText_UInt : NumberUI_UInt
{
	
	private UILabel mText;
	
	public override uint Value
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
