/*
 * ComponentEnable and ComponentDisable take the same Action<object> callback type, and
 * GameValueRefresh takes a GameValuePurposeDataHolder.
 */
using System;

public interface IGameValueSourcePorcess {
    void ComponentEnable(Action<object> gameValueChangeCallBack);
    void ComponentDisable(Action<object> gameValueChangeCallBack);
    void GameValueRefresh(GameValuePurposeDataHolder gvDataHolder);
}
