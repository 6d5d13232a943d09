/*
 * Base for mail rows: it holds the shown mail and title label, and lets the list toggle each row's
 * background.
 */
using UnityEngine;

public abstract class MailUI : MonoBehaviour {

	[SerializeField]
	protected UILabel mailTitle;

	[SerializeField]
	protected UISprite backGround;

	protected MailData _curData;

	public abstract void SetData(MailData data);

	public void ShowBackGround(bool isShow)
	{
		if(backGround)
			backGround.enabled = isShow;
	}
}
