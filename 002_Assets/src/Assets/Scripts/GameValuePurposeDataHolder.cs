/*
 * Base for components that display one game value chosen by Purpose. Enabling registers the
 * component with GameValuePurposeDispatch, which pushes values into ValueChange, and disabling
 * unregisters it. ValueChange keeps the raw value, optionally picks one named member out of it,
 * and hands the result to the subclass's DisplayValueChange.
 */
using System.Runtime;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Unity stores enum fields by their integer value, so inserting or reordering members changes the
/// purpose of components already saved in scenes.
/// </summary>
public enum GameValueType
{
    Empty,
    LevelProgress,
    CollectedCoin,
    CurrentScore,
    HighScore,
    CurrentEnergy,
    CurrentCharacterName,
    CurrentCharacter,
    EXP,
    Jewel,
    CoinValue,
    ActionPoint,
    LV
}

public abstract class GameValuePurposeDataHolder : MonoBehaviour
{
    public GameValueType Purpose;

    /// <summary>
    /// Raw value before member lookup, kept so subclasses can re-render it after their own settings
    /// change.
    /// </summary>
    protected object LastValue;

    public bool UseField = false;
    public string FieldName;

    protected abstract void DisplayValueChange(object displayValue);

    protected virtual void OnEnable()
    {
        GameValuePurposeDispatch.LabelEnable(this);
    }

    protected virtual void OnDisable()
    {
        GameValuePurposeDispatch.LabelDisable(this);
    }

    public virtual void ValueChange(object value)
    {
        LastValue = value;
        object displayValue = GetDisplayValue(value);


        DisplayValueChange(displayValue);
    }

    protected object GetDisplayValue(object value)
    {
        if (value == null)
            return null;

        object displayValue = null;

        if (!UseField)
        {
            displayValue = value;
        }
        else
        {
            if (!string.IsNullOrEmpty(FieldName))
            {
                // Only public instance members declared on the value's runtime type are found, not
                // inherited ones. A field wins over a property of the same name, and a missing
                // member or getter yields null.
                var fieldInfo = value.GetType().GetField(FieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (fieldInfo != null)
                {
                    displayValue = fieldInfo.GetValue(value);
                }
                else
                {
                    var propertyInfo = value.GetType().GetProperty(FieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);

                    if (propertyInfo != null)
                    {
                        if (propertyInfo.GetGetMethod() != null)
                        {
                            displayValue = propertyInfo.GetValue(value, null);
                        }
                    }
                }
            }
        }

        return displayValue;
    }

    protected virtual void OnValidate()
    {
        switch (Purpose)
        {
            case GameValueType.CurrentCharacterName:
                UseField = true;
                FieldName = "HumanNAME";
                break;
        }
    }

}
