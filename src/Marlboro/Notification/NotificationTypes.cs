namespace Marlboro.Notification
{
	/// <summary>
	/// The kinds of notification the player can allow or refuse: EVENT_ALL (ALL) the master switch, the
	/// server's pushes, and the device's local alarms (LOCAL_*). The names the game's alarms check are the
	/// switches that hold them.
	/// </summary>
	public enum NotificationTypes
	{
		NONE = 0,
		EVENT_ALL = 1,
		ALL = EVENT_ALL,
		TRAINING_DONE = 2,
		BALANCE_RESULT = 3,
		SPECIAL_BOX = 4,
		CHAMPION_LEAGUE_SHIELD = 5,
		LOCAL_SKILL_TRAINING = 101,
		LOCAL_SUPER_PROTECT_END = 102,
		LOCAL_BOX_OPENING_FULL = 103,
		LOCAL_BOX_TIME_OPEN = 104,
		LOCAL_ENERGY_FULL = 105,
		LOCAL_WORKSHOP_PRODUCTION_END = 106,
		SkillTrainingNotification = TRAINING_DONE,
		TimeBoxNotification = SPECIAL_BOX,
		ProtectEndNotification = CHAMPION_LEAGUE_SHIELD
	}
}
