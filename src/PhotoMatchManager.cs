/*
 * The photo match: a bout the player watches and photographs, both boxers driven by the AI. The
 * player's corner is the player's own boxer or the house boxer (the basic costumes and glove of the
 * CONAN_BASIC_* constants); the other corner is a player the server picks
 * (BaseMatch/requestMatchPlayerData). Prepare picks the corner and the opponent; the fight mode puts
 * both boxers on (InitCharacters), and the result and share screens read the names from here.
 */
using System;
using System.Collections.Generic;
using MaldivesUnity;
using Marlboro.Constants;
using Marlboro.GameItem;
using Marlboro.MatchBot;
using Marlboro.StringTable;
using Marlboro.Xml;
using Champion.Skill;

public class PhotoMatchManager : MonoSingleton<PhotoMatchManager>
{
	private MatchUserProfile opponentProfile = null;
	private PcCharacterData opponentData = null;

	private bool useMyCharacter = true;

	/// <summary>
	/// The player's corner is the player's own boxer (else the house boxer).
	/// </summary>
	public bool isPlayerUseMyCharacter
	{
		get { return useMyCharacter; }
	}

	public override bool destroyOnLoad
	{
		get { return false; }
	}

	public override void OnReset()
	{
		useMyCharacter = true;
		opponentProfile = null;
		opponentData = null;
	}

	/// <summary>
	/// Picks the player's corner and asks the server for the opponent; callback gets the result.
	/// On success the opponent is the searched boxer and the match type is the photo match.
	/// </summary>
	public void Prepare(bool useMyCharacter, Action<MaldivesResult> callback)
	{
		this.useMyCharacter = useMyCharacter;

		PhotoMatchService.RequestMatchPlayerData((MaldivesResult result, MatchUserProfile profile) =>
		{
			if (result.isSuccess && profile != null)
			{
				opponentProfile = profile;
				opponentData = MatchService.MakeNpcData(profile);

				MonoSingleton<GameManager>.instance.searchedData = opponentData;
				MonoSingleton<GameManager>.instance.SetMatchType(Marlboro.MatchRound.MatchType.PHOTO);
			}

			if (callback != null)
			{
				callback(result);
			}
		});
	}

	/// <summary>
	/// Dresses the player's corner (the house boxer unless the player's own is used) and sets the
	/// opponent's boxer up from its data.
	/// </summary>
	public void InitCharacters()
	{
		Character player = GameManager.player;
		if (player != null && isPlayerUseMyCharacter == false)
		{
			GameItemManager.ApplyConanCostumes(player);
		}

		Character enemy = GameManager.enemy;
		if (enemy != null && opponentData != null)
		{
			MonoSingleton<GameManager>.instance.searchedData = opponentData;
			enemy.skillSystem.SetSkills(SkillGroup.Default, opponentData.skills);
			opponentData.RefreshEquipData(enemy, true);
			MonoSingleton<Npc>.instance.SelectNpc(opponentData);
		}
	}

	public string GetPlayerName()
	{
		if (isPlayerUseMyCharacter)
		{
			return MonoSingleton<PCDataManager>.instance.userName;
		}
		return StringTable.Instance.GetItem("PhotoMatch_HouseBoxer_Name");
	}

	public string GetEnemyName()
	{
		if (opponentProfile != null)
		{
			return opponentProfile.UserName;
		}
		return opponentData != null ? opponentData.name : string.Empty;
	}

	/// <summary>
	/// The house boxer's glove, when the player's corner is the house boxer and the player holds it;
	/// else null (the player's own glove is used).
	/// </summary>
	public GearItem GetPlayerMainGlove()
	{
		if (isPlayerUseMyCharacter)
		{
			return null;
		}

		int gloveId = (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.CONAN_BASIC_GLOVE_ID];
		return MonoSingleton<GameItemManager>.instance.GetGearItem(gloveId);
	}

	/// <summary>
	/// The house boxer's gear: its glove alone (empty when the player doesn't hold it); null for the
	/// player's own boxer.
	/// </summary>
	public List<GearItem> GetPlayerEquipGears()
	{
		if (isPlayerUseMyCharacter)
		{
			return null;
		}

		List<GearItem> gears = new List<GearItem>();
		GearItem glove = GetPlayerMainGlove();
		if (glove != null)
		{
			gears.Add(glove);
		}
		return gears;
	}

	/// <summary>
	/// The result line of the bout: who won it.
	/// </summary>
	public string GetWinnerDesc()
	{
		bool playerWin = MonoSingleton<GameManager>.instance.isPlayerWin;
		string winner = playerWin ? GetPlayerName() : GetEnemyName();
		return StringTable.Instance.Format("Label_GameResult_PhotoMatch_Winner", winner);
	}
}
