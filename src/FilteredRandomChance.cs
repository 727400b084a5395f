/*
 * Returns true/false results for a given chance. It keeps a rolling 20-entry history and reshapes
 * each new result so that streaks and alternation stay inside per-percent limits. Chances above
 * 0.5 are mirrored: the history stores the rarer outcome and Next returns its complement, so the
 * tables only cover 1% to 50%. Each instance has its own history, so results depend on the order
 * of calls on that instance.
 */
using UnityEngine;

/// <summary>
/// 완전 랜덤은 위험한 면이 있기 때문에, 플레이어가 억울하지 않고 신선하게 느낄 수 있도록 완전 랜덤은 하지 않는 랜덤 Class
/// </summary>
public class FilteredRandomChance
{
	private bool[]
		_hist = new bool[20]{
			false,true,true,true,false,
			false,true,true,false,false,
			false,true,false,true,false,
			false,true,true,false,false  };

	private static readonly int RandMax = 32767;
	private static readonly float PointRoundOffError = 1.0E-06f;
	
	/// <summary>
	/// All four tables are indexed by chance in whole percent minus one, from 0 to 49; e.g. a
	/// chance of 0.3 uses index 29.
	/// </summary>
	private static readonly int[]
		MaxAlternations = new int[50]{
			2, 4, 4, 4, 4,
			4, 4, 4, 4, 6,
			6, 6, 6, 6, 6,
			8, 8, 8, 8, 8,
			10, 10, 10, 10, 10,
			12, 12, 12, 12, 12,

			12, 12, 12, 12, 12,
			12, 12, 12, 12, 12,
			12, 12, 12, 12, 12,
			14, 14, 14, 14, 14 };

	private static readonly int[]
		MinAlternations = new int[50]{
			0, 0, 0, 0, 0,
			1, 1, 1, 1, 1,
			1, 1, 1, 4, 4,
			4, 4, 4, 4, 4,
			4, 4, 4, 6, 6,
			6, 6, 6, 6, 6,

			8, 8, 8, 8, 8,
			8, 8, 8, 8, 8,
			8, 8, 10, 10, 10,
			12, 12, 12, 12, 12};
	
	private static readonly int[]
		MaxTrueRun = new int[50]{
			1, 1, 1, 1, 1,
			1, 1, 1, 1, 1,
			2, 2, 2, 2, 2,
			2, 2, 2, 2, 2,
			2, 2, 2, 2, 2,
			2, 2, 2, 2, 2,

			2, 2, 2, 2, 3,
			3, 3, 3, 3, 3,
			3, 3, 3, 3, 3,
			3, 3, 3, 3, 3 };
	
	private static readonly int[]
		MaxFalseRun = new int[50]{
			25, 25, 25, 25, 25,
			25, 25, 15, 15, 15,
			14, 14, 14, 12, 12,
			12, 12, 10, 10, 10,
			10, 10, 10, 10, 10,
			10, 10, 7, 7, 7,

			7, 7, 7, 7, 7,
			6, 6, 5, 5, 5,
			5, 5, 4, 4, 4,
			4, 4, 3, 3, 3 };

