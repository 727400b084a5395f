using UnityEngine;

namespace Marlboro.MatchBot
{
	// The argument a button hands to the handler its click calls with an Object, set in the view: for the
	// opponent comparison (OpponentCompare.OnCompareBtnClick) which side's details open, 0 the player's, 1 the
	// opponent's.
	public class ParameterInfoData : MonoBehaviour
	{
		public int arg1;
	}
}
