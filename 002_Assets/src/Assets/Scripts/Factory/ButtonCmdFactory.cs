/*
 * Maps each BtnPurposeType to a newly created ICommand for a button click. Most open/close
 * purposes become an OpenCloseUICmd carrying true or false and a UIType. Purchase, selection and
 * upgrade purposes get dedicated check commands, and a few open actions use their own command
 * classes. Commands built from UIButton.current read that static at creation time, so each is
 * bound to whichever button it holds when CreateBtnCmd runs. Unmatched values fall to
 * EmptyClickCmd, so the result is never null.
 */
using Assets.Scripts.Button_Commands;

public class ButtonCmdFactory
{
	public static ICommand CreateBtnCmd (BtnPurposeType btnPurposeType)
	{
		switch (btnPurposeType) {
		case BtnPurposeType.StartRun:
			return new StartRun ();
		case BtnPurposeType.OpenCharacterUI:
			return new OpenCloseUICmd (true, UIType.Character);
		case BtnPurposeType.CloseCharacterUI:
			return new OpenCloseUICmd (false, UIType.Character);
		case BtnPurposeType.BuyCharacter:
			return new CheckBuyCharacterCmd (UIButton.current);
		case BtnPurposeType.SelectCharacter:
			return new SelectCharacterCmd (UIButton.current);
		// Without a Facebook login (FB.IsLoggedIn false), the invite purpose gives the
		// Constructing command instead of opening the invite UI.
		case BtnPurposeType.OpenInviteFriendsUI:
			if (!FB.IsLoggedIn)
				return new Constructing ();
			return new OpenCloseUICmd (true, UIType.InviteFriend);
		case BtnPurposeType.CloseInviteFriendsUI:
			return new OpenCloseUICmd (false, UIType.InviteFriend);
		// Opening character info goes through ShowCharacterInfoUICmd with the button, while
		// closing it is a plain OpenCloseUICmd on UIType.CharacterInfo.
		case BtnPurposeType.OpenCharacterInfoUI:
			return new ShowCharacterInfoUICmd (UIButton.current);
		case BtnPurposeType.CloseCharacterInfoUI:
			return new OpenCloseUICmd (false, UIType.CharacterInfo);
		case BtnPurposeType.LevelUpCharacter:
			return new CheckLevelUpCharacterCmd (UIButton.current);
		// Pet purposes map onto the Skateboard UI types and Skateboard commands; the purposes say
		// Pet while the UITypes and commands say Skateboard.
		case BtnPurposeType.OpenPetUI:
			return new OpenCloseUICmd (true, UIType.Skateboard);
		case BtnPurposeType.ClosePetUI:
			return new OpenCloseUICmd (false, UIType.Skateboard);
		case BtnPurposeType.SelectPet:
			return new SelectSkateboardCmd (UIButton.current);
		case BtnPurposeType.BuyPet:
			return new CheckBuySkateboardCmd (UIButton.current);
		case BtnPurposeType.OpenPetShopUI:
			return new OpenCloseUICmd (true, UIType.SkateboardShop);
		case BtnPurposeType.ClosePetShopUI:
			return new OpenCloseUICmd (false, UIType.SkateboardShop);
		case BtnPurposeType.OpenPetInfoUI:
			return new ShowSkateboardInfoUICmd (UIButton.current);
		case BtnPurposeType.ClosePetInfoUI:
			return new OpenCloseUICmd (false, UIType.SkateboardInfo);
		case BtnPurposeType.LevelUpPet:
			return new CheckLevelUpSkateboardCmd (UIButton.current);
		// Only close purposes exist for the new-pet and upgraded-pet UIs; nothing in this switch
		// opens them.
		case BtnPurposeType.CloseGetNewPetUI:
			return new OpenCloseUICmd (false, UIType.GetNewPetUI);
		case BtnPurposeType.CloseGetUpgradePetUI:
			return new OpenCloseUICmd (false, UIType.GetUpgradePetUI);
		// Opening the jewel shop uses ShowJewelShopUICmd, but closing it uses OpenCloseUICmd on
		// UIType.JewelShop.
		case BtnPurposeType.OpenJewelShopUI:
			return new ShowJewelShopUICmd ();
		case BtnPurposeType.CloseJewelShopUI:
			return new OpenCloseUICmd (false, UIType.JewelShop);
		case BtnPurposeType.OpenCoinShopUI:
			return new OpenCloseUICmd (true, UIType.CoinShop);
		case BtnPurposeType.CloseCoinShopUI:
			return new OpenCloseUICmd (false, UIType.CoinShop);
		case BtnPurposeType.OpenHeartShopUI:
			return new OpenCloseUICmd (true, UIType.HeartShop);
		case BtnPurposeType.CloseHeartShopUI:
			return new OpenCloseUICmd (false, UIType.HeartShop);
		// BuyAP builds the heart purchase command, which pairs with the heart shop UI.
		case BtnPurposeType.BuyAP:
			return new CheckBuyHeartCmd (UIButton.current);
		case BtnPurposeType.BuyCoin:
			return new CheckBuyCoinCmd (UIButton.current);
		case BtnPurposeType.BuyJewel:
			return new CheckBuyJewelCmd (UIButton.current);
		// Equipment purposes open and close the Treasure UI type.
		case BtnPurposeType.OpenEquipmentUI:
			return new OpenCloseUICmd (true, UIType.Treasure);
		case BtnPurposeType.CloseEquipmentUI:
			return new OpenCloseUICmd (false, UIType.Treasure);
		case BtnPurposeType.OpenRelaySettingUI:
			return new OpenCloseUICmd (true, UIType.RelaySelectUI);
		case BtnPurposeType.CloseRelaySettingUI:
			return new OpenCloseUICmd (false, UIType.RelaySelectUI);
		// Constucting is the enum member's spelling; it gives the Constructing command directly.
		case BtnPurposeType.Constucting:
			return new Constructing ();
		// The rank purpose opens the default main UI through OpenDefaultMainUI rather than a
		// dedicated rank UIType.
		case BtnPurposeType.OpenRankUI:
			return new OpenDefaultMainUI ();
		case BtnPurposeType.OpenGameSettingUI:
			return new OpenGameSettingsUI ();
		case BtnPurposeType.OpenMailBox:
			return new OpenMailBoxUI ();
		case BtnPurposeType.OpenTreasureShopUI:
			return new OpenCloseUICmd (true, UIType.TreasureShop);
		case BtnPurposeType.CloseTreasureShopUI:
			return new OpenCloseUICmd (false, UIType.TreasureShop);
		// The plain TreasureBox open uses OpenCloseUICmd, while the _Manage, _Select and _Upgrade
		// variants further down have their own command classes.
		case BtnPurposeType.OpenTreasureBoxUI:
			return new OpenCloseUICmd (true, UIType.TreasureBox);
		case BtnPurposeType.CloseTreasureBoxUI:
			return new OpenCloseUICmd (false, UIType.TreasureBox);
		case BtnPurposeType.OpenTreasureUpgradeUI:
			return new OpenCloseUICmd (true, UIType.TreasureUpgrade);
		case BtnPurposeType.CloseTreasureUpgradeUI:
			return new OpenCloseUICmd (false, UIType.TreasureUpgrade);
		case BtnPurposeType.BuyTreasure:
			return new CheckBuyTreasureCmd (UIButton.current);
		// Argument-free commands such as ReceiverAllMail and UseCharacterSkill take no button, so
		// they do not depend on UIButton.current.
		case BtnPurposeType.ReceiverAllMail:
			return new ReceiverAllMail ();
		case BtnPurposeType.UseCharacterSkill:
			return new UseCharacterSkill ();
		case BtnPurposeType.OpenTreasureWikiUI:
			return new OpenCloseUICmd (true, UIType.TreasureWiki);
		case BtnPurposeType.CloseTreasureWikiUI:
			return new OpenCloseUICmd (false, UIType.TreasureWiki);
		case BtnPurposeType.OpenGiftPointsUI:
			return new OpenCloseUICmd (true, UIType.GiftPoint);
		case BtnPurposeType.CloseGiftPointsUI:
			return new OpenCloseUICmd (false, UIType.GiftPoint);
		case BtnPurposeType.OpenGiftLotteryUI:
			return new OpenCloseUICmd (true, UIType.GiftLottery);
		case BtnPurposeType.CloseGiftLotteryUI:
			return new OpenCloseUICmd (false, UIType.GiftLottery);
		case BtnPurposeType.OpenPetWikiUI:
			return new OpenCloseUICmd (true, UIType.PetWiki);
		case BtnPurposeType.ClosePetWikiUI:
			return new OpenCloseUICmd (false, UIType.PetWiki);
		// Pet info opened from the wiki uses its own command and its own UIType for closing,
		// separate from OpenPetInfoUI.
		case BtnPurposeType.OpenPetInfoFromWikiUI:
			return new ShowPetInfoFromWikiUICmd (UIButton.current);
		case BtnPurposeType.ClosePetInfoFromWikiUI:
			return new OpenCloseUICmd (false, UIType.PetInfoFromWiki);
		case BtnPurposeType.BuyGift:
			return new CheckBuyGiftCmd (UIButton.current);
		case BtnPurposeType.OpenLanguageSettingUI:
			return new OpenCloseUICmd (true, UIType.LanguageSetting);
		case BtnPurposeType.CloseLanguageSettingUI:
			return new OpenCloseUICmd (false, UIType.LanguageSetting);
		case BtnPurposeType.StartTutorial:
			return new StartTutorial ();
		// The web view purposes each get a dedicated command class: two open the notice and FAQ
		// pages, and one hides the view.
		case BtnPurposeType.OpenGameNoticeWebView:
			return new OpenGameNoticeWebView ();
		case BtnPurposeType.OpenGameFAQWebView:
			return new OpenGameFAQWebView ();
		case BtnPurposeType.HideWebView:
			return new HideWebView ();
		// FindMatch maps to MatchMaking; the multiplayer password UI is a separate open/close
		// pair.
		case BtnPurposeType.FindMatch:
			return new MatchMaking ();
		case BtnPurposeType.OpenMultiplayerPasswordUI:
			return new OpenCloseUICmd (true, UIType.MultiplayerPassword);
		case BtnPurposeType.CloseMultiplayerPasswordUI:
			return new OpenCloseUICmd (false, UIType.MultiplayerPassword);
		case BtnPurposeType.OpenGlobalRankUI:
			return new OpenGlobalRankingUI ();
		case BtnPurposeType.OpenChatWindowUI:
			return new OpenCloseUICmd (true, UIType.ChatWindowUI);
		case BtnPurposeType.CloseChatWindowUI:
			return new OpenCloseUICmd (false, UIType.ChatWindowUI);
		case BtnPurposeType.OpenTreasureBoxUI_Manage:
			return new OpenTreasureBox_Manage ();
		case BtnPurposeType.OpenTreasureBoxUI_Select:
			return new OpenTreasureBox_Select ();
		case BtnPurposeType.OpenTreasureBoxUI_Upgrade:
			return new OpenTreasureBox_Upgrade ();
		case BtnPurposeType.OpenDepositRewardUI:
			return new OpenCloseUICmd (true, UIType.DepositRewardUI);
		case BtnPurposeType.CloseDepositRewardUI:
			return new OpenCloseUICmd (false, UIType.DepositRewardUI);
		// Claiming a deposit reward passes the current button to CheckGetDepositRewardCmd.
		case BtnPurposeType.GetDepositReward:
			return new CheckGetDepositRewardCmd (UIButton.current);
		// Unmapped purposes return EmptyClickCmd instead of null, so callers can execute the
		// result unconditionally.
		default:
			return new EmptyClickCmd ();
		}
	}
}
