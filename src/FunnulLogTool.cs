/*
 * The new player's funnel: the steps from the splash screen through the intro, the tutorial fight,
 * the boxer's creation and the first out-game tutorials, achievements and guides (LogBase.ActionName
 * from SPLASH_PLAY to the end of the list). Each step is logged to Firebase Analytics once per device,
 * as "funnel_<step>" with its place in the funnel, so the funnel counts players and not retries. Once
 * every step was logged there is no funnel to keep (Create gives null).
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Firebase.Analytics;

public class FunnulLogTool : LogBase
{
	private const string LoggedKeyFormat = "Funnel/{0}";

	private FunnulLogTool()
	{
		actionFuncTable = new Dictionary<ActionName, ActionFunction>();

		foreach (ActionName action in Enum.GetValues(typeof(ActionName)))
		{
			if (IsFunnelStep(action) && IsLogged(action) == false)
			{
				actionFuncTable[action] = LogStep;
			}
		}
	}

	/// <summary>
	/// The funnel's tool, or null when every step of the funnel was logged on this device.
	/// </summary>
	public static LogBase Create()
	{
		FunnulLogTool tool = new FunnulLogTool();
		return tool.actionFuncTable.Count > 0 ? tool : null;
	}

	/// <summary>
	/// The action is a step of the funnel: from SPLASH_PLAY on, the dropped steps left out.
	/// </summary>
	public static bool IsFunnelStep(ActionName action)
	{
		if (action < ActionName.SPLASH_PLAY)
		{
			return false;
		}

		return typeof(ActionName).GetField(action.ToString()).IsDefined(typeof(ObsoleteAttribute), false) == false;
	}

	private void LogStep(ActionName name, params string[] args)
	{
		if (IsLogged(name))
		{
			return;
		}

		PlayerPrefs.SetInt(string.Format(LoggedKeyFormat, name), 1);
		PlayerPrefs.Save();
		actionFuncTable.Remove(name);

		List<Parameter> parameters = new List<Parameter>(GameLogTool.ToParameters(args));
		parameters.Add(new Parameter("step", ((int)name - (int)ActionName.SPLASH_PLAY + 1).ToString()));
		FirebaseAnalytics.LogEvent(string.Format("funnel_{0}", name.ToString().ToLowerInvariant()), parameters.ToArray());
	}

	private static bool IsLogged(ActionName action)
	{
		return PlayerPrefs.GetInt(string.Format(LoggedKeyFormat, action), 0) != 0;
	}
}
