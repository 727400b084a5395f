/*
 * Result screen built on MenuMode, so it keeps that class's popup queue and gesture handling; Back
 * always returns true.
 */
using UnityEngine;

public class GearResultMode : MenuMode
{
    public GearResultMode()
        : base()
    {
		// MenuMode's constructor sets the Menu id, so the id is overwritten here.
		_modeId = GameType.GearResultMode;
	}
	
	#region override method : IBackable	
	public override bool Back()
	{
		return true;
	}
	#endregion override method : IBackable
}
