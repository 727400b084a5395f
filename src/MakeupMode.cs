/*
 * Makeup mode that allows pausing. On entry it applies visibility and the camera, then plays
 * Shop_Idle on the player; leaving only runs the base cleanup.
 */
using UnityEngine;

public class MakeupMode : GameMode
{
	public MakeupMode()
		: base(GameType.MakeupMode)
	{
	}
	
	public override bool pausable
	{
		get
		{
			return true;
		}
	}
	
	public override void OnEnterMode()
	{
		base.OnEnterMode();

		Initialization();

		GameManager.player.Idle("Shop_Idle");
	}
	
	public override void OnLeaveMode()
	{
		base.OnLeaveMode();
	}
}
