namespace Marlboro.Tutorial
{
	// The moments at which tutorials and guide indicators check their conditions.
	public enum CheckTimingType
	{
		EnterScene,
		ArcadeFight,
		BoxOpenResult,
		BOX_OPEN_POPUP,
		IndicateGearModify,
		TAB_STAFF,
		TAB_VEHICLE,
	}
}
