/*
 * In-app purchase mode whose only change from the defaults is allowing pause; its OnEnterMode adds
 * nothing to the base.
 */
using UnityEngine;

public class InAppMode : GameMode 
{
    public InAppMode()
		: base(GameType.InAppMode)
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
	}
}
