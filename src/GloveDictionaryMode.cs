/*
 * Glove dictionary mode that keeps the player shown and allows pausing, and plays Idle_Start on
 * entry. On leaving it stops SequenceManager's sequence before returning the player to its default
 * idle.
 */
using UnityEngine;

public class GloveDictionaryMode : GameMode
{
	public GloveDictionaryMode()
		: base(GameType.GloveDictionary)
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
			return true;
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

		MonoSingleton<SequenceManager>.instance.Stop();
		
		GameManager.player.Idle(GameManager.player.defaultIdleAnimName);
	}
}
