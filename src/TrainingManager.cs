/*
 * The player's coaches. A coach works one training at a time: it is idle (None), trains until its end
 * time (Playing), then holds the finished training (Complet) until it is taken. The skill coach
 * (training type 0) trains the skills, step by step (currentTrainingID) up to its level's last step;
 * the other coaches train the stats, one per training type. The game data brings the coaches the
 * player holds (COACH_LIST) and their states (COACH_STATUS_LIST); LoadCoachList asks the server for
 * them again ("Coach/RequestCoachList") as the coach screen is entered (CoachMode.PreProcessor) and
 * after a coach was won or a training changed. StartTraining, CompleteTraining (at its end, or at once
 * for an ad) and LevelUpSkillCoach send the trainings' requests.
 */
using System;
using System.Collections.Generic;
using MaldivesUnity;
using MaldivesUnity.LitJson;
using Marlboro.Coach;
using Marlboro.Stat;
using Marlboro.SkillTrainingCoach;
using Evdebex.SkillTraining;

public class TrainingManager : MonoSingleton<TrainingManager>
{
	/// <summary>
	/// What the coach's dialogue says, by the state of its training.
	/// </summary>
	public enum CoachScriptState
	{
		None = 0,
		Greeting,
		Idle,
		Training,
		Complete,
		LevelUp,
	}

	public const int SkillTrainingType = 0;

	private const string CoachListKey = "COACH_LIST";
	private const string CoachStatusListKey = "COACH_STATUS_LIST";

	private List<Coach> coachList = new List<Coach>();
	private List<CoachStatus> statusList = new List<CoachStatus>();

	/// <summary>
	/// The coaches won and not looked at yet.
	/// </summary>
	private HashSet<int> newCoaches = new HashSet<int>();

	private bool loading = false;

	/// <summary>
	/// Raised after the coaches were loaded again.
	/// </summary>
	public event Action CoachListLoaded;

	public List<Coach> CoachList
	{
		get { return coachList; }
	}

	public override bool destroyOnLoad
	{
		get { return false; }
	}

	public override void Init(Intent it)
	{
		coachList = new List<Coach>();
		statusList = new List<CoachStatus>();
		newCoaches.Clear();

		if (it == null)
		{
			return;
		}

		Apply(it[CoachListKey] as JsonData, it[CoachStatusListKey] as JsonData);
	}

	public override void OnReset()
	{
		coachList = new List<Coach>();
		statusList = new List<CoachStatus>();
		newCoaches.Clear();
		loading = false;
	}

	/// <summary>
	/// Asks the server for the coaches and their states again.
	/// </summary>
	public void LoadCoachList()
	{
		if (loading)
		{
			return;
		}

		loading = true;
		MaldivesUnityController.Instance.SendPacket("Coach/RequestCoachList", null, (MaldivesResult result, JsonData req, JsonData ack) =>
		{
			loading = false;
			if (result.isSuccess == false)
			{
				return;
			}

			Apply(ack.ContainsKey(CoachListKey) ? ack[CoachListKey] : null, ack.ContainsKey(CoachStatusListKey) ? ack[CoachStatusListKey] : null);

			if (CoachListLoaded != null)
			{
				CoachListLoaded();
			}
		});
	}

	/// <summary>
	/// A coach was won (a reward of type H); it is new until IsNewCoach has been cleared.
	/// </summary>
	public void SetNewCoach(int coachId)
	{
		newCoaches.Add(coachId);
	}

	public bool IsNewCoach(int coachId)
	{
		return newCoaches.Contains(coachId);
	}

	public void ClearNewCoach(int coachId)
	{
		newCoaches.Remove(coachId);
	}

	public Coach GetCoach(int coachId)
	{
		return coachList.Find(coach => coach.ID == coachId);
	}

	/// <summary>
	/// The skill coach's state; null before the player has one.
	/// </summary>
	public CoachStatus GetCoachStatus()
	{
		return GetCoachStatus(SkillTrainingType);
	}

	public CoachStatus GetCoachStatus(int trainingType)
	{
		return statusList.Find(status => status.TrainingType == trainingType);
	}

	/// <summary>
	/// The coaches training now.
	/// </summary>
	public List<CoachStatus> GetWorkingList()
	{
		return statusList.FindAll(status => status.TaskState == eTaskType.Playing);
	}

