/*
 * Carries the outcome of one attack between a hitter and a target: the result type, HP and DP
 * damage, the counter, critical and down flags, and whether the hitter was doing a mega punch. The
 * type-check properties turn AttackResultType into booleans for callers such as AttackSequeceData.
 * Only isDown can change after construction.
 */
using UnityEngine;
using Evdebex.Skill;

public struct AttackResult
{
	private Character _hitter;
	private Character _target;

    private GameLogicFunc.Damage.DamageData _damage;

	private AttackResultType _type;
	private bool _counter;
	private bool _critical;
	private bool _down;
	
	public AttackResult(Character hitter, Character target, AttackResultType t, float hp, float dp, bool critical, bool counter, bool down,  SkillAbilityType skill = SkillAbilityType.None)
	{
		_hitter = hitter;
		_target = target;
		_type = t;
        // DamageData takes dp before hp, the reverse of this constructor's parameter order.
        _damage = new GameLogicFunc.Damage.DamageData(dp, hp, skill);
		_critical = critical;
		_counter = counter;
        _down = down;
        // Read from hitter at construction time, so hitter must not be null, and later changes on
        // the character are not reflected.
        isMegaPunchAttack = hitter.isAttackingMegaPunch;
	}

	public AttackResultType type {
		get { return _type; }
	}

	public Character hitter {
		get { return _hitter; }
	}

	public Character target {
		get { return _target; }
	}
	
	public float damageDP {
        get { return _damage.dp; }

	}

	public float damageHP {
        get { return _damage.hp; }
	}

	public bool isCounter {
		get { return _counter; }
	}

	public bool isCritical {
		get { return _critical; }
	}

	public bool isHit {
		// A MegaPunch result counts as a hit too.
		get { return type == AttackResultType.Hit || type == AttackResultType.MegaPunch; }
	}

	public bool isClinch {
		get { return type == AttackResultType.Clinch; }
	}

	public bool isDamaged {
		get { return type == AttackResultType.Damaged; }
	}

	public bool isMiss {
		get { return type == AttackResultType.Miss; }
	}

	/// <summary>
	/// Because this is a struct, setting isDown changes only the copy it is called on.
	/// </summary>
	public bool isDown {
		get { return _down; }
		set { _down = value; }
	}

    public SkillAbilityType ActiveSkill
    {
        get { return _damage.ability; }
    }

    public bool isMegaPunchAttack { get; private set; }
}
