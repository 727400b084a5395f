/*
 * Builds the post-match breakdown popup. OnCreate reads a MatchResult and a grade from the Intent,
 * then adds rows to a UIGrid in a fixed order: the offense section, the defense section, the
 * entertainer section, and last a summary row with total score, experience and gold. Each row is
 * instantiated from a serialized prefab and named from one running counter shared by both row
 * builders. Highlighting works by wrapping label fragments in the string table's "on" or "off"
 * colour formats, so the fragment drawn in the "on" colour shows which outcome applied. After the
 * grid repositions, only the summary row is moved down and the enclosing scroll view is reset.
 */
using System;

using System.Collections.Generic;

using Marlboro.MatchRound;

using Marlboro.StringTable;

using Marlboro.Xml;

using UnityEngine;
public class UIMatchDetailResultPopup : UIPopupActivity
{

	[SerializeField]
	protected GameObject evaluationItem;
	[SerializeField]
	protected GameObject evaluationTitleItem;
	[SerializeField]
	protected GameObject evaluationResultItem;
	[SerializeField]
	protected UIGrid grid;
	protected MatchResult cachedMatchResult;
	protected MatchResultGrade cachedRank;
	/// <summary>
	/// Shared by MakeItem and MakeResultItem and post-incremented by each, giving names
	/// EvaluationItem_0000, EvaluationItem_0001 and so on in creation order.
	/// </summary>
	protected int instanceIndex;
	/// <summary>
	/// Kept so OnRepositionCompleted can offset the summary row after the grid has placed it.
	/// </summary>
	protected GameObject resultObject;
	[SerializeField]
	protected string[] evaluationSpriteName = new string[Enum.GetValues(typeof(Evaluation)).Length];

	public UIMatchDetailResultPopup()
	{
	}
	public override void OnCreate(Intent it)
	{
		// The casts throw if the Intent entries hold other types, so callers must supply both
		// keys.
		this.cachedMatchResult = (MatchResult)it["MATCH_RESULT"];
		this.cachedRank = (MatchResultGrade)it["MATCH_RANKS"];
		// The call order sets the row order, so the summary row created next always comes after
		// the three sections.
		this.CreateOffenseListItems();
		this.CreateDefenseListItems();
		this.CreateEntertainerListItems();
		this.resultObject = this.CreateGameResultInfo();
		this.SetOnCancel(it);
		// The handler is attached before Reposition so the shift below runs for this layout pass.
		this.grid.onReposition += this.OnRepositionCompleted;
		this.grid.Reposition();
	}
	private void OnRepositionCompleted()
	{
		if (resultObject != null) 
		{
			// Runs after the grid has set positions; moving the row earlier would be overwritten
			// by Reposition.
			resultObject.transform.localPosition += new Vector3 (0, -118);

			// Resetting lets the scroll view recompute its bounds with the moved row included.
			UIScrollView sr = NGUITools.FindInParents<UIScrollView> (resultObject);
			if (sr != null)
				sr.ResetPosition ();

		}
	}

