/*
 * Builds the mailbox list. On enable it takes a snapshot of the keys of gift mails that are not
 * deleted, hides both row templates and fills the grid. Each refresh reuses existing rows of the
 * same type before cloning a template. It puts news rows first and gift rows after, destroys
 * leftover rows, alternates row backgrounds and repositions the grid. Gift rows come only from the
 * enable-time snapshot, while news rows and the count read the live collections.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using LinqExtensions;

public class MailBoxUI : MonoBehaviour {

	[SerializeField]
	private UILabel MailCount;

	[SerializeField]
	private UIGrid grid;

	[SerializeField]
	private MailNewsUI newsMailUI;

	[SerializeField]
	private MailGiftUI giftMailUI;

	private List<MailUI> displayMailUIList = new List<MailUI>();
	private List<string> displayMailDataGuid;

	void OnEnable()
	{
		// Because the snapshot is rebuilt only here, a gift received while the panel is open keeps
		// its row and shows its received state.
		displayMailDataGuid = new List<string>();
		displayMailDataGuid.AddRange(UnitySingleton<GameManager>.Instance.MailBox
				.Where((KeyValuePair<string, MailData> kvp) => { return !kvp.Value.IsDelete(); })
				.Select((KeyValuePair<string, MailData> kvp) => { return kvp.Key; })
		);

		if(newsMailUI)
			newsMailUI.gameObject.SetActive(false);

		if(giftMailUI)
			giftMailUI.gameObject.SetActive(false);

		ReflashContent();
	}

	public void ReflashContent()
	{
		//计算信箱数量
		if(MailCount)
			MailCount.text = (UnitySingleton<GameManager>.Instance.MailBox.LinqCount((KeyValuePair<string, MailData> kvp) => { return !kvp.Value.IsDelete(); })
				+ UnitySingleton<GameManager>.Instance.NewsMail.LinqCount((MailData md) => { return !md.delete; })).ToString();

		//实例化信件UI
		if(grid)
		{
			// Old rows are split by type and reused in order. With 4 old news rows and 2 current
			// news mails, the first 2 are reused and the other 2 are destroyed below.
			List<MailUI> newsMailUIs_Reuse = displayMailUIList.Where((MailUI mUI) => { return mUI is MailNewsUI; }).ToList();
			List<MailUI> giftMailUIs_Reuse = displayMailUIList.Where((MailUI mUI) => { return mUI is MailGiftUI; }).ToList();
			displayMailUIList.Clear();

			if(newsMailUI)
			{
				//先行动信UI
				MailUI mail;
				foreach(MailData md in UnitySingleton<GameManager>.Instance.NewsMail)
				{
					if(newsMailUIs_Reuse.Count > 0)
					{
						mail = newsMailUIs_Reuse[0];
						newsMailUIs_Reuse.RemoveAt(0);
					}
					else
					{
						mail = Instantiate(newsMailUI) as MailNewsUI;
						// The clone is parented under the grid so Reposition lays it out, and its
						// scale is reset after reparenting.
						mail.transform.parent = grid.transform;
						mail.transform.localScale = Vector3.one;
						mail.gameObject.SetActive(true);
					}

					displayMailUIList.Add(mail);
					mail.SetData(md);
				}

				//删除用不掉的行动信UI
				foreach(MailUI mail_destroy in newsMailUIs_Reuse)
				{
					Destroy(mail_destroy.gameObject);
				}
			}

			if(giftMailUI)
			{
				//再實例化禮物信UI
				MailUI mail;
				MailData md_temp;
				foreach(string guid in displayMailDataGuid)
				{
					// Snapshot keys no longer present in MailBox are skipped.
					if(UnitySingleton<GameManager>.Instance.MailBox.TryGetValue(guid, out md_temp))
					{
						if(giftMailUIs_Reuse.Count > 0)
						{
							mail = giftMailUIs_Reuse[0];
							giftMailUIs_Reuse.RemoveAt(0);
						}
						else
						{
							mail = Instantiate(giftMailUI) as MailGiftUI;
							mail.transform.parent = grid.transform;
							mail.transform.localScale = Vector3.one;
							mail.gameObject.SetActive(true);
						}

						displayMailUIList.Add(mail);
						mail.SetData(md_temp);
					}
				}

				//删除用不掉的禮物信UI
				foreach(MailUI mail_destroy in giftMailUIs_Reuse)
				{
					Destroy(mail_destroy.gameObject);
				}
			}

			//更新奇偶背景
			bool isShow = true;
			// Backgrounds alternate over the combined list, starting shown: row 0 on, row 1 off,
			// row 2 on.
			foreach(MailUI mail in displayMailUIList)
			{
				mail.ShowBackGround(isShow);
				isShow = !isShow;
			}

			//更新列表
			grid.Reposition();
		}
	}
}
