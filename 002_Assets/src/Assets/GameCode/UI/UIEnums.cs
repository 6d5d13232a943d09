/// <summary>
/// UI screen IDs plus small option enums, all counting from zero in declared order. Inserting a
/// UIType member shifts the value of every screen after it.
/// </summary>
public enum UIType {
    Login,
    Main,
    Level,
    Character,
    CharacterInfo,
    InviteFriend,
    LevelComplete,
    Skateboard,
    SkateboardShop,
    SkateboardInfo,
    RelaySelectUI,
    GetNewPetUI,
    GetUpgradePetUI,
    JewelShop,
    CoinShop,
    HeartShop,
    GameSettings,
    MailBox,
    Treasure,
    TreasureShop,
    TreasureBox,
    TreasureUpgrade,
    RankUI,
    TreasureWiki,
    GiftPoint,
    GiftLottery,
    PetWiki,
    PetInfoFromWiki,
    LanguageSetting,
    AccountLevelUp,
    WebView,
    MultiplayerRoom,
    MultiplayerPassword,
    MultiPlayerLevelUI,
    GlobalRankingUI,
    ChatWindowUI,
    UserInfoUI,
    AdvertiseUI,
    DepositRewardUI,
    PaymentPlatformSelectUI,
}

/// <summary>
/// Yes is zero, so a default-initialized field reads as Yes.
/// </summary>
public enum YesNoOption {
    Yes,
    No,
}

public enum PayMethodKind {
    Diamond,
    Coin,
    Purchased,
}

public enum UniWebViewOrientation {
    Portrait,
    LandScape,
}
