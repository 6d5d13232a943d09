/*
 * Shows one news mail row with open and delete buttons. Like the gift row, it renders only while
 * active, and OnEnable replays the stored mail. Opening clears the new flag, and deleting asks for
 * confirmation first. Both then ask UIManager to refresh the mailbox.
 */
using UnityEngine;
using System.Collections.Generic;

public class MailNewsUI : MailUI {

	const ushort DELETED = 5242;

	[SerializeField]
	private MultiStateSprite newsIcon;

	[SerializeField]
	private UIButton openBtn;

	[SerializeField]
	private UIButton delBtn;

	void Start()
	{
		if(openBtn)
		{
			EventDelegate.Add(openBtn.onClick, Open);
		}

		if(delBtn)
		{
			EventDelegate.Add(delBtn.onClick, DeleteMail);
		}
	}

	void OnEnable()
	{
		SetData(_curData);
	}

	void Update()
	{
	}

	void Open()
	{
		SharedMsgUI.Instance.ShowMsg("施工中", "施工中");
		// Clearing NewMail changes the icon state and reveals the delete button in SetData.
		_curData.NewMail = false;
		SetData(_curData);
		UnitySingleton<UIManager>.Instance.ReflashUI(UIType.MailBox);
	}

	void DeleteMail()
	{
		if(_curData != null)
		{
			SharedMsgUI.Instance.ShowMsg(DataTableManager.GetString(5234), DataTableManager.GetString(YesNoOption.Yes),
										DataTableManager.GetString(YesNoOption.No), ComfirmDeleteMail, null);
		}
	}

	void ComfirmDeleteMail()
	{
		if(_curData != null)
		{
			// The mail is marked deleted first so this row shows the deleted title, then it is
			// removed from NewsMail for later refreshes.
			_curData.delete = true;
			SetData(_curData);
			UnitySingleton<GameManager>.Instance.NewsMail.Remove(_curData);
			UnitySingleton<UIManager>.Instance.ReflashUI(UIType.MailBox);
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
			if(_curData.delete)
				mailTitle.text = DataTableManager.GetString(DELETED);
			else
			{
				ActivityData _aData = new ActivityData(data.dataID);
				mailTitle.text = _aData.Title;
			}
		}

		if(newsIcon)
		{
			newsIcon.SetState(data.NewMail? 0 : 1);
		}

		if(openBtn)
		{
			openBtn.isEnabled = !_curData.delete;
		}

		if(delBtn)
		{
			// The delete button stays hidden while NewMail is true.
			delBtn.gameObject.SetActive(!data.NewMail);
			delBtn.isEnabled = !_curData.delete;
		}
	}
}
