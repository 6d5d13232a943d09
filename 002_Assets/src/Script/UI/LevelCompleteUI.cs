/*
 * Shows the result of a finished level and reports it to the server. OnEnable reads score, coins
 * and experience from PlayerPrefs strings and the rank from a PlayerPrefs int, and keeps them in
 * fields. It writes those numbers into the labels and fills the captions from DataTableManager
 * string ids. The confirm and share handlers send exactly those stored values through
 * ServerRequest.LevelCompleteUpdate, set the HasCachedResult pref to 0 and hide the LevelComplete
 * UI. Share also raises the static ShareButtonClicked flag for other code to read.
 */
using System;
using UnityEngine;

public class LevelCompleteUI : MonoBehaviour {
    private const int GameResultStringId = 5119;
    private const int LevelBonusStringId = 5120;
    private const int GainedCoinsStringId = 5121;
    private const int GainedExpStringId = 5122;
    private const int BragStringId = 5123;

    private const int RankPreStringId = 5288;
    private const int RankPostStringId = 5289;

    [SerializeField]
    private UILabel FinalScore;
    [SerializeField]
    private UILabel CollectedCoins;
    [SerializeField]
    private UILabel GainedExp;
    [SerializeField]
    private UILabel RankLabel;
    [SerializeField]
    private UILabel NewRecordLabel;
    [SerializeField]
    private GameObject NewRankGo;
    [SerializeField]
    private GameObject NewRankGoParent;

    [SerializeField]
    private UILabel GameResultLabel;
    [SerializeField]
    private UILabel BonusLabel;
    [SerializeField]
    private UILabel GainedCoinsLabel;
    [SerializeField]
    private UILabel GainedExpLabel;
    [SerializeField]
    private UILabel RankPreLabel;
    [SerializeField]
    private UILabel RankPostLabel;

    [SerializeField]
    private UILabel ConfirmLabel;
    [SerializeField]
    private UILabel BragLabel;

    /// <summary>
    /// Static and shared across instances; only OnShareClicked sets it here, and nothing in this
    /// class resets it to false.
    /// </summary>
    public static bool ShareButtonClicked = false;

    /// <summary>
    /// Filled in OnEnable and reused by both button handlers, so the request carries the same
    /// numbers the player saw.
    /// </summary>
    private uint scoreToSendToS;
    private uint coinsToSendToS;
    private uint expToSendToS;
    private int rank;

    void OnEnable()
    {
        // Convert.ToUInt32 throws FormatException for non-numeric text and OverflowException for
        // values outside 0..4294967295, so the prefs must hold plain unsigned numbers before this
        // panel opens.
        scoreToSendToS = Convert.ToUInt32(PlayerPrefs.GetString("player-score"));
        coinsToSendToS = Convert.ToUInt32(PlayerPrefs.GetString("player-collectedcoins"));
        expToSendToS = Convert.ToUInt32(PlayerPrefs.GetString("player-gainedexp"));
        // GetInt returns 0 when the key is missing, so a missing rank displays as "0".
        rank = PlayerPrefs.GetInt("player-rank");

        FinalScore.text = scoreToSendToS.ToString();
        CollectedCoins.text = coinsToSendToS.ToString();
        GainedExp.text = expToSendToS.ToString();

        GameResultLabel.text = DataTableManager.GetString(GameResultStringId);
        BonusLabel.text = DataTableManager.GetString(LevelBonusStringId);
        GainedCoinsLabel.text = DataTableManager.GetString(GainedCoinsStringId);
        GainedExpLabel.text = DataTableManager.GetString(GainedExpStringId);
        ConfirmLabel.text = DataTableManager.GetString((ushort)5068);
        BragLabel.text = DataTableManager.GetString(BragStringId);

        RankPreLabel.text = DataTableManager.GetString(RankPreStringId);
        RankPostLabel.text = DataTableManager.GetString(RankPostStringId);

        // The rank panel is always shown and the new-record label always hidden on enable,
        // whatever the rank value is.
        NewRankGoParent.SetActive(true);
        NewRankGo.SetActive(true);
        RankLabel.text = rank.ToString();

        NewRecordLabel.gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start() 
    {
	
	}
	
	// Update is called once per frame
	void Update() 
    {
	
	}

    public void OnComfirmClicked()
    {
        ServerRequest.Instance.LevelCompleteUpdate(scoreToSendToS, coinsToSendToS, expToSendToS, rank);
        PlayerPrefs.SetInt(PlayingResultConst.HasCachedResult, 0);
        UIManager.Instance.HideUI(UIType.LevelComplete);
    }

    public void OnShareClicked()
    {
        // Same steps as OnComfirmClicked, except that the flag is set before the request is sent.
        ShareButtonClicked = true;
        ServerRequest.Instance.LevelCompleteUpdate(scoreToSendToS, coinsToSendToS, expToSendToS, rank);
        PlayerPrefs.SetInt(PlayingResultConst.HasCachedResult, 0);
        UIManager.Instance.HideUI(UIType.LevelComplete);
    }
}
