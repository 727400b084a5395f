/// <summary>
/// The tab of the gear screens (GearManagementMode, GearModifyMode): its value is the index of
/// the tab button.
/// </summary>
public enum eMenuMode
{
	GLOVE_MODE,
	ARMOR_MODE,
	EQUIP_MODE,
}
