using System;
using MaldivesUnity.LitJson;
using MaldivesUnity.Util;
using Marlboro.SkillTrainingCoach;

namespace Marlboro.Coach
{
	// A training of the player (COACH_STATUS_LIST): its kind (0 the skill coach's), its coach's level, the
	// training it is at, its task and when the task ends.
	public class CoachStatus
	{
		[JsonAttrib(Name = "TRAINING_TYPE")]
		public int TrainingType;

		[JsonAttrib(Name = "CURRENT_LEVEL")]
		public int CurrentLevel;

		[JsonAttrib(Name = "CURRENT_TRAINING_ID")]
		public int currentTrainingID;

		[JsonAttrib(Name = "TASK_STATE")]
		public eTaskType TaskState;

		[JsonAttrib(Name = "USE_END_TIME")]
		public DateTime useEndTime;

		// The time left of the task (none once it ended).
		public TimeSpan GetRemainTime()
		{
			TimeSpan remain = useEndTime - CommonUtil.UTCNow;
			return remain > TimeSpan.Zero ? remain : TimeSpan.Zero;
		}
	}
}
