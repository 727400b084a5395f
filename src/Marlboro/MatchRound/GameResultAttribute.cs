using System.Collections.Generic;
using Evdebex.Skill;
using Marlboro.Constants;
using Marlboro.GameItem;
using Marlboro.Stat;

namespace Marlboro.MatchRound
{
	// A boxer's record of the match being played: counts of hits, misses, criticals, counters, combos,
	// evades, blocks, clinches, downs and mega punches, the damage dealt and taken, how the match ended
	// for it, and its actions in order. The match services send the record (its public members) with
	// the result request; the gloves, stats and skills it fought with stay on the client.
	public class GameResultAttribute
	{
		public int successfulAttacksCount;
		public int jabHitCount;
		public int hookHitCount;
		public int uppercutHitCount;
		public int jabCounterCount;
		public int hookCounterCount;
		public int uppercutCounterCount;
		public int jabCriticalCount;
		public int hookCriticalCount;
		public int uppercutCriticalCount;
		public int jabFailuresCount;
		public int hookFailuresCount;
		public int uppercutFailuresCount;
		public int successfulCriticalCount;
		public int failureCriticalCount;

		public int curComboCount;
		public int maxComboCount;

		public float totalAttackDamage;
		public float counterAttackDamage;
		public float comboAttackDamage;
		public float totalDamageReceived;
		public float criticalAttackDamageReceived;
		public float generalAttackDamageReceived;

		public AttackTypeCount evadeSuccess = new AttackTypeCount();
		public AttackTypeCount evadeFail = new AttackTypeCount();
		// How the boxer answered each attack type of its opponent (by the attacked type - 1).
		public AttackTypeCount[] evadeAttackCounts = NewTypeCounts();
		public EvadeCount clinchEvade = new EvadeCount();

		public int BlockCount;
		public int ClinchCount;
		public int FakeCount;
		public int DownRecoveryCount;
		public int BreakTimeHpRecoverCount;
		public int BreakTimeRageCount;
		public int Round1DownCount;
		public int Round2DownCount;
		public int Round3DownCount;

		public int megaPunchShotCount;
		public int megaPunchSuccessfulCount;
		public int megaPunchDownCount;
		public int megaPunchEvadeCount;
		public MegaPunchScore megaPunchScore = MegaPunchScore.None;

		public GainInitiative gainInitiative = GainInitiative.None;
		public GroggyScore groggyScore;

		public bool isKoDown;
		public bool is1RoundKoWin;
		public bool isKoProphecy;
		public bool isKoProphecySucceed;
		public bool isSurrender;

		public List<ActionType> Actions = new List<ActionType>();

		internal GearItem equippedGlove;
		internal GearItem equippedGloveSlot1;
		internal GearItem equippedGloveSlot2;
		internal StatData Stat;
		internal List<BaseSkillItem> Skills;

		private static AttackTypeCount[] NewTypeCounts()
		{
			return new AttackTypeCount[] { new AttackTypeCount(), new AttackTypeCount(), new AttackTypeCount() };
		}

		public void AddAction(ActionType action)
		{
			Actions.Add(action);
		}

		// A new match: every count back to zero; the gloves, stats and skills are set again by the fight mode.
		public void Reset()
		{
			successfulAttacksCount = 0;
			jabHitCount = hookHitCount = uppercutHitCount = 0;
			jabCounterCount = hookCounterCount = uppercutCounterCount = 0;
			jabCriticalCount = hookCriticalCount = uppercutCriticalCount = 0;
			jabFailuresCount = hookFailuresCount = uppercutFailuresCount = 0;
			successfulCriticalCount = failureCriticalCount = 0;
			curComboCount = maxComboCount = 0;
			totalAttackDamage = counterAttackDamage = comboAttackDamage = 0f;
			totalDamageReceived = criticalAttackDamageReceived = generalAttackDamageReceived = 0f;
			evadeSuccess = new AttackTypeCount();
			evadeFail = new AttackTypeCount();
			evadeAttackCounts = NewTypeCounts();
			clinchEvade = new EvadeCount();
			BlockCount = ClinchCount = FakeCount = DownRecoveryCount = 0;
			BreakTimeHpRecoverCount = BreakTimeRageCount = 0;
			Round1DownCount = Round2DownCount = Round3DownCount = 0;
			megaPunchShotCount = megaPunchSuccessfulCount = megaPunchDownCount = megaPunchEvadeCount = 0;
			megaPunchScore = MegaPunchScore.None;
			gainInitiative = GainInitiative.None;
			groggyScore = default(GroggyScore);
			isKoDown = is1RoundKoWin = isKoProphecy = isKoProphecySucceed = isSurrender = false;
			Actions = new List<ActionType>();
		}
	}
}
