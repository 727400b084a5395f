using System;

namespace Marlboro.GameItem
{
	// What a gear may not be used as material for, as bits of GearItemData.disableMaterial: Combine is
	// the combining (converting) bit, DisableMaterial.CONVERT.
	[Flags]
	public enum GearItemDisableMaterial
	{
		Combine = 4,
	}
}
