/*
 * Pushes a game value into this object's NumberUI as an integer. Value types go through
 * Convert.ToInt32, which rounds halves to even (2.5 gives 2). Null shows 0, and reference values
 * leave the number unchanged.
 */
using UnityEngine;
using WinRT_Extensions;
using System;

[RequireComponent(typeof(NumberUI))]
public class NumberUIPurposeDataHolder : GameValuePurposeDataHolder
{
    private NumberUI _cachedNumberUI;

    private NumberUI CachNumberUI
    {
        get
        {
            if (_cachedNumberUI == null)
                _cachedNumberUI = GetComponent<NumberUI>();

            return _cachedNumberUI;
        }
    }

    protected override void DisplayValueChange(object displayValue)
    {
        if (displayValue != null)
        {
            if (displayValue.GetType().IsValueType)
                CachNumberUI.Value = Convert.ToInt32(displayValue);
        }
        else
        {
            CachNumberUI.Value = 0;
        }
    }
}
