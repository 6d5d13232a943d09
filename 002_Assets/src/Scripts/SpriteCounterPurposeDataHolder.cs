/*
 * Feeds a game value into this object's SpriteCounter as a float, e.g. an energy of 3 lights three
 * sprites at one unit each. Null and reference values are ignored, so the counter keeps its
 * previous value.
 */
using UnityEngine;
using WinRT_Extensions;
using System;

[RequireComponent(typeof(SpriteCounter))]
public class SpriteCounterPurposeDataHolder : GameValuePurposeDataHolder
{
    private SpriteCounter _cachedSpriteCounter;
    private SpriteCounter CachedSpriteCounter
    {
        get
        {
            if (_cachedSpriteCounter == null)
                _cachedSpriteCounter = GetComponent<SpriteCounter>();
            return _cachedSpriteCounter;
        }
    }

    protected override void DisplayValueChange(object displayValue)
    {
        if (displayValue == null)
            return;

        Debug.Log(displayValue.GetType());
        if (displayValue.GetType().IsValueType)
        {
            CachedSpriteCounter.Value = Convert.ToSingle(displayValue);
        }
    }
}
