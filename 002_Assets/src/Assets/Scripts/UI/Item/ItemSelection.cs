/*
 * A clickable item slot that keeps its amount, price, level, free flag and selection state, and
 * mirrors each one onto its own label or sprite when it is set. A press on the attached event
 * listener reports the slot to every registered observer. Price and Level both write to the same
 * label, so whichever is set last is what shows.
 */
using UnityEngine;
using System;

public class ItemSelection : MonoBehaviour {

	private int _amount;
	private int _price;
	private bool _showFree;
	private int _level;
	private bool _selected;
	/// <summary>
	/// Public and not read anywhere in this class.
	/// </summary>
	public int flag;

	public UISprite ItemIcon;
	[SerializeField]
	private UISprite coinIcon;
	[SerializeField]
	private UILabel LevelPriceLabel;
	[SerializeField]
	private UILabel AmountLabel;
	[SerializeField]
	private UISprite SelectedIcon;
	[SerializeField]
	private UILabel FreeLabel;
	[SerializeField]
	private UIEventListener eventListener;
	
	/// <summary>
	/// Multicast observer list, invoked with this slot when it is pressed.
	/// </summary>
	Action<ItemSelection> CallBack;
	
	public int Amount
	{
		get{return _amount;}
		set
		{
			_amount = value;
			if(AmountLabel)
			{
				AmountLabel.text = _amount.ToString();
			}
		}
	}
	
	public int Price
	{
		get{return _price;}
		set
		{
			_price = value;
			if(LevelPriceLabel)
			{
				LevelPriceLabel.text = _price.ToString();
			}
		}
	}
	
	/// <summary>
	/// When true, the free label is shown and the price label and coin icon are hidden. When false,
	/// the reverse applies.
	/// </summary>
	public bool ShowFree
	{
		get{return _showFree;}
		set
		{
			_showFree = value;
			if(FreeLabel)
			{
				FreeLabel.enabled = _showFree;
			}
			
			if(LevelPriceLabel)
			{
				LevelPriceLabel.enabled = !_showFree;
			}
			
			if(coinIcon)
			{
				coinIcon.enabled = !_showFree;
			}
		}
	}
	
	public int Level
	{
		get{return _level;}
		set
		{
			_level = value;
			if(LevelPriceLabel)
			{
				LevelPriceLabel.text = string.Format("Lv.{0}",_level);
			}
		}
	}
	
	public bool Selected
	{
		get{return _selected;}
		set
		{
			_selected = value;
			if(SelectedIcon)
			{
				SelectedIcon.enabled = value;
			}
		}
	}
	
	/// <summary>
	/// The press handler is registered only if a listener is wired in the inspector. Without one,
	/// this slot never notifies its observers.
	/// </summary>
	void Awake()
	{
		if(eventListener != null)
		{
			eventListener.onPress+= Pressed;
		}
	}

	void Pressed (GameObject go, bool state)
	{
		// NGUI onPress fires once on press-down (state true) and once on release (false). Only the
		// press-down notifies observers.
		if(state && CallBack != null)
		{
			CallBack(this);
		}
	}
	
	public void ObserverSelection(Action<ItemSelection> callBack)
	{
		// Removing the handler before adding it means calling this twice with the same delegate
		// still registers it only once.
		CallBack -= callBack;
		CallBack += callBack;
		
	}
	
	public void StopObserverSelection(Action<ItemSelection> callBack)
	{
		CallBack-= callBack;
	}
}
