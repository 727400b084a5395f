/*
 * Runs a ranker-board fight on the shared PvP fight flow. Game start also starts the AI and replay
 * recording. The opponent's stats, skills and three glove slots are copied from searchedData into
 * the enemy's result attributes. The result request hands the server's changed leader score to the
 * result screen, and dismissing the mode sends the game to the Menu scene.
 */
using Marlboro;
using Marlboro.Xml;
using MaldivesUnity;
using Champion.Game;
using Champion.UI;

public class RankerMatchFightMode : PvPFightMode
{
	///---------------------------------------------------------------------------------------------
	public RankerMatchFightMode()
		: base( GameType.RankerMatchFightMode )
	{
	}

	///---------------------------------------------------------------------------------------------
	public override bool pausable
	{
		get
		{
			return true;
		}
	}

	///---------------------------------------------------------------------------------------------
	public override Marlboro.MatchRound.MatchType matchType
	{
		get
		{
			return Marlboro.MatchRound.MatchType.RankerBoard;
		}
	}

	///---------------------------------------------------------------------------------------------
	protected override void StartGame()
	{
		base.StartGame();
		AiManager.OnGameStart();
		ReplayManager.instance.OnStartRecord();
	}

	///---------------------------------------------------------------------------------------------
	protected override void WriteGameResultEnemyData()
	{
		// Reads the opponent set before the fight, so searchedData must still be non-null at this
		// point.
		GameManager.enemy.gameResultAttribute.Stat = GameManager.instance.searchedData.stats;
		GameManager.enemy.gameResultAttribute.Skills = GameManager.enemy.GetAllSkillItem();
		GameManager.enemy.gameResultAttribute.equippedGlove = GameManager.instance.searchedData.equipGearItem;
		GameManager.enemy.gameResultAttribute.equippedGloveSlot1 = GameManager.instance.searchedData.GetGearItem(1);
		GameManager.enemy.gameResultAttribute.equippedGloveSlot2 = GameManager.instance.searchedData.GetGearItem(2);
	}

	///---------------------------------------------------------------------------------------------
	protected override void RequestGameResult()
	{
		RankerMatchService.RequestGameResult( ( MaldivesResult maldivesResult, Marlboro.MatchRound.MatchResult matchResult, DivisionRanking divisionRanking,
		Marlboro.DivisionLeague.DivisionRankingItem divisionRankingItem, long changedLeaderScore, bool changeWeek ) =>
		{
			// On failure only the base error handler runs; nothing is prepared or counted.
			if( maldivesResult.isSuccess == false )
			{
				OnRequestGameResultError( maldivesResult );
				return;
			}

			// The leader score change takes the place the league mode gives its trophy delta; the
			// long is cast to int, so it must fit in int range.
			GameManager.instance.PrepareGameResult( ModeId, ( int )changedLeaderScore, matchResult, false, changeWeek );

			// Only three achievement checks run after a ranker match, tagged with RankerBoard to
			// match this mode's matchType.
			AchievementManager.OnMatchEnd( Marlboro.MatchRound.MatchType.RankerBoard );
			AchievementManager.OnRefreshItem();
			AchievementManager.OnAlways();
		} );
	}

	public override bool DismissMode()
	{
		// The Menu scene is requested, then true is returned.
		GameManager.instance.Goto( "Menu" );

		return true;
	}
}
