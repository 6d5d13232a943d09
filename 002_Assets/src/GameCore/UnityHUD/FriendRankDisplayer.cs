/*
 * Fills one row of a friend leaderboard from a RankData. UpdateData shows or hides the row and
 * sets the rank visuals, name, score and character icon, then the gift button and the player
 * picture. Pictures are cached per Fbid in a static dictionary that every row shares, so a texture
 * fetched once is reused by later rows with that id. Missing pictures are fetched by a coroutine.
 * The gift button sends mail to the row's Fbid through ServerRequest once the player confirms.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook;
using Object = UnityEngine.Object;

public class FriendRankDisplayer : MonoBehaviour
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

	/// <summary>
	/// Static, so it outlives any single row. Entries are keyed by Fbid, only added and never
	/// replaced.
	/// </summary>
	static Dictionary<string, Texture> mFBPictures = new Dictionary<string, Texture>();
	public static Dictionary<string, Texture> FBPictures { get { return mFBPictures; } }

	public void UpdateData(RankData rankData)
	{
		data = rankData;
		if(data != null)
		{
			gameObject.SetActive(true);
			
			if(BackGround)
				BackGround.enabled = (data.Rank % 2) == 0;
			
			if(RankSprite)
			{
				// Ranks 1 to 3 map to sprite states 0 to 2. Every higher rank uses state 3 and
				// shows the numeric label instead.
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
			// Falls back to character id 1 when the last-used character is not found.
			if(loadCharacter == null)
				loadCharacter = UnitySingleton<GameManager>.Instance.GetCharacter(1);
			CharacterIcon.sprite2D = SpriteResourceLoader.CreateCharacter2DSprite(loadCharacter);

			if(data.IsSelf)
				UnitySingleton<GameManager>.Instance.WatchingValue("Score", OnMyScoreChange);

			UpdateGiftButtonState();
			if(mFBPictures.ContainsKey(data.Fbid))
			{
				PlayerIcon.mainTexture = mFBPictures[data.Fbid];
			}
			else
			{
				// Captured before the download so that a row reused for another player ignores a
				// picture that arrives late.
				string fbid = data.Fbid;
				StartCoroutine(LoadPictureEnumerator(data.ImgURL, texture =>
				{
					if(data != null && data.Fbid == fbid)
						MyPictureCallback(texture);
				}));
			}
		}
		else
			gameObject.SetActive(false);
	}
	
	public void UpdateGiftButtonState()
	{
		// While the row is inactive nothing changes here; OnEnable runs this again once the row is
		// shown.
		if(!gameObject.activeInHierarchy)
			return;
		if(SendGiftBtn)
		{
			if(data != null && !data.IsSelf)
			{
				DateTime date;
				// Enabled when there is no send mark for this Fbid, or when the mark's UTC time
				// has passed.
				SendGiftBtn.isEnabled = !UnitySingleton<GameManager>.Instance.MailSendMark.TryGetValue(data.Fbid, out date) || DateTime.UtcNow > date;
				EventDelegate.Add(SendGiftBtn.onClick, new EventDelegate.Callback(SendGift));
			}
			else
				SendGiftBtn.isEnabled = false;
		}
	}
	
	void OnEnable()
	{
		if(data == null)
			return;

		UpdateGiftButtonState();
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
		// "self" takes the logged-in user's texture from FBManager without any download.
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
	
	void SendGift()
	{
		if(data != null && !data.IsSelf)
		{
			SharedMsgUI.Instance.ShowMsg(string.Format(DataTableManager.GetString(5233), data.Name), "OK", "NO", SendGift_Confirm, null);
		}
	}
	
	void SendGift_Confirm()
	{
		if(data != null && !data.IsSelf)
		{
			UnitySingleton<ServerRequest>.Instance.SendMail(data.Fbid);
		}
	}
	
	public void ShowUserInfo()
	{
		UnitySingleton<GameManager>.Instance.ShowUserInfo(data.GUID);
	}
}
