/*
 * Fills a stats popup from intent lists of display strings, with one list each for the attack,
 * speed, reflex and defence label rows, a four-entry HP list and a total string.
 */
using System.Collections.Generic;

public class UIStatsPopup : UIPopupActivity
{
	[UnityEngine.SerializeField]
	private UILabelHelper[] _Attack;
	[UnityEngine.SerializeField]
	private UILabelHelper[] _Speed;
	[UnityEngine.SerializeField]
	private UILabelHelper[] _Reflex;
	[UnityEngine.SerializeField]
	private UILabelHelper[] _Defence;
	[UnityEngine.SerializeField]
	private UILabelHelper _hp;
	[UnityEngine.SerializeField]
	private UILabelHelper _hp_equip;
	[UnityEngine.SerializeField]
	private UILabelHelper _recovery;
	[UnityEngine.SerializeField]
	private UILabelHelper _recovery_equip;
	[UnityEngine.SerializeField]
	private UILabelHelper _total;

	public override void OnCreate (Intent it)
	{
		List<string> attack = it["ATTACK"] as List<string>;
		List<string> speed = it["SPEED"] as List<string>;
		List<string> reflex = it["REFLEX"] as List<string>;
		List<string> defence = it["DEFENCE"] as List<string>;
		List<string> hp = it["HP"] as List<string>;
		string total = it["TOTAL"] as string;
		
		SetLable(_Attack, attack);
		SetLable(_Speed, speed);
		SetLable(_Reflex, reflex);
		SetLable(_Defence, defence);
		
		// HP list order is base HP, recovery, equipped HP, equipped recovery, so it needs at least
		// four entries.
		_hp.DoRefresh(hp[0]);
		_recovery.DoRefresh(hp[1]);
		_hp_equip.DoRefresh(hp[2]);
		_recovery_equip.DoRefresh(hp[3]);
		
		_total.DoRefresh(total);
	}

	private void SetLable(UILabelHelper[] lable, List<string> list)
	{
		// Loops over the strings, not the labels, so each list is expected to have no more entries
		// than its label array.
		for (int i=0; i<list.Count; ++i)
		{
			lable[i].DoRefresh(list[i]);
		}
	}

	public override void OnClose ()
	{
	}
}
