using System.Collections.Generic;
using Marlboro.GameItem;

/// <summary>
/// The level-up tab of the gear level-up screen (GearUpgradePanel): the glove level-up (UIGloveLevelUpPanel) with what
/// the out-game tutorial reads of it (OutGameTutorialManager, handed the panel by CheckOutGameTutorialGearUpgradePanel):
/// the glove to level up and the gloves offered as its material.
/// </summary>
public class UIGearUpgradePanel : UIGloveLevelUpPanel
{
	public GearItem tutorialGearTarget
	{
		get { return targetGlove; }
	}

	public List<GearItem> tutorialGearList
	{
		get { return gloveItems ?? new List<GearItem>(); }
	}
}
