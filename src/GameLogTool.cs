/*
 * The game's event log: every action of LogBase.ActionName outside the new player's funnel (screens
 * viewed, popups opened and answered, ads, boxes, shares...) is logged to Firebase Analytics as an
 * event of the action's name, its arguments as the parameters arg0, arg1... The funnel's steps are
 * FunnulLogTool's; the markers that bound groups of actions (*_BEGIN, *_END) and the actions no
 * longer used are not events.
 */
using System;
using System.Collections.Generic;
using Firebase.Analytics;

public class GameLogTool : LogBase
{
	public GameLogTool()
	{
		actionFuncTable = new Dictionary<ActionName, ActionFunction>();

		foreach (ActionName action in Enum.GetValues(typeof(ActionName)))
		{
			if (IsGameLogAction(action))
			{
				actionFuncTable[action] = LogEvent;
			}
		}
	}

	private static bool IsGameLogAction(ActionName action)
	{
		if (action == ActionName.Invalid || FunnulLogTool.IsFunnelStep(action))
		{
			return false;
		}

		string name = action.ToString();
		if (name.EndsWith("_BEGIN") || name.EndsWith("_END"))
		{
			return false;
		}

		return typeof(ActionName).GetField(name).IsDefined(typeof(ObsoleteAttribute), false) == false;
	}

	private void LogEvent(ActionName name, params string[] args)
	{
		FirebaseAnalytics.LogEvent(name.ToString().ToLowerInvariant(), ToParameters(args));
	}

	/// <summary>
	/// The arguments as event parameters arg0, arg1...; a null argument is sent empty.
	/// </summary>
	public static Parameter[] ToParameters(string[] args)
	{
		if (args == null)
		{
			return new Parameter[0];
		}

		Parameter[] parameters = new Parameter[args.Length];
		for (int i = 0; i < args.Length; ++i)
		{
			parameters[i] = new Parameter(string.Format("arg{0}", i), args[i] ?? string.Empty);
		}
		return parameters;
	}
}
