/*
 * Adapters that connect a displayed game value to its source, one class per kind of value. Each
 * takes the holder's callback on enable to start observing and the same callback on disable to
 * stop. On refresh it reads the current value and pushes it through the holder's ValueChange. The
 * level-based ones go through GameManager's MainLevelControl and do nothing while it is null, so a
 * holder enabled before a level exists is neither subscribed nor refreshed;
 * PlayerDataObserverTemplate instead watches a player-data entry by string key.
 */
using System;

/// <summary>
/// Used for purposes with no source; the holder is never updated and keeps whatever it showed.
/// </summary>
public class EmptyProcess : IGameValueSourcePorcess
{
    public void ComponentEnable(Action<object> gameValueChangeCallBack)
    {

    }

    public void ComponentDisable(Action<object> gameValueChangeCallBack)
    {

    }

    public void GameValueRefresh(GameValuePurposeDataHolder gvDataHolder)
    {

    }
}

/// <summary>
/// These classes hold no state, so the fresh instance the dispatch builds on disable can stop an
/// observation started by another instance on enable, as long as the callback matches.
/// </summary>
public class CurrentScoreProcess : IGameValueSourcePorcess
{
    public void ComponentEnable(Action<object> gameValueChangeCallBack)
    {
        if (UnitySingleton<GameManager>.Instance.MainLevelControl != null)
            UnitySingleton<GameManager>.Instance.MainLevelControl.OberverScore(gameValueChangeCallBack);
    }

    public void ComponentDisable(Action<object> gameValueChangeCallBack)
    {
        if (UnitySingleton<GameManager>.Instance.MainLevelControl != null)
            UnitySingleton<GameManager>.Instance.MainLevelControl.StopOberverScore(gameValueChangeCallBack);

    }

    public void GameValueRefresh(GameValuePurposeDataHolder gvDataHolder)
    {
        if (UnitySingleton<GameManager>.Instance.MainLevelControl != null)
            gvDataHolder.ValueChange(UnitySingleton<GameManager>.Instance.MainLevelControl.CurrentScore);
    }
}

public class CollectedCoinProcess : IGameValueSourcePorcess
{
    public void ComponentEnable(Action<object> gameValueChangeCallBack)
    {
        if (UnitySingleton<GameManager>.Instance.MainLevelControl != null)
            UnitySingleton<GameManager>.Instance.MainLevelControl.OberverCoin(gameValueChangeCallBack);
    }

    public void ComponentDisable(Action<object> gameValueChangeCallBack)
    {
        if (UnitySingleton<GameManager>.Instance.MainLevelControl != null)
            UnitySingleton<GameManager>.Instance.MainLevelControl.StopOberverCoin(gameValueChangeCallBack);

    }

    public void GameValueRefresh(GameValuePurposeDataHolder gvDataHolder)
    {
        if (UnitySingleton<GameManager>.Instance.MainLevelControl != null)
            gvDataHolder.ValueChange(UnitySingleton<GameManager>.Instance.MainLevelControl.CollectedCoins);
    }
}

public class CurrentHPProcess : IGameValueSourcePorcess
{
    public void ComponentEnable(Action<object> gameValueChangeCallBack)
    {
        if (UnitySingleton<GameManager>.Instance.MainLevelControl != null)
            UnitySingleton<GameManager>.Instance.MainLevelControl.OberverPercentageOfEnergy(gameValueChangeCallBack);
    }

    public void ComponentDisable(Action<object> gameValueChangeCallBack)
    {
        if (UnitySingleton<GameManager>.Instance.MainLevelControl != null)
            UnitySingleton<GameManager>.Instance.MainLevelControl.StopOberverPercentageOfEnergy(gameValueChangeCallBack);

    }

    public void GameValueRefresh(GameValuePurposeDataHolder gvDataHolder)
    {
        if (UnitySingleton<GameManager>.Instance.MainLevelControl != null)
            gvDataHolder.ValueChange(UnitySingleton<GameManager>.Instance.MainLevelControl.CurrentEnergy);

    }
}

public class LevelProgress : IGameValueSourcePorcess
{
    public void ComponentEnable(Action<object> gameValueChangeCallBack)
    {
        if (UnitySingleton<GameManager>.Instance.MainLevelControl != null)
            UnitySingleton<GameManager>.Instance.MainLevelControl.OberverLevelProgress(gameValueChangeCallBack);
    }

    public void ComponentDisable(Action<object> gameValueChangeCallBack)
    {
        if (UnitySingleton<GameManager>.Instance.MainLevelControl != null)
            UnitySingleton<GameManager>.Instance.MainLevelControl.StopOberverLevelProgress(gameValueChangeCallBack);

    }

    public void GameValueRefresh(GameValuePurposeDataHolder gvDataHolder)
    {
        if (UnitySingleton<GameManager>.Instance.MainLevelControl != null)
            gvDataHolder.ValueChange(UnitySingleton<GameManager>.Instance.MainLevelControl.LevelProgress);
    }
}

/// <summary>
/// Shared by every player-data purpose; the key chosen by the dispatch picks which entry of
/// GameManager's player data is watched, read and unwatched.
/// </summary>
public class PlayerDataObserverTemplate : IGameValueSourcePorcess
{
    /// <summary>
    /// A null or empty key turns all three methods into no-ops.
    /// </summary>
    protected string ValueKey = string.Empty;

    public PlayerDataObserverTemplate(string valueKey)
    {
        ValueKey = valueKey;
    }

    public void ComponentEnable(Action<object> gameValueChangeCallBack)
    {
        if (!string.IsNullOrEmpty(ValueKey))
            UnitySingleton<GameManager>.Instance.WatchingValue(ValueKey, gameValueChangeCallBack);
    }

    public void ComponentDisable(Action<object> gameValueChangeCallBack)
    {
        if (!string.IsNullOrEmpty(ValueKey))
            UnitySingleton<GameManager>.Instance.StopWatchingValue(ValueKey, gameValueChangeCallBack);

    }

    public void GameValueRefresh(GameValuePurposeDataHolder gvDataHolder)
    {
        // Unlike the level processes, this refresh reads through GameManager directly, so it runs
        // even when no level is loaded.
        if (!string.IsNullOrEmpty(ValueKey))
            gvDataHolder.ValueChange(UnitySingleton<GameManager>.Instance.GetPlayerDataValue(ValueKey));
    }
}
