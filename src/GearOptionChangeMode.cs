/*
 * Mode for GameType.GearOptionChangeMode that keeps every GameMode default.
 */
using UnityEngine;

public class GearOptionChangeMode : GameMode
{
	public GearOptionChangeMode()
		: base(GameType.GearOptionChangeMode)
	{	
	}
}
