/*
 * Glove combine mode that hides the player and allows pausing. On entry it applies boxer
 * visibility and the camera, then plays Idle_Start on the player; leaving returns the player to
 * its default idle. targetItem is a static slot shared by every instance.
 */
using UnityEngine;
using Marlboro.GameItem;

public class GloveCombineMode : GameMode
{
    public static GearItem targetItem;

	protected Vector3 playerPositionInit = Vector3.zero;
	protected Quaternion playerRotationInit = Quaternion.identity;
	
	protected float playerHorizontalY;

	public GloveCombineMode()
		: base(GameType.GloveCombine)
	{
	}

    public override bool isShowPlayer
    {
        get
        {
            return false;
        }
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

		// Repeats ShowBoxers and applies this mode's camera, now that the manager points at this
		// mode.
		Initialization();

		GameManager.player.Idle("Idle_Start");
	}

	public override void OnLeaveMode()
	{
		base.OnLeaveMode();

		GameManager.player.Idle(GameManager.player.defaultIdleAnimName);
	}
}
