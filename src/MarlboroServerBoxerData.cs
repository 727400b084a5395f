/*
 * Enums for character side, popup button layouts, evaluation categories, event execution IDs and
 * text filters, plus two EventSystems handler interfaces that ExecuteEvents can target.
 */
using Marlboro;
using UnityEngine.EventSystems;

public enum CharacterType
{
	Invalid		= 0,
	Player		= 1,
	Enemy		= 2,
}

public enum CommonImagePopupType
{
	OK = 0,
	CANCEL,
	OK_CANCEL,
	YES_NO,
}

public enum CommonPopupType
{
	OK = 0,
	CANCEL,
	OK_CANCEL,
	YES_NO,
	PROGRESS,
}

public enum Evaluation
{
	OFFENSE		= 0,
	DEFENSE		= 1,
	ENTERTAINER	= 2
}
public enum EventExecuteID
{
	/// <summary>
	/// ChangeAttackResult stands alone at 1. The other IDs run from 0x64 (100) to 0x6C (108).
	/// </summary>
	ChangeAttackResult	= 0x01,
	
	DisableAttack			= 0x64,
	EnableAttack			= 0x65,
	DisableWeaving			= 0x66,
	EnableWeaving			= 0x67,
	RoundStart				= 0x68,
	RoundEnd				= 0x69,
	RoundResumeAfterDown	= 0x6A,
    GameEnd                 = 0x6B,
    GameStart               = 0x6C,
}

public enum FilterType
{
    None,
    Common,
    Username,
}

public interface IChangeAttackResultEvent : IEventSystemHandler
{
	/// <summary>
	/// The single bool says whether the player's side is the one affected.
	/// </summary>
	void OnChangeAttackResult(bool isPlayer);
}

/// <summary>
/// Each callback receives the Character that is losing or regaining the ability to attack or weave.
/// </summary>
public interface InGameEventHandler : IEventSystemHandler
{
	void OnDisableAttack(Character target);
	void OnEnableAttack(Character target);
	void OnDisableWeaving(Character target);
	void OnEnableWeaving(Character target);
}
