/*
 * Holds one mail entry, gift or news, and its expiry time.
 */
using System;

public class MailData
{
    public enum MailTypes : int
    {
        Gift = 0,
        News
    }

    public MailTypes MailType;
    public bool NewMail;
    public string sender_fbid;
    public DateTime valid_date;
    public UInt32 item1;
    public UInt32 item2;
    public bool delete;
    public ushort dataID;

    /// <summary>
    /// Counts as deleted when flagged or once UTC now passes valid_date.
    /// </summary>
    public bool IsDelete() { return delete || DateTime.UtcNow > valid_date; }
}
