/*
 * Glove upgrade mode that hides the player and allows pausing. On entry it applies visibility and
 * the camera, then plays Idle_Start; on leaving it returns the player to its default idle.
 * targetItem is a static slot shared by every instance.
 */
using UnityEngine;
using Marlboro.GameItem;

public class GloveUpgradeMode : GameMode
{
    public static GearItem targetItem;

	protected Vector3 playerPositionInit = Vector3.zero;
	protected Quaternion playerRotationInit = Quaternion.identity;
	
	protected float playerHorizontalY;

	public GloveUpgradeMode()
		: base(GameType.GloveUpgrade)
	{
	}

    public override bool pausable
    {
        get
        {
            return true;
        }
    }

    public override bool isShowPlayer
    {
        get
        {
            return false;
        }
    }

	public override void OnEnterMode()
	{
		base.OnEnterMode();

		Initialization();

		GameManager.player.Idle("Idle_Start");
	}

	public override void OnLeaveMode()
	{
		base.OnLeaveMode();

		GameManager.player.Idle(GameManager.player.defaultIdleAnimName);
	}
}
