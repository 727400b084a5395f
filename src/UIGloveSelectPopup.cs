using System.Collections.Generic;
using MaldivesUnity;
using Marlboro.GameItem;
using Marlboro.Mail;
using Marlboro.Rewards;
using UnityEngine;

/// <summary>
/// The choice of a glove (a glove-select mail's Receive: MAIL_DATA, MAIL_ON_READ; a glove pack's purchase:
/// IN_APP_ITEM_DATA): the gloves of the glove table, a row each (a touch picks one); OK claims the mail for the picked
/// glove (MailService.ReadGloveSelectMail; the mailbox is fetched again) or buys the pack with it
/// (GameItemService.PurchaseGloveSelect), shows what came and closes; a refused request shows its error and keeps the
/// choice open.
/// </summary>
public class UIGloveSelectPopup : UIPopupActivity
{
	[SerializeField]
	private UIGrid grid;

	[SerializeField]
	private UIGloveShopListItem rowTemplate;

	[SerializeField]
	private UIButton okButton;

	private MailData mail;

	private OnClickAction onRead;

	private InAppItemData pack;

	private readonly List<UIGloveShopListItem> rows = new List<UIGloveShopListItem>();

	private UIGloveShopListItem picked;

	public override void OnCreate(Intent it)
	{
		mail = it.GetValue<MailData>("MAIL_DATA");
		onRead = it.GetValue<OnClickAction>("MAIL_ON_READ");
		pack = it.GetValue<InAppItemData>("IN_APP_ITEM_DATA");
		rowTemplate.gameObject.SetActive(false);
		foreach (GearItemData glove in GearItemTable.Items.Values)
		{
			if (glove.gearItemType != GearItemType.Glove)
			{
				continue;
			}
			GameObject row = NGUITools.AddChild(grid.gameObject, rowTemplate.gameObject);
			row.SetActive(true);
			UIGloveShopListItem item = row.GetComponent<UIGloveShopListItem>();
			item.init(glove, gameObject, true);
			rows.Add(item);
		}
		grid.Reposition();
		okButton.isEnabled = false;
	}

	// A row touched (UIGloveShopListItem tells its parent): its glove is the pick.
	private void OnListItemClick(GameObject row)
	{
		picked = row.GetComponent<UIGloveShopListItem>();
		foreach (UIGloveShopListItem item in rows)
		{
			item.SetSelectMark(item == picked);
		}
		okButton.isEnabled = picked != null;
	}

	public override void OnOK()
	{
		if (picked == null)
		{
			return;
		}
		int gloveId = picked.ItemData.itemID;
		if (mail != null)
		{
			MailService.ReadGloveSelectMail(mail.MailIdx, gloveId, (result, mailIdx, reward) => Received(result, reward));
		}
		else if (pack != null)
		{
			GameItemService.PurchaseGloveSelect(int.Parse(pack.productID), gloveId, Received);
		}
	}

	private void Received(MaldivesResult result, GameItemReward reward)
	{
		if (!result.isSuccess)
		{
			UIPopupShortcut.CreateServerRequestFailed(result);
			return;
		}
		base.OnOK();
		ToastCommonRewardIcon.Create(new RewardItem[] { reward }).ShowCommonRewardIcon();
		if (onRead != null)
		{
			// The claimed mail is gone from the server's mailbox: the list is fetched again.
			MaldivesMailPost.Instance.Invalidate();
			onRead();
		}
	}

	public override void OnClose()
	{
	}
}
