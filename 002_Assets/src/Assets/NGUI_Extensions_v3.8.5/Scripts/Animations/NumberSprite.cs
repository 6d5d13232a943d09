/*
 * Draws the formatted number held by NumberUI as a row of UISprite objects, one per character,
 * each showing the atlas sprite named after its character. Setting Value or Pivot calls
 * SetSprites. SetSprites clones defaultSprite until there are enough sprites, blanks the surplus
 * ones at the front of the list and writes the characters into the trailing ones. It lays the row
 * out again whenever PositionSorted is false. Awake and OnValidate gather the sprite pool, derive
 * the per-sprite pivot and the digit width, and then trigger a layout. Start in NumberUI runs
 * ResetFormat, which reassigns Value and so also reaches SetSprites.
 */
using System.Collections.Generic;
using UnityEngine;

public class NumberSprite : NumberUI
{
	[SerializeField]
	protected UISprite defaultSprite;
	[SerializeField]
	protected UIWidget.Pivot _pivot;

	/// <summary>
	/// The pivot given to each sprite keeps only the vertical part of Pivot and always anchors on
	/// the left, because the horizontal alignment of the whole row comes from the start x that
	/// SetSprites picks.
	/// </summary>
	protected UIWidget.Pivot _spritePivot;
	public int IntevalOffset;
	protected bool PositionSorted ;
	/// <summary>
	/// Fixed advance for every digit, copied from defaultSprite.width, so all digits take equal
	/// space; it is 0 while there is no default sprite.
	/// </summary>
	protected int MaxSpriteWidth ;

	[SerializeField]
	protected List<UISprite> sprites = new List<UISprite>();
	public override int Value
	{
		get
		{
			return base.Value;
		}
		set
		{
			// The base setter rebuilds formatedValue, and SetSprites reads it, so this order is
			// needed.
			base.Value = value;
			SetSprites();
		}
	}
	public UIWidget.Pivot Pivot
	{
		get
		{
			return _pivot;
		}
		set
		{
			_pivot =value;
			switch (_pivot) 
			{
				case UIWidget.Pivot.TopLeft:case UIWidget.Pivot.Top:case UIWidget.Pivot.TopRight:
					_spritePivot= UIWidget.Pivot.TopLeft;
					break;
				case UIWidget.Pivot.Left:case UIWidget.Pivot.Center:case UIWidget.Pivot.Right:
					_spritePivot= UIWidget.Pivot.Left;
					break;
				case UIWidget.Pivot.BottomLeft:case UIWidget.Pivot.Bottom:case UIWidget.Pivot.BottomRight:
					_spritePivot= UIWidget.Pivot.BottomLeft;
					break;
			}
			SetSprites();
		}
	}

