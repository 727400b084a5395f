using System;
using UnityEngine;
using Champion.Game;

// An attack of the attack table (AttackAttributeTable, the "Attacks" asset): a punch (Jab_L, Hook_R...) or a
// skill's attack (<Skill_Param>_L/_R). Its animation and the times within it (when the blow lands, how long the
// hand stays out), its base damage, the hit and down animations it gives the target, how an evading boxer moves
// away from it (the angle from its facing, in degrees, and the speed), where on the hitter it lands, and the
// cut-scenes and effects of its results.
[Serializable]
public class AttackAttribute : IAttackAttribute
{
	[SerializeField] private string _ID;
	[SerializeField] private AttackType _Type;
	[SerializeField] private SideType _Side;
	[SerializeField] private string _AnimName;
	[SerializeField] private float _AnimSpeedScale = 1f;
	[SerializeField] private float _Duration;
	[SerializeField] private float _HitBeginTime;
	[SerializeField] private float _HitDelayDuration;
	[SerializeField] private float _DamageHP;
	[SerializeField] private float _DamageDP;
	[SerializeField] private string _HitAnimName;
	[SerializeField] private string _DownAnimName;
	[SerializeField] private Vector3 _HitPosition;
	[SerializeField] private float _EvadeMoveDir;
	[SerializeField] private float _EvadeMoveSpeed;

	// The cut-scenes of a hit, a critical hit, a counter and a knock-down (names as SequenceManager knows them,
	// before their side and PC/NPC variants); the critical, counter and down ones fall back to the hit's.
	[SerializeField] private string _HitSequenceName;
	[SerializeField] private string _CriticalSequenceName;
	[SerializeField] private string _CounterSequenceName;
	[SerializeField] private string _DownSequenceName;

	// The effects of a skill's attack.
	public string[] _SkillEffectNames = new string[0];

	public string ID { get { return _ID; } }
	public AttackType type { get { return _Type; } }
	public SideType side { get { return _Side; } }
	public string animName { get { return _AnimName; } }
	public float animSpeedScale { get { return _AnimSpeedScale; } }
	public float duration { get { return _Duration; } }
	public float hitBeginTime { get { return _HitBeginTime; } }
	public float hitDelayDuration { get { return _HitDelayDuration; } }
	public float damageHP { get { return _DamageHP; } }
	public float damageDP { get { return _DamageDP; } }
	public string hitAnimName { get { return _HitAnimName; } }
	public string downAnimName { get { return _DownAnimName; } }
	public Vector3 hitPosition { get { return _HitPosition; } }
	public float evadeMoveDir { get { return _EvadeMoveDir; } }
	public float evadeMoveSpeed { get { return _EvadeMoveSpeed; } }

	// The cut-scene of a result of this attack: the first of its variants (side, PC/NPC of the hitter) the
	// sequence manager has, else the plain name; null when the attack has none for the result.
	public string GetSequenceName(AttackResult result)
	{
		string prefix = GetSequencePrefix(result.isDown, result.isCritical, result.isCounter);
		if (string.IsNullOrEmpty(prefix))
		{
			return null;
		}
		if (MonoSingleton<SequenceManager>.available && result.hitter != null)
		{
			foreach (string name in SequenceManager.GetSequenceName(prefix, result.hitter, _Side))
			{
				if (MonoSingleton<SequenceManager>.instance.IsExist(name))
				{
					return name;
				}
			}
		}
		return prefix;
	}

	private string GetSequencePrefix(bool down, bool critical, bool counter)
	{
		if (down && !string.IsNullOrEmpty(_DownSequenceName))
		{
			return _DownSequenceName;
		}
		if (critical && !string.IsNullOrEmpty(_CriticalSequenceName))
		{
			return _CriticalSequenceName;
		}
		if (counter && !string.IsNullOrEmpty(_CounterSequenceName))
		{
			return _CounterSequenceName;
		}
		return _HitSequenceName;
	}

	// Adds what the attack needs loaded before a fight: its animations and effects, and the cut-scenes of its
	// results in the variants of the boxer that throws it (the player's boxer or one of its side: PC).
	public void Compile(bool isPlayer, bool isMine, PreloadData data)
	{
		if (data == null)
		{
			return;
		}
		data.AddAnimation(_AnimName);
		data.AddAnimation(_HitAnimName);
		data.AddAnimation(_DownAnimName);
		if (_SkillEffectNames != null)
		{
			foreach (string effect in _SkillEffectNames)
			{
				data.AddEffect(effect);
			}
		}
		bool pc = isPlayer || isMine;
		foreach (string prefix in new string[] { _HitSequenceName, _CriticalSequenceName, _CounterSequenceName, _DownSequenceName })
		{
			if (string.IsNullOrEmpty(prefix))
			{
				continue;
			}
			foreach (string name in SequenceManager.GetSequenceName(prefix, pc, _Side))
			{
				data.AddSequence(name);
			}
		}
	}
}
