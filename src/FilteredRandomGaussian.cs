/*
 * Returns values in [-1, 1] that cluster around 0. They are drawn in pairs, and the second of each
 * pair is kept for the next call. A candidate that would make the last five values look patterned
 * is rejected, and the newest slot is refilled until a candidate passes.
 */
using UnityEngine;
using System;

/// <summary>
/// 완전 랜덤은 위험한 면이 있기 때문에, 플레이어가 억울하지 않고 신선하게 느낄 수 있도록 완전 랜덤은 하지 않는 랜덤 Class
/// </summary>
public class FilteredRandomGaussian
{
	private float
		m_nextValue = INVALID_NEXT_VALUE_GAUSSIAN;
	
	private float[]
		m_hist = new float[5]{
			0.9f, 0.3f, 0.6f, 0.4f, 0.8f };


	private static readonly int RandMax = 32767;
	/// <summary>
	/// Marks that no second value is pending. Real values are clamped to [-1, 1], so 100 can't be
	/// mistaken for one.
	/// </summary>
	private static readonly float INVALID_NEXT_VALUE_GAUSSIAN = 100.0f;
	
	/// <summary>
	/// 정수 값을 계속해서 리턴 함.
	/// </summary>
	/// <returns></returns>
	public float Next()
	{
		int index;
		bool retry = true;
		int size = m_hist.Length;
		/// 이전 값들은 왼쪾으로 밀기
		for (index = 0; index < size - 1; index++)
		{
			m_hist[index] = m_hist[index + 1];
		}
		
		while( retry == true )
		{
			retry = false;
			
			if (m_nextValue == INVALID_NEXT_VALUE_GAUSSIAN)
			{
				// Default to a random number
				float X1, X2, W;
				
				// Draws points in the square from -1 to 1 until one lies strictly inside the unit
				// circle.
				do
				{
					X1 = 2.0f * UnityEngine.Random.Range(0,RandMax) * (1.0f/RandMax) - 1.0f;
					X2 = 2.0f * UnityEngine.Random.Range(0,RandMax) * (1.0f/RandMax) - 1.0f;
					W = X1 * X1 + X2 * X2;
				}
				while (W >= 1.0);
				
				W = Mathf.Sqrt( (-2.0f * Mathf.Log10(W) ) / W );
				
				// Both values of the pair are scaled by W, divided by 1.5 and then clamped to [-1,
				// 1].
				float value = ( X1 * W )/ 1.5f;	// Values don't actually greater than (-2.5, 2.5) scale.
				float nextValue = ( X2 * W )/1.5f;	// So normalizing into (-1, 1) range.
				
				if( value > 1 )
					value = 1f;
				if( value < -1 )
					value = -1f;
				
				if( nextValue > 1 )
					nextValue = 1f;
				if( nextValue < -1 )
					nextValue = -1f;
				
				m_nextValue = nextValue;
				m_hist[size-1] = value;
			}
			else
			{
				m_hist[size-1] = m_nextValue;
				m_nextValue = INVALID_NEXT_VALUE_GAUSSIAN;
			}
			
			
			// Four values of the same sign in a row are rejected. The seed history is all
			// positive, so the first call only accepts 0 or below.
			if( m_hist[ size-1 ] < 0.0f
			   && m_hist[ size-2 ] < 0.0f
			   && m_hist[ size-3 ] < 0.0f
			   && m_hist[ size-4 ] < 0.0f
			   ||
			   m_hist[ size-1 ] > 0.0f
			   && m_hist[ size-2 ] > 0.0f
			   && m_hist[ size-3 ] > 0.0f
			   && m_hist[ size-4 ] > 0.0f
			   )
			{
				retry = true;
			}
			else
			{
				double dist12 = m_hist[ size-1 ] - m_hist[ size-2 ];
				double dist13 = m_hist[ size-1 ] - m_hist[ size-3 ];
				double dist23 = m_hist[ size-2 ] - m_hist[ size-3 ];
				
				
				// Also rejected: the last three values within 0.10 of each other, the last two
				// within 0.02, or five values strictly rising or falling.
				if( 	dist12 <= 0.10f && dist12 >= -0.10f
				   &&	dist13 <= 0.10f && dist13 >= -0.10f
				   &&	dist23 <= 0.10f && dist23 >= -0.10f)
				{
					retry = true;
				}
				else
				{
					
					double determinental = m_hist[ size-1 ] - m_hist[ size-2 ];
					if(determinental <= 0.02f && determinental >= -0.02f   )
					{
						retry = true;
					}
					else
					{
						if( (m_hist[ size-1 ] > m_hist[ size-2 ] && m_hist[ size-2 ] > m_hist[ size-3 ] && m_hist[ size-3 ] > m_hist[ size-4 ] && m_hist[ size-4 ] > m_hist[ size-5 ])
						   || (m_hist[ size-1 ] < m_hist[ size-2 ] && m_hist[ size-2 ] < m_hist[ size-3 ] && m_hist[ size-3 ] < m_hist[ size-4 ] && m_hist[ size-4 ] < m_hist[ size-5 ])
						   )
						{
							retry = true;
						}
					}
				}
			}
		} // end while ... 여기를 빠져나온 순간 좋은 값이 나온 것

		return m_hist[ size-1 ];
	}
}