	protected  void Awake() 
	{
		PositionSorted = false;
		if (defaultSprite!=null)
		{
			if (!sprites.Contains(defaultSprite)) 
			{	
				sprites.Add(defaultSprite);
			}
			// The self-assignment runs the Pivot setter so _spritePivot is derived from the
			// serialized _pivot.
			Pivot = Pivot ;
			SetMaxSpriteWidth();
			// Lays the row out again now that MaxSpriteWidth holds the default sprite's width.
			SetSprites();
		}
	}
	public virtual void SetSprites()
	{
		if (defaultSprite!=null)
		{
			HelpTools.RemoveNullElement(sprites);
			if (sprites.Count < formatedValue.Length) 
			{
				PositionSorted=false;
				while (sprites.Count < formatedValue.Length) 
				{
					// Each clone takes defaultSprite's parent and local scale; MarkParentAsChanged
					// makes NGUI re-evaluate the clone under its new parent.
					UISprite tSprite = GameObject.Instantiate(defaultSprite)as UISprite;
					tSprite.transform.parent = defaultSprite.transform.parent;
					tSprite.transform.localScale = defaultSprite.transform.localScale;
					NGUITools.MarkParentAsChanged(tSprite.gameObject);
					sprites.Add(tSprite);
				}
			} 
			// Example: 5 sprites and "42" give 3 hidden slots, so the digits go to indices 3 and
			// 4.
			int currentHideNumCount = sprites.Count - formatedValue.Length;
			for (int i=0;i<currentHideNumCount ;i++)
			{
				// An empty spriteName marks a hidden slot; only slots that were showing force a
				// new layout.
				if (!string.IsNullOrEmpty(sprites[i].spriteName))
				{
					PositionSorted = false;
					sprites[i].enabled = false;
					sprites[i].spriteName = string.Empty;
				}
			}
			//显示数字对象
			for (int i=0;i<formatedValue.Length;i++)
			{
				if (string.IsNullOrEmpty(sprites[currentHideNumCount+i].spriteName))
				{
					PositionSorted = false ;
				}
				sprites[currentHideNumCount+i].enabled = true;
				// The sprite name is the character itself, so the atlas needs a sprite for every
				// character that formatting can produce, prefix and separators included.
				sprites[currentHideNumCount+i].spriteName = formatedValue[i].ToString() ;
			}
			//排列对象  由数字组成的就用 MaxSpriteWidth+IntevalOffset
			if (!PositionSorted)
			{
				Vector3 tPosition =Vector3.zero;
				// Left pivots start at x 0; centred ones start half the row width to the left, and
				// right ones a full row width to the left.
				switch (Pivot) 
				{
				case UIWidget.Pivot.Top:case UIWidget.Pivot.Center:case UIWidget.Pivot.Bottom:
					int tCenterTemp = GetCurrentSpritesLength();
					tPosition.x -=tCenterTemp/2f;
					break;
				case UIWidget.Pivot.TopRight:case UIWidget.Pivot.Right:case UIWidget.Pivot.BottomRight:
					int tRightTemp = GetCurrentSpritesLength();
					tPosition.x -=tRightTemp;
					break;
				}
				for (int i=0 ;i<sprites.Count;i++)
				{
					if (!string.IsNullOrEmpty(sprites[i].spriteName))
					{
						sprites[i].pivot = _spritePivot;
                        sprites[i].transform.localPosition = tPosition;
						// A non-digit whose name has no atlas entry adds neither width nor gap.
						// Example: three digits, width 20, offset 2, centred, give positions -32,
						// -10 and 12.
						if (sprites[i].spriteName[0]>='0' && sprites[i].spriteName[0]<='9') 
						{
							tPosition.x +=MaxSpriteWidth;
							tPosition.x +=IntevalOffset;
						}else
						{
							var tSpriteData = defaultSprite.atlas.GetSprite(sprites[i].spriteName);
							if(tSpriteData!=null)
							{
								tPosition.x +=(tSpriteData.width-tSpriteData.borderLeft-tSpriteData.borderRight);
								tPosition.x +=IntevalOffset;
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Uses the same rules as the layout loop. It starts at -IntevalOffset so the gap after the
	/// last character is not counted; an empty string gives 0.
	/// </summary>
	protected int GetCurrentSpritesLength()
	{
		int tResult = 0;
		if (formatedValue.Length>0) 
		{
			tResult -=IntevalOffset;
		}
		foreach (var tString in formatedValue)
		{
			if (tString>='0' && tString<='9') 
			{
				tResult +=MaxSpriteWidth;
				tResult +=IntevalOffset;
			}else
			{
				var tSpriteData = defaultSprite.atlas.GetSprite(tString.ToString());
				if (tSpriteData!=null)
				{
					tResult+=tSpriteData.width-tSpriteData.borderLeft-tSpriteData.borderRight;
					tResult +=IntevalOffset;
				}
			}
		}
		return tResult;
	}
	protected void SetMaxSpriteWidth()
	{
		MaxSpriteWidth = 0;
		if (defaultSprite!=null) 
		{
			MaxSpriteWidth = defaultSprite.width;
		}
	}
	/// <summary>
	/// In the editor, adds defaultSprite and every child UISprite to the pool. base.OnValidate then
	/// runs ResetFormat, whose Value reassignment calls SetSprites.
	/// </summary>
	protected override void OnValidate()
	{
		if (defaultSprite!=null)
		{
			if (!sprites.Contains(defaultSprite)) 
			{	
				sprites.Add(defaultSprite);
			}
			foreach(var tSprite in GetComponentsInChildren<UISprite>())
			{
				if (!sprites.Contains(tSprite))
				{	
					sprites.Add(tSprite);
				}
			}
		}
		Pivot = Pivot ;
		PositionSorted = false;
		SetMaxSpriteWidth();
		base.OnValidate();
	}
}
