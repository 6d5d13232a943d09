/*
 * Applies the result of claiming one mail: stats are updated, the claimed mail is flagged deleted
 * in the local mailbox, and the sender's send mark is set to the server's time. Both the mail and
 * main UI are then redrawn.
 */
using MiniJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ReceiveMailResult : IProcessJsonResult {
    #region IProcessJsonResult implementation

    public void ProcessResult(JsonHelper jsonData) {
        object errorcode = jsonData["error"];
        if (errorcode == null) {
            GameManager gm = UnitySingleton<GameManager>.Instance;
            gm.UpdatePlayerData(new Dictionary<string, object>()
            {
                {"GiftPoint", jsonData["GiftPoint"]},
                {"Ap", jsonData["Ap"]},
                {"ApFullTime", jsonData["fulltime"]},
            });

            string mailguid = (string)jsonData["mailguid"];
            // Convert.ChangeType needs a value convertible to DateTime, such as a parseable date
            // string; other values throw.
            DateTime sendmark = (DateTime)Convert.ChangeType(jsonData["sendmark"], typeof(DateTime));

            MailData maildata;
            // A guid not found in the local mailbox skips the flag and the send mark but still
            // refreshes the UI; otherwise the send mark is inserted or overwritten by sender id.
            if (UnitySingleton<GameManager>.Instance.MailBox.TryGetValue(mailguid, out maildata)) {
                maildata.delete = true;
                if (UnitySingleton<GameManager>.Instance.MailSendMark.ContainsKey(maildata.sender_fbid)) {
                    UnitySingleton<GameManager>.Instance.MailSendMark[maildata.sender_fbid] = sendmark;
                } else {
                    UnitySingleton<GameManager>.Instance.MailSendMark.Add(maildata.sender_fbid, sendmark);
                }
            }

            UnitySingleton<UIManager>.Instance.ReflashUI(UIType.MailBox);
            UnitySingleton<UIManager>.Instance.ReflashUI(UIType.Main);
        } else {
            UnitySingleton<DebugManager>.Instance.LogError(errorcode.ToString());
        }
    }
    #endregion
}
