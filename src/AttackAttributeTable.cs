/*
 * A single scene-wide component holds the attack data tables and answers lookups by attack ID,
 * animation name, mega punch ID or skill id, and enum-plus-side names. The static instance
 * property finds the component in the scene, or else loads it from the "Attacks" prefab, then
 * calls Init once to build the lookup dictionaries from the serialized arrays. Most static helpers
 * go through instance and return null (or 0) when no table can be found. Assigning the table
 * property rebuilds the ID dictionaries, so they follow the array.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttackAttributeTable : MonoBehaviour, ISerializationCallbackReceiver
{
	// cache sorted table to dictionary for optimization
	private Dictionary<string, AttackAttribute> _sortedID = new Dictionary<string, AttackAttribute>();
	public AttackAttribute[] _table;
	public MegaPunchAttribute[] _megaPunchTable;
	public ClinchAttribute _clinchAttribute;
	
	/// <summary>
	/// Keyed by skillId, for the integer overload of GetMegaPunchAttribute.
	/// </summary>
	private Dictionary<int, MegaPunchAttribute> _megaPunchAttributes = new Dictionary<int, MegaPunchAttribute>();
	/// <summary>
	/// Keyed by mega punch ID, for the string overload of GetMegaPunchAttribute.
	/// </summary>
	private Dictionary<string, MegaPunchAttribute> _MegaPunchById = new Dictionary<string, MegaPunchAttribute>();

	/// <summary>
	/// Read by GetSuperArmorHandler, where slot i belongs to the AttackType whose value is i + 1.
	/// </summary>
	public float[] _SuperArmorHandler;

	/// <summary>
	/// Built on first read. Records with an empty animName are skipped, and when several records
	/// share an animName the first one in the table wins.
	/// </summary>
	protected Dictionary<string, AttackAttribute> sortedAnim
	{
		get
		{
			if (_sortedAnim == null)
			{
				_sortedAnim = new Dictionary<string, AttackAttribute>();
				foreach (AttackAttribute attack in table)
				{
					if (string.IsNullOrEmpty(attack.animName) || _sortedAnim.ContainsKey(attack.animName))
						continue;

					_sortedAnim.Add(attack.animName, attack);
				}
			}
			return _sortedAnim;
		}
	}
	protected Dictionary<string, AttackAttribute> _sortedAnim;

	private static AttackAttributeTable _instance;
	public static AttackAttributeTable instance
	{
		get
		{
			if (_instance == null)
			{
				// Init runs only when _instance is first resolved here. A component used before
				// that has empty lookup maps.
				_instance = FindObjectOfType(typeof(AttackAttributeTable)) as AttackAttributeTable;
				if (_instance == null)
				{
					var go = ResourceManager.LoadPrefab("Attacks", null);
					if (go != null)
						_instance = go.GetComponent<AttackAttributeTable>();
				}
				if (_instance != null)
					_instance.Init();
			}
			return _instance;
		}
	}

	public ClinchAttribute clinchAttribute
	{
		get { return _clinchAttribute; }
		set { _clinchAttribute = value; }
	}

	public AttackAttribute this[string id]
	{
		get 
		{
			AttackAttribute attack = null;
			_sortedID.TryGetValue(id, out attack);
			return attack;
		}
	}

	protected AttackAttribute[] table
	{
		get { return _table; }
		set {
			_table = value;
			UpdateSortedID();
		}
	}

	private void Init()
	{
		UpdateSortedID();
	}

	// 데이터 테이블과 런타임 딕셔너리를 맞춰준다
	private void UpdateSortedID()
	{
		// All three maps are cleared and refilled. Dictionary.Add throws ArgumentException on a
		// repeated ID or skillId, and a null array makes the loops throw.
		_sortedID.Clear();
		_megaPunchAttributes.Clear();
		_MegaPunchById.Clear();
		

		// 테이블 레코드의 키로 정렬된 맵을 만든다.
		foreach (AttackAttribute attack in _table)
			_sortedID.Add(attack.ID, attack);

		foreach (MegaPunchAttribute attr in _megaPunchTable)
		{
			_megaPunchAttributes.Add(attr.skillId, attr);
			_MegaPunchById.Add(attr.ID, attr);
		}

		// The animation map is only built if nothing has built it yet, under the same rules as
		// sortedAnim.
		if (_sortedAnim == null)
		{
			_sortedAnim = new Dictionary<string, AttackAttribute>();
			foreach (AttackAttribute attack in table)
			{
				if (string.IsNullOrEmpty(attack.animName) || _sortedAnim.ContainsKey(attack.animName))
					continue;

				_sortedAnim.Add(attack.animName, attack);
			}
		}
	}

	public MegaPunchAttribute GetMegaPunchAttribute(string megapunchId)
	{
		MegaPunchAttribute val = null;
		
		if (_MegaPunchById != null)
			_MegaPunchById.TryGetValue(megapunchId, out val);
		return val;
		
	}

	public MegaPunchAttribute GetMegaPunchAttribute(int skillId)
	{
		MegaPunchAttribute val = null;
		if (_megaPunchAttributes != null)
			_megaPunchAttributes.TryGetValue(skillId, out val);
		return val;
	}

	//final using this function in battle
	public static AttackAttribute GetAttack(CommandID cmd)
	{
		if (instance == null)
			return null;

		// The enum member's name is used as the attack ID, so table IDs must match CommandID names
		// exactly.
		string attackName = cmd.ToString();
		return GetAttack(attackName);
	}

	public static AttackAttribute GetAttack(string attackName)
	{
		if (instance == null || string.IsNullOrEmpty(attackName))
			return null;

		AttackAttribute attribute = null;
		instance._sortedID.TryGetValue(attackName, out attribute);
		return attribute;
	}

	public static AttackAttribute GetAttack(string skillName, SideType side)
	{
		if (string.IsNullOrEmpty(skillName) || side == SideType.Invalid)
			return null;

		// For example, "Jab" with Left becomes "Jab_L". Any valid side other than Left gets "_R".
		string name = string.Format("{0}_{1}", skillName, side == SideType.Left ? "L" : "R");
		return GetAttack(name);
	}

	/// <summary>
	/// The plain name is tried first, then the "_L" variant, then "_R". The first record found is
	/// returned.
	/// </summary>
	public static AttackAttribute FindAttackAttribute(string skillName) {
		AttackAttribute attribute = GetAttack(skillName);
		if (attribute != null)
			return attribute;

		attribute = GetAttack(skillName, SideType.Left);
		if (attribute != null)
			return attribute;

		return GetAttack(skillName, SideType.Right);
	}

	public AttackAttribute FindAttackByAnim(string animName)
	{
		if (sortedAnim == null)
			return null;

		AttackAttribute attribute = null;
		sortedAnim.TryGetValue(animName, out attribute);

		return attribute;
	}

	public AttackAttribute Find(AttackType type, SideType side)
	{
		return GetAttack(EnumUtil<AttackType>.Instance.GetEnumString(type), side);
	}

	/// <summary>
	/// Linear scan over the raw arrays, so it works without Init. Attack records are checked before
	/// mega punch records, and null is returned when neither array has the ID.
	/// </summary>
	public string[] GetSkillEffect(string skillName)
	{
		foreach (var rec in this._table)
		{
			if (rec.ID == skillName)
			{
				return rec._SkillEffectNames;
			}
		}

		for(int i=0; i<_megaPunchTable.Length; i++)
		{
			if(_megaPunchTable[i].ID == skillName)
			{
				return _megaPunchTable[i].skillEffectNames;
			}
		}
		return null;
	}


	// 아래 공격 스킬 중 하나를 성공시켜 데미지를 입히면 일정 시간동안 슈퍼아머 발동
	// 발동 스킬 리스트 : 가로치기, 곁치기, 슬라이딩, 몸통 받아치기, 읍뜨임, 얼굴 흔들기, 젖혀차기, 당겨차기, 뒷발차기
	public static float GetSuperArmorHandler(AttackType type) {
        var list = instance != null ? instance._SuperArmorHandler : null;
		if (list == null || list.Length == 0)
			return 0f;

		// For example, an AttackType with value 1 reads slot 0. A value of 0 or below, or one past
		// the array's end, gives 0f.
		int index = (int)type - 1;
		if (index < 0 || index >= list.Length)
			return 0f;

		return list[index];
	}

	public void OnAfterDeserialize()
	{
	}

	public void OnBeforeSerialize()
	{
	}
}
