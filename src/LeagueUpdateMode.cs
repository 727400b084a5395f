/*
 * League update mode that shows both boxers, allows pausing and skips the entry toast. It runs
 * Initialization on entry to apply visibility and the camera.
 */
using UnityEngine;

public class LeagueUpdateMode : GameMode 
{
    public LeagueUpdateMode()
		: base(GameType.LeagueUpdateMode)
	{	
	}
    
    public override bool isShowEnemy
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
			return true;
		}
	}

	public override bool pausable
	{
		get
		{
			return true;
		}
	}

    public override bool showToastOnEnterMode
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
	}
}
