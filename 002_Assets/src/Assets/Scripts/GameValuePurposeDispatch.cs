/// <summary>
/// Routes each data holder to a source process picked by its Purpose, building a new process on
/// every call. On enable it hands over the holder's ValueChange as the observer callback and then
/// refreshes once, so the holder shows the current value at once rather than waiting for the next
/// change. On disable it stops the observation with the same method. CurrentCharacterName and
/// CurrentCharacter both watch the "character" entry, and Empty, HighScore and any unlisted purpose
/// get EmptyProcess, so they are never updated. Null holders are ignored.
/// </summary>
public static class GameValuePurposeDispatch
{
    public static void LabelEnable(GameValuePurposeDataHolder lbl)
    {
        if (lbl != null)
        {
            IGameValueSourcePorcess process = GetProcess(lbl.Purpose);
            process.ComponentEnable(lbl.ValueChange);
            process.GameValueRefresh(lbl);

        }
    }

    public static void LabelDisable(GameValuePurposeDataHolder lbl)
    {

        if (lbl != null)
        {
            IGameValueSourcePorcess process = GetProcess(lbl.Purpose);
            process.ComponentDisable(lbl.ValueChange);
        }
    }

    private static IGameValueSourcePorcess GetProcess(GameValueType purposeType)
    {
        switch (purposeType)
        {
            case GameValueType.CollectedCoin:
                return new CollectedCoinProcess();
            case GameValueType.CurrentScore:
                return new CurrentScoreProcess();
            case GameValueType.CurrentEnergy:
                return new CurrentHPProcess();
            case GameValueType.LevelProgress:
                return new LevelProgress();
            case GameValueType.CurrentCharacterName:
            case GameValueType.CurrentCharacter:
                return new PlayerDataObserverTemplate("character");
            case GameValueType.EXP:
                return new PlayerDataObserverTemplate("Exp");
            case GameValueType.Jewel:
                return new PlayerDataObserverTemplate("Jewel");
            case GameValueType.CoinValue:
                return new PlayerDataObserverTemplate("GoldCoin");
            case GameValueType.ActionPoint:
                return new PlayerDataObserverTemplate("Ap");
            case GameValueType.LV:
                return new PlayerDataObserverTemplate("Level");
            default:
                return new EmptyProcess();
        }
    }
}
