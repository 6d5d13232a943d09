/*
 * Drives a fill meter: FillValue feeds the material's _Fill property, and reaching full starts a
 * timed flash that swaps the renderer between two colours and shows an effect object.
 */
using UnityEngine;

public class SkillMeterEffect : MonoBehaviour
{
	bool playingEffect = false;

	int fillValueNnameID = 0;
	[SerializeField]float _fillValue = 0f;
	public float FillValue
	{
		get{return _fillValue;}
		set{
			_fillValue = Mathf.Clamp01(value);
			if (!playingEffect && fillMaterial)
				fillMaterial.SetFloat(this.fillValueNnameID, _fillValue);
			
			// Tests the unclamped value, so 1.5 clamps to 1 and also starts the flash; while the
			// flash runs, new values are only stored and not written to the material.
			if (value >= 1f && !playingEffect)
				FlashEffectStart();
		}
	}
	public Material fillMaterial = null;

	public Color normalColor;
	public Color flashColor;
	public SpriteRenderer fillRenderer = null;

	public GameObject EffectObject = null;

	public float FlashInterval;
	float nextFlash = 0f;
	public float EffectDuration;
	float effectLastingUntil = 0f;

	void Awake()
	{
		fillValueNnameID = Shader.PropertyToID("_Fill");
	}

	void Start()
	{
		if (EffectObject)
			EffectObject.SetActive(false);
	}

	void Update()
	{
		if(playingEffect)
		{
			FlashEffectUpdate();
		}
	}

	void Reset()
	{
		fillValueNnameID = Shader.PropertyToID("_Fill");
	}

	/// <summary>
	/// Runs in the editor on inspector changes, pushing the serialized value through the setter.
	/// </summary>
	void OnValidate()
	{
		this.FillValue = _fillValue;
	}

	void FlashEffectStart()
	{
		playingEffect = true;
		effectLastingUntil = Time.time + EffectDuration;		

		if (EffectObject)
			EffectObject.SetActive(true);
	}
	
	void FlashEffectUpdate()
	{
		// nextFlash starts at 0, so the first update toggles the colour at once; later toggles
		// follow every FlashInterval seconds.
		if(Time.time > nextFlash)
		{
			if(fillRenderer)
				fillRenderer.color = fillRenderer.color == normalColor ? flashColor : normalColor;
			
			nextFlash = Time.time + FlashInterval;
		}
		
		if(Time.time > effectLastingUntil)
		{
			FlashEffectEnd();
		}
	}

	void FlashEffectEnd()
	{
		playingEffect = false;

		if(fillRenderer)
			fillRenderer.color = normalColor;

		if (EffectObject)
			EffectObject.SetActive(false);
	}
}
