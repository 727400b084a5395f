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
	/// level (the level table's requireExp is the level's length; a level without a row shows the
	/// bar full).
	/// </summary>
	public static void SetBoxerLevelInfo(Int16 lv, long exp, UISlider expSlider, UILabel expLabel)
	{
		LevelData data = MaldivesLevelTable.GetItem(lv);
		long require = data != null ? (long)data.requireExp : 0L;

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
