using MaldivesUnity.LitJson;

namespace Marlboro.UserData
{
	// How an opponent played (GAME_PLAY_DATA of a match start): its evade and cancel chances per attack
	// type (jab, hook, uppercut; in percent), its clinch evade chance, and how often it answered each
	// attack type with each attack type (3 x 3 counts, by the attacked type then the answer), which the
	// AI playing it follows.
	public class GamePlayData
	{
		[JsonAttrib(Name = "EVADE_CHANCE")]
		public int[] evade_chances = new int[0];

		[JsonAttrib(Name = "CANCEL_CHANCE")]
		public int[] cancel_chances = new int[0];

		[JsonAttrib(Name = "CLINCH_EVADE_CHANCE")]
		public int clinch_evade_chance;

		[JsonAttrib(Name = "EVADE_ATTACK_COUNTS")]
		public int[] evade_attack_counts = new int[9];

		public float GetEvadeChance01(int index)
		{
			return GetChance01(evade_chances, index);
		}

		public float GetCancelChance01(int index)
		{
			return GetChance01(cancel_chances, index);
		}

		public float GetClinchEvadeChance()
		{
			return UnityEngine.Mathf.Clamp01(clinch_evade_chance * 0.01f);
		}

		private static float GetChance01(int[] chances, int index)
		{
			if (chances == null || index < 0 || index >= chances.Length)
			{
				return 0f;
			}
			return UnityEngine.Mathf.Clamp01(chances[index] * 0.01f);
		}
	}
}
