/*
 * Event league opponent picker with both boxers hidden. Choosing an NPC records its ID with
 * EventLeagueManager and moves to EventWaitMode. Once all sequences have finished, a flag is set
 * and the selected event league is checked.
 */
using UnityEngine;

public class EventCharacterSelectMode : GameMode
{
	/// <summary>
	/// Reset on every entry and set only by OnFinishedAllSequences.
	/// </summary>
	protected bool _finishedAllSequences;

    public EventCharacterSelectMode() : base(GameType.EventCharacterSelectMode) { }

    public override bool   isShowPlayer { get { return false; } }
    public override bool   isShowEnemy  { get { return false; } }
    public override bool   pausable     { get { return false; } }

    public override void OnEnterMode()
    {
        base.OnEnterMode();
        Initialization();
		_finishedAllSequences = false;
    }

    public void OnSelected(NpcCharacterData selected)
    {
        // The NPC must be recorded before the mode changes, because the wait screen reads the
        // selection.
        MonoSingleton<EventLeagueManager>.instance.SelectNpcId(selected.npcID);
        MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.EventWaitMode);
    }

    private void OnMoveGlove()
    {
        MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.ShowGloveShop);
    }

	public void OnFinishedAllSequences()
	{
		_finishedAllSequences = true;
		MonoSingleton<EventLeagueManager>.instance.CheckSelectedEventLeague();
	}


	/// <summary>
	/// Returns false whether or not the sequences have finished.
	/// </summary>
	public override bool DismissMode()
	{
		if (!_finishedAllSequences)
		{
			return false;
		}

		return false;
	}
}
