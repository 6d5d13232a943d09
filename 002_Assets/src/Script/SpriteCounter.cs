/*
 * Shows a number as a row of NGUI sprites, each standing for UnitPerSprite units. Whole units turn
 * on full sprites, a remainder turns on one partly filled sprite, and the rest are hidden. Setting
 * Value clamps it to zero or more and redraws at once. With AutoCreateSprite on, missing sprites
 * are cloned from the first one and laid out in a line.
 */
using UnityEngine;
using System;

public class SpriteCounter : MonoBehaviour
{
    [SerializeField]
    private float _value;
    public float Value
    {
        get
        {
            return _value;
        }

        set
        {
            _value = Mathf.Max(0, value);
            ValueChanged();
        }
    }

    public bool AutoCreateSprite = false;
    public bool FullSpriteOnly = true;
    public int UnitPerSprite = 1;

    [SerializeField]
    private UISprite[] sprites = new UISprite[0];

    void Start()
    {

    }

    void Update()
    {

    }

    private void ValueChanged()
    {
        // With no sprites there is nothing to draw or clone from, so auto-creation needs at least
        // one sprite set in the inspector.
        if (sprites.Length == 0)
            return;

        float count = Value;

        // OnValidate keeps UnitPerSprite at least 1 in the editor; a zero set at runtime counts
        // one unit per sprite.
        if (UnitPerSprite != 0)
            count = Value / UnitPerSprite;

        // E.g. Value 7 with UnitPerSprite 2 gives count 3.5, so four sprites are needed; sprites
        // added here are kept and only hidden when the value drops.
        if (AutoCreateSprite && sprites.Length < Mathf.CeilToInt(count) && sprites[0] != null)
        {
            int instiantCount = sprites.Length;
            Array.Resize(ref sprites, Mathf.CeilToInt(count));
            for (; instiantCount < Mathf.CeilToInt(count); instiantCount++)
            {
                sprites[instiantCount] = Instantiate(sprites[0]) as UISprite;
                sprites[instiantCount].transform.parent = sprites[0].transform.parent;
                sprites[instiantCount].transform.localRotation = sprites[0].transform.localRotation;
                sprites[instiantCount].transform.localScale = sprites[0].transform.localScale;

                // The second clone sits one sprite width right of the first; each later one
                // repeats the step between the two before it.
                if (instiantCount == 1)
                {
                    sprites[instiantCount].transform.localPosition = sprites[0].transform.localPosition 
                                                                        + new Vector3(sprites[0].localSize.x, 0);
                }
                else
                {
                    sprites[instiantCount].transform.localPosition = sprites[instiantCount - 1].transform.localPosition +
                                                                    (sprites[instiantCount - 1].transform.localPosition - sprites[instiantCount - 2].transform.localPosition);
                }
                   
            }
        }
        
        int i = 0;
        for (; i < Mathf.FloorToInt(count); i++)
        {
            if (sprites.ArrayBoundCheck(i) && sprites[i] != null)
            {
                sprites[i].enabled = true;
                sprites[i].fillAmount = 1;
            }
        }


        // Continuing the example, three sprites are full and the fourth gets fill 0.5, or 1 when
        // FullSpriteOnly is set.
        float leftover = count % 1;

        if (leftover > float.Epsilon && sprites.ArrayBoundCheck(i) && sprites[i] != null)
        {
            sprites[i].enabled = true;
            if (FullSpriteOnly)
                sprites[i].fillAmount = 1f;
            else
                sprites[i].fillAmount = leftover;

            i++;
        }

        for (; i < sprites.Length; i++)
            if (sprites[i] != null)
                sprites[i].enabled = false;


    }

    void OnValidate()
    {
        UnitPerSprite = Mathf.Max(1, UnitPerSprite);
        ValueChanged();
    }

    public UISprite GetSprite(int index)
    {
        if (index < 0 || sprites == null)
            return null;

        return sprites.ArrayBoundCheck(index) ? sprites[index] : null;
    }
}
