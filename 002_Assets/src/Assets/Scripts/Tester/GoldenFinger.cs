/*
 * Sends goldenfinger requests to the server, each setting one player value: level, gold coins,
 * jewels, ap or gp. Every public method builds the same dictionary of the player's guid, access
 * token, a type string and the matching UIInput's value, wraps it with
 * RequestFactory.CreateRequestDictionary and hands it to ServerRequest.Instance.SendToServer.
 * Credentials are read from GameManager.Instance at call time.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoldenFinger : MonoBehaviour
{
    public UIInput LevelInput;
    public UIInput GoldCoinInput;
    public UIInput JewelInput;
    public UIInput ApInput;
    public UIInput GpInput;

    void Start()
    {

    }
    void Update()
    {
    }

    /// <summary>
    /// The methods differ only in the type string and the input field they read.
    /// </summary>
    public void SetLevel()
    {
        string command = "goldenfinger";
        var paramDic = new Dictionary<string, object>();
        paramDic.Add("guid", GameManager.Instance.PlayerGUID);
        paramDic.Add("access", GameManager.Instance.PlayerAccessToken);
        paramDic.Add("type", "level");
        // The input's value is forwarded as-is, with no parsing or range check here.
        paramDic.Add("value", LevelInput.value);

        var sendDictionary = RequestFactory.CreateRequestDictionary(command, paramDic);
        ServerRequest.Instance.SendToServer(sendDictionary);
    }

    public void SetGoldCoin()
    {
        string command = "goldenfinger";
        var paramDic = new Dictionary<string, object>();
        paramDic.Add("guid", GameManager.Instance.PlayerGUID);
        paramDic.Add("access", GameManager.Instance.PlayerAccessToken);
        paramDic.Add("type", "goldcoin");
        paramDic.Add("value", GoldCoinInput.value);

        var sendDictionary = RequestFactory.CreateRequestDictionary(command, paramDic);
        ServerRequest.Instance.SendToServer(sendDictionary);
    }

    public void SetJewel()
    {
        string command = "goldenfinger";
        var paramDic = new Dictionary<string, object>();
        paramDic.Add("guid", GameManager.Instance.PlayerGUID);
        paramDic.Add("access", GameManager.Instance.PlayerAccessToken);
        paramDic.Add("type", "jewel");
        paramDic.Add("value", JewelInput.value);

        var sendDictionary = RequestFactory.CreateRequestDictionary(command, paramDic);
        ServerRequest.Instance.SendToServer(sendDictionary);
    }

    public void SetAp()
    {
        string command = "goldenfinger";
        var paramDic = new Dictionary<string, object>();
        paramDic.Add("guid", GameManager.Instance.PlayerGUID);
        paramDic.Add("access", GameManager.Instance.PlayerAccessToken);
        paramDic.Add("type", "ap");
        paramDic.Add("value", ApInput.value);

        var sendDictionary = RequestFactory.CreateRequestDictionary(command, paramDic);
        ServerRequest.Instance.SendToServer(sendDictionary);
    }

    /// <summary>
    /// Named for gift points, it sends type gp with the GpInput value.
    /// </summary>
    public void SetGiftPoint()
    {
        string command = "goldenfinger";
        var paramDic = new Dictionary<string, object>();
        paramDic.Add("guid", GameManager.Instance.PlayerGUID);
        paramDic.Add("access", GameManager.Instance.PlayerAccessToken);
        paramDic.Add("type", "gp");
        paramDic.Add("value", GpInput.value);

        var sendDictionary = RequestFactory.CreateRequestDictionary(command, paramDic);
        ServerRequest.Instance.SendToServer(sendDictionary);
    }
}