	/// <summary>
	/// The training the skill coach works on (or starts next); null without a skill coach.
	/// </summary>
	public SkillTrainingItemData GetTrainingItem()
	{
		CoachStatus status = GetCoachStatus();
		if (status == null)
		{
			return null;
		}

		SkillTrainingItemData item = null;
		SkillTrainingTable.Items.TryGetValue(status.currentTrainingID, out item);
		return item;
	}

	/// <summary>
	/// The dialogue state of the coach of the training type.
	/// </summary>
	public CoachScriptState GetScriptState(int trainingType)
	{
		CoachStatus status = GetCoachStatus(trainingType);
		if (status == null)
		{
			return CoachScriptState.None;
		}

		switch (status.TaskState)
		{
			case eTaskType.Playing:
				return MaldivesUnity.Util.CommonUtil.UTCNow < status.useEndTime ? CoachScriptState.Training : CoachScriptState.Complete;

			case eTaskType.Complet:
				return CoachScriptState.Complete;
		}

		// Past its level's last training the skill coach levels up; at its top level (no next level) it trains on.
		if (trainingType == SkillTrainingType)
		{
			SkillTrainingCoachItemData data = null;
			SkillTrainingCoachTable.Items.TryGetValue(status.CurrentLevel, out data);
			if (data != null && status.currentTrainingID >= data.MaxTrainingID && SkillTrainingCoachTable.Items.ContainsKey(status.CurrentLevel + 1))
			{
				return CoachScriptState.LevelUp;
			}
		}

		return status.currentTrainingID == 0 ? CoachScriptState.Greeting : CoachScriptState.Idle;
	}

	/// <summary>
	/// Starts the coach's next training: the skill coach's (training type 0) next step, or a stat coach's (its
	/// training type is its id) training of the stat ("Coach/RequestStartTraining").
	/// </summary>
	public void StartTraining(int trainingType, string statId, Action<MaldivesResult> callback)
	{
		JsonData request = new JsonData();
		request["TRAINING_TYPE"] = trainingType;
		if (statId != null)
		{
			request["STAT_ID"] = statId;
		}
		Send("Coach/RequestStartTraining", request, callback);
	}

	/// <summary>
	/// Takes the coach's training once its time is up, or at once for the ad watched (adId; 0 for none):
	/// the stat trained, or the skill coach's skill points ("Coach/RequestCompleteTraining").
	/// </summary>
	public void CompleteTraining(int trainingType, int adId, Action<MaldivesResult> callback)
	{
		JsonData request = new JsonData();
		request["TRAINING_TYPE"] = trainingType;
		if (adId != 0)
		{
			request["AD_ID"] = adId;
		}
		Send("Coach/RequestCompleteTraining", request, callback);
	}

	/// <summary>
	/// The skill coach, past its level's last training, one level up ("Coach/RequestSkillCoachLevelUp").
	/// </summary>
	public void LevelUpSkillCoach(Action<MaldivesResult> callback)
	{
		Send("Coach/RequestSkillCoachLevelUp", new JsonData(), callback);
	}

	private void Send(string path, JsonData request, Action<MaldivesResult> callback)
	{
		MaldivesUnityController.Instance.SendPacket(path, request, (MaldivesResult result, JsonData req, JsonData ack) =>
		{
			if (result.isSuccess)
			{
				Apply(null, ack[CoachStatusListKey]);
				if (ack.ContainsKey("USER_DATA"))
				{
					MonoSingleton<PCDataManager>.instance.RefreshProfile(ack);
				}
				if (ack.ContainsKey("CURRENT_STAT"))
				{
					StatData stat = JsonMapper.ToObject<StatData>(ack["CURRENT_STAT"].ToJson());
					MonoSingleton<PCDataManager>.instance.stats.UpdateStat(stat);
					GameManager.player.SetStats(stat);
				}
				if (ack.ContainsKey("AD_INFO_LIST"))
				{
					MonoSingleton<Champion.Advertisement.AdManager>.instance.Refresh(ack);
				}
			}
			callback(result);
		});
	}

	private void Apply(JsonData coaches, JsonData statuses)
	{
		if (coaches != null && coaches.IsArray)
		{
			coachList = coaches.ParseArray<Coach>();
		}

		if (statuses != null && statuses.IsArray)
		{
			statusList = statuses.ParseArray<CoachStatus>();
		}
	}
}
