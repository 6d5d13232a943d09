/*
 * Shows a game value as the fill of this object's UIProgressBar. A value type is converted to
 * float, e.g. a level progress of 0.4 fills forty percent; a null or reference value fills the bar
 * completely.
 */
using UnityEngine;
using System;
using WinRT_Extensions;

[RequireComponent(typeof(UIProgressBar))]
public class ProgressBarPurposDataHolder : GameValuePurposeDataHolder
{
    private UIProgressBar _cachedProgressBar;
    private UIProgressBar CachedProgressBar
    {
        get
        {
            if (_cachedProgressBar == null)
                _cachedProgressBar = GetComponent<UIProgressBar>();

            return _cachedProgressBar;
        }
    }

    protected override void DisplayValueChange(object displayValue)
    {
        if (displayValue != null && displayValue.GetType().IsValueType)
        {
            CachedProgressBar.value = Convert.ToSingle(displayValue);
        }
        else
        {
            CachedProgressBar.value = 1;
        }
    }
}
