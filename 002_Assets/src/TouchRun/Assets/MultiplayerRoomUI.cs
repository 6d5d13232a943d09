/*
 * Lobby screen for one multiplayer room. Parallel per-seat arrays sized MaxPlayersPerRoom hold
 * each seat's widgets, plus the GUID and network ID that the profile and kick handlers read by
 * fixed index. Enabling plays the room music. Disabling resets every seat with ClearSpot and hides
 * the start button, the kick buttons and the last chat line.
 */
using UnityEngine;

public class MultiplayerRoomUI : MonoBehaviour {

    public GameObject StartButton;
    public UITextList lastChatText;
    public UITextList lastChatExpressionText;
    public UISprite lastChatPlayerIcon;

    public UIButton[] KickOutButtons;

    public GameObject[] PlayerRoots = new GameObject[MultiplayerManager.MaxPlayersPerRoom];
    public UILabel[] PlayerNames = new UILabel[MultiplayerManager.MaxPlayersPerRoom];
    public FBIconDisplayer[] PlayerIcons = new FBIconDisplayer[MultiplayerManager.MaxPlayersPerRoom];
    public UI2DSprite[] TempCharacterSprites = new UI2DSprite[MultiplayerManager.MaxPlayersPerRoom];
    /// <summary>
    /// Indexed like the other seat arrays: ShowUserInfo_N reads slot N-1, so at least 4 entries are
    /// required.
    /// </summary>
    public string[] PlayerGUID = new string[MultiplayerManager.MaxPlayersPerRoom];
    public int[] PlayerNetworkId = new int[MultiplayerManager.MaxPlayersPerRoom];
    
    public UI2DSprite[] ColorPlatformBases = new UI2DSprite[MultiplayerManager.MaxPlayersPerRoom];
    public UI2DSprite[] ColorLamps = new UI2DSprite[MultiplayerManager.MaxPlayersPerRoom];

    private void OnEnable()
    {
        AudioController.PlayBGM(ResourceCenter.Load("Sound/sr_room") as AudioClip);
    }

    private void OnDisable()
    {
        for (int i = 0; i < PlayerRoots.Length; i++)
        {
            // Slot 0 is skipped here, but the ClearSpot loop below hides every slot's parent, slot
            // 0 included.
            if (i == 0)
                continue;

            if (PlayerRoots[i].transform.parent.gameObject.activeSelf)
            {
                PlayerRoots[i].transform.parent.gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < PlayerIcons.Length; i++)
        {
            ClearSpot(i);
        }

        StartButton.SetActive(false);
        ToggleKickOutButton(false);
        lastChatPlayerIcon.gameObject.SetActive(false);
        lastChatText.Clear();
        lastChatExpressionText.Clear();
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void EnableStartButton()
	{
		StartButton.SetActive(true);
	}

    /// <summary>
    /// Shows or hides every kick button together, skipping null entries; the default is to show
    /// them.
    /// </summary>
    public void ToggleKickOutButton(bool enable = true)
    {
        foreach (UIButton kickOutButton in KickOutButtons)
        {
            if (kickOutButton)
            {
                kickOutButton.gameObject.SetActive(enable);
            }
        }
    }

    /// <summary>
    /// Resets one seat to empty: hidden root, empty name and GUID, default icon and default
    /// platform sprites; PlayerNetworkId keeps its old value.
    /// </summary>
    public void ClearSpot(int idx)
    {
        PlayerRoots[idx].transform.parent.gameObject.SetActive(false);
        PlayerNames[idx].text = string.Empty;
        PlayerIcons[idx].GetDefaultPic();
        PlayerIcons[idx].gameObject.SetActive(false);
        PlayerGUID[idx] = string.Empty;
        ColorPlatformBases[idx].sprite2D = SpriteResourceLoader.GetPlatformColorSprite("small_base");
        ColorLamps[idx].sprite2D = SpriteResourceLoader.GetPlatformColorSprite("lamp_W");
    }

    public void ShowUserInfo_1()
    {
        UnitySingleton<GameManager>.Instance.ShowUserInfo(PlayerGUID[0]);
    }

    public void ShowUserInfo_2()
    {
        UnitySingleton<GameManager>.Instance.ShowUserInfo(PlayerGUID[1]);
    }

    public void ShowUserInfo_3()
    {
        UnitySingleton<GameManager>.Instance.ShowUserInfo(PlayerGUID[2]);
    }

    public void ShowUserInfo_4()
    {
        UnitySingleton<GameManager>.Instance.ShowUserInfo(PlayerGUID[3]);
    }

    /// <summary>
    /// Kick handlers exist for slots 1 to 3 only; KickOutPlayerN reads PlayerNetworkId[N-1].
    /// </summary>
    public void KickOutPlayer2()
    {
        MultiplayerManager.Instance.KickOutPlayer(PlayerNetworkId[1]);
    }

    public void KickOutPlayer3()
    {
        MultiplayerManager.Instance.KickOutPlayer(PlayerNetworkId[2]);
    }

    public void KickOutPlayer4()
    {
        MultiplayerManager.Instance.KickOutPlayer(PlayerNetworkId[3]);
    }

    public void OnStartGameButtonClicked()
	{
		MultiplayerManager.Instance.OnStartGameButtonClicked();
	}
	
	public void OnBackButtonClicked()
	{
        MultiplayerManager.Instance.OnBackButtonClicked();
	}
}