	public override void OnClose()
	{
	}
	public override void OnUpdate()
	{
	}
	private void CreateOffenseListItems()
	{
		// Player attributes feed the counter and combo shares; the enemy's attributes only decide
		// the KO highlight further down.
		GameResultAttribute gameResultAttribute = GameManager.player.gameResultAttribute;
		GameResultAttribute gameResultAttribute2 = GameManager.enemy.gameResultAttribute;
		string text = string.Empty;
		float num = 0f;
		// The int casts truncate, so 37.8 of 50.0 shows as "37 / 50".
		string scoreText = string.Format("{0} / {1}", (int)this.cachedMatchResult.TOTAL_OFFENSE_SCORE, (int)this.cachedMatchResult.MAX_OFFENSE_SCORE);
		// In MakeItem's title branch the formatted rank argument is dropped and an empty string
		// shown instead.
		this.MakeItem(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_Offense"), BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Details_GameResult_ScoreRank", new object[]
		{
			this.cachedRank.ToString()
		}), scoreText, true, Evaluation.OFFENSE);
		// Share of enemy HP removed, e.g. normalizeHP 0.35 gives Floor(65.0) = 65%.
		num = Mathf.Floor((1f - GameManager.enemy.normalizeHP) * 100f);
		this.MakeItem(this.ToBrownColor(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Details_GameResult_StrikeDamage")), this.ToBrownColor(string.Format("{0}%", num)), this.ToBrownColor(((int)this.cachedMatchResult.DAMAGE_TO_ENEMY).ToString()), false, Evaluation.OFFENSE);
		// Share of the player's total attack damage that came from counters, e.g. 120 of 400 gives
		// 30%.
		num = this.GetRate(gameResultAttribute.counterAttackDamage, gameResultAttribute.totalAttackDamage);
		this.MakeItem(this.ToBrownColor(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Details_GameResult_CounterStrikeDamage")), this.ToBrownColor(string.Format("{0}%", num)), this.ToBrownColor(((int)this.cachedMatchResult.COUNTER_DAMAGE_TO_ENEMY).ToString()), false, Evaluation.OFFENSE);
		num = this.GetRate(gameResultAttribute.comboAttackDamage, gameResultAttribute.totalAttackDamage);
		this.MakeItem(this.ToBrownColor(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Details_GameResult_ComboStrikeDamage")), this.ToBrownColor(string.Format("{0}%", num)), this.ToBrownColor(((int)this.cachedMatchResult.COMBO_DAMAGE_TO_ENEMY).ToString()), false, Evaluation.OFFENSE);
		num = this.GetRate((float)this.cachedMatchResult.WIN_TIME_SCORE, MonoSingleton<Constants>.instance.winTimeHandler);
		// The detail text covers three cases: a first-round KO label, a loss label in the "off"
		// colour, or the elapsed time in minutes and seconds.
		if (gameResultAttribute.is1RoundKoWin)
		{
			text = this.ToBrownColor(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Details_GameResult_WinTime_FirstRoundWin"));
		}
		else if (MonoSingleton<GameManager>.instance.isPlayerWin == false)
		{
			text = this.ToLightBrownColor(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Details_GameResult_MatchResult_Lose"));
		}
		else
		{
			// For totalRoundTime 125.7, minutes = 2 and seconds = 125 - 120 = 5, so the text reads
			// "02 : 05".
			int num2 = (int)(GameTime.totalRoundTime / 60f);
			int num3 = (int)GameTime.totalRoundTime - num2 * 60;
			if (num3 < 10)
			{
				text = this.ToBrownColor(string.Format("0{0} : 0{1}", num2, num3));
			}
			else
			{
				text = this.ToBrownColor(string.Format("0{0} : {1}", num2, num3));
			}
		}
		this.MakeItem(this.ToBrownColor(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Details_GameResult_WinTime")), text, this.ToBrownColor(((int)this.cachedMatchResult.WIN_TIME_SCORE).ToString()), false, Evaluation.OFFENSE);
		// With fewer than three adjustment entries the method returns here, and the match result
		// row is not added.
		if (MonoSingleton<Constants>.instance.gameResultScoreAdjustmentHandler == null || MonoSingleton<Constants>.instance.gameResultScoreAdjustmentHandler.Length < 3)
		{
			return;
		}
		string text2 = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Details_GameResult_MegaPunch_KO");
		string text3 = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Details_GameResult_MatchResult_TKO");
		string text4 = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Details_GameResult_MatchResult_3RL");
		string text5 = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Details_GameResult_MatchResult_L");
		string text6 = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Details_GameResult_ListDivideLine");
		// The four outcome labels are joined by the divider ({4}) and exactly one is drawn in the
		// "on" colour: KO when the enemy went down on a win, TKO on any other win.
		if ((bool)MonoSingleton<GameManager>.instance.isPlayerWin)
		{
			if (gameResultAttribute2.isKoDown)
			{
				text = string.Format("{0}{4}{1}{4}{2}{4}{3}", new object[]
				{
					this.ToBrownColor(text2),
					this.ToLightBrownColor(text3),
					this.ToLightBrownColor(text4),
					this.ToLightBrownColor(text5),
					text6
				});
			}
			else
			{
				text = string.Format("{0}{4}{1}{4}{2}{4}{3}", new object[]
				{
					this.ToLightBrownColor(text2),
					this.ToBrownColor(text3),
					this.ToLightBrownColor(text4),
					this.ToLightBrownColor(text5),
					text6
				});
			}
		}
		else if (MonoSingleton<GameManager>.instance.currentRoundCount == MonoSingleton<Constants>.instance.roundCount)
		{
			// A loss that reached the configured final round highlights the third label; any
			// earlier loss highlights the fourth.
			text = string.Format("{0}{4}{1}{4}{2}{4}{3}", new object[]
			{
				this.ToLightBrownColor(text2),
				this.ToLightBrownColor(text3),
				this.ToBrownColor(text4),
				this.ToLightBrownColor(text5),
				text6
			});
		}
		else
		{
			text = string.Format("{0}{4}{1}{4}{2}{4}{3}", new object[]
			{
				this.ToLightBrownColor(text2),
				this.ToLightBrownColor(text3),
				this.ToLightBrownColor(text4),
				this.ToBrownColor(text5),
				text6
			});
		}
		// The score column shows GAME_RESULT_SCORE truncated to an int.
		this.MakeItem(this.ToBrownColor(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Details_GameResult_MatchResult")), text, this.ToBrownColor(((int)this.cachedMatchResult.GAME_RESULT_SCORE).ToString()), false, Evaluation.OFFENSE);
	}
	private void CreateDefenseListItems()
	{
		// Enemy attributes here measure counter and combo damage taken by the player.
		GameResultAttribute gameResultAttribute = GameManager.enemy.gameResultAttribute;
		float num = 0f;
		string scoreText = string.Format("{0} / {1}", (int)this.cachedMatchResult.TOTAL_DEFENSE_SCORE, (int)this.cachedMatchResult.MAX_DEFENSE_SCORE);
		this.MakeItem(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_Defense"), BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Details_GameResult_ScoreRank", new object[]
		{
			this.cachedRank.ToString()
		}), scoreText, true, Evaluation.DEFENSE);
		// Remaining HP share, e.g. 45 of 120 gives Floor(37.5) = 37%.
		num = this.GetRate(GameManager.player.curHP, GameManager.player.maxHP);
		// The type argument has no effect, because MakeItem never reads it.
		this.MakeItem(this.ToBrownColor(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Details_GameResult_HpAdmin")), this.ToBrownColor(string.Format("{0}%", num)), this.ToBrownColor(((int)this.cachedMatchResult.REMAIN_PLAYER_HP).ToString()), false, Evaluation.OFFENSE);
		// One minus counter damage over max HP, e.g. 30 damage at maxHP 120 gives Floor(75.0) =
		// 75%.
		num = Mathf.Floor((1f - gameResultAttribute.counterAttackDamage * GameManager.player.inverseMaxHP) * 100f);
		this.MakeItem(this.ToBrownColor(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Details_GameResult_CounterDamageAdmin")), this.ToBrownColor(string.Format("{0}%", num)), this.ToBrownColor(((int)this.cachedMatchResult.COUNTER_DAMAGE_MANAGEMENT_LEVEL).ToString()), false, Evaluation.OFFENSE);
		num = Mathf.Floor((1f - gameResultAttribute.comboAttackDamage * GameManager.player.inverseMaxHP) * 100f);
		this.MakeItem(this.ToBrownColor(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Details_GameResult_ComboDamageAdmin")), this.ToBrownColor(string.Format("{0}%", num)), this.ToBrownColor(((int)this.cachedMatchResult.COMBO_DAMAGE_MANAGEMENT_LEVEL).ToString()), false, Evaluation.OFFENSE);
	}
	private void CreateEntertainerListItems()
	{
		GameResultAttribute gameResultAttribute = GameManager.player.gameResultAttribute;
		string detail = string.Empty;
		string divideLine = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Details_GameResult_ListDivideLine");
		string scoreText = string.Format("{0} / {1}", (int)this.cachedMatchResult.TOTAL_ENTERTAINER_SCORE, (int)this.cachedMatchResult.MAX_ENTERTAINER_SCORE);
		this.MakeItem(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_Entertainer"), BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Details_GameResult_ScoreRank", new object[]
		{
			this.cachedRank.ToString()
		}), scoreText, true, Evaluation.ENTERTAINER);
		// The score is compared for equality with 0, 0.5, 0.75 and 1.0 times megaPunchHandler to
		// tell how far hit, down and KO progressed; a score matching none leaves detail empty.
		if ((float)this.cachedMatchResult.MEGA_PUNCH_SCORE == 0f)
		{
			// No progress draws all three labels in the "off" colour.
			detail = this.ToLightBrownColor(string.Format("{0}{3}{1}{3}{2}", new object[]
			{
				BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Details_GameResult_MegaPunch_Hit"),
				BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Details_GameResult_MegaPunch_Down"),
				BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Details_GameResult_MegaPunch_KO"),
				divideLine
			}));
		}
		else if ((float)this.cachedMatchResult.MEGA_PUNCH_SCORE == 0.5f * MonoSingleton<Constants>.instance.megaPunchHandler)
		{
			// Half the handler means only the hit counted.
			detail = string.Format("{0}{3}{1}{3}{2}", new object[]
			{
				this.ToBrownColor(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Details_GameResult_MegaPunch_Hit")),
				this.ToLightBrownColor(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Details_GameResult_MegaPunch_Down")),
				this.ToLightBrownColor(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Details_GameResult_MegaPunch_KO")),
				divideLine
			});
		}
		else if ((float)this.cachedMatchResult.MEGA_PUNCH_SCORE == 0.75f * MonoSingleton<Constants>.instance.megaPunchHandler)
		{
			// Three quarters means hit and down counted but not the KO.
			detail = string.Format("{0}{3}{1}{3}{2}", new object[]
			{
				this.ToBrownColor(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Details_GameResult_MegaPunch_Hit")),
				this.ToBrownColor(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Details_GameResult_MegaPunch_Down")),
				this.ToLightBrownColor(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Details_GameResult_MegaPunch_KO")),
				divideLine
			});
		}
		else if ((float)this.cachedMatchResult.MEGA_PUNCH_SCORE == MonoSingleton<Constants>.instance.megaPunchHandler)
		{
			// The full handler wraps the whole joined string in the "on" colour.
			detail = this.ToBrownColor(string.Format("{0}{3}{1}{3}{2}", new object[]
			{
				BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Details_GameResult_MegaPunch_Hit"),
				BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Details_GameResult_MegaPunch_Down"),
				BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Details_GameResult_MegaPunch_KO"),
				divideLine
			}));
		}
		this.MakeItem(this.ToBrownColor(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Details_GameResult_MegaPunch")), detail, this.ToBrownColor(((int)this.cachedMatchResult.MEGA_PUNCH_SCORE).ToString()), false, Evaluation.OFFENSE);
		string text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Details_GameResult_FristHit_Try");
		string text2 = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Details_GameResult_FristHit_Success");
		// The 0.3 and 0.7 cases use a 0.001 tolerance while 0 and the full value need exact
		// equality; with a handler of 10, a score of 3 highlights only "try" and 7 only "success".
		if ((float)this.cachedMatchResult.GAIN_INITIATIVE_SCORE == 0f)
		{
			detail = string.Format("{0}{2}{1}", this.ToLightBrownColor(text), this.ToLightBrownColor(text2), divideLine);
		}
		else if (Mathf.Abs((float)this.cachedMatchResult.GAIN_INITIATIVE_SCORE - 0.3f * MonoSingleton<Constants>.instance.gainInitiativeHandler) < 0.001)
		{
			detail = string.Format("{0}{2}{1}", this.ToBrownColor(text), this.ToLightBrownColor(text2), divideLine);
		}
		else if (Mathf.Abs((float)this.cachedMatchResult.GAIN_INITIATIVE_SCORE - 0.7f * MonoSingleton<Constants>.instance.gainInitiativeHandler) < 0.001)
		{
			detail = string.Format("{0}{2}{1}", this.ToLightBrownColor(text), this.ToBrownColor(text2), divideLine);
		}
		else if ((float)this.cachedMatchResult.GAIN_INITIATIVE_SCORE == MonoSingleton<Constants>.instance.gainInitiativeHandler)
		{
			detail = this.ToBrownColor(string.Format("{0}{2}{1}", text, text2, divideLine));
		}
		this.MakeItem(this.ToBrownColor(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Details_GameResult_FirstHit")), detail, this.ToBrownColor(((int)this.cachedMatchResult.GAIN_INITIATIVE_SCORE).ToString()), false, Evaluation.OFFENSE);
		string text3 = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Details_GameResult_Groggy_Defense");
		string text4 = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Details_GameResult_Groggy_Success");
		// The half-score case is split by groggyScore: Miss highlights the defense label, anything
		// else the success label.
		if ((float)this.cachedMatchResult.GROGGY_SCORE == 0f)
		{
			detail = string.Format("{0}{2}{1}", this.ToLightBrownColor(text3), this.ToLightBrownColor(text4), divideLine);
		}
		else if ((float)this.cachedMatchResult.GROGGY_SCORE == 0.5f * MonoSingleton<Constants>.instance.groggyScoreHandler)
		{
			if (gameResultAttribute.groggyScore == GroggyScore.Miss)
			{
				detail = string.Format("{0}{2}{1}", this.ToBrownColor(text3), this.ToLightBrownColor(text4), divideLine);
			}
			else
			{
				detail = string.Format("{0}{2}{1}", this.ToLightBrownColor(text3), this.ToBrownColor(text4), divideLine);
			}
		}
		else if ((float)this.cachedMatchResult.GROGGY_SCORE == MonoSingleton<Constants>.instance.groggyScoreHandler)
		{
			// The full groggy score highlights both labels.
			detail = this.ToBrownColor(string.Format("{0}{2}{1}", text3, text4, divideLine));
		}
		this.MakeItem(this.ToBrownColor(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Details_GameResult_Groggy")), detail, this.ToBrownColor(((int)this.cachedMatchResult.GROGGY_SCORE).ToString()), false, Evaluation.OFFENSE);
	}
	/// <summary>
	/// Each of the three values pairs an acquired amount with its maximum, each wrapped in its own
	/// colour format; experience and gold are truncated to int, while the raw float total also goes
	/// to the result row.
	/// </summary>
	private GameObject CreateGameResultInfo()
	{
		float maxScore = (float)this.cachedMatchResult.MAX_ACQUISITION_SCORE;
		float totalScore = (float)this.cachedMatchResult.TOTAL_ACQUIRE_SCORE;
		string text = string.Format("{0}{1}", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Details_GameResult_TakeScoreColor", new object[]
		{
			totalScore
		}), BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Details_GameResult_MaxScoreColor", new object[]
		{
			maxScore
		}));
		string value = string.Format("{0}{1}", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Details_GameResult_TakeScoreColor", new object[]
		{
			string.Format("{0}", (int)this.cachedMatchResult.ACQUIRE_EXP)
		}), BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Details_GameResult_MaxScoreColor", new object[]
		{
			(int)this.cachedMatchResult.MAX_ACQUISITION_EXP
		}));
		string value2 = string.Format("{0}{1}", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Details_GameResult_TakeScoreColor", new object[]
		{
			string.Format("{0}", (int)this.cachedMatchResult.ACQUIRE_GOLD)
		}), BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Details_GameResult_MaxScoreColor", new object[]
		{
			(int)this.cachedMatchResult.MAX_ACQUISITION_GOLD
		}));
		return this.MakeResultItem(totalScore, text, value, value2);
	}
	/// <summary>
	/// The title branch uses the title prefab, shows the title and score in the section-total
	/// colour and leaves the middle label empty; other rows use the plain prefab with the given
	/// texts.
	/// </summary>
	private void MakeItem(string title, string rank, string score, bool isTitle = false, Evaluation type = Evaluation.OFFENSE)
	{
		GameObject gameObject;
		UIEvaluationItem component;
		if (isTitle)
		{
			gameObject = GameObjectUtils.AttatchObject(this.grid.transform, this.evaluationTitleItem);
			component = gameObject.GetComponent<UIEvaluationItem>();
			component.SetBackSprite("TCH_CommonGUI_frm_Underline");
			component.SetLabels(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Details_GameResult_PartsTotalLineColor", new object[]
			{
				title
			}), string.Empty, BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Details_GameResult_PartsTotalLineColor", new object[]
			{
				score
			}));
		}
		else
		{
			gameObject = GameObjectUtils.AttatchObject(this.grid.transform, this.evaluationItem);
			component = gameObject.GetComponent<UIEvaluationItem>();
			// Odd and even rows get the same sprite, so alternating rows look alike.
			if (this.instanceIndex % 2 == 1)
			{
				component.SetBackSprite("TCH_CommonGUI_frm_Underline");
			}
			else
			{
				component.SetBackSprite("TCH_CommonGUI_frm_Underline");
			}
			component.SetLabels(title, rank, score);
		}
		// Post-increment names the row with the current index, e.g. 7 becomes
		// "EvaluationItem_0007", then advances the counter.
		gameObject.name = string.Format("EvaluationItem_{0}", this.instanceIndex++.ToString("0000"));
	}
	/// <summary>
	/// Returns the row so OnCreate can keep it for the reposition offset.
	/// </summary>
	private GameObject MakeResultItem(float score, string totalScore, string exp, string gold)
	{
		GameObject gameObject = GameObjectUtils.AttatchObject(this.grid.transform, this.evaluationResultItem);
		UIEvaluationResultItem component = gameObject.GetComponent<UIEvaluationResultItem>();
		component.SetLabels(score, totalScore, exp, gold);
		gameObject.name = string.Format("EvaluationItem_{0}", this.instanceIndex++.ToString("0000"));
		return gameObject;
	}
	/// <summary>
	/// A zero or negative maximum returns 0 rather than dividing; otherwise the percentage is
	/// floored, e.g. 2 of 3 gives 66.
	/// </summary>
	private float GetRate(float value, float maxValue)
	{
		if (maxValue <= 0f)
		{
			return 0f;
		}
		return Mathf.Floor(value / maxValue * 100f);
	}
	/// <summary>
	/// The "off" colour marks outcomes that did not apply.
	/// </summary>
	private string ToLightBrownColor(string text)
	{
		return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Details_GameResult_OffTextColor", new object[]
		{
			text
		});
	}
	/// <summary>
	/// The "on" colour marks the outcome that applied, and also plain row text.
	/// </summary>
	private string ToBrownColor(string text)
	{
		return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Details_GameResult_OnTextColor", new object[]
		{
			text
		});
	}
}
