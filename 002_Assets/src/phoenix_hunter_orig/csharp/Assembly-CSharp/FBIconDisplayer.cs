/*
 * Loads a Facebook profile picture for a given user ID into a UITexture through the Graph API
 * picture endpoint, sized Size by Size. A failed query is retried once, and a second failure shows
 * the default picture from resources.
 */
using Facebook;
using UnityEngine;

public class FBIconDisplayer : MonoBehaviour
{
    [SerializeField]
    private UITexture PlayerIcon;

    private string m_FBid = string.Empty;

    private string queryProfilePicStr = string.Empty;

    private bool m_Retried = false;

    public int Size = 50;

    private void OnEnable()
    {
    }

    /// <summary>
    /// Change to Default pictures
    /// </summary>
    public void GetDefaultPic()
    {
        PlayerIcon.mainTexture = ResourceCenter.Load("Textures/Default_Pic") as Texture;
    }

    public void SetFBID(string FBid)
    {
        m_FBid = FBid;
        if (!string.IsNullOrEmpty(m_FBid))
        {
            // {1} appears twice, so width and height both use Size; a Size of 50 requests a 50x50
            // picture.
            queryProfilePicStr = string.Format("/v2.3/{0}/picture?width={1}&height={1}", m_FBid, Size);
            // Reset for each ID, so every new query gets its own single retry.
            m_Retried = false;
            FB.API(queryProfilePicStr, HttpMethod.GET, QueryProfilePicCallback);
        }

        // The object is activated even with an empty ID, and then the icon keeps its current
        // texture.
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }

    private void QueryProfilePicCallback(FBResult result)
    {
        Debug.Log("QueryProfilePicCallback");

        if (null != result.Error)
        {
            Debug.LogError(result.Error);
            //retry query once, then fall back to the default picture
            if (m_Retried)
            {
                GetDefaultPic();
                return;
            }
            m_Retried = true;
            FB.API(queryProfilePicStr, HttpMethod.GET, QueryProfilePicCallback);
            return;
        }

        // A successful result without a texture leaves the icon unchanged.
        if (result.Texture != null)
        {
            PlayerIcon.mainTexture = result.Texture;
            return;
        }
    }

    private void OnValidate()
    {
        // Keeps Size non-negative when it is edited in the inspector.
        Size = Mathf.Max(0, Size);
    }
}
