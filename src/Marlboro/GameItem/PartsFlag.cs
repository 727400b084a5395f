using System;

namespace Marlboro.GameItem
{
	// The places a body part takes, as bits: a part whose Replace bits cover another's Place bits removes it.
	[Flags]
	public enum PartsFlag
	{
		None = 0,
	}
}
