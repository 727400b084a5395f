namespace Marlboro.Tutorial
{
	// The kinds of condition a tutorial or indicator trigger checks (its value says what for each).
	public enum TriggerKindType
	{
		OpenSceneName,
		AchievementID,
		CompleteUIInfoTab,
		CompleteTutorial,
		PromoterMatch,
		EnterDivision_Tier,
		GetTimeBox,
		ProvacyGear,
		Custom01,
		TrainingCoach,
		RemainingTraining,
		CoachTrainingCompleteCurrent,
		AchievementBoxComplete,
		VehicleAchievementBoxComplete,
		SelectiveOpenWheel,
	}
}
