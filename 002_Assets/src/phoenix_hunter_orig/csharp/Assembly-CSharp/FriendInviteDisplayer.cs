/*
 * Fills one friend-invite row from a FriendInviteData: number, name and description labels, the
 * invite button state, and a picture downloaded from the data's image URL. Null data hides the
 * row. Clicking invite stores this row's button in the static CurrentClickedButton and asks
 * FBManager to invite by the data's FBToken. ButtonKeeptrack is a static map from friend name to
 * invite button, shared by all rows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendInviteDisplayer : MonoBehaviour
{
    public static Dictionary<string, UIButton> ButtonKeeptrack = new Dictionary<string, UIButton>();
    public static UIButton CurrentClickedButton = null;

    private delegate void LoadPictureCallback(Texture texture);

    [SerializeField]
    private UITexture PlayerIcon;

    [SerializeField]
    private UILabel NumLabel;

    [SerializeField]
    private UILabel NameLabel;

    [SerializeField]
    private UILabel DescriptionLabel;

    [SerializeField]
    private UIButton SendInviteBtn;

    private FriendInviteData data;

    public void UpdateData(FriendInviteData inviteData)
    {

        data = inviteData;
        if (data != null)
        {
            this.gameObject.SetActive(true);
            if (NumLabel)
            {
                NumLabel.text = data.Num.ToString();
            }
            if (NameLabel)
            {
                NameLabel.text = data.Name;
            }
            if (DescriptionLabel)
            {
                DescriptionLabel.text = data.Description.ToString();
            }
            if (SendInviteBtn)
            {
                // For a name already invited, the first row seen registers its button and disables
                // it; a later row with that name re-enables both the registered button and its
                // own.
                if (UnitySingleton<GameManager>.Instance.InvitedFriendNames.Contains(data.Name))
                {
                    if (!ButtonKeeptrack.ContainsKey(data.Name)) //lets hope friends do not share the same name
                    {
                        ButtonKeeptrack.Add(data.Name, SendInviteBtn);
                        SendInviteBtn.isEnabled = false;
                    }
                    else
                    {
                        ButtonKeeptrack[data.Name].isEnabled = true;
                        SendInviteBtn.isEnabled = true;
                    }
                }
                else
                {
                    SendInviteBtn.isEnabled = true;
                }
            }

            // Starts a new download on every call; the coroutine stops if this object is
            // deactivated.
            StartCoroutine(LoadPictureEnumerator(data.ImgURL, MyPictureCallback));
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    private void MyPictureCallback(Texture texture)
    {
        // A null texture leaves the previous picture in place.
        if (texture != null)
        {
            PlayerIcon.mainTexture = texture;
        }
    }

    private IEnumerator LoadPictureEnumerator(string url, LoadPictureCallback callback)
    {
        WWW www = new WWW(url); //Download Picture from url
        yield return www;
        callback(www.texture);
        www.Dispose();
    }

    public void OnInviteClicked()
    {
        // Set even when data is null, before any invite is requested.
        CurrentClickedButton = SendInviteBtn;

        if (data != null)
            UnitySingleton<FBManager>.Instance.InviteFriendById(data.FBToken);
    }

}
