using UnityEngine;

/// <summary>
/// Crash test.
/// 
/// CRASH TEST용 스크립트. 상시 기능으로 남겨둡니다. 이후 찾기 쉽도록 앞에 CRASH 문자열을 포함시킵니다.
/// </summary>
public static class CrashTest
{
	static int sequence = 0;

	public static void Log(object message)
	{
		var line = string.Format("[CRASH] {0}) {1}", sequence++, message);
	}

	public static void Log(string message, params object[] param)
	{
		var log = string.Format(message, param);
		var line = string.Format("[CRASH] {0}) {1}", sequence++, log);
	}
}
