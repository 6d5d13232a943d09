/*
 * Popup that offers a rewarded ad. Each time it is shown, it displays how many ad rewards remain,
 * and its buttons either start the ad and close or simply close.
 */
using UnityEngine;

public class AdvertiseUI : MonoBehaviour {

    [SerializeField]
    private UILabel RestTime;
    [SerializeField]
    private UILabel RestADRwardCount;
    [SerializeField]
    private UIButton ShowADBtn;
    [SerializeField]
    private UIButton CloseBtn;

    private float autoCloseRestTime;
    public float AutoCloseDelay = 5.0f;

	// Use this for initialization
	void Start () {
        // Both buttons are optional, and each handler is attached only if its button is assigned
        // in the inspector.
        if (ShowADBtn)
            EventDelegate.Add(ShowADBtn.onClick, this.ShowAD);
        if (CloseBtn)
            EventDelegate.Add(CloseBtn.onClick, this.Close);
	}

    void OnEnable()
    {
        ushort reviveADRewardCount = 7;
        autoCloseRestTime = AutoCloseDelay;
        if (RestADRwardCount)
        {
            // The format receives two values: the constant the table returns for key
            // reviveADRewardCount, then that constant minus the rewards already used in
            // GameManager.
            RestADRwardCount.text = string.Format(DataTableManager.GetString(7836), DataTableManager.GetConstantValue(reviveADRewardCount),
                                                                            DataTableManager.GetConstantValue(reviveADRewardCount) - GameManager.Instance.ADRewardCount);
        }
    }

    private void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The ad is requested through GameManager first, and the popup then closes straight away
    /// without waiting for the ad to finish.
    /// </summary>
    private void ShowAD()
    {
        GameManager.Instance.ShowRewardAD();
        Close();
    }
}
