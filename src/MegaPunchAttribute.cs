using System;
using UnityEngine;

// A mega punch of the attack table (AttackAttributeTable._megaPunchTable): the skill it belongs to, how it is
// played (MegaPunchType: its handler), the steps it plays one after another (cut-scenes, attacks, damage...),
// the share of its damage taken from HP, whether its boxer has super armor while it plays, and how the opponent
// goes down from it.
[Serializable]
public class MegaPunchAttribute
{
	[SerializeField] private string _ID;
	[SerializeField] private int _SkillId;
	[SerializeField] private MegaPunchType _MegaPunchType = MegaPunchType.NonControl;
	[SerializeField] private MegaPunchProductionInfo[] _ProductionInfos = new MegaPunchProductionInfo[0];
	[SerializeField] private float _DamageHpRate;
	[SerializeField] private bool _IsSuperArmor;
	[SerializeField] private string _DownAnimName;
	[SerializeField] private SideType _DownSideType = SideType.Left;
	[SerializeField] private AttackType _DownAttackType = AttackType.Jab;
	[SerializeField] private string _DownSeqName;
	[SerializeField] private string[] _SkillEffectNames = new string[0];

	public string ID { get { return _ID; } }
	public int skillId { get { return _SkillId; } }
	public MegaPunchType megaPunchType { get { return _MegaPunchType; } }
	public MegaPunchProductionInfo[] productionInfos { get { return _ProductionInfos; } }
	public float damageHpRate { get { return _DamageHpRate; } }
	public bool isSuperArmor { get { return _IsSuperArmor; } }
	public string downAnimName { get { return _DownAnimName; } }
	public SideType downSideType { get { return _DownSideType; } }
	public AttackType downAttackType { get { return _DownAttackType; } }
	public string downSeqName { get { return _DownSeqName; } }
	public string[] skillEffectNames { get { return _SkillEffectNames; } }

	// Adds what the mega punch needs loaded before a fight: the cut-scenes and effects of its steps, its down
	// animation and cut-scene and its skill effects. (The attacks of its Action steps compile themselves.)
	public void Compile(GameObject owner, PreloadData data)
	{
		if (data == null)
		{
			return;
		}
		if (_ProductionInfos != null)
		{
			foreach (MegaPunchProductionInfo info in _ProductionInfos)
			{
				if (info == null)
				{
					continue;
				}
				switch (info.type)
				{
					case MegaPunchProductionType.Sequence:
						data.AddSequence(info.productionName);
						break;
					case MegaPunchProductionType.Effect:
						data.AddEffect(info.productionName);
						break;
				}
			}
		}
		data.AddAnimation(_DownAnimName);
		data.AddSequence(_DownSeqName);
		if (_SkillEffectNames != null)
		{
			foreach (string effect in _SkillEffectNames)
			{
				data.AddEffect(effect);
			}
		}
	}
}
