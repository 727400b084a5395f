/*
 * A tab panel for a skill's unlock condition. On entry it reads SKILL_ID from the intent and looks
 * up that skill's data, and the confirm button closes the current popup. GetAchievementRateFormat
 * turns an achievement and its data into text. Counted types give a progress string, check-style
 * types give one fixed string, and null input or any other type gives "ERROR".
 */
using UnityEngine;
using Marlboro.Xml;
using Marlboro.Achievement;
using Evdebex.UI.Tooltip;
using Evdebex.Skill;

namespace Evdebex.UI {
	using StringTable = Marlboro.StringTable.StringTable;

	public class UISkillPurchaseInfoPanel : UITabPanel {
		[SerializeField]
		UILabel _unlockAchvText;

		[SerializeField]
		UILabel _curAchvText;

		int skill_id;
		SkillItemData skillData;
		AchievementData unlockAchievement;

		protected override void OnEnterPanel(Intent intent) {
			// This is an unboxing cast, so the intent must hold a boxed int under SKILL_ID or it
			// throws.
			skill_id = (int)intent["SKILL_ID"];
			skillData = MonoSingleton<SkillManager>.instance.GetSkillItemData(skill_id);
		}
		
		protected override void OnLeavePanel() {
			
		}

		protected override void OnClose()
		{
			
		}

		public void OnConfirmationClick() {
			MonoSingleton<UIPopupManager>.instance.ClosePopup();
		}
		
		protected string GetAchievementRateFormat(global::Achievement achievement, AchievementData data) {
			string resultText = "ERROR";
			if(achievement == null || data == null) {
				return resultText;
			}
			
			// The listed cases fall through into two groups, and each group builds one kind of
			// text.
			switch (data.AchievementType) {
				// 달성률이 존재하는 달성 타입
				case AchievementType.Achieve:
				case AchievementType.Complete:
				case AchievementType.Count:
				case AchievementType.VictoryRank:
				case AchievementType.PlayCount:
					case AchievementType.BaseRankJoiningCount:
					case AchievementType.BaseRankVictoryCount:
                case AchievementType.MatchMakingJoiningCount:
                case AchievementType.MatchMakingVictoryCount:
                case AchievementType.LoseStreakGiveScoreCount:
    
				case AchievementType.RushGunKill:
				case AchievementType.SingleGunKill:

				case AchievementType.ExcuteDashLoboKillCount:
				case AchievementType.ExcuteDashCaesarKillCount:

				case AchievementType.GunDamage:
				case AchievementType.GunAccuracy:

                case AchievementType.MdMissionClearCount_00:
                case AchievementType.MdMissionClearCount_01:
                case AchievementType.MdMissionClearCount_02:
                case AchievementType.MdMissionClearCount_03:
                case AchievementType.MdMissionClearCount_04:
                case AchievementType.MdMissionClearCount_05:
                case AchievementType.MdMissionClearCount_06:
                case AchievementType.MdMissionClearCount_07:
                case AchievementType.MdMissionClearCount_08:
                case AchievementType.MdMissionClearCount_09:
                case AchievementType.MdMissionClearCount_10:
                case AchievementType.MdMissionClearCount_11:

					// Current count comes first and complete count second. Example: 3 of 10 kills
					// passes 3, then 10.
					resultText = StringTable.Instance.Format("Popup_SkillInfo_LearnMissionCondition_Title_AchievementRate", achievement.currentCount, achievement.completeCount);
					break;

				case AchievementType.Check:
				case AchievementType.Try:
				case AchievementType.Possession:
				case AchievementType.Confirm:
				case AchievementType.Receive:
				case AchievementType.CollectiveIntelligence:

					resultText = StringTable.Instance.GetItem("Popup_SkillInfo_LearnMissionCondition_Title_AchievementCheck");
					break;
				// Any type not listed keeps "ERROR" as the result.
				default:
					break;
			}

			return resultText;
		}
	}
}
