/*
 * Maps UI messages to numeric string-table ids, and also holds two literal button labels and a
 * tutorial id sequence. PreDefinedMsgs holds literal text that needs no table lookup, in three
 * inner lists of ten strings each. The outer index picks a language and the inner index picks a
 * message. Index 0 is empty in every list, and entries 4–5, 6–7 and 8–9 repeat the same text in
 * pairs.
 */
using System.Collections.Generic;

public static class StringIdConst
{
	/// <summary>
	/// Confirm and NO are literal strings, unlike the ushort ids that follow.
	/// </summary>
	public const string Confirm = "OK";
	public const string NO = "NO";
	public const ushort LevelUpSuccess = 5064;

	/// <summary>
	/// This has the same value, 5068, as YesStringId, so a switch over these ids cannot give each
	/// of them its own case.
	/// </summary>
	public const ushort NotEnoughGoldCoinAskToBuy = 5068;
    public const ushort NoStringId = 5067;//Ans：否
    public const ushort YesStringId = 5068;//Ans：是
    public const ushort NotEnoughJewelStringId = 7839;//info：寶石不足
	public const ushort UseMoneyToBuyStringId = 5216;//info：花%d寶石購買%s？
	public const ushort BuySuccessStringId = 5309;//info：購買成功
	public const ushort NotEnoughGoldCoinStringId = 5218;//info：金幣不足
	public const ushort NotEnoughGiftPointStringId = 5290;//info：禮物點數不足
	public const ushort GoldCoinStringId = 5158;//info：金幣
	public const ushort JewelStringId = 5159;//info：寶石
	public const ushort GiftPointStringId = 5196;//info：禮物點數
	public const ushort ApStringId = 5311;//info：活力
	public const ushort PleaseWaitStringId = 5308;//info：劇情動畫處理中，請稍候!
	public const ushort CheckSendMailMessage = 5233;//info：請選擇要發送給誰
	public const ushort AllMailReceivedMessage = 5228; //info：沒有信件了
	public const ushort TreasureUpgradeSuccess = 5391;//Info：強化成功
	public const ushort TreasureUpgradeFailed = 5392;//Info：強化失敗

    /// <summary>
    /// The trailing notes describe the table text for each id; the amounts they mention are not
    /// stored in this class.
    /// </summary>
    public const ushort TreasureSlotUnlockDiamond = 5386;//Info：需要12鑽石才能解鎖以下欄位！//強化 ver1.5 
    public const ushort TreasureSlotUnlockCoin = 5394;//Info：需要56666金幣才能解鎖以下欄位！//強化 ver1.5 
    public const ushort TreasureSlotUnlockSuccess = 5385;//Info：成功解鎖寶物欄！//強化 ver1.5 

    public const ushort ExpandTreasureBoxDiamond = 5389;//Info：需要16鑽石才能再增加1格！//強化 ver1.5 
    public const ushort ExpandTreasureBoxSuccess = 5388;//Info：成功增加1格收納空間！//強化 ver1.5 

	public const ushort TreasureBoxMaxCapacityReached = 5395;//Info：已擁有的寶物欄位最大容量！//強化 ver1.5 
    
    public const ushort SelectItem = 5375;// Info:限制選取數量
    public const ushort SellItem = 5387; //Info：包含1項被設定成幸運和弦//強化 ver1.5 
    /// <summary>
    /// This has the same value, 5388, as ExpandTreasureBoxSuccess.
    /// </summary>
    public const ushort SellItemSuccess = 5388; //Info：恭喜賺到？枚金幣！//強化 ver1.5 
    public const ushort GiftStringId = 5156;//Info：禮物
	public const ushort CongradulationStringId = 5085;//Info：恭喜
	public const ushort OperationTimeOutStringId = 5220;//Info：操作時間結束

    public const ushort NoGiftMail = 5232;//Info：你沒有選擇任何禮物
    public const ushort NotEnoughAP = 5219;//Info：活力不足
    public const ushort AddNPC = 7834;

    /// <summary>
    /// Seventeen consecutive ids, 4724 through 4740, in display order. This is a public static
    /// array, so any caller can replace its elements.
    /// </summary>
    public static ushort[] TutorialStringIds = {
		// tutorial L1
		4724, 4725, 4726, 4727, 4728, 4729, 4730, 4731, 4732, 4733, 4734, 4735, 4736, 4737, 4738, 4739, 4740
	};

	/// <summary>
	/// Yes comes first and No second, so index 0 is YesStringId and index 1 is NoStringId.
	/// </summary>
	public static readonly List<ushort> YesNoStringIdList = new List<ushort>(){StringIdConst.YesStringId,StringIdConst.NoStringId};
    /// <summary>
	/// The pre defined message.
	/// 直接顯示文字，只會有兩種語系所以第一個值 UI 不顯示
	/// </summary>
	/// <value>The pre defined message.</value>
	public static readonly List<List<string>> PreDefinedMsgs = new List<List<string>>
	{
			new List<string>(new string[] {
				string.Empty,
				"目前已有更新版本，請安裝更新版本",
				"檔案需要更新，即將更新檔案",
				"連線已過期，請重新登入",
				"連線發生問題，請稍候再試",
				"連線發生問題，請稍候再試",
				"帳號過期，即將建立新帳號",
				"帳號過期，即將建立新帳號",
				"FB連動失敗，請重新登入",
				"FB連動失敗，請重新登入",
		}),

			new List<string>(new string[] {
				string.Empty,
				"There is a new version of app.\nPlease update new version app.",
				"Files need update.\nPlease update new files.",
				"AccessToken has been expired，please re-login again",
				"Connection has error.\nPlease try later.",
				"Connection has error.\nPlease try later.",
				"Account has been outdated.\nWill create a new account.",
				"Account has been outdated.\nWill create a new account.",
				"Facebook linking fail.\nPlease login again.",
				"Facebook linking fail.\nPlease login again.",
		}),

			new List<string>(new string[] {
				string.Empty,
				"มีแอปเวอร์ชันใหม่\nกรุณาอัปเดตแอป",
				"ต้องอัปเดตไฟล์\nกำลังอัปเดตไฟล์",
				"การเชื่อมต่อหมดอายุ กรุณาเข้าสู่ระบบใหม่",
				"การเชื่อมต่อมีปัญหา\nกรุณาลองใหม่ภายหลัง",
				"การเชื่อมต่อมีปัญหา\nกรุณาลองใหม่ภายหลัง",
				"บัญชีหมดอายุ\nจะสร้างบัญชีใหม่",
				"บัญชีหมดอายุ\nจะสร้างบัญชีใหม่",
				"เชื่อมต่อ Facebook ไม่สำเร็จ\nกรุณาเข้าสู่ระบบใหม่",
				"เชื่อมต่อ Facebook ไม่สำเร็จ\nกรุณาเข้าสู่ระบบใหม่",
		}),
	};
}
