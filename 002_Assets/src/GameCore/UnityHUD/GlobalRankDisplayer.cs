/*
 * Fills one row of the global leaderboard from a RankData. When the row has an Fbid, it asks the
 * Facebook Graph API for that user's picture and, if logged in, for their name. Each query is
 * retried once on error, using per-row flags that UpdateData resets for every new Fbid. Results
 * are written straight to PlayerIcon and NameLabel. The row also has the same static per-Fbid
 * picture cache and coroutine loader as the friend row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook;
using Object = UnityEngine.Object;

public class GlobalRankDisplayer : MonoBehaviour
{
	[SerializeField]
	UITexture PlayerIcon;
	[SerializeField]
	UI2DSprite CharacterIcon;

	[SerializeField]
	UISprite BackGround;
	[SerializeField]
	MultiStateSprite RankSprite;
	[SerializeField]
	UILabel RankLabel;
	[SerializeField]
	UILabel NameLabel;
	[SerializeField]
	UILabel ScoreLabel;
	
	[SerializeField]
	UIButton SendGiftBtn;

	RankData data;
	
	private delegate void LoadPictureCallback(Texture texture);
	
	static Dictionary<string, Texture> mFBPictures = new Dictionary<string, Texture>();
	public static Dictionary<string, Texture> FBPictures { get { return mFBPictures; } }
	
	Dictionary<string, string> profile;
	string queryProfilePicStr = string.Empty;
	string queryProfileNameStr = string.Empty;
	bool profilePicRetried = false;
	bool profileNameRetried = false;

	public void UpdateData(RankData rankData)
	{
		data = rankData;
		if(data != null)
		{
			gameObject.SetActive(true);
			
            // The alternating background applies only when CrossLayout is set; otherwise the
            // background keeps its current enabled state.
            if (data.CrossLayout) 
            {
                if (BackGround)
                    BackGround.enabled = (data.Rank % 2) == 0;
            }
			
			if(RankSprite)
			{
				// Same mapping as the friend list: ranks 1 to 3 pick states 0 to 2, and rank 4 and
				// above use state 3 plus the number label.
				if(data.Rank <= 3)
					RankSprite.SetState((int)(data.Rank - 1));
				else
					RankSprite.SetState(3);
			}
			
			if(RankLabel)
			{
				RankLabel.enabled = data.Rank > 3;
				RankLabel.text = data.Rank.ToString();
			}
			
			if(NameLabel)
			{
				NameLabel.text = data.Name;
			}
			
			if(ScoreLabel)
			{
				ScoreLabel.text = data.Score.ToString();
			}
			
			Character loadCharacter = UnitySingleton<GameManager>.Instance.GetCharacter(data.LastUseCharacter);
			if(loadCharacter == null)
				loadCharacter = UnitySingleton<GameManager>.Instance.GetCharacter(1);
			CharacterIcon.sprite2D = SpriteResourceLoader.CreateCharacter2DSprite(loadCharacter);

            if(!string.IsNullOrEmpty(data.Fbid))
            {
                // The Graph path is kept in a field so the error callback can resend the same
                // query.
                queryProfilePicStr = "/v2.3/" + data.Fbid.ToString() + "/picture";
                // Reset here so each new Fbid gets one fresh retry for each query.
                profilePicRetried = false;
                profileNameRetried = false;
                FB.API(queryProfilePicStr, HttpMethod.GET, QueryProfilePicCallback);
                // The name query is sent only for a logged-in user; the picture query is sent
                // either way.
                if(FB.IsLoggedIn)
                {
	                queryProfileNameStr = "/v2.3/" + data.Fbid.ToString() + "?name";
                	FB.API(queryProfileNameStr, HttpMethod.GET, QueryProfileNameCallback);
                }
            }
		}
		else
			gameObject.SetActive(false);
	}
	
	void OnEnable()
	{
		if(data == null)
			return;
	}
	
    void QueryProfilePicCallback(FBResult result)
    {
		Debug.Log("QueryProfilePicCallback");
        if (result.Error != null)
        {
	        UnitySingleton<DebugManager>.Instance.LogError(result.Error);
            // A second error after the retry is only logged.
            if (!profilePicRetried)
            {
                profilePicRetried = true;
                FB.API(queryProfilePicStr, HttpMethod.GET, QueryProfilePicCallback);
            }
			return;
        }
		
		if (result.Texture != null)
		{
			PlayerIcon.mainTexture = result.Texture;
		}
    }

    private void QueryProfileNameCallback(FBResult result)
    {
        Debug.Log("QueryProfileNameCallback");
        if (result.Error != null)
        {
	        UnitySingleton<DebugManager>.Instance.LogError(result.Error);
        	// The retry also needs an active login, since the first name query was only sent while
        	// logged in.
        	if(FB.IsLoggedIn && !profileNameRetried)
        	{
        		profileNameRetried = true;
        		FB.API(queryProfileNameStr, HttpMethod.GET, QueryProfileNameCallback);
        	}
			return;
        }
		
		// Parses the JSON reply into a string dictionary, from which the "name" entry is read.
		profile = Util.DeserializeJSONProfile(result.Text);

		if(NameLabel)
			NameLabel.text = profile["name"];
    }

	void OnMyScoreChange(object obj)
	{
		ScoreLabel.text = obj.ToString();
	}
	
	void MyPictureCallback(Texture texture)
	{
		if(texture != null)
		{
			PlayerIcon.mainTexture = texture;
			if(!mFBPictures.ContainsKey(data.Fbid))
			{
				mFBPictures.Add(data.Fbid, texture);
			}
		}
	}
	
	System.Collections.IEnumerator LoadPictureEnumerator(string url, LoadPictureCallback callback)
	{
		if(url == "self")
		{
			callback(UnitySingleton<FBManager>.Instance.UserTexture);
			yield break;
		}
		
		WWW www = new WWW(url);
		yield return www;
		
		callback(www.texture);
		
		www.Dispose();
	}

	public void ShowUserInfo()
	{
		// Null-guarded, so a row without data ignores the click.
		if(data != null)
			UnitySingleton<GameManager>.Instance.ShowUserInfo(data.GUID);
	}
}
