using System.Collections.Generic;
using System.Text;
using Marlboro.Coach;
using Marlboro.Stat;
using Marlboro.StringTable;
using UnityEngine;

/// <summary>
/// The coaches' screen (scene Coach, CoachMode loads the coaches before it shows): a row per coach the player has,
/// with the coach's name and the stats it trains at the boxer's levels of them, and the
/// row's reset, which asks first with the stat reset product's price (CommonNewCostPopup), checks the cash (the cash
/// shortage popup) and buys the product for that coach (GameItemService.PurchaseStatReset), then shows the
/// stats the server gives back; the row's Train goes to the coach's trainings (UITrainingPanel).
/// </summary>
public class UICoachPanel : UIPanelActivity
{
	// The rows, in the coaches' order; a row holds a label and a reset button (its child "Reset").
	[SerializeField]
	private List<UILabel> rows = new List<UILabel>();

	// The shop product that resets a coach's stats.
	[SerializeField]
	private int resetProductId;

	private bool requesting;

	public override void OnEnter()
	{
		base.OnEnter();
		TrainingManager training = MonoSingleton<TrainingManager>.instance;
		training.CoachListLoaded -= Refresh;
		training.CoachListLoaded += Refresh;
		Refresh();
	}

	public override void OnExit()
	{
		base.OnExit();
		if (MonoSingleton<TrainingManager>.available)
		{
			MonoSingleton<TrainingManager>.instance.CoachListLoaded -= Refresh;
		}
	}

	public override void Refresh()
	{
		List<Coach> coaches = MonoSingleton<TrainingManager>.instance.CoachList;
		for (int i = 0; i < rows.Count; i++)
		{
			UILabel row = rows[i];
			if (row == null)
			{
				continue;
			}
			Coach coach = coaches != null && i < coaches.Count ? coaches[i] : null;
			row.gameObject.SetActive(coach != null);
			if (coach == null)
			{
				continue;
			}
			row.text = Describe(coach);

			Transform reset = row.transform.Find("Reset");
			if (reset != null)
			{
				int coachId = coach.ID;
				UIEventListener.Get(reset.gameObject).onClick = go => ResetStats(coachId);
			}
			// Train: the coach's trainings (scene Training).
			Transform train = row.transform.Find("Train");
			if (train != null)
			{
				Intent it = new Intent();
				it["COACH_ID"] = coach.ID;
				UIEventListener.Get(train.gameObject).onClick = go => MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.Training, it);
			}
		}
	}

	// "<name>: <stat> Lv.<level>, ...".
	internal static string Describe(Coach coach)
	{
		StatData stats = MonoSingleton<PCDataManager>.instance.stats;
		StringBuilder text = new StringBuilder(StringTable.Instance.GetItem(coach.Name));
		text.Append(":");
		for (int i = 0; i < coach.TrainableStats.Count; i++)
		{
			StatType stat = coach.TrainableStats[i].Stats_ID;
			text.Append(i == 0 ? " " : ", ");
			text.Append(StringTable.Instance.GetStatName(stat)).Append(" Lv.").Append(stats != null ? stats.GetStatLevel(stat) : 0);
		}
		return text.ToString();
	}

	private void ResetStats(int coachId)
	{
		Marlboro.Shop.ShopData product = Marlboro.Shop.ShopTable.Instance.Get(resetProductId);
		Coach coach = MonoSingleton<TrainingManager>.instance.GetCoach(coachId);
		if (product == null || coach == null)
		{
			return;
		}
		UIPopupUtil.ShowCommonCostPopup(StringTable.Instance.GetItem("Popup_StatReset_Title"),
			StringTable.Instance.Format("Popup_StatReset_Desc", StringTable.Instance.GetItem(coach.Name)),
			product.priceAmount.ToString(), product.priceType, StringTable.Instance.GetItem("Scene_Skill_Management_Btn_Reset"), () =>
			{
				ResourceShortage.CheckHardCurrency(product.priceAmount, () =>
				{
					MonoSingleton<UIPopupManager>.instance.ClosePopup();
					RequestReset(coachId);
				});
			}, false, null);
	}

	private void RequestReset(int coachId)
	{
		if (requesting)
		{
			return;
		}
		requesting = true;
		GameItemService.PurchaseStatReset(resetProductId, coachId, (result, stat) =>
		{
			requesting = false;
			if (!result.isSuccess)
			{
				UIPopupShortcut.CreateServerRequestFailed(result);
				return;
			}
			Refresh();
		});
	}
}
