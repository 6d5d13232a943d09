/*
 * Draws a non-negative integer with one SpriteRenderer per digit, taking each digit's sprite from
 * NumberSprites by index.
 */
using UnityEngine;
using System.Collections.Generic;

public class USpriteNumber : MonoBehaviour
{
	public Sprite[] NumberSprites = new Sprite[0];
	public SpriteRenderer[] NumberRenderer = new SpriteRenderer[0];
	public bool FullDigit;
	[SerializeField] int _value;

	public int Value {
		get {
			return _value;
		}
		set {
			// Negative values clamp to 0, and the display is redrawn only when the value changes.
			value = Mathf.Max (0, value);
			if (_value != value) {
				_value = value;
				ReflashDisplay ();
			}
		}
	}

	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void ReflashDisplay ()
	{
		// Values above the digit capacity are capped, so 1234 shows 999 with three renderers.
		// Digits fill from the last renderer leftwards. Leading zeros are hidden unless FullDigit
		// is set, but the last digit always shows, so 0 draws a single zero and 42 hides only the
		// first of three renderers.
		int temp = Mathf.Min (_value, (int)Mathf.Pow (10, NumberRenderer.Length) - 1);
		int remain;
		bool lessZero = true;
		for (int i = NumberRenderer.Length - 1; i >= 0; i--) {
			remain = temp % 10;
			temp = temp / 10;

			if (NumberRenderer [i]) {
				if (!FullDigit && temp == 0 && remain == 0 && !lessZero) {
					NumberRenderer [i].enabled = false;
				} else {
					NumberRenderer [i].enabled = true;
					if (remain < NumberSprites.Length)
						NumberRenderer [i].sprite = NumberSprites [remain];
				}
			}
			lessZero = false;
		}
	}

	[ContextMenu("Sort NumberSprites")]
	void SortNumberSprites ()
	{
		List<Sprite> spriteList = new List<Sprite> (NumberSprites);
		spriteList.RemoveAll (s => s == null);
		spriteList.Sort ((s1, s2) => s1.name.CompareTo (s2.name));
		NumberSprites = spriteList.ToArray ();
	}

	void OnValidate ()
	{
		_value = Mathf.Max (0, _value);
		ReflashDisplay ();
	}
}
