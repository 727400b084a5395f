/*
 * Tab host for the luxury-item screen whose enter, leave and close hooks are overridden with empty
 * bodies, so nothing, not even the base versions, runs on those events.
 */
using MaldivesUnity;
using MaldivesUnity.Core;
using MaldivesUnity.LitJson;
using MaldivesUnity.UI;

using Marlboro.Xml;
using Marlboro.GameCustomData;
using Marlboro.StringTable;
using Marlboro.SuperRich;
using UnityEngine;

public class UISuperRichTabActivity : UITabActivity
{
	public UISuperRichTabActivity() : base()
	{
	}

	public override void OnEnterPanel()
	{
	}

	public override void OnLeavePanel()
	{
	}

	public override void OnClose()
	{
	}
}
