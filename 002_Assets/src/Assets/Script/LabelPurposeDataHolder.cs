/*
 * Shows a game value as text on this object's UILabel. A value-type value can first be swapped for
 * a table string by its ID. It then passes through a format built from the percentage and
 * digit-grouping flags, and optionally through a second format taken from the string table. Each
 * setter re-renders LastValue at once, so a setting change shows without waiting for a new game
 * value.
 */
using UnityEngine;
using WinRT_Extensions;

[RequireComponent(typeof(UILabel))]
public class LabelPurposeDataHolder : GameValuePurposeDataHolder
{
    private UILabel _cachLabel;

    [SerializeField]
    private bool _percentage;

    [SerializeField]
    private bool _digitGroup;

    [SerializeField]
    private bool _valueIsStringID = false;

    [SerializeField]
    private bool _useExtraFormatFromStringID = false;

    [SerializeField]
    private int _formatStringID;

    private string formatString = "{0}";

    private UILabel CachLabel
    {
        get
        {
            if (_cachLabel == null)
                _cachLabel = GetComponent<UILabel>();
            return _cachLabel;
        }
    }

    public bool Percentage
    {
        get
        {
            return _percentage;
        }
        set
        {
            _percentage = value;
            UpdateFormat();
            ValueChange(LastValue);
        }
    }

    public bool DigitGrouping
    {
        get
        {
            return _digitGroup;
        }
        set
        {
            _digitGroup = value;
            UpdateFormat();
            ValueChange(LastValue);
        }
    }

    public bool ValueIsStringID
    {
        get
        {
            return _valueIsStringID;
        }
        set
        {
            _valueIsStringID = value;
            ValueChange(LastValue);
        }
    }

    public bool UseExtraFormatFromStringID
    {
        get { return _useExtraFormatFromStringID; }
        set
        {
            _useExtraFormatFromStringID = value;
            ValueChange(LastValue);
        }
    }

    public int FormatStringID
    {
        get { return _formatStringID; }
        set
        {
            _formatStringID = value;
            ValueChange(LastValue);
        }
    }

    /// <summary>
    /// UpdateFormat must run first, because base.OnEnable registers with the dispatch and renders
    /// the current value right away using formatString.
    /// </summary>
    protected override void OnEnable()
    {
        UpdateFormat();
        base.OnEnable();
    }

    protected override void DisplayValueChange(object displayValue)
    {
        if (displayValue == null)
        {
            CachLabel.text = string.Empty;
            return;
        }


        // The unboxing cast works only for a boxed ushort; any other value type throws, and the
        // looked-up text becomes empty.
        if (ValueIsStringID && displayValue.GetType().IsValueType)
        {
            try
            {
                displayValue = DataTableManager.GetString((ushort)displayValue);
            }
            catch
            {
                displayValue = string.Empty;
            }
        }

        displayValue = string.Format(formatString, displayValue);

        // The table format wraps the already formatted text, e.g. "Score: {0}" turns "1,250" into
        // "Score: 1,250"; an empty entry or a format that throws keeps the first result.
        if (UseExtraFormatFromStringID)
        {
            var fs = DataTableManager.GetString(FormatStringID);
            if (!string.IsNullOrEmpty(fs))
            {
                try
                {
                    displayValue = string.Format(fs, displayValue);
                }
                catch
                { }
            }
        }

        CachLabel.text = displayValue.ToString();

    }

    /// <summary>
    /// With both flags, 12.5 gives "1,250%"; grouping alone shows 1234567 as "1,234,567" in a
    /// comma-separator culture; percentage alone shows 0.256 as "26%".
    /// </summary>
    private void UpdateFormat()
    {
        formatString = "{0}";

        if (DigitGrouping && Percentage)
        {
            formatString = "{0:#,##0%}";
        }
        else if (DigitGrouping)
        {
            formatString = "{0:#,##0}";
        }
        else if (Percentage)
        {
            formatString = "{0:0%}";
        }
    }

    /// <summary>
    /// The base makes this purpose read HumanNAME from the character object, and that member is
    /// then looked up as a string ID.
    /// </summary>
    protected override void OnValidate()
    {
        base.OnValidate();

        switch (Purpose)
        {
            case GameValueType.CurrentCharacterName:
                ValueIsStringID = true;
                break;
        }
    }
}
