/*
 * Shows one gift mail row. SetData stores the mail, but it fills the title, button and sender
 * picture only while the row is active. OnEnable replays the stored mail, so data set while the
 * row was inactive appears once it is activated. The sender picture comes from a shared cache
 * keyed by sender id, or else it is downloaded by a coroutine that adds it to the cache.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MailGiftUI : MailUI {

	const ushort RECEIVE_TEXT = 5227;
	const ushort RECEIVED_TEXT = 5243;
	const ushort TITLE = 5244;

	[SerializeField]
	private UITexture friendIcon;

	[SerializeField]
	private UIButton receiverBtn;

	[SerializeField]
	private UILabel receiverBtnLbl;

	void Start()
	{
		if(receiverBtn)
		{
			EventDelegate.Add(receiverBtn.onClick, RecieveMail);
		}
	}

	void OnEnable()
	{
		SetData(_curData);
	}

	//当礼物信界面不活躍时，关闭协程
	void OnDisable()
	{
		// Stops pending picture downloads so none finish into a hidden row.
		StopAllCoroutines();
	}

	void RecieveMail()
	{
		if(_curData != null)
		{
			UnitySingleton<ServerRequest>.Instance.ReceiveMail(_curData);
		}
	}

	public override void SetData(MailData data)
	{
		if(data == null)
        	return;

		_curData = data;

		if(!gameObject.activeInHierarchy)
			return;

		if(mailTitle)
		{
			mailTitle.text = DataTableManager.GetString(TITLE);
		}

		if(receiverBtn)
		{
			// A mail marked deleted counts as received, so the button is disabled and its label
			// switches.
			receiverBtn.isEnabled = !data.delete;
		}

		if(receiverBtnLbl)
		{
			receiverBtnLbl.text = DataTableManager.GetString(data.delete? RECEIVED_TEXT : RECEIVE_TEXT);
		}

		if(friendIcon)
		{
			if(!string.IsNullOrEmpty(data.sender_fbid))
			{
				if(FriendRankDisplayer.FBPictures.ContainsKey(data.sender_fbid))
				{
					friendIcon.mainTexture = FriendRankDisplayer.FBPictures[data.sender_fbid];
				}
				else
				{
					// When the picture is not cached, the URL comes from the rank list, and with
					// no match the icon is cleared.
					RankData rd = UnitySingleton<GameManager>.Instance.GetRankData().Find((RankData rankData)=>{ return rankData.Fbid == data.sender_fbid; });

					if(rd != null)
						StartCoroutine(LoadPictureEnumerator(rd.ImgURL, rd.Fbid));
					else
					{
						friendIcon.mainTexture = null;
					}
				}
			}
			else
			{
				friendIcon.mainTexture = null;
			}
		}
	}

	IEnumerator LoadPictureEnumerator(string url, string fbid)
	{
		WWW www = new WWW(url);
		yield return www;

		// Another row may cache the same id first, so only the first texture is kept.
		if(!FriendRankDisplayer.FBPictures.ContainsKey(fbid))
			FriendRankDisplayer.FBPictures.Add(fbid, www.texture);

		if(friendIcon)
		{
			friendIcon.mainTexture = www.texture;
		}

		www.Dispose();
	}
}
