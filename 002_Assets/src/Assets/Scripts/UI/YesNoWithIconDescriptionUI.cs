/*
 * Confirmation box like YesNoUI that also shows an item icon, name, description and rarity badge,
 * with either Yes/No or a single Yes. ShowMsg adds the caller's callbacks before ClearAllCallback.
 * A click empties all handlers and hides the box; unlike YesNoUI, it does not notify SharedMsgUI.
 */
using UnityEngine;

public class YesNoWithIconDescriptionUI : MonoBehaviour
{
    public UILabel TitleLabel;
    public UISprite IconSprite;
    public UILabel NameLabel;
    public UILabel DescriptionLabel;
    public UIButton YesOnlyButton;
    public UIButton YesButton;
    public UIButton NoButton;
    /// <summary>
    /// Rarity badge; each ShowMsg activates it and passes rare straight to SetState.
    /// </summary>
    [SerializeField]
    private MultiStateSprite icon_Lv;

    private UILabel _yesOnlyLabel;
    private UILabel _yesLabel;
    private UILabel _noLabel;

    // Use this for initialization
    void Awake()
    {
        // Caches the labels that ShowMsg writes to and hides the box so it starts closed.
        _yesOnlyLabel = YesOnlyButton.GetComponentInChildren<UILabel>();
        _yesLabel = YesButton.GetComponentInChildren<UILabel>();
        _noLabel = NoButton.GetComponentInChildren<UILabel>();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Empties every click list so callbacks from one show do not fire on the next, then hides the
    /// box.
    /// </summary>
    void ClearAllCallback()
    {
        YesButton.onClick.Clear();
        NoButton.onClick.Clear();
        YesOnlyButton.onClick.Clear();
        this.gameObject.SetActive(false);
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ShowMsg(string iconSprite, int rare, string itemName, string itemInfo, string yesString, string noString, EventDelegate.Callback yesCallback, EventDelegate.Callback noCallback)
    {
        YesButton.gameObject.SetActive(true);
        NoButton.gameObject.SetActive(true);
        YesOnlyButton.gameObject.SetActive(false);
        IconSprite.spriteName = iconSprite;
        // The icon's depth is set to 12 on every show.
        IconSprite.depth = 12;
        NameLabel.text = itemName;
        DescriptionLabel.text = itemInfo;
        _yesLabel.text = yesString;
        _noLabel.text = noString;

        icon_Lv.gameObject.SetActive(true);
        icon_Lv.SetState(rare);

        // The caller's callback is added before the cleanup handler, so it is first in the click
        // list.
        EventDelegate.Add(YesButton.onClick, yesCallback);
        EventDelegate.Add(NoButton.onClick, noCallback);
        EventDelegate.Add(YesButton.onClick, ClearAllCallback);
        EventDelegate.Add(NoButton.onClick, ClearAllCallback);
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Single-button variant with the same icon, text and badge setup; only YesOnlyButton gets
    /// handlers.
    /// </summary>
    public void ShowMsg(string iconSprite, int rare,string itemName, string itemInfo, string yesString, EventDelegate.Callback yesCallback)
    {
        YesButton.gameObject.SetActive(false);
        NoButton.gameObject.SetActive(false);
        YesOnlyButton.gameObject.SetActive(true);
        IconSprite.spriteName = iconSprite;
        IconSprite.depth = 12;
        NameLabel.text = itemName;
        DescriptionLabel.text = itemInfo;
        _yesOnlyLabel.text = yesString;

        icon_Lv.gameObject.SetActive(true);
        icon_Lv.SetState(rare);

        EventDelegate.Add(YesOnlyButton.onClick, yesCallback);
        EventDelegate.Add(YesOnlyButton.onClick, ClearAllCallback);
        this.gameObject.SetActive(true);
    }
}
