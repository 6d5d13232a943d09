/*
 * Holds scene references to UI panels and keeps them across scene loads. Awake registers the
 * container with UIManager so other code can reach the panels through it.
 */
using UnityEngine;

public class CommonUIContainer : MonoBehaviour
{
	public LoginUI LoginGUI;

	// Use this for initialization
	public void Awake ()
	{
		DontDestroyOnLoad(this);
		// Registering in Awake gives UIManager the container before any Start method runs in the
		// scene.
		UnitySingleton<UIManager>.Instance.CommonUIContainer = this;
	}

	public GameObject MainUI;
	public GameObject CharacterUI;
	public GameObject CharacterInfoUI;
	public GameObject InviteFriendUI;
	public GameObject LevelCompleteUI;

	public GameObject SkateboardUI;
	public GameObject SkateboardShopUI;
	public GameObject SkateboardInfoUI;

	public GameObject RelaySelectUI;
	public GameObject GetNewPetUI;
	public GameObject GetUpgradePetUI;

	public GameObject DiamondShopUI;
	public GameObject CoinShopUI;
	public GameObject HeartShopUI;

	public GameObject RankUI;

	public GameObject GameSettingsUI;
	public GameObject MailBoxUI;

	public GameObject TreasureUI;
	public GameObject TreasureShopUI;
	public GameObject TreasureBoxUI;
	public GameObject TreasureUpgradeUI;
	public GameObject TreasureWikiUI;

	public GameObject GiftPointsUI;

	public GameObject GiftLotteryUI;//代表礼品盒子中的wheel

	public GameObject PetWikiUI;
	public GameObject PetInfoFromWikiUI;

	public GameObject WebViewUI;
	public GameObject MultiplayerPasswordUI;
	public GameObject GlobalRankingUI;
	public GameObject DepositRewardUI;
	public GameObject LanguageSettingUI;
	public GameObject PaymentPlatformSelectUI;
	/// <summary>
	/// These two fields hold their panel components directly rather than GameObjects, so callers
	/// use the component without a lookup.
	/// </summary>
	public AccountLVUpUI AccountLevelUpUI;
	public UpgradeUI CharacterUpgradeUI;
	public GameObject AdvertiseUI;


}