	/// <summary>
	/// 해당 정수 값이 검출 된겻인지 체크 하여 bool 값 리턴 하기
	/// </summary>
	/// <returns></returns>
	public bool Next( float chance )
	{
		int size = _hist.Length;
		int runs;
		int index = 0;
		float normalizedChance = chance;
		// 0.1 gives (10+0.5)-1 = 9. A chance of 0.7 is remapped below to index 29 and a chance of
		// just under 0.3, with the result inverted.
		int chanceIndex=(int)(chance * 100+0.5f)-1;
		bool inverted = false;

		// Move history left one and drop oldest entry
		for (index = 0; index < _hist.Length-1; index++)
		{
			_hist[index] = _hist[index+1];
		}

		// The history has already shifted, so chances of 0 or 1 still push a fixed result into it.
		if( chance <= 0.0f )
		{
			_hist[ size-1 ] = false;
			return _hist[ size-1 ];
		}
		if( chance >= 1.0f )
		{
			_hist[ size-1 ] = true;
			return _hist[ size-1 ];
		}
		if(chance > 0.5f)
		{
			normalizedChance = 1.0f - chance - PointRoundOffError;
			chanceIndex=(int)((1.0f - chance)*100+0.5f)-1;
			inverted = true;
		}
		// Chances under 0.005 round to index -1 and are clamped to the first entry.
		if (chanceIndex < 0)
		{
			chanceIndex = 0;
		}
		
		
		// Default to a random number
		_hist[ size-1 ] = RoundChance(normalizedChance);
		
		// Counts value changes between neighbouring entries, including the new random one.
		runs = 0;
		for (index=0; index < size - 1; index++)
		{
			if (_hist[index] != _hist[index+1])
			{
				runs ++;
			}
		}
		

		
		int maxAlternating = MaxAlternations[chanceIndex];
		int minAlternating = MinAlternations[chanceIndex];
		
		// Too many changes repeats the previous value to extend the streak; too few flips it to
		// break one. At 0.1 (index 9) the allowed range is 1 to 6.
		if(runs > maxAlternating)
		{
			_hist[ size-1 ] = _hist[ size-2 ];
		}
		else if(runs < minAlternating)
		{
			_hist[ size-1 ] = !_hist[ size-2 ];
		}
		
		// This is the run length ending at the new entry. At 0.1, a true never follows a true, and
		// a 16th false in a row becomes true.
		int length = 1;
		for (index=size-2; index >= 0; index--)
		{
			if (_hist[index] == _hist[index+1])
			{
				length ++;
			}
			else
			{
				break;
			}
		}
		
		if (_hist[ size-1 ] == true && length > MaxTrueRun[chanceIndex])
		{
			_hist[ size-1 ] = false;
		}
		else if (_hist[ size-1 ] == false && length > MaxFalseRun[chanceIndex])
		{
			_hist[ size-1 ] = true;
		}
		

		// For chances from 0.4 to 0.6 only: the new value is flipped when the last four entries
		// repeat the four before them, e.g. TFFT TFFT.
		if (chance >= 0.4f && chance <= 0.6f &&
		    _hist[ size-1 ] == _hist[ size-5 ] &&
		    _hist[ size-2 ] == _hist[ size-6 ] &&
		    _hist[ size-3 ] == _hist[ size-7 ] &&
		    _hist[ size-4 ] == _hist[ size-8 ])
		{
			if(_hist[size-1] == false)
			{
				_hist[size-1] = true;
			}
			else
			{
				_hist[size-1] = false;
			}
		}

		if (chance >= 0.4f && chance <= 0.6f)
		{
			// A third entry of a block of three is also flipped when it follows three opposites,
			// so TTT FFF becomes TTT FFT.
			if ((_hist[size-1] == false &&
			     _hist[size-4] == true &&
			     _hist[size-2] == false &&
			     _hist[size-5] == true &&
			     _hist[size-3] == false &&
			     _hist[size-6] == true) ||
			    (_hist[size-1] == true &&
			     _hist[size-4] == false &&
			     _hist[size-2] == true &&
			     _hist[size-5] == false &&
			     _hist[size-3] == true &&
			     _hist[size-6] == false))
			{
				if (_hist[size-1] == false)
				{
					_hist[size-1] = true;
				}
				else
				{
					_hist[size-1] = false;
				}	
			}
		}
		

		
		if(inverted == true)
		{
			return !_hist[ size-1 ];	
		}
		
		return _hist[ size-1 ];

	}
	
	/// <summary>
	/// Checks the chance against a random value, probably should use the
	/// statement: Random.value <= chance;
	/// </summary>
	/// <returns><c>true</c>, chance succeeded, <c>false</c> otherwise.</returns>
	protected bool RoundChance(float a)
	{
		// Random.Range with ints excludes the upper bound, so the draw is 0 to 32766. It is
		// shifted half a step and scaled into (0, 1), and the result is true when it is at or
		// below a.
		return (((((double)(UnityEngine.Random.Range(0,RandMax)) + 0.5) * (1.0/((float)(RandMax))))) <= a);
	}
}
