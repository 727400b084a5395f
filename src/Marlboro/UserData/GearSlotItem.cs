using MaldivesUnity.LitJson;

namespace Marlboro.UserData
{
	// A gear slot of the player (EQUIPPED_GEAR_SLOT): its number and the serial of the glove in it.
	public class GearSlotItem
	{
		[JsonAttrib(Name = "SLOT_IDX")]
		public int SlotIdx;

		[JsonAttrib(Name = "GLOVE_SN")]
		public long GloveSn;
	}
}
