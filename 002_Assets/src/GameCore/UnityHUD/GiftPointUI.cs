/*
 * Shows gift-point progress toward lottery draws. RefreshUI divides the current GiftPoint by
 * GameSetting.BuyGiftCost, puts the whole part in the draw counter and the remainder on the
 * slider. It runs on enable and whenever GameManager reports a GiftPoint change through the
 * watcher registered in Start.
 */
using UnityEngine;

public class GiftPointUI : MonoBehaviour {
    private const int MaxGiftPointsStringId = 5484;

	[SerializeField]
	private UISlider Slider;
	[SerializeField]
	private UILabel HowManyDraws;
    [SerializeField]
    private UILabel MaxGiftPointsPerDay;
	[SerializeField]
	private GameObject HowManyDrawsGo;

	[SerializeField]
	private UIButton OpenLotteryBtn;

	[SerializeField]
	private UILabel GiftPointValue;

	void OnEnable()
	{
		RefreshUI();
        MaxGiftPointsPerDay.text = string.Format(DataTableManager.GetString(MaxGiftPointsStringId), 999);
	}

	// Use this for initialization
	void Start () {
		UnitySingleton<GameManager>.Instance.WatchingValue("GiftPoint", OnGiftPointChange);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void RefreshUI()
	{
		HowManyDraws.text = 99.ToString();
		GiftPointValue.text = UnitySingleton<GameManager>.Instance.GiftPoint.ToString();


		// Example: 250 points at a cost of 100 gives times 2.5 and lotteryTimes 2. The slider
		// shows 0.5, the button is enabled and the counter shows 2.
		float times = UnitySingleton<GameManager>.Instance.GiftPoint * 1.0f / GameSetting.BuyGiftCost;
		float lotteryTimes = Mathf.Floor(times);

		Slider.value = (times - lotteryTimes);
		if(OpenLotteryBtn)
		{
			OpenLotteryBtn.isEnabled = UnitySingleton<GameManager>.Instance.GiftPoint >= GameSetting.BuyGiftCost;
		}
		// With fewer points than one cost, the whole counter object is hidden.
		if(lotteryTimes > 0)
		{
			HowManyDrawsGo.SetActive(true);
			HowManyDraws.text = lotteryTimes.ToString();
		}
		else
		{
			HowManyDrawsGo.SetActive(false);
		}
	}

	void OnGiftPointChange(object obj)
	{
		RefreshUI();
	}
}
