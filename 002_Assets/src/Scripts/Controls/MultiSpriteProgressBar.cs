/*
 * Shows a value that can exceed one bar as stacked bars: the foreground shows progress within the
 * current unit of valuePerUnit, and a cloned middle sprite shows the previous unit's color.
 * Setting Value or MaxValue recomputes the bar, creating the middle sprite the first time.
 */
using System.Linq;
using UnityEngine;

[AddComponentMenu("NGUI/Attach/Extend/MultiProgressBar")]
public class MultiSpriteProgressBar : MonoBehaviour
{
    [SerializeField]
    public UIProgressBar target;

    [SerializeField][HideInInspector]
    private UISprite midSprite;

    [SerializeField][HideInInspector]
    private UISprite foreSprite;

    [SerializeField]
    private int _value;

    /// <summary>
    /// Amount that fills one bar, also used as the step for choosing the sprite.
    /// </summary>
    public int valuePerUnit = 100;

    /// <summary>
    /// Number of entries at the end of Sprites that repeat once the bar index runs past the array.
    /// </summary>
    public int overflowRepeatRange = 2;

    [SerializeField]
    private int _maxValue = 1;

    public string[] Sprites = new string[]{};

    public int Value
    {
        get {
            return _value;
        }
        set {
            // Clamped only from above, to MaxValue.
            _value = Mathf.Min(value, MaxValue);

            UpdateProgress();
        }
    }

    public int MaxValue
    {
        get {
            return _maxValue;
        }
        set {
            // Kept at 1 or more so the single-bar division below never divides by zero.
            _maxValue = Mathf.Max(value, 1);

            UpdateProgress();
        }
    }

    /// <summary>
    /// Runs once, because foreSprite stays set after the first call. It clones the foreground as a
    /// middle layer. When a background exists, the clone sits one depth below the foreground, or
    /// the foreground moves up by one if no gap is free.
    /// </summary>
    void CheckSprite()
    {
        if(!foreSprite)
        {
            foreSprite = target.foregroundWidget as UISprite;

            if (foreSprite)
            {
                midSprite = (UISprite)Instantiate(foreSprite);
                midSprite.transform.parent = foreSprite.transform.parent;
                midSprite.transform.localPosition = foreSprite.transform.localPosition;
                midSprite.transform.localScale = foreSprite.transform.localScale;

                if(target.backgroundWidget)
                {
                    if (target.backgroundWidget.depth < foreSprite.depth - 1)
                    {
                        midSprite.depth = foreSprite.depth - 1;
                    }
                    else
                    {
                        midSprite.depth = foreSprite.depth;
                        foreSprite.depth++;
                    }
                }
            }
        }
    }

    void UpdateProgress()
    {
        if (!target)
            return;

        CheckSprite();

        if (!foreSprite)
            return;

        // Bar index from zero; with valuePerUnit 100, values 1–100 give 0 and 250 gives 2. Value 0
        // gives -1/100, which truncates to 0.
        int index = Mathf.Max(0, (Value - 1) / valuePerUnit);

        if (MaxValue <= valuePerUnit)
            target.value = (float)Value / (float)MaxValue;//0~1
        else
            target.value = (float)((Value - 1) % valuePerUnit + 1) / (float)valuePerUnit;//0~1

        midSprite.enabled = index > 0;

        if (index < Sprites.Length)
        {
            this.foreSprite.spriteName = Sprites[index];

            if (midSprite.enabled)
                this.midSprite.spriteName = Sprites[index - 1];
        }
        else if (overflowRepeatRange > 0)
        {
            // Cycles through the last overflowRepeatRange entries. With 3 sprites and a range of
            // 2, indexes 3, 4, 5 map to 1, 2, 1.
            int spriteIndex = Sprites.Length - overflowRepeatRange - 1 + (index - Sprites.Length) % overflowRepeatRange + 1;
            foreSprite.spriteName = Sprites[spriteIndex];

            if (index - 1 < Sprites.Length)
            {
                midSprite.spriteName = Sprites[index - 1];
            }
            else
            {
                spriteIndex = Sprites.Length - overflowRepeatRange - 1 + (index - 1 - Sprites.Length) % overflowRepeatRange + 1;
                midSprite.spriteName = Sprites[spriteIndex];
            }

        }
        else if (Sprites.Length > 0)
        {
            // Without a repeat range, every bar past the array shows the last sprite at full
            // length.
            this.foreSprite.spriteName = Sprites[Sprites.Length - 1];
            target.value = 1f;
        }

    }

}
