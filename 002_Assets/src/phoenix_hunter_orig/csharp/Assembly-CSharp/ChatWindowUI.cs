/*
 * Shows the chat window header. It displays the local player's icon and colour-tagged name, and
 * fills up to MaxPlayersPerRoom slots for networked players, each tinted by colour index with a
 * status icon chosen from the character ID. Message text and clearing are forwarded to the
 * ChatInputHandler.
 */
using UnityEngine;

public class ChatWindowUI : MonoBehaviour
{
    /// <summary>
    /// NGUI colour tags indexed by ColorIndex minus one; a ColorIndex outside 1 to 4 leaves the
    /// name untinted.
    /// </summary>
    public static string[] ColorCodes = new string[] { "[ff5a5a]", "[98ff5a]", "[ffd25a]", "[5abbff]" };//https://www.wolframalpha.com/input/?i=hsv+2+1:0.8:1%5E,+3+1:0.8:1%5E,+4+1:0.8:1%5E,+5+1:0.8:1%5E

    public const string charIconPrefix = "icon_status_chara";

    [SerializeField]
    private ChatInputHandler chatHandler;
    public UILabel[] PlayerNames = new UILabel[MultiplayerManager.MaxPlayersPerRoom];
    public UISprite[] PlayerIcons = new UISprite[MultiplayerManager.MaxPlayersPerRoom];

    //Local Player
    [SerializeField]
    private UISprite myIcon;  //Players Avatar
    [SerializeField]
    private UILabel myName;   //Players Name

    private void OnEnable()
    {
        // Hidden and blanked first, so nothing stale shows when there is no local player.
        myIcon.gameObject.SetActive(false);
        myName.text = string.Empty;

        PlayerControl me = MultiplayerManager.Instance.MyPlayer;
        if (me != null)
        {
            myIcon.spriteName = charIconPrefix + me.CharID; //sprite name is "icon_status_chara"+number
            string playerName = me.PlayerName;
            int colorIndex = me.ColorIndex - 1; //ColorIndex starts from 1
            if (colorIndex < ColorCodes.Length && colorIndex >= 0)
            {
                // The colon after the closing tag marks the local name as the speaker label.
                playerName = ColorCodes[colorIndex] + playerName + "[-]:";
            }
            myName.text = playerName;
            myIcon.gameObject.SetActive(true);
        }
    }

    // Update is called once per frame
    private void Update()
    {

    }

    public void ClearChatText()
    {
        chatHandler.ClearChatText();
    }

    public void UpdateTextList(string text)
    {
        //Show back to History Text List
        chatHandler.UpdateTxtList(text);
    }

    public void RefreshPlayerList()
    {
        // Every slot is cleared first, so slots of players who have left stay hidden.
        for (int i = 0; i < MultiplayerManager.MaxPlayersPerRoom; i++)
        {
            PlayerNames[i].text = string.Empty;
            PlayerIcons[i].gameObject.SetActive(false);
        }

        int index = 0;
        // Slots fill in enumeration order, and the player count must not exceed MaxPlayersPerRoom,
        // which is the arrays' length.
        foreach (var player in MultiplayerManager.NetworkPlayers)
        {
            string playerName = player.PlayerName;
            int colorIndex = player.ColorIndex - 1;//ColorIndex starts from 1
            if (colorIndex < ColorCodes.Length && colorIndex >= 0)
            {
                playerName = ColorCodes[colorIndex] + playerName + "[-]";
            }
            PlayerNames[index].text = playerName;
            PlayerIcons[index].spriteName = charIconPrefix + player.CharID;
            PlayerIcons[index].gameObject.SetActive(true);
            index++;
        }
    }
}
