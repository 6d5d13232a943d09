/*
 * A single-button reward popup: Show activates it, picks a gift or treasure icon, plays a sound,
 * sets title and text, and wires the button. Pressing the button runs the caller's callback, then
 * ClearAllCallback empties the handlers and deactivates the popup, which is what
 * RewardNotifyManager waits for before showing the next message.
 */
using UnityEngine;

public class RewardNotifyUI : MonoBehaviour
{
    private const string REWARD_SOUND_EFFECT = "Sound/sr_Gashapon_2";
    public UILabel TitleLabel;
    public UILabel TextLabel;
    public UI2DSprite Icon2DSprite;
    public UISprite IconSprite;
    public UIButton YesOnlyButton;

    [SerializeField] private MultiStateSprite icon_frame;

    void ClearAllCallback()
    {
        // Clearing onClick keeps the handlers from one Show from firing on the next.
        YesOnlyButton.onClick.Clear();
        gameObject.SetActive(false);
        YesOnlyButton.gameObject.SetActive(false);
    }

    void Awake()
    {
    }

    void Start()
    {
    }

    void Update()
    {
    }

    public void Show(string title, IconType iconType, int treasureRare, string iconName, string msg, EventDelegate.Callback yesCallback)
    {
        gameObject.SetActive(true);
        YesOnlyButton.gameObject.SetActive(true);

        // Both icons start hidden so only the one matching iconType shows; any other IconType
        // value shows none.
        Icon2DSprite.gameObject.SetActive(false);
        IconSprite.gameObject.SetActive(false);

        switch (iconType)
        {
            case IconType.Gift:
                Icon2DSprite.sprite2D = SpriteResourceLoader.GetGiftIcon2DSprite(iconName);
                Icon2DSprite.MakePixelPerfect();
                Icon2DSprite.gameObject.SetActive(true);
                break;
            case IconType.Treasure:                
                IconSprite.spriteName = iconName;
                IconSprite.gameObject.SetActive(true);
                // treasureRare selects the frame state.
                icon_frame.SetState(treasureRare);
                break;
        }

        AudioController.PlaySE2D(ResourceCenter.Load(REWARD_SOUND_EFFECT) as AudioClip);

        TitleLabel.text = title;
        TextLabel.text = msg;

        EventDelegate.Add(YesOnlyButton.onClick, yesCallback);
        // Added after the caller's callback, so NGUI runs that callback before the popup closes.
        EventDelegate.Add(YesOnlyButton.onClick, ClearAllCallback);
    }

    public enum IconType
    {
        Gift = 0,
        Treasure = 1,
    }
}
