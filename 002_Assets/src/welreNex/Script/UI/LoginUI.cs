/*
 * Login screen. On enable it reads the stored guest token and file version, then sets the notice
 * text and title sprite for the current language. Facebook login goes through FB.Login with
 * FBManager's callback, or re-runs FBManager.Init when already logged in. Guest login is offered
 * only while FB is not logged in. Several SDK paths each end in a ServerRequest login call: LJSDK
 * results arrive through the callback hooked in Start, and MiracleSDK is polled by a coroutine
 * until signed in or aborted. ClearAccount removes the stored tokens.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;

public class LoginUI : MonoBehaviour
{
    public UIButton FBLoginButton;
    public UIButton GuestLoginButton;
    string uid;
    string channelid;
    string productcode;
    string token;
    public UILabel NoticeLabel;
    string account_guid;
    private int fileVersion = 0;

    [SerializeField]
    private SpriteRenderer GameTitle;
    [SerializeField]
    private Sprite[] titles;

    /// <summary>
    /// Waits one frame before hooking the LJSDK callback and checking FB. The guest button is
    /// disabled while FB is logged in, which matches GuestLoginOnClick ignoring clicks then.
    /// </summary>
    IEnumerator Start()
    {
        yield return null;

        LJSDK.OnLogined = LJSDKLogined;

        if (FB.IsLoggedIn)
        {
            GuestLoginButton.isEnabled = false;
        }
    }

    void OnEnable()
    {
        account_guid = PlayerPrefs.GetString("token-guest");
        fileVersion = PlayerPrefs.GetInt("fver", 0);

        if(StringData.LanguageSettingIndex == (int)StringData.LanguageDisplayIndex.TraditionalChinese)
        {
            // Traditional Chinese gets its own prompt text; every other language falls back to the
            // English prompt.
            NoticeLabel.text = "點擊進入遊戲";
        }
        else
        {
            NoticeLabel.text = "Tap To Enter";
        }

        if(GameTitle)
        {
            // Clamp keeps the language index inside the titles array. With three titles, an index
            // of 5 shows titles[2].
            GameTitle.sprite = titles[Mathf.Clamp(StringData.LanguageSettingIndex, 0, titles.Length - 1)];
        }
    }

    void LJSDKLogin()
    {
        // When the SDK is already logged in, the uid, channel, token and product code saved by
        // LJSDKLogined are reused. Otherwise the SDK login starts and its result comes back
        // through LJSDKLogined.
        if (LJSDK.isLogin)
        {
            ServerRequest.Instance.LJSDKLogin(uid, channelid, token, productcode);
        }
        else
        {
            LJSDK.Instance.Login();
        }
    }

    void LJSDKLogined(bool isSucess, string msg)
    {
        // The message is parsed as JSON in both cases. Failure reads "failtips" for the dialog;
        // success reads four fields, stores them and sends them to the server.
        JsonData data = JsonMapper.ToObject(msg);
        if (!isSucess)
        {
            string tips = (string)data["failtips"];
            SharedMsgUI.Instance.ShowMsg(tips, "OK", null);
        }
        else
        {
            uid = (string)data["uid"];
            channelid = (string)data["channelid"];
            productcode = (string)data["productcode"];
            token = (string)data["token"];
            ServerRequest.Instance.LJSDKLogin(uid, channelid, token, productcode);
        }
    }

    void WPSDKLogined(string userId)
    {
        Debug.LogWarning("WSDKLOGIN: " + userId);

        if (userId == null)
        {
            Debug.LogWarning("ZENSATIA don't login");
        }
        else
        {
            uid = userId;
            ServerRequest.Instance.WPSDKLogin(uid);
        }
    }

    /// <summary>
    /// Set when the SDK reports a failed login; it stops the waiting coroutine.
    /// </summary>
    bool miracleLoginBreaker = false;
    void MiracleSDK_OnLoggedin(bool loggedin)
    {
        if (!loggedin)
        {
            miracleLoginBreaker = true;
        }
    }

    /// <summary>
    /// Polls once per frame until the SDK is signed in or the breaker is set. Only a successful
    /// sign-in sends the id and token to the server.
    /// </summary>
    IEnumerator MiracleSDK_WaittingLogin()
    {
        while (!MiracleSDK.IsSignedIn)
        {
            if (miracleLoginBreaker)
            {
                yield break;
            }
            yield return null;
        }

        if (MiracleSDK.IsSignedIn)
        {
            ServerRequest.Instance.MirecleSDKLogin(MiracleSDK.Id, MiracleSDK.Token);
        }
    }

    void MiracleSDK_OnInitialized(bool initialized)
    {
        if (initialized)
        {
            NoticeLabel.enabled = true;
        }
    }

    void MiracleSDKLogin()
    {
        if (MiracleSDK.IsSignedIn)
        {
            ServerRequest.Instance.MirecleSDKLogin(MiracleSDK.Id, MiracleSDK.Token);
        }
        else
        {
            MiracleSDK.Login();
            // The breaker is cleared before the polling coroutine starts, so an earlier failure
            // does not end the new wait at once.
            miracleLoginBreaker = false;
            StartCoroutine(MiracleSDK_WaittingLogin());
        }
    }

    void Update()
    {
    }

    public void FacebookLoginOnClick()
    {
        Debug.Log("FB FBLoginButton");
        if (FB.IsLoggedIn == false)
        {
            // Requests these permissions; the result is handled by FBManager's LoginCallback.
            FB.Login("public_profile,user_friends,email,publish_actions", FBManager.Instance.LoginCallback);
        }
        else
        {
            FBManager.Instance.Init();
        }
    }

    public void GuestLoginOnClick()
    {
        Debug.Log("GuestLoginButton");
        if (FB.IsLoggedIn == false)
        {
            ServerRequest.Instance.GuestLogin();
        }
    }

    /// <summary>
    /// Removes both stored tokens and saves at once, so the deletion is written to storage right
    /// away.
    /// </summary>
    public void ClearAccount()
    {
        PlayerPrefs.DeleteKey("token-access");
        PlayerPrefs.DeleteKey("token-guest");
        PlayerPrefs.Save();
    }
}
