/*
 * Unsigned counterpart of NumberUI: it keeps a uint and its display string formatedValue, produced
 * by string.Format with a format built in ResetFormat. Every option setter calls ResetFormat, and
 * ResetFormat ends by reassigning Value so the text and subclass displays refresh. Start and
 * OnValidate run ResetFormat too.
 */
using System;
using UnityEngine;

public class NumberUI_UInt : MonoBehaviour
{
	/// <summary>
	/// Not serialized, so it starts at 0 each run until code sets Value.
	/// </summary>
	private uint _value = 0;
	
	protected string formatedValue = string.Empty;
	
	/// <summary>
	/// The "D" specifier prints plain decimal digits with no grouping.
	/// </summary>
	protected string format = "{0:D}";
	
	protected uint maxDisplayValue = uint.MaxValue;
    
	
    
	[SerializeField]
	private string _prefix = string.Empty;
	
	[SerializeField]
	private string _postfix = string.Empty;
	
	[SerializeField]
	private bool _digitGrouping = false;
	
	[SerializeField]
	private int _minDigitAmount = 0;
	
	[SerializeField]
	private int _maxDigitAmount = 0;
	
	public virtual uint Value
	{
		get
		{
			return _value;
		}
		set
		{
			_value = value;
			// Values above maxDisplayValue are shown as maxDisplayValue.
			formatedValue = string.Format(format, Math.Min(maxDisplayValue, Value));
		}
	}
	
	
	public string Prefix
	{
		get
		{
			return _prefix;
		}
		set
		{
			_prefix = value;
			ResetFormat();
		}
	}
	
	public string Postfix
	{
		get
		{
			return _postfix;
		}
		set
		{
			_postfix = value;
			ResetFormat();
		}
	}
    
	public bool DigitGrouping
	{
		get
		{
			return _digitGrouping;
		}
		set
		{
			_digitGrouping = value;
			ResetFormat();
		}
	}
	
	public int MinDigitAmount
	{
		get
		{
			return _minDigitAmount;
		}
		set
		{
			_minDigitAmount = Mathf.Max(0, value);
			ResetFormat();
		}
	}
	
	public int MaxDigitAmount
	{
		get
		{
			return _maxDigitAmount;
		}
		set
		{
			_maxDigitAmount = Mathf.Clamp(value, 0, 9);
			ResetFormat();
		}
	}
	
	
	
	protected virtual void ResetFormat()
	{
		if (this.DigitGrouping)
		{
			if (this.MinDigitAmount > 0)
			{
				if (this.MinDigitAmount > 3)
				{
					// Example: MinDigitAmount 7 gives tTimes 2 and tFirst 1, so the format is
					// "{0:0,000,000}" and 1234 shows as "0,001,234".
					int tTimes = (this.MinDigitAmount-1) / 3;
					int tFirst = ((this.MinDigitAmount - 1) % 3) + 1;
					this.format = string.Empty;
					for (int i = 0; i < tTimes; i++)
					{
						this.format += ",000";
					}
					this.format = "{0:" + new string('0', tFirst) + this.format + "}";
				}
				else
				{
					// Example: MinDigitAmount 3 gives "{0:#,000}", so 7 shows as "007".
					this.format = "{0:#," + new string('#', 3 - this.MinDigitAmount) + new string('0', this.MinDigitAmount) + "}";
				}
			}
			else
			{
				this.format = "{0:#,##0}";
			}
		}else
		{
			if (this.MinDigitAmount > 0)
			{
				this.format = "{0:" + new string('0', this.MinDigitAmount) + "}";
			}else
			{
                this.format = "{0:D}";
			}
		}
		this.format = this.Prefix + this.format + this.Postfix;
		
		// Example: MaxDigitAmount 2 gives 9 + 90 = 99; the clamp to 9 digits keeps the sum within
		// uint.
		if (this.MaxDigitAmount > 0)
		{
			this.maxDisplayValue = 0;
			for (int i = 0; i < this.MaxDigitAmount; i++)
			{
				this.maxDisplayValue += (uint)(9 * Math.Round(Math.Pow(10, i)));
			}
		}else
		{
			this.maxDisplayValue = uint.MaxValue;
		}
		// The reassignment re-runs the virtual Value setter so formatedValue uses the new format.
		this.Value = this.Value;
	}
	
	protected virtual void Start()
	{
		ResetFormat();
	}
	
	protected virtual void OnValidate()
	{
		_minDigitAmount = Mathf.Max(0, _minDigitAmount);
		_maxDigitAmount = Mathf.Clamp(_maxDigitAmount, 0, 9);
		ResetFormat();
	}
}
