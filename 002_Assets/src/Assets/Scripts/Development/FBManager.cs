/*
 * Follows up a Facebook login by requesting the user's profile and friend lists in one Graph
 * query, and by separately downloading the user's 128x128 picture. The query result fills an
 * invite list of friends not yet in the app and a name/picture cache of friends already playing.
 * loadingState becomes WAITING_FOR_INITIAL_PLAYER_DATA only when Init finds the user already
 * logged in, and checkIfUserDataReady moves it to DONE once both the picture and the username are
 * present. The class also sends invite and challenge app requests; after a sent request it fetches
 * the recipient's name and saves the invited-name list to PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;

public class FBManager : UnitySingleton<FBManager>
{
	public string Username = string.Empty;
	public string UserID = string.Empty;
	public Texture UserTexture;

	//Facebook Friends of Players who havn't been added by player.
	//Players who have been added are recorded in server.
	private List<object> friendsNotInApp;
	//Get only the friends who have already played the game
	private List<object> friendsInApp;

	/// <summary>
	/// Name/value map parsed from the /me response; only "first_name" and "id" are read from it.
	/// </summary>
	private System.Collections.Generic.Dictionary<string, string> profile = null;

	//cached Friend info(Name && picture url)
	private Dictionary<string, FriendsInfo> cacheFriendInfo = new Dictionary<string, FriendsInfo>();

	/// <summary>
	/// Rebuilt by initFriendData after each successful /me response. GetFriendData returns this
	/// live list itself, so callers see later rebuilds.
	/// </summary>
	private List<FriendInviteData> friendDataList = new List<FriendInviteData>();
	
	public List<FriendInviteData> GetFriendData()
	{
		return friendDataList;
	}

	/// <summary>
	/// Value stored in cacheFriendInfo, keyed by the friend's Facebook id.
	/// </summary>
	private struct FriendsInfo
	{
		public string Name;
		public string ImgUrl;
	}

	#region Old Code

	enum LoadingState{
		WAITING_FOR_INIT,
		WAITING_FOR_INITIAL_PLAYER_DATA,
		DONE
	}
	private LoadingState loadingState = LoadingState.WAITING_FOR_INIT;

	private string FriendID;

	/// <summary>
	/// A single Graph request that returns id, first name, friends already in the app, and up to
	/// 1000 invitable friends, each with a 128x128 picture.
	/// </summary>
	private string meQueryString = "/v2.2/me?fields=id,first_name,friends.fields(first_name,id,picture.width(128).height(128)),invitable_friends.limit(1000).fields(name,id,picture.width(128).height(128))";

	private bool haveUserPicture;

	delegate void LoadPictureCallback(Texture texture);

	public List<object> FriendsNotInApp
	{
		get { return friendsNotInApp; }
	}
	
	private void Start()
	{
	}

	#endregion

	public void Init()
	{
		SetInit();
	}
	
	private void SetInit()
	{
		Debug.Log("SetInit");
		SharedMsgUI.Instance.ShowLoading(false);
		if(FB.IsLoggedIn)
		{
			Debug.Log("Already logged in");
			OnLoggedIn();
			// Only this branch leads to the waiting state. A user who is not logged in goes
			// straight to DONE, and a later LoginCallback does not change that.
			loadingState = LoadingState.WAITING_FOR_INITIAL_PLAYER_DATA;
		}
		else 
		{
			loadingState = LoadingState.DONE;
		}
	}

	private void OnHideUnity(bool isGameShown)
	{
		Debug.Log("OnHideUnity");
		if(!isGameShown) {
			// pause the game - we will need to hide
			Time.timeScale = 0;
		} else {
			// start the game back up - we're getting focus again
			Time.timeScale = 1;
		}
	}

	public void LoginCallback(FBResult result)
	{
		Debug.Log("LoginCallback");
		if(FB.IsLoggedIn) {
			OnLoggedIn();
		}
	}

	private void OnLoggedIn()
	{
		Debug.Log("Logged in. ID: " + FB.UserId);
		// The loading indicator stays up until APICallback hides it.
		SharedMsgUI.Instance.ShowLoading(true);
		// get name, id and friend info
		FB.API(meQueryString, Facebook.HttpMethod.GET, APICallback);

		LoadPictureAPI(Util.GetPictureURL("me", 128, 128), MyPictureCallback);
	}
	
	private void APICallback(FBResult result)
	{
		Debug.Log("APICallback");
		SharedMsgUI.Instance.ShowLoading(false);
		// On error the indicator is shown again and the same query is re-sent, so it keeps
		// retrying until a response arrives without an error.
		if (result.Error != null)
		{
			Debug.LogError(result.Error);
			SharedMsgUI.Instance.ShowLoading(true);
			FB.API(meQueryString, Facebook.HttpMethod.GET, APICallback);
			return;
		}

		profile = Util.DeserializeJSONProfile(result.Text);
		Username = profile["first_name"];
		UserID = profile["id"];

		friendsNotInApp = Util.DeserializeJSONFriendsNotInApp(result.Text);
		friendsInApp = Util.DeserializeJSONFriendsInApp(result.Text);

		initFriendData();

		checkIfUserDataReady();

		// The server login is triggered only after Username and UserID have been filled from the
		// profile.
		UnitySingleton<ServerRequest>.Instance.FBLogin();
	}

	/// <summary>
	/// Clears both collections first, so a repeated response replaces the old data instead of
	/// adding to it. cacheFriendInfo.Add throws if the same friend id appears twice in the in-app
	/// list.
	/// </summary>
	void initFriendData()
	{
		friendDataList.Clear();
		cacheFriendInfo.Clear();
		if(friendsNotInApp != null)
		{
			for(int i=0;i<friendsNotInApp.Count;i++)
			{
				// Each entry is expected to look like {id, name, picture:{data:{url}}}. Invitable
				// friends carry "name", while in-app friends carry "first_name".
				Dictionary<string,object> json = (Dictionary<string,object>)friendsNotInApp[i];
				string fbid = (string)json["id"];
				string name = (string)json["name"];
				Dictionary<string,object> tmpDic = (Dictionary<string,object>)json["picture"];
				Dictionary<string, object> dataDic = (Dictionary<string,object>)tmpDic["data"];
				string urlImg = (string)dataDic["url"];
				friendDataList.Add(new FriendInviteData(fbid, name, urlImg));
			}
			
			// Gives entries 1-based numbers in list order; for example, three invitable friends
			// get Num 1, 2 and 3.
			for(uint i=0;i<friendDataList.Count;i++)
				friendDataList[(int)i].Num = i+1;
		}

		if(friendsInApp != null)
		{
			for(int i = 0;  i < friendsInApp.Count; i++)
			{
				Dictionary<string, object> json = (Dictionary<string, object>)friendsInApp[i];

				string fbid = (string)json["id"];
				string name = (string)json["first_name"];
				Dictionary<string, object> tmpDic = (Dictionary<string, object>)json["picture"];
				Dictionary<string, object> dataDic = (Dictionary<string, object>)tmpDic["data"];
				string urlImg = (string)dataDic["url"];

				FriendsInfo tmpInfo = new FriendsInfo();
				tmpInfo.Name = name;
				tmpInfo.ImgUrl = urlImg;

				cacheFriendInfo.Add(fbid, tmpInfo);
			}
		}
	}

	/// <summary>
	/// Returns an empty string for any id not in the in-app cache, including invitable-only
	/// friends.
	/// </summary>
	public string GetFriendName(string fbid)
	{
		FriendsInfo tmpInfo;
		string tmpName = string.Empty;
		if(cacheFriendInfo.TryGetValue(fbid, out tmpInfo))
		{
			tmpName = tmpInfo.Name;
		}

		return tmpName;
	}

	public string GetFriendImgUrl(string fbid)
	{
		FriendsInfo tmpInfo;
		string tmpUrl = string.Empty;
		if(cacheFriendInfo.TryGetValue(fbid, out tmpInfo))
		{
			tmpUrl = tmpInfo.ImgUrl;
		}
		return tmpUrl;
	}
	
	private void MyPictureCallback(Texture texture)
	{
		Debug.Log("MyPictureCallback");
		// A null texture sends a fresh picture request, and this repeats until a texture arrives.
		if(texture == null)
		{
			// try doing this again to get the user's picture
			LoadPictureAPI(Util.GetPictureURL("me", 128, 128), MyPictureCallback);
			return;
		}
		
		UserTexture = texture;
		haveUserPicture = true;
		
		checkIfUserDataReady();
	}
	
	private void Update()
	{
		
	}
	

	/// <summary>
	/// Called from both APICallback and MyPictureCallback because either may finish first. It acts
	/// only if the state is WAITING_FOR_INITIAL_PLAYER_DATA.
	/// </summary>
	private void checkIfUserDataReady()
	{
		Debug.Log("checkIfUserDataReady");
		if (loadingState == LoadingState.WAITING_FOR_INITIAL_PLAYER_DATA &&
		    haveUserPicture && 
		    !string.IsNullOrEmpty(Username))
		{
			Debug.Log("user data ready");
			loadingState = LoadingState.DONE;
		}
	}

	private System.Collections.IEnumerator LoadPictureEnumerator(string url, LoadPictureCallback callback)
	{
		WWW www = new WWW(url);
		yield return www;
		callback(www.texture);
	}
	
	/// <summary>
	/// Works in two steps: the Graph call returns JSON containing the real picture URL, then a
	/// coroutine downloads that URL. A Graph error only logs, and the callback is never called.
	/// </summary>
	private void LoadPictureAPI(string url, LoadPictureCallback callback)
	{
		FB.API(url, Facebook.HttpMethod.GET, result =>
		       {
			if (result.Error != null)
			{
				Debug.LogError (result.Error);
				return;
			}

			string photoURL = Util.DeserializePictureURLString(result.Text);
			
			StartCoroutine(LoadPictureEnumerator(photoURL, callback));
		});
	}

	public void InviteFriendById(string fbToken)
	{
		string[] to = new string[] {fbToken};
		FB.AppRequest("I'm playing PetBoard Go!!! Check it out.", to, null, null, null, string.Empty, "Play PetBoard Go!! with me!", appRequestCallback);
	}

	public void OnChallengeClicked()
	{
		Debug.Log("onChallengeClicked");
		// With FriendID set, sends a targeted challenge whose data payload is
		// {"challenge_score":40}. Otherwise it sends a general invite with no recipient list.
		if(FriendID != null)
		{
			string[] to = new string[] { FriendID };
			FB.AppRequest("I just smashed you 2 times! Can you beat it?", to, null, null, null,
			              "{\"challenge_score\":" + 40 + "}", "PetBoard Go!! Challenge!", appRequestCallback);
		}
		else
		{
			FB.AppRequest("I'm playing PetBoard Go!!! Check it out.", null, null, null, null, string.Empty,
			              "Play PetBoard Go!! with me!", appRequestCallback);
		}
	}

	private void appRequestCallback(FBResult result)
	{
		Debug.Log("appRequestCallback");
		if(result != null)
		{
			var responseObject = Json.Deserialize(result.Text) as Dictionary<string, object>;
			object obj = 0;
			// "cancelled" is checked before "request"; only responses that contain "request" are
			// treated as sent. Only the first entry of "to" is used.
			if(responseObject.TryGetValue("cancelled", out obj))
			{
				Debug.Log("Request cancelled");
			}
			else if (responseObject.TryGetValue("request", out obj))
			{
				object to;
				if(responseObject.TryGetValue("to", out to))
				{
					var toListJson = to as List<object>;
					Debug.Log("Request sent to " + toListJson[0]);
					// A friend who was already invited gets a notice, and the clicked invite
					// button is disabled; the name is still fetched, but the server is not told
					// again. A new friend is both fetched and reported to the server.
					if(UnitySingleton<GameManager>.Instance.InvitedFriends.Contains(toListJson[0].ToString()))
					{
						string tips = "This friend has been invited before!!";
						SharedMsgUI.Instance.ShowMsg(string.Empty, tips, "OK", null);
						if(FriendInviteDisplayer.CurrentClickedButton != null)
							FriendInviteDisplayer.CurrentClickedButton.isEnabled = false;
						FB.API("/v2.2/" + toListJson[0].ToString(), Facebook.HttpMethod.GET, FriendInfoCallback);
					}
					else
					{
						FB.API("/v2.2/" + toListJson[0].ToString(), Facebook.HttpMethod.GET, FriendInfoCallback);
						UnitySingleton<ServerRequest>.Instance.InviteFriend(toListJson[0].ToString());
					}
				}

				Debug.Log("Request sent");
			}
		}
	}

	/// <summary>
	/// Reads the recipient's "name", adds it to GameManager's cache, and writes the whole name list
	/// as JSON under the "invited-names" PlayerPrefs key.
	/// </summary>
	private void FriendInfoCallback(FBResult result)
	{
		Debug.Log("FriendInfoCallback");
		if(result.Error != null)
		{
			Debug.LogError(result.Error);
			return;
		}
		
		var sGI = Util.DeserializeJSONProfile(result.Text);
		
		string name = sGI["name"];

		UnitySingleton<GameManager>.Instance.CacheInvitedName(name);

		var serialyJson = Json.Serialize(UnitySingleton<GameManager>.Instance.InvitedFriendNames);
		PlayerPrefs.SetString("invited-names", serialyJson);
	}
}
