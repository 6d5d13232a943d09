/*
 * Shows a message box with a title, a text and either a yes/no pair or a single button, and closes
 * it when any button is pressed. Each ShowMsg shows the buttons it needs, sets the texts and
 * appends callbacks to the buttons' NGUI onClick lists. The last callback it appends is
 * ClearAllCallback, which empties all three lists, hides the box and tells SharedMsgUI it closed.
 */
using UnityEngine;

public class YesNoWithTitleUI : MonoBehaviour
{
    public UILabel TitleLabel;
    public UILabel TextLabel;
    public UIButton YesOnlyButton;
    public UIButton YesButton;
    public UIButton NoButton;

    private UILabel _yesOnlyLabel;
    private UILabel _yesLabel;
    private UILabel _noLabel;

    /// <summary>
    /// Caches each button's label once so every ShowMsg can set the button texts, then hides the
    /// box until a ShowMsg call.
    /// </summary>
    void Awake()
    {
        _yesOnlyLabel = YesOnlyButton.GetComponentInChildren<UILabel>();
        _yesLabel = YesButton.GetComponentInChildren<UILabel>();
        _noLabel = NoButton.GetComponentInChildren<UILabel>();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Empties all three lists, not just the pressed button's, so the next ShowMsg after a press
    /// starts from empty lists.
    /// </summary>
    void ClearAllCallback()
    {
        YesButton.onClick.Clear();
        NoButton.onClick.Clear();
        YesOnlyButton.onClick.Clear();
        this.gameObject.SetActive(false);
        SharedMsgUI.Instance.Closed();
    }

    public void ShowMsg(string title, string msg, string yesString, string noString, EventDelegate.Callback yesCallback, EventDelegate.Callback noCallback)
    {
        YesButton.gameObject.SetActive(true);
        NoButton.gameObject.SetActive(true);
        YesOnlyButton.gameObject.SetActive(false);
        this.TitleLabel.text = title;
        this.TextLabel.text = msg;
        this._yesLabel.text = yesString;
        this._noLabel.text = noString;
        // The caller's callback is added ahead of ClearAllCallback, so it runs before the box
        // empties its lists and closes.
        EventDelegate.Add(YesButton.onClick, yesCallback);
        EventDelegate.Add(NoButton.onClick, noCallback);
        EventDelegate.Add(YesButton.onClick, ClearAllCallback);
        EventDelegate.Add(NoButton.onClick, ClearAllCallback);
        this.gameObject.SetActive(true);
    }

    public void ShowMsg(string title, string msg, string yesString, EventDelegate.Callback yesCallback)
    {
        YesButton.gameObject.SetActive(false);
        NoButton.gameObject.SetActive(false);
        YesOnlyButton.gameObject.SetActive(true);
        this.TitleLabel.text = title;
        this.TextLabel.text = msg;
        _yesOnlyLabel.text = yesString;
        EventDelegate.Add(YesOnlyButton.onClick, yesCallback);
        EventDelegate.Add(YesOnlyButton.onClick, ClearAllCallback);
        this.gameObject.SetActive(true);
    }

    /// 只有標題與內容，按鈕只用來關閉
    public void ShowMsg(string title, string msg)
    {
        YesButton.gameObject.SetActive(false);
        NoButton.gameObject.SetActive(false);
        YesOnlyButton.gameObject.SetActive(true);
        this.TitleLabel.text = title;
        this.TextLabel.text = msg;
        // No label text is set here, so the single button shows whatever text its prefab or the
        // last two-argument-callback ShowMsg left on it.
        EventDelegate.Add(YesOnlyButton.onClick, ClearAllCallback);
        this.gameObject.SetActive(true);
    }
}
