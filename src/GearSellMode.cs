/*
 * Mode for GameType.GearSellMode that keeps every GameMode default.
 */
using UnityEngine;

public class GearSellMode : GameMode
{
	public GearSellMode()
		: base(GameType.GearSellMode)
	{	
	}
}
