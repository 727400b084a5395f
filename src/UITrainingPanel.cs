using System.Collections.Generic;
using Marlboro.Advertisement;
using Marlboro.Coach;
using Marlboro.StringTable;
using UnityEngine;

/// <summary>
/// A coach's trainings: the skill coach's (scene SkillCoachMode: its level and step, its next step, and once the
/// level's last step is done its level-up, shown by the scene SkillCoachLevelUpMode), or the stat coaches' (scene
/// Training, the context's COACH_ID: a tab a coach (UITrainingTabButton), a train button a stat the coach trains).
/// A running training is taken once its time is up (Complete), or at once for an ad (Speed up opens
/// UIAdSkillTrainingPopup).
/// </summary>
public class UITrainingPanel : UIPanelActivity
{
	// The stat coaches' tabs (their tabID the coach's index, sending OnClickTab here); none on the skill coach's screen.
	[SerializeField]
	private List<UITrainingTabButton> tabs = new List<UITrainingTabButton>();

	[SerializeField]
	private UILabel stateLabel;

	// The skill coach's next step; or a stat the coach trains each (its child Label names the stat).
	[SerializeField]
	private List<GameObject> trainButtons = new List<GameObject>();

	[SerializeField]
	private GameObject speedUpButton;

	[SerializeField]
	private GameObject completeButton;

	[SerializeField]
	private GameObject levelUpButton;

	// The ad unit (AdTable) that finishes a training.
	[SerializeField]
	private string adName = "Training";

	private int trainingType = TrainingManager.SkillTrainingType;
	private bool requesting;

	public override void HandleContext(Intent it)
	{
		if (it != null && it.Contains("COACH_ID"))
		{
			trainingType = (int)it["COACH_ID"];
		}
	}

	public override void OnEnter()
	{
		base.OnEnter();
		foreach (GameObject button in trainButtons)
		{
			UIEventListener.Get(button).onClick = OnClickTrain;
		}
		Refresh();
	}

	public override void Refresh()
	{
		TrainingManager training = MonoSingleton<TrainingManager>.instance;
		List<Coach> coaches = training.CoachList;
		for (int i = 0; i < tabs.Count; i++)
		{
			Coach tabCoach = i < coaches.Count ? coaches[i] : null;
			tabs[i].isNotEmployTabChecked = tabCoach == null;
			if (tabCoach != null)
			{
				tabs[i].isChecked = tabCoach.ID == trainingType;
				tabs[i].SetButtonText(StringTable.Instance.GetItem(tabCoach.Name));
				tabs[i].newMark.SetActive(training.IsNewCoach(tabCoach.ID));
			}
		}

		CoachStatus status = training.GetCoachStatus(trainingType);
		Coach coach = training.GetCoach(trainingType);
		TrainingManager.CoachScriptState state = training.GetScriptState(trainingType);
		bool canTrain = state == TrainingManager.CoachScriptState.Greeting || state == TrainingManager.CoachScriptState.Idle
			|| (state == TrainingManager.CoachScriptState.None && coach != null);
		for (int i = 0; i < trainButtons.Count; i++)
		{
			bool shown = canTrain && (coach == null || i < coach.TrainableStats.Count);
			trainButtons[i].SetActive(shown);
			if (shown && coach != null)
			{
				trainButtons[i].transform.Find("Label").GetComponent<UILabel>().text = StringTable.Instance.GetStatName(coach.TrainableStats[i].Stats_ID);
			}
		}
		// Speed up only while the ad unit has a view left today.
		speedUpButton.SetActive(state == TrainingManager.CoachScriptState.Training && MonoSingleton<Champion.Advertisement.AdManager>.instance.IsReady(AdTable.Instance.Get(adName).ID));
		completeButton.SetActive(state == TrainingManager.CoachScriptState.Complete);
		if (levelUpButton != null)
		{
			levelUpButton.SetActive(state == TrainingManager.CoachScriptState.LevelUp);
		}

		string text = coach != null ? UICoachPanel.Describe(coach) : status != null
			? StringTable.Instance.Format("Scene_SkillCoach_State", status.CurrentLevel, status.currentTrainingID)
			: string.Empty;
		if (state == TrainingManager.CoachScriptState.Training)
		{
			text += " " + StringTable.Instance.Format("Scene_Training_Remain", status.GetRemainTime().ToString(3));
		}
		stateLabel.text = text;
	}

	void OnClickTab(GameObject tab)
	{
		// A slot without a coach has nothing to train.
		List<Coach> coaches = MonoSingleton<TrainingManager>.instance.CoachList;
		int index = tab.GetComponent<UITrainingTabButton>().tabID;
		if (index >= coaches.Count)
		{
			return;
		}
		Coach coach = coaches[index];
		trainingType = coach.ID;
		MonoSingleton<TrainingManager>.instance.ClearNewCoach(coach.ID);
		Refresh();
	}

	// The train button of the index: the skill coach's next step, or the stat coach's stat of that index.
	void OnClickTrain(GameObject button)
	{
		Coach coach = MonoSingleton<TrainingManager>.instance.GetCoach(trainingType);
		string stat = coach != null ? coach.TrainableStats[trainButtons.IndexOf(button)].Stats_ID.ToString() : null;
		Request(done => MonoSingleton<TrainingManager>.instance.StartTraining(trainingType, stat, done));
	}

	void OnClickSpeedUp()
	{
		UIPopupUtil.ShowPopup("AdSkillTrainingPopup", Champion.UI.Advertisement.UIAdSkillTrainingPopup.CreateIntent(null, () =>
		{
			int adId = AdTable.Instance.Get(adName).ID;
			Request(done => MonoSingleton<TrainingManager>.instance.CompleteTraining(trainingType, adId, done));
		}));
	}

	void OnClickComplete()
	{
		Request(done => MonoSingleton<TrainingManager>.instance.CompleteTraining(trainingType, 0, done));
	}

	// The skill coach one level up, then its level-up scene with the new level.
	void OnClickLevelUp()
	{
		Request(done => MonoSingleton<TrainingManager>.instance.LevelUpSkillCoach(result =>
		{
			done(result);
			if (result.isSuccess)
			{
				Intent it = new Intent();
				it["VALUE"] = MonoSingleton<TrainingManager>.instance.GetCoachStatus().CurrentLevel;
				MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.SkillCoachLevelUpMode, it);
			}
		}));
	}

	private void Request(System.Action<System.Action<MaldivesUnity.MaldivesResult>> send)
	{
		if (requesting)
		{
			return;
		}
		requesting = true;
		send(result =>
		{
			requesting = false;
			if (!result.isSuccess)
			{
				UIPopupShortcut.CreateServerRequestFailed(result);
			}
			Refresh();
		});
	}
}
