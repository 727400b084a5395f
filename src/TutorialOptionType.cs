// The fight rules a tutorial step can switch off (TutorialManager.SetTutorialOption): a knocked-down boxer
// getting up by itself, a guard being broken by punches.
public enum TutorialOptionType
{
	AutoRecovery = 0,
	BlockBreak,
}
