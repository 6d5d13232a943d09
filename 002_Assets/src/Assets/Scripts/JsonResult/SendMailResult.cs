/*
 * Applies the result of sending a mail: the new gift point total is stored, the receiver's send
 * mark is set to the server's time, and the main UI is redrawn.
 */
using MiniJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SendMailResult : IProcessJsonResult {
    #region IProcessJsonResult implementation

    public void ProcessResult(JsonHelper jsonData) {
        object errorcode = jsonData["error"];
        if (errorcode == null) {
            GameManager gm = UnitySingleton<GameManager>.Instance;
            gm.UpdatePlayerData(new Dictionary<string, object>()
            {
                {"GiftPoint", jsonData["GiftPoint"]},
            });

            string to = (string)jsonData["receiver"];
            DateTime sendmark = (DateTime)Convert.ChangeType(jsonData["sendmark"], typeof(DateTime));

            // Insert or overwrite, so the dictionary keeps one mark per receiver, holding the
            // value from the most recent send.
            if (UnitySingleton<GameManager>.Instance.MailSendMark.ContainsKey(to)) {
                UnitySingleton<GameManager>.Instance.MailSendMark[to] = sendmark;
            } else {
                UnitySingleton<GameManager>.Instance.MailSendMark.Add(to, sendmark);
            }


            UnitySingleton<UIManager>.Instance.ReflashUI(UIType.Main);
        } else {
            UnitySingleton<DebugManager>.Instance.LogError(errorcode.ToString());
        }
    }
    #endregion
}
