// Stand-in for the Facebook SDK 6 for Unity (FB, FBResult, FacebookDelegate, Facebook.HttpMethod): sign-in is not rebuilt; never logged in.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook
{
    public enum HttpMethod
    {
        GET,
        POST,
        DELETE,
    }
}

public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
    public FBResult(string text, string error)
    {
        Text = text;
        Error = error;
    }

    public string Text { get; private set; }
    public string Error { get; private set; }
    public Texture2D Texture { get { return null; } }
}

public sealed class FB : MonoBehaviour
{
    public static bool IsLoggedIn { get { return false; } }
    public static string UserId { get { return ""; } }
    public static string AccessToken { get { return ""; } }

    // The login dialog is dismissed: the callback answers cancelled.
    public static void Login(string scope = "", FacebookDelegate callback = null)
    {
        Answer(callback, new FBResult("{\"is_logged_in\":false,\"cancelled\":true}", null));
    }

    /// <summary>
    /// The query, method and form data are ignored and nothing is sent; the callback gets the
    /// not-logged-in error, whereas the Facebook SDK calls the Graph API.
    /// </summary>
    public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
    {
        Answer(callback, NotLoggedIn());
    }

    public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null,
        int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
    {
        Answer(callback, NotLoggedIn());
    }

    static FBResult NotLoggedIn()
    {
        return new FBResult("{\"error\":\"not logged in\"}", "not logged in");
    }

    static FB s_host;

    // Answers come a second later, as from the network (callers retry on error).
    static void Answer(FacebookDelegate callback, FBResult result)
    {
        if (callback == null)
            return;
        if (s_host == null)
        {
            var go = new GameObject("FB");
            DontDestroyOnLoad(go);
            s_host = go.AddComponent<FB>();
        }
        s_host.StartCoroutine(AnswerLater(callback, result));
    }

    static IEnumerator AnswerLater(FacebookDelegate callback, FBResult result)
    {
        yield return new WaitForSeconds(1f);
        callback(result);
    }
}
