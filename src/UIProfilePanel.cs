using System;
using MaldivesUnity;
using Marlboro.Level;

/// <summary>
/// What the profile screens share: how far the boxer is through a level, from the level table.
/// </summary>
public static class UIProfilePanel
{
	/// <summary>
	/// Fills the experience bar and its label for a boxer of level lv with exp points into that
	/// level (the next level's requireExp is the level's length, as the match result reads it; the
	/// top level, without a next row, shows the bar full).
	/// </summary>
	public static void SetBoxerLevelInfo(Int16 lv, long exp, UISlider expSlider, UILabel expLabel)
	{
		LevelData data = MaldivesLevelTable.GetItem((Int16)(lv + 1));
		long require = data != null ? data.requireExp : 0L;

		if (expSlider != null)
		{
			expSlider.value = require > 0 ? UnityEngine.Mathf.Clamp01((float)exp / require) : 1f;
		}
		if (expLabel != null)
		{
			expLabel.text = require > 0 ? string.Format("{0:n0}/{1:n0}", exp, require) : string.Format("{0:n0}", exp);
		}
	}
}
