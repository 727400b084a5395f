using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Marlboro.Replay
{
	// Plays a replay's events on the boxers (the replay manager calls it with each event at its time):
	// the boxer of the event repeats its command (an attack, a custom attack, an evade, a block, a
	// clinch, a skill, a mega punch) and takes its recorded HP, DP and rage; a round ends, a break's
	// choices are made and the fight's result comes where the tape has them. A stat update (the
	// target of a recovery's roll-up, stale for a rage rise) is the replayed choice's or getting up's
	// own. A hit's recorded result takes effect on its target (a replay turns the live fight's hit
	// handling off); a boxer down gets up where the tape has it get up (WAKE_UP, which the replay reaches
	// at its count's end); a mega punch's results and the down events are the sync system's, which also plays
	// a break's events when the break starts. An event reached both by its time and by the sync system is
	// played once.
	public class ReplayCommand : MonoBehaviour
	{
		private readonly HashSet<ReplayEvent> played = new HashSet<ReplayEvent>();

		public void Initialize()
		{
			played.Clear();
		}

		public void OnReset()
		{
			played.Clear();
		}

		public void OnCallFunction(ReplayEvent eventData)
		{
			if (eventData == null || !ReplayManager.available || played.Contains(eventData))
			{
				return;
			}
			Character boxer = MonoSingleton<ReplayManager>.instance.GetCharacter(eventData.ActionPlayer);
			if (boxer == null)
			{
				return;
			}
			string[] args = Split(eventData.ActionParam);
			GameManager game = MonoSingleton<GameManager>.instance;
			played.Add(eventData);

			switch (eventData.ActionType)
			{
				case ACTION_TYPE.BEGIN_ATTACK:
					// "<command>,<hp>,<dp>,<rage>"
					ApplyStats(boxer, args, 1);
					Command(boxer, Arg(args, 0), string.Empty);
					break;
				case ACTION_TYPE.CUSTOM_ATTACK:
					boxer.Command(CommandID.CustomAttack, eventData.ActionParam);
					break;
				case ACTION_TYPE.EVADE_GUARD:
					Command(boxer, Arg(args, 0), string.Empty);
					break;
				case ACTION_TYPE.BLOCK:
					boxer.Command(CommandID.Block);
					break;
				case ACTION_TYPE.IN_OUT_CLINCH_STATE:
					if (Arg(args, 0) == "try")
					{
						boxer.Command(CommandID.Clinch);
					}
					break;
				case ACTION_TYPE.SKILL_EXECUTE:
				{
					// "<skill id>,<side>"
					int skillId;
					SideType side;
					if (int.TryParse(Arg(args, 0), NumberStyles.Integer, CultureInfo.InvariantCulture, out skillId)
						&& Enum.TryParse(Arg(args, 1), out side))
					{
						boxer.ExecuteSkillAttack(skillId, side);
					}
					break;
				}
				case ACTION_TYPE.MEGAPUNCH_START:
					// The replay's clock waits while the sync system plays the mega punch's events, up to its end.
					boxer.Command(CommandID.MegaPunch, Arg(args, 0));
					MonoSingleton<ReplayManager>.instance.OnSyncMegaPunch();
					break;
				case ACTION_TYPE.MEGAPUNCH_END:
					// The replay's clock goes on once the replayed mega punch is over.
					MonoSingleton<ReplayManager>.instance.OnSyncMegaPunchEnd();
					break;
				case ACTION_TYPE.RESULT_STATE:
				{
					// "<result>,<damage HP>,<damage DP>,<rage>": the hit as the fight resolved it, on the opponent (a
					// mega punch's and the sync system's own results aside, and a hit whose punch the replay has already
					// ended: the sync system plays a mega punch's events after its cut-in's wait).
					AttackResultType type;
					float damageHP;
					float damageDP;
					Character target = GameManager.GetOpponent(boxer);
					if (target != null && boxer.curAttack != null && Enum.TryParse(Arg(args, 0), out type) && TryFloat(Arg(args, 1), out damageHP)
						&& TryFloat(Arg(args, 2), out damageDP) && !MonoSingleton<ReplayManager>.instance.CheckEventException(eventData, type))
					{
						game.FakeAttackResult(boxer, target, new AttackResult(boxer, target, type, damageHP, damageDP, false, false, target.curDP <= damageDP));
					}
					break;
				}
				case ACTION_TYPE.WAKE_UP:
					// "<hp>,<dp>,<rage>,<immediately>,<vipExecute>": the boxer down gets up with the health it got up with
					ApplyStats(boxer, args, 0);
					if (boxer.isDown)
					{
						boxer.downRecoverySystem.RecoveryCompleted(Arg(args, 4) == "vipExecute");
					}
					break;
				case ACTION_TYPE.END_ROUND:
					// The round ends where the tape ended it (a replay's clock ends none), after this frame's event.
					game.Invoke("RoundEnd", 0f);
					break;
				case ACTION_TYPE.BreakTimeUIuISelect:
				{
					// "<choice>": the boxer's break-time choice
					BreakTimeSelectionEnum choice;
					if (Enum.TryParse(Arg(args, 0), out choice))
					{
						if (GameManager.IsPlayer(boxer))
						{
							game.breakTimeSystem.pcSelectedIndex = choice;
						}
						else
						{
							game.breakTimeSystem.npcSelectedIndex = choice;
						}
					}
					break;
				}
				case ACTION_TYPE.BreakTimeUIEnd:
					// Both choices made: they take effect and the next round follows.
					game.breakTimeSystem.ApplyBreakTimeSelected(GameManager.player, game.breakTimeSystem.pcSelectedIndex);
					game.breakTimeSystem.ApplyBreakTimeSelected(GameManager.enemy, game.breakTimeSystem.npcSelectedIndex);
					game.breakTimeSystem.End();
					game.Invoke("ContinueRound", 0f);
					break;
				case ACTION_TYPE.ROUND_RESULT:
					// The fight's result, where no KO and no last round's end has brought it (a fight given up).
					if (!game.isKO && !game.roundSystem.IsLastRound())
					{
						game.GameResult();
					}
					break;
			}
		}

		private static void Command(Character boxer, string commandName, string param)
		{
			CommandID command;
			if (!string.IsNullOrEmpty(commandName) && Enum.TryParse(commandName, out command))
			{
				boxer.Command(command, param);
			}
		}

		// The recorded HP and DP from args[first] and args[first + 1].
		private static void ApplyStats(Character boxer, string[] args, int first)
		{
			float hp;
			float dp;
			if (TryFloat(Arg(args, first), out hp))
			{
				boxer.curHP = hp;
			}
			if (TryFloat(Arg(args, first + 1), out dp))
			{
				boxer.curDP = dp;
			}
		}

		private static bool TryFloat(string text, out float value)
		{
			return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value)
				|| float.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value);
		}

		private static string[] Split(string param)
		{
			return string.IsNullOrEmpty(param) ? new string[0] : param.Split(',');
		}

		private static string Arg(string[] args, int index)
		{
			return args != null && index >= 0 && index < args.Length ? args[index].Trim() : string.Empty;
		}
	}
}
