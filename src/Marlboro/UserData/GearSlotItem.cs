using MaldivesUnity.LitJson;

namespace Marlboro.UserData
{
	// A gear slot of the player (EQUIPPED_GEAR_SLOT): its number, the serial of the glove in it, and whether it is
	// the main slot (whose glove is the boxer's equipped glove).
	public class GearSlotItem
	{
		[JsonAttrib(Name = "SLOT_IDX")]
		public byte SlotIdx;

		[JsonAttrib(Name = "GLOVE_SN")]
		public long GloveSn;

		[JsonAttrib(Name = "MAIN_SLOT")]
		public bool MainSlot;
	}
}
