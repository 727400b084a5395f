/*
 * Enums for fighter states, the commands a fighter can issue, distance units, fighter target
 * filters and break-time choices.
 */
using System;
using System.Security;
using System.Xml.Schema;
using System.Xml.Serialization;
using UnityEngine;
using Marlboro;

public enum BoxerState
{
	Invalid = 0,
	Idle = 1,
	/// <summary>
	/// Only Idle is numbered, so the states after it count up from 2, ending at WeavingSuccess =
	/// 13.
	/// </summary>
	Attack,
	Evade,
	Block,
	BlockBroken,
	Down,
	Stand,
	Hit,
	Groggy,
    ClinchTry,
    Recovery,
    Clinch,
    WeavingSuccess
}
public enum CommandID
{
	Invalid		= 0,
	Idle		= 1,
	Jab_L		= 2,
	Jab_R		= 3,
	Hook_L		= 4,
	Hook_R		= 5,
	Uppercut_L	= 6,
	Uppercut_R	= 7,
	Evade_L		= 8,
	Evade_R		= 9,
	Block		= 10,
	Clinch		= 11,
	MegaPunch	= 12,
	CustomAttack = 13,
	None = Invalid,
	InvalidCommand = Invalid,
}
public enum DistanceUnit
{
    Pixels,
    Inches,
    Centimeters,
}

public enum BoxerTargetType
{
	None	= 0,
	PC		= 1,
	NPC		= 2,
	/// <summary>
	/// All = 3 has the same numeric value as PC | NPC, but the enum has no Flags attribute.
	/// </summary>
	All		= 3,
}

public enum BreakTimeSelectionEnum
{
    None = 0,

    [Obsolete("������� �ʴ� �\u05F8��Դϴ�.")]
    DownHealthRecovery = 1,

    KoHealthRecovery = 2,
    RageGauseRise = 3,

    [Obsolete("������� �ʴ� �\u05F8��Դϴ�.")]
    KoProphecy = 4,

    DefenseDrink     = 5,
}
