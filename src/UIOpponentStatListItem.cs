/*
 * Shows one stat row that compares the player with an opponent. Init rates each side against the
 * other, then writes each side's value in a colour chosen by that rating and shows or hides an
 * arrow sprite. Reset puts both values back to zero and hides both arrows. A side with null data
 * is left untouched by Init.
 */
using Marlboro.StringTable;
using Marlboro.Xml;
using UnityEngine;
using Champion.UI;
using Marlboro.Constants;

public class UIOpponentStatListItem : MonoBehaviour
{
	[SerializeField]
	private UILabel _stat_player;
	[SerializeField]
	private UISprite _stat_player_rise;

	[SerializeField]
	private UILabel _stat_target;
	[SerializeField]
	private UISprite _stat_target_rise;
		
	private OpponentCompare.CompareStatData _playerStat;
	private OpponentCompare.CompareStatData _targetStat;

	private eAdvanceRatio _playerRatio;
	private eAdvanceRatio _targetRatio;
    	
	public void Init(OpponentCompare.CompareStatData player, OpponentCompare.CompareStatData target)
	{
		this._playerStat = player;
		this._targetStat = target;

		this._playerRatio = GetDeclineRatio(this._playerStat, this._targetStat);
		// The arguments are swapped for the target, so the two ratings mirror each other: when the
		// player gets Soar the target gets Sink, Climb pairs with Slump, and Equal pairs with
		// Equal.
		this._targetRatio = GetDeclineRatio(this._targetStat, this._playerStat);

		InitPlayer();
		InitTarget();

        // In replay wait mode the opponent value is forced visible.
        if (MonoSingleton<GameManager>.instance.CheckGameMode(GameType.ReplayWaitMode) == true && 
            this._stat_target != null)
        {
            this._stat_target.gameObject.SetActive(true);
        }
	}

	private void InitPlayer()
	{
		if (this._playerStat == null)
		{
			return;
		}

		if (this._stat_player != null)
		{
			this._stat_player.text = GetStatText(this._playerStat, this._playerRatio);
		}

		SetStatRise(this._stat_player_rise, this._playerRatio);
	}

	private void InitTarget()
	{
		if (this._targetStat == null)
		{
			return;
		}

		if (this._stat_target != null)
		{
			this._stat_target.text = GetStatText(this._targetStat, this._targetRatio);
		}

		SetStatRise(this._stat_target_rise, this._targetRatio);
	}

	public void Reset()
	{
		if (this._stat_player != null)
		{
			this._stat_player.text = "0";
		}

		if (this._stat_target != null)
		{
			this._stat_target.text = "0";
		}

		SetStatRise(this._stat_player_rise, eAdvanceRatio.Equal);
		SetStatRise(this._stat_target_rise, eAdvanceRatio.Equal);
	}

	private string GetCategoryText(StatCategory category)
	{
		string key = string.Format("Scene_MatchReady_Title_{0}", category.ToString());
		return BaseTable<LangId, StringContainer, StringTable>.Instance.GetItem(key);
	}
	
	private string GetStatText(OpponentCompare.CompareStatData statData, eAdvanceRatio ratio)
	{
		// 스탯 수치
		// 기존 신체 + 장비에 의한 증가 수치
		string _color = GetStatColor(ratio);

		string value = string.Empty;

		// With extra levels the text shows the combined value and the extra part, e.g. training 20
		// and extra 5 give 25 and 5; otherwise it shows only the training level.
		if (statData.extraLevel > 0)
		{
			value = BaseTable<LangId, StringContainer, StringTable>.Instance.Format("Scene_MatchReady_StatsValue_with_GloveStats", statData.trainingLevel + statData.extraLevel, statData.extraLevel);
		}
		else
		{
			value = BaseTable<LangId, StringContainer, StringTable>.Instance.Format("Scene_MatchReady_StatsValue", statData.trainingLevel);
		}

		// The colour key is itself a format string that wraps the value text.
		return BaseTable<LangId, StringContainer, StringTable>.Instance.Format(_color, value);
	}

	private string GetStatColor(eAdvanceRatio ratio)
	{
		switch (ratio)
		{
		case eAdvanceRatio.Soar: // 급등
		case eAdvanceRatio.Climb: // 상승
			return "Scene_MatchReady_StatsValue_Color_High";

		case eAdvanceRatio.Sink: // 급락
		case eAdvanceRatio.Slump: // 하락
			return "Scene_MatchReady_StatsValue_Color_Low";
		}

		return "Scene_MatchReady_StatsValue_Color_Equal";
	}

	private void SetStatRise(UISprite sprite, eAdvanceRatio ratio)
	{
		if (sprite == null)
		{
			return;
		}
		
		if (ratio == eAdvanceRatio.Equal)
		{
			sprite.cachedGameObject.SetActive(false);
		}
		else
		{
			sprite.cachedGameObject.SetActive(true);
			sprite.spriteName = ratio.GetAdvanceRatioImage();
		}
	}

	private eAdvanceRatio GetDeclineRatio(OpponentCompare.CompareStatData player, OpponentCompare.CompareStatData target)
	{
		if (player == null || target == null)
		{
			return eAdvanceRatio.Equal;
		}

		int playerValue = player.trainingLevel + player.extraLevel;
		int targetValue = target.trainingLevel + target.extraLevel;

		if (playerValue == targetValue)
		{
			return eAdvanceRatio.Equal;
		}

		// The threshold is compared with the integer quotient of the larger total by the smaller
		// one, not with a percentage. With totals 30 and 10 the quotient is 3, so a threshold of 2
		// gives Soar, while totals 15 and 10 give 1 and therefore Climb.
		int adMathRatio = (int)BaseTable<ConstantsType, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.BONUSSTAT_SELECT_CRITERION);
		
		if (playerValue > targetValue)
		{
			return GetPercent(playerValue, targetValue) > adMathRatio ? eAdvanceRatio.Soar : eAdvanceRatio.Climb;
		}
		else
		{
			return GetPercent(targetValue, playerValue) > adMathRatio ? eAdvanceRatio.Sink : eAdvanceRatio.Slump;
		}
	}

	private int GetPercent(int decr, int sour)
	{
		// A zero or negative divisor is treated as 1 so there is no division by zero, and a
		// negative quotient is clamped to 0.
		sour = (sour <= 0 ? 1 : sour);
		return Mathf.Max(0, Mathf.FloorToInt(decr / sour));
	}
}
