/*
 * Combines time-scale requests from several game systems into Unity's Time.timeScale by
 * multiplying them together. Each public property stores its factor under its own key. Setting a
 * factor of exactly 1 removes the key, so the dictionary holds only active modifiers and a missing
 * key reads back as 1. Every set and every Reset recomputes the product and writes it to
 * Time.timeScale.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 다른 스크립트에서 쓰는 Time 변수를 이 클래스를 사용하도록 바꾸세요.
/// 개별조정 가능:
///     TimeEx.gameManagerTimeScale=    게임 매니저가 사용
///     TimeEx.sequenceTimeScale=       시퀀스가 사용
///     TimeEx.groggySystemTimeScale=   다운 시스템이 사용
///     TimeEx.gameSpeedBoostScale=     게임 속도 조정 아이템이 사용
/// </summary>
public static class TimeEx 
{
	public static readonly float DefaultTimeScale = 1.0f;
	private static Dictionary<string, float> _timeScaleList = new Dictionary<string, float>();
	private static float _timeScale = DefaultTimeScale;
	private static DateTime _startupTime = DateTime.Now;

	private static readonly string _gameManagerKey = "GameManager";
	private static readonly string _sequenceKey = "Sequence";
	private static readonly string _groggySystemKey = "GroggySystem";
	private static readonly string _gameSpeedBoostKey = "GameSpeedBoost";

	public static float time { get { return Time.time; } }
	public static float timeScale { get { return _timeScale; } }
	/// <summary>
	/// Measured with DateTime.Now from when the static fields were initialized, so it ignores
	/// timeScale and follows changes to the system clock.
	/// </summary>
	public static double realtimeSinceStartup { get { return (DateTime.Now - _startupTime).TotalSeconds; } }

	public static string ToString()
	{
		// Lists the combined scale followed by each active key and its factor.
		System.Text.StringBuilder builder = new System.Text.StringBuilder("[Time] Current Time Scale: " + _timeScale + "\n");
		foreach (var item in _timeScaleList)
		{
			builder.AppendFormat("{0}:{1}\n", item.Key, item.Value);
		}
		return builder.ToString();
	}

	private static void RefreshTimeScale()
	{
		_timeScale = DefaultTimeScale;
		foreach (var item in _timeScaleList)
		{
			// For example, gameManager 0.5 and gameSpeedBoost 2 give 1.0 × 0.5 × 2 = 1.0. Any
			// entry of 0 makes the product 0.
			_timeScale *= item.Value;
		}
		Time.timeScale = _timeScale;
	}

	private static void SetTimeScale(string key, float scale)
	{
		// Negative requests are clamped to 0. A request of exactly 1.0 deletes the key instead of
		// storing it.
		if (scale < 0.0f) scale = 0.0f;
		if (scale == 1.0f)
		{
			if (_timeScaleList.ContainsKey(key))
			{
				_timeScaleList.Remove(key);
			}
		}
		else
		{
			if (_timeScaleList.ContainsKey(key))
			{
				_timeScaleList[key] = scale;
			}
			else
			{
				_timeScaleList.Add(key, scale);
			}
		}
		RefreshTimeScale();
	}

	private static float GetTimeScale(string key)
	{
		// An absent key returns DefaultTimeScale, which matches how SetTimeScale removes the value
		// 1.
		float result = 0.0f;
		if (_timeScaleList.TryGetValue(key, out result))
		{
			return result;
		}
		else
		{
			return DefaultTimeScale;
		}
	}

	/// <summary>
	/// TimeScale을 초기화합니다.
	/// </summary>
	public static void Reset()
	{
		_timeScaleList.Clear();
		RefreshTimeScale();
	}

	/// <summary>
	/// 게임 매니저가 사용합니다.
	/// </summary>
	public static float gameManagerTimeScale
	{
		get { return GetTimeScale(_gameManagerKey); }
		set { SetTimeScale(_gameManagerKey, value); }
	}

	/// <summary>
	/// 시퀀스가 사용합니다.
	/// </summary>
	public static float sequenceTimeScale
	{
		get { return GetTimeScale(_sequenceKey); }
		set { SetTimeScale(_sequenceKey, value); }
	}

	/// <summary>
	/// 다운 시스템이 사용합니다.
	/// </summary>
	public static float groggySystemTimeScale
	{
		get { return GetTimeScale(_groggySystemKey); }
		set { SetTimeScale(_groggySystemKey, value); }
	}

	/// <summary>
	/// 게임 속도 조정 아이템이 사용합니다.
	/// </summary>
	public static float gameSpeedBoostScale
	{
		get { return GetTimeScale(_gameSpeedBoostKey); }
		set { SetTimeScale(_gameSpeedBoostKey, value); }
	}
}
