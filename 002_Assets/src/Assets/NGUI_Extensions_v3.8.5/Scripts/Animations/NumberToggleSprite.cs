/*
 * Draws NumberUI's formatted number as a row of MultiStateSprite objects, setting each one's state
 * from its character through CharaIndex. Setting Value or Pivot calls SetSprites. SetSprites
 * clones defaultSprite until the pool is large enough, hides surplus slots at the front through
 * Visible, and sets a state on each trailing slot. It lays out the visible slots that have a
 * target while PositionSorted is false. States 0 to 9 advance by MaxSpriteWidth; other states use
 * the width of the sprite data returned by GetSprite.
 */
using System.Collections.Generic;
using UnityEngine;

public class NumberToggleSprite : NumberUI
{
	/// <summary>
	/// State indices for the non-digit characters; these follow the digit states 0 to 9.
	/// </summary>
	private const int Minus = 10; 
	private const int Point = 11; 
	private const int Comma = 12;

	[SerializeField]
	protected MultiStateSprite defaultSprite;
	[SerializeField]
	protected UIWidget.Pivot _pivot;


	/// <summary>
	/// Per-sprite pivot derived from Pivot, applied to each slot's target.
	/// </summary>
	protected UIWidget.Pivot _spritePivot;
	public int IntevalOffset;
	protected bool PositionSorted ;
	/// <summary>
	/// Advance for digit states, read from defaultSprite.target.width.
	/// </summary>
	protected int MaxSpriteWidth ;
	
	[SerializeField]
	protected List<MultiStateSprite> sprites = new List<MultiStateSprite>();
	public override int Value
	{
		get
		{
			return base.Value;
		}
		set
		{
			// The base setter must rebuild formatedValue before SetSprites reads it.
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
			// The self-assignment runs the Pivot setter to derive _spritePivot from the serialized
			// value.
			Pivot = Pivot ;
			SetMaxSpriteWidth();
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
					// Clones keep defaultSprite's parent and local scale, and NGUI is told their
					// parent changed.
					MultiStateSprite tSprite = GameObject.Instantiate(defaultSprite)as MultiStateSprite;
					tSprite.transform.parent = defaultSprite.transform.parent;
					tSprite.transform.localScale = defaultSprite.transform.localScale;
					NGUITools.MarkParentAsChanged(tSprite.gameObject);
					sprites.Add(tSprite);
				}
			} 
			// Example: 6 slots and "-3" hide slots 0 to 3, and slots 4 and 5 get states 10 and 3.
			int currentHideNumCount = sprites.Count - formatedValue.Length;
			for (int i=0;i<currentHideNumCount ;i++)
			{
				if (sprites[i].Visible)
				{
					PositionSorted = false;
					sprites[i].Visible =false;
				}
			}
			//显示数字对象
			for (int i=0;i<formatedValue.Length;i++)
			{
				if (!sprites[currentHideNumCount+i].Visible)
				{
					PositionSorted = false ;
				}
				sprites[currentHideNumCount+i].Visible = true;
				// Characters that CharaIndex does not list fall to state 0.
				sprites[currentHideNumCount+i].SetState( CharaIndex(formatedValue[i]));

			}
			//排列对象  由数字组成的就用 MaxSpriteWidth+IntevalOffset
			if (!PositionSorted)
			{
				Vector3 tPosition =Vector3.zero;
				// Centred pivots start half the measured row width to the left of zero; right
				// pivots start the full width to the left.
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
					// Slots that are hidden or have no target are skipped and add no width.
					if (sprites[i].Visible && sprites[i].target)
					{
						sprites[i].target.pivot = _spritePivot;
						sprites[i].transform.localPosition = tPosition;
						// The width rule is chosen by state index, not by character; a null sprite
						// from GetSprite adds neither width nor gap.
						if (sprites[i].CurrentState>=0 && sprites[i].CurrentState<=9) 
						{
							tPosition.x +=MaxSpriteWidth;
							tPosition.x +=IntevalOffset;
						}else
						{
							var tSpriteData = sprites[i].GetSprite();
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
	/// Measures the row from formatedValue. Non-digits are looked up in the default target's atlas
	/// by the character's own name, and the starting -IntevalOffset removes the trailing gap.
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
				var tSpriteData = defaultSprite.target.atlas.GetSprite(tString.ToString());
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
		// Stays 0 unless both the default sprite and its target exist.
		if (defaultSprite!=null && defaultSprite.target!=null) 
		{
			MaxSpriteWidth = defaultSprite.target.width;
		}
	}
	/// <summary>
	/// Editor hook that collects defaultSprite and every child MultiStateSprite into the pool.
	/// base.OnValidate then reformats and redraws.
	/// </summary>
	protected override void OnValidate()
	{
		if (defaultSprite!=null)
		{
			if (!sprites.Contains(defaultSprite)) 
			{	
				sprites.Add(defaultSprite);
			}
			foreach(var tSprite in GetComponentsInChildren<MultiStateSprite>())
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

	/// <summary>
	/// Maps a character to a state index, e.g. '5' gives 5, '.' gives 11, and any unlisted
	/// character gives 0.
	/// </summary>
	public int CharaIndex(char c)
	{
		switch (c) 
		{
		case '0':return 0;
		case '1':return 1;
		case '2':return 2;
		case '3':return 3;
		case '4':return 4;
		case '5':return 5;
		case '6':return 6;
		case '7':return 7;
		case '8':return 8;
		case '9':return 9;
		case '-':return Minus;
		case '.':return Point;
		case ',':return Comma;
		default:return 0;
		}
	}

}
