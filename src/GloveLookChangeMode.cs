/*
 * Mode for GameType.GloveLookChangeMode that keeps every GameMode default.
 */
using UnityEngine;

public class GloveLookChangeMode : GameMode
{
	public GloveLookChangeMode()
		: base(GameType.GloveLookChangeMode)
	{	
	}
}
