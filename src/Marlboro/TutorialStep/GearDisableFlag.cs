using System;

namespace Marlboro.TutorialStep
{
	// The bits of a gear's disable values: Receiver, it can't be upgraded; Material, it can't be used as
	// an upgrade's material.
	[Flags]
	public enum GearDisableFlag
	{
		None = 0,
		Receiver = 1,
		Material = 2,
	}
}
