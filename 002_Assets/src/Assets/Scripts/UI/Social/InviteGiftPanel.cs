using UnityEngine;
/// <summary>
/// Widget references for one invite-reward tier. InviteFriendUI fills the panel and marks it
/// claimed.
/// </summary>
public class InviteGiftPanel : MonoBehaviour
{
    //勾勾的sprite
    public UISprite CheckSprite;

    public UISprite BackgroundSprite;

    public UI2DSprite GiftIcon;
    public UILabel InvitedAmount;
    public UILabel GiftAmount;
    public UILabel GiftName;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
