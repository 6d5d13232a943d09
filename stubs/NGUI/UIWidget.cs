// Stand-in for NGUI (asset-store UI library): widgets keep their values (size, colour, depth, text, sprite); nothing draws.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Nothing draws, so the widget's values change nothing on screen.
/// </summary>
public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public virtual int width { get { return mWidth; } set { mWidth = Mathf.Max(2, value); } }
	public virtual int height { get { return mHeight; } set { mHeight = Mathf.Max(2, value); } }
	public Vector2 localSize { get { return new Vector2(width, height); } }

	public Vector2 pivotOffset
	{
		get
		{
			int p = (int)mPivot;
			return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
		}
	}

	// Bottom-left, top-left, top-right, bottom-right, as the widget's rectangle sits in the world.
	public Vector3[] worldCorners
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * width, y0 = -po.y * height, x1 = x0 + width, y1 = y0 + height;
			Transform t = transform;
			return new Vector3[] {
				t.TransformPoint(new Vector3(x0, y0, 0f)), t.TransformPoint(new Vector3(x0, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y1, 0f)), t.TransformPoint(new Vector3(x1, y0, 0f)) };
		}
	}

	public void SetDimensions(int w, int h) { width = w; height = h; }
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] Font mTrueTypeFont;
	[SerializeField] Color mEffectColor = Color.black;
	[SerializeField] int mMaxLineCount = 0;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public int fontSize { get { return mFontSize; } set { mFontSize = value; } }
	public int defaultFontSize { get { return mFontSize; } }
	public Font trueTypeFont { get { return mTrueTypeFont; } set { mTrueTypeFont = value; } }
	public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }
	public int maxLineCount { get { return mMaxLineCount; } set { mMaxLineCount = value; } }

	/// <summary>
	/// The size is estimated by NGUIText from character counts at fontSize, not measured from the
	/// font as NGUI does. Each read also overwrites NGUIText.finalSize and NGUIText.dynamicFont,
	/// and these stay set afterwards.
	/// </summary>
	public Vector2 printedSize
	{
		get
		{
			NGUIText.finalSize = mFontSize;
			NGUIText.dynamicFont = mTrueTypeFont;
			return NGUIText.CalculatePrintedSize(NGUIText.StripSymbols(mText));
		}
	}
}

public class UISpriteData
{
	public string name = "Sprite";
	public int width, height;
	public int borderLeft, borderRight;
}

public class UIAtlas : MonoBehaviour
{
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

	public List<UISpriteData> spriteList { get { return mSprites; } set { mSprites = value; } }

	public UISpriteData GetSprite(string name)
	{
		if (!string.IsNullOrEmpty(name)) foreach (UISpriteData s in mSprites) if (s.name == name) return s;
		return null;
	}
}

public class UISprite : UIWidget
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName = "";
	[SerializeField] float mFillAmount = 1f;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }

	public UISpriteData GetAtlasSprite() { return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null; }

	/// <summary>
	/// This only sets width and height from the atlas sprite data. NGUI's version also adds the
	/// sprite's padding and rounds the widget's local position to whole pixels.
	/// </summary>
	public void MakePixelPerfect()
	{
		UISpriteData sd = GetAtlasSprite();
		if (sd != null && sd.width > 0 && sd.height > 0) SetDimensions(sd.width, sd.height);
	}
}

public class UI2DSprite : UIWidget
{
	[SerializeField] Sprite mSprite;

	public Sprite sprite2D { get { return mSprite; } set { mSprite = value; } }

	public void MakePixelPerfect()
	{
		if (mSprite != null) SetDimensions(Mathf.RoundToInt(mSprite.rect.width), Mathf.RoundToInt(mSprite.rect.height));
	}
}

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}

public class UIPanel : MonoBehaviour
{
	[SerializeField] float mAlpha = 1f;

	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
}
