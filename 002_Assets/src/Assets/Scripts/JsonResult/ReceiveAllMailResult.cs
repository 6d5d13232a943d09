/*
 * Applies the result of claiming all mail at once. Gift points, action points, their full time,
 * and the mailbox and send marks (both parsed from JSON strings) are updated together in one call.
 * A confirmation is then shown and the mailbox and main UI are redrawn. Any error value is logged
 * through its ToString.
 */
using MiniJSON;
using UnityEngine;

public class ReceiveAllMailResult : IProcessJsonResult {
    #region IProcessJsonResult implementation

    public void ProcessResult(JsonHelper jsonData) {
        object errorcode = jsonData["error"];
        if (errorcode == null) {
            GameManager gm = UnitySingleton<GameManager>.Instance;
            gm.UpdatePlayerData(new System.Collections.Generic.Dictionary<string, object>()
            {
                {"GiftPoint", jsonData["GiftPoint"]},
                {"Ap", jsonData["Ap"]},
                {"ApFullTime", jsonData["fulltime"]},
                {"MailBox", Json.Deserialize(jsonData["mailbox"] as string)},
                {"MailSendMark", Json.Deserialize(jsonData["sendmark"] as string)},
            });

            SharedMsgUI.Instance.ShowMsg(DataTableManager.GetString((ushort)5228), "OK", null);

            UnitySingleton<UIManager>.Instance.ReflashUI(UIType.MailBox);
            UnitySingleton<UIManager>.Instance.ReflashUI(UIType.Main);
        } else {
            UnitySingleton<DebugManager>.Instance.LogError(errorcode.ToString());
        }
    }
    #endregion
}
