/*
 * Keeps one AI agent per boxer and relays fight events to them. Agents come from a prefab, are
 * parked in a stack when their boxer is removed and are reused before a new one is made. The set
 * of enabled agents is what every static On* event handler walks, and the component's enabled flag
 * gates all of those relays at once. Tuning values are read lazily from the loaded AI table or
 * from CommonUtil settings with built-in defaults. The losing streak and days since last login
 * come in through Init(Intent) and OnMatchResult, and GetOnlineAi uses them to lower the trophy
 * count before it picks an AI id from the table's grade range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MaldivesUnity.Util;
using MaldivesUnity.LitJson;
using Marlboro.Xml;
using Marlboro.AI;

public class AiManager : MonoSingleton<AiManager>
{
	public static readonly float FuzzyValueMin = 0f;
	public static readonly float FuzzyValueMax = 1f;
	public static readonly string PrefabFileName = "Prefabs/AI/Agent_01";

	/// <summary>
	/// Maps Pattern1..Pattern5 to the play indices 0..4; any other module type has no entry here.
	/// </summary>
	private static Dictionary<AiModuleType, int> _PatternPlayIndices = new Dictionary<AiModuleType, int>() { { AiModuleType.Pattern1, 0 }, { AiModuleType.Pattern2, 1 }, { AiModuleType.Pattern3, 2 }, { AiModuleType.Pattern4, 3 }, { AiModuleType.Pattern5, 4 } };
	/// <summary>
	/// The getter is fixed to true and the setter discards its value, so the !Use guards never
	/// return early.
	/// </summary>
	public static bool Use { get { return true; } set { } }

	/// <summary>
	/// Tallies skills by control type into jab, hook and uppercut counts, skipping skills whose
	/// data is null and ignoring other control types; for example Straight, Straight, Hook gives
	/// jab 2, hook 1, uppercut 0.
	/// </summary>
	public static AiAttackData AnalyzeMainAttack(List<Evdebex.Skill.BaseSkillItem> skills)
	{
		AiAttackData analysis = new AiAttackData();
		if (skills != null && skills.Count > 0)
		{
			foreach (var skill in skills)
			{
				if (skill.data == null)
					continue;

				switch (skill.data.Control)
				{
					case Evdebex.Skill.SkillControlType.Straight: analysis.jab++; break;
					case Evdebex.Skill.SkillControlType.Hook: analysis.hook++; break;
					case Evdebex.Skill.SkillControlType.Upper: analysis.uppercut++; break;
					default: break;
				}
			}
		}

		// A null or empty list counts nothing; when total reports zero, every count becomes 1 so
		// callers still get an even three-way split.
		if (analysis.total == 0)
		{
			analysis.jab = 1;
			analysis.hook = 1;
			analysis.uppercut = 1;
		}

		return analysis;
	}

	private int loginTermDay;
	private int continuousDefeatCount;

	private bool isLoading;
	/// <summary>
	/// Loaded means the table has at least one item, so a table that loads with no items is
	/// requested again by the next LoadTable call.
	/// </summary>
	private bool loadDone { get { return AiTable.Items.Count != 0; } }



	// 수치들
	private float? _CancelTimeOffset;
	private bool? ignoreDefaultAttackPreference;

	protected GameObject prefabAgent;
	/// <summary>
	/// Maps each boxer to its agent; an agent is enabled while it is also in usings, and pool holds
	/// released agents.
	/// </summary>
	protected Dictionary<Character, AiAgent> agents = new Dictionary<Character, AiAgent>();
	protected HashSet<AiAgent> usings = new HashSet<AiAgent>();
	protected Stack<AiAgent> pool = new Stack<AiAgent>();
	protected HashSet<Character> blockings = new HashSet<Character>();
	/// <summary>
	/// OnReset clears blockings and blockOmeter together with the agents.
	/// </summary>
	protected Dictionary<Character, float> blockOmeter = new Dictionary<Character, float>();



	/// <summary>
	/// Does nothing when the requested state is already set; otherwise it switches every enabled
	/// agent and then the component, and the component's enabled flag is what the event relays
	/// check.
	/// </summary>
	public static void SetActive(bool active)
	{
		if (!Use)
			return;
		if (!available)
			return;
		if (instance.enabled == active)
			return;

		instance.SetActiveAgents(active);
		instance.enabled = active;
	}

	// 퍼지 로직의 복불복을 결정하는 숫자를 얼마만큼 증가시킴
	public static float FuzzyDamageAdd
	{
		// Each tuning property reads its CommonUtil key and falls back to the literal default when
		// nothing is stored; the setter writes back to that same key.
		get { return CommonUtil.GetFloat("AI/Fuzzy/Damage/Add", 10f); }
		set { CommonUtil.SetFloat("AI/Fuzzy/Damage/Add", value); }
	}

	// 데미지를 얼마만큼 감소 시킴
	public static float FuzzyDamageReduce
	{
		get { return CommonUtil.GetFloat("AI/Fuzzy/Damage/Reduce", 0.2f); }
		set { CommonUtil.SetFloat("AI/Fuzzy/Damage/Reduce", value); }
	}

	// 데미지 단계
	public static float FuzzyDamageStepLow
	{
		get { return CommonUtil.GetFloat("AI/Fuzzy/Damage/Step/Low", 0.33f); }
		set { CommonUtil.SetFloat("AI/Fuzzy/Damage/Step/Low", value); }
	}

	// 데미지 단계
	public static float FuzzyDamageStepHigh
	{
		get { return CommonUtil.GetFloat("AI/Fuzzy/Damage/Step/High", 0.66f); }
		set { CommonUtil.SetFloat("AI/Fuzzy/Damage/Step/High", value); }
	}

	// 퍼지 로직의 복불복을 결정하는 숫자를 얼마만큼 증가시킴
	public static float FuzzyEvadeAdd
	{
		get { return CommonUtil.GetFloat("AI/Fuzzy/Evade/Add", 0.2f); }
		set { CommonUtil.SetFloat("AI/Fuzzy/Evade/Add", value); }
	}

	// 회피를 한번한 후 다음 회피가 성공하기 위해서는 얼마만큼 감소해야 하는지 결정
	public static float FuzzyEvadeReduce
	{
		get { return CommonUtil.GetFloat("AI/Fuzzy/Evade/Reduce", 0.25f); }
		set { CommonUtil.SetFloat("AI/Fuzzy/Evade/Reduce", value); }
	}

	// 회피 단계
	public static float FuzzyEvadeStepLow
	{
		get { return CommonUtil.GetFloat("AI/Fuzzy/Evade/Step/Low", 0.33f); }
		set { CommonUtil.SetFloat("AI/Fuzzy/Evade/Step/Low", value); }
	}

	// 회피 단계
	public static float FuzzyEvadeStepHigh
	{
		get { return CommonUtil.GetFloat("AI/Fuzzy/Evade/Step/High", 0.66f); }
		set { CommonUtil.SetFloat("AI/Fuzzy/Evade/Step/High", value); }
	}

	// AI 모듈을 장착 교체하기 위한 쿨다운 타임
	public static float FuzzyModuleTime
	{
		get { return CommonUtil.GetFloat("AI/Fuzzy/ModuleTime", 2f); }
		set { CommonUtil.SetFloat("AI/Fuzzy/ModuleTime", value); }
	}



	// 값 변화 시간
	public static float FuzzyValueTime
	{
		get { return CommonUtil.GetFloat("AI/Fuzzy/ValueTime", 2f); }
		set { CommonUtil.SetFloat("AI/Fuzzy/ValueTime", value); }
	}

	public float CancelTimeOffset { get { if (!_CancelTimeOffset.HasValue) _CancelTimeOffset = AiTable.Instance.GetHandlerValue<float>("CancelTimeOffset"); return _CancelTimeOffset.Value; } }
	public bool IgnoreDefaultAttackPreference { get { if (!ignoreDefaultAttackPreference.HasValue) ignoreDefaultAttackPreference = AiTable.Instance.GetHandlerValue<bool>("IgnoreDefaultAttackPreference"); return ignoreDefaultAttackPreference.Value; } }

	/// <summary>
	/// Returns false for any module outside Pattern1..Pattern5, and index is then left at 0.
	/// </summary>
	public static bool GetPatternPlayIndex(AiModuleType module, out int index) { return _PatternPlayIndices.TryGetValue(module, out index); }

	public override void Init()
	{
		base.Init();
		this.name = "AiManger";
		// Use is always true, so the manager starts enabled.
		this.enabled = Use;

		// Creates or reuses an agent for each boxer present at init, then starts loading the
		// table.
		foreach (Character boxer in GameManager.boxers)
			this.AddAgent(boxer);

		this.LoadTable();
	}

	private void LoadTable()
	{
		// Skips the request while a load is in flight or the table already has items; isLoading is
		// cleared only in the loader's completion callback.
		if (this.loadDone || this.isLoading) return;
		this.isLoading = true;
		ContainerLoader.instance.Load(BaseTable<int, AiData, AiDataContainer, AiTable>.Instance, () => this.isLoading = false);
	}

	public override void Init(Intent it)
	{
		base.Init(it);

		// Each key is read only when present; a missing key keeps the previous value.
		if (it.Contains("LOSING_STREAK"))
		{
			this.continuousDefeatCount = it.GetValue<int>("LOSING_STREAK");
		}

		if (it.Contains("LAST_LOGIN_TERM"))
		{
			loginTermDay = it.GetValue<int>("LAST_LOGIN_TERM");
		}
	}

	// A system reset (back to the start): every agent goes back to the pool and the tuning taken from the last
	// login is dropped.
	public override void OnReset()
	{
		// Iterates a copy of the keys because RemoveAgent removes entries from agents during the
		// loop.
		foreach (Character boxer in new List<Character>(agents.Keys))
			this.RemoveAgent(boxer);

		blockings.Clear();
		blockOmeter.Clear();
		continuousDefeatCount = 0;
		loginTermDay = 0;
	}

#region CRUD

	/// <summary>
	/// 캐릭터와 연출된 에이전트를 찾음
	/// </summary>
	public AiAgent FindAgent(Character boxer)
	{
		AiAgent agent = null;
		agents.TryGetValue(boxer, out agent);
		return agent;
	}

	/// <summary>
	/// A boxer that already has an agent is left as is; otherwise a pooled agent is reused before a
	/// new one is instantiated.
	/// </summary>
	public void AddAgent(Character boxer)
	{
		if (agents.ContainsKey(boxer))
			return;

		AiAgent agent = null;

		if (pool.Count > 0)
		{
			agent = pool.Pop();
		}
		else
		{
			// The prefab is loaded once and cached for later instantiations.
			if (prefabAgent == null)
				prefabAgent = Resources.Load(PrefabFileName, typeof(GameObject)) as GameObject;

			GameObject agentObject = GameObject.Instantiate(prefabAgent) as GameObject;
			// When instantiation fails or the prefab has no AiAgent, the method returns without
			// registering anything, and the orphan object is destroyed.
			if (agentObject == null)
				return;

			agent = agentObject.GetComponentInChildren<AiAgent>();
			if (agent == null)
			{
				GameObject.Destroy(agentObject);
				return;
			}

			agentObject.transform.parent = this.transform;
		}

		// New and reused agents are renamed for the boxer, retargeted and left inactive, but they
		// are already in usings and so receive events; SetActiveAgents or SetActive(true) switches
		// them on.
		agent.gameObject.name = string.Format("Agent({0})", boxer.name);
		agent.SetTarget(boxer);
		agent.SetActive(false);
		agents.Add(boxer, agent);
		usings.Add(agent);
	}

	/// <summary>
	/// The agent goes back onto the stack without being destroyed, and AddAgent renames and
	/// retargets it on reuse.
	/// </summary>
	public void RemoveAgent(Character boxer)
	{
		AiAgent agent = FindAgent(boxer);
		if (agent == null)
			return;

		agents.Remove(boxer);
		usings.Remove(agent);
		agent.SetActive(false);
		pool.Push(agent);
	}

	/// <summary>
	/// Returns true only when the boxer has an agent and that agent is in usings.
	/// </summary>
	public bool GetAgentEnable(Character boxer)
	{
		AiAgent agent = FindAgent(boxer);
		if (agent == null)
			return false;
		return usings.Contains(agent);
	}

	public void EnableAgent(Character boxer)
	{
		AiAgent agent = FindAgent(boxer);
		if (agent == null)
			return;

		// 이미 활성화 되어 있는 것이냐
		if (usings.Contains(agent))
			return;

		// 다른 에이전트와 같은 설정을 유지시키기 위하여...
		bool active = true;
		// The new agent becomes active only if every enabled agent is active; with no other
		// enabled agents it stays true, and one inactive agent makes it false.
		foreach (AiAgent others in usings)
			active &= others.activeAgent;

		usings.Add(agent);
		agent.SetActive(active);
	}

	public void DisableAgent(Character boxer)
	{
		AiAgent agent = FindAgent(boxer);
		if (agent == null)
			return;

		// 비활성화 되어 있는 것이냐
		if (!usings.Contains(agent))
			return;

		usings.Remove(agent);
		agent.SetActive(false);
	}
	#endregion

	public void SetActiveAgents(bool active)
	{
		foreach (AiAgent agent in usings)
			agent.SetActive(active);
	}

	/// <summary>
	/// An unknown aiId leaves the agent's current data unchanged, and so does a boxer with no
	/// agent.
	/// </summary>
	public void SelectAi(Character boxer, int aiId)
	{
		AiAgent agent = FindAgent(boxer);
		if (agent == null)
			return;

		AiData data = AiTable.Instance.GetAI(aiId);
		if (data != null)
			agent.SetData(data);
	}

	public void SetPlayLog(Character boxer, List<Marlboro.UserData.PlayLog> logs)
	{
		AiAgent agent = FindAgent(boxer);
		if (agent == null)
			return;

		agent.SetPlayLog(logs);
	}

#region 캐릭터 상태에 대한 이벤트들
	public static void OnIdle(Character sender)
	{
		if (!available || !instance.enabled)
			return;

		// 캐릭터가 제스쳐를 끝마쳤을때 후속 작업을 하기 위함...
		foreach (AiAgent agent in instance.usings)
			agent.OnIdle(sender);
	}

	public static void OnAttackBegin(Character hitter)
	{
		if (!available || !instance.enabled)
			return;

		foreach (AiAgent agent in instance.usings)
			agent.OnAttackBegin(hitter);
	}

	public static void OnAttackEnd(Character hitter)
	{
		if (!available || !instance.enabled)
			return;

		foreach (AiAgent agent in instance.usings)
			agent.OnAttackEnd(hitter);
	}

	public static void OnAttackResult(AttackResult result)
	{
		if (!available || !instance.enabled)
			return;

		// Every enabled agent first gets the generic result for the hitter, then one handler is
		// chosen by type: Block and PerfectBlock both go to OnBlock, and types not listed get
		// nothing further.
		foreach (AiAgent agent in instance.usings)
			agent.OnAttackResult(result.hitter);

		switch (result.type)
		{
			case AttackResultType.Miss: OnMiss(result); break;
			case AttackResultType.Hit: OnHit(result); break;
			case AttackResultType.Block:
			case AttackResultType.PerfectBlock: OnBlock(result); break;
			case AttackResultType.Damaged: OnDamaged(result); break;
		}
	}

	public static void OnGroggy(Character sender)
	{
		// Groggy events are dropped during a replay match before the usual guard is checked.
		if (GameManager.instance.isReplayMatch)
			return;
		if (!available || !instance.enabled)
			return;
		foreach (AiAgent agent in instance.usings)
			agent.OnGroggy(sender);
	}

	public static void OnGroggyEnd(Character sender)
	{
		if (!available || !instance.enabled)
			return;
		foreach (AiAgent agent in instance.usings)
			agent.OnGroggyEnd(sender);
	}

	public static void OnDown(Character sender)
	{
		if (!available || !instance.enabled)
			return;
		// The sender is not passed on, so each agent gets the same OnDown call.
		foreach (AiAgent agent in instance.usings)
			agent.OnDown();
	}

	public static void OnRoundStart()
	{
		if (!available || !instance.enabled)
			return;

		foreach (AiAgent agent in instance.usings)
			agent.OnRoundStart();
	}
	public static void OnRounding()
	{
		if (!available || !instance.enabled)
			return;
		foreach (AiAgent agent in instance.usings)
			agent.OnRounding();
	}
	public static void OnRoundEnd()
	{
		if (!available || !instance.enabled)
			return;
		foreach (AiAgent agent in instance.usings)
			agent.OnRoundEnd();
	}

	public static void OnRoundResume()
	{
		if (!available || !instance.enabled)
			return;

		foreach (AiAgent agent in instance.usings)
			agent.OnRoundResume();
	}

	public static void OnMegaPunchStart(Character sender, MegaPunchAttribute megapunch)
	{
		if (!available || !instance.enabled)
			return;
		foreach (AiAgent agent in instance.usings)
			agent.OnMegaPunchStart(sender, megapunch);
	}

	public static void OnMegaPunchSeq()
	{
		if (!available || !instance.enabled)
			return;

		foreach (AiAgent agent in instance.usings)
			agent.OnMegaPunchSeq();
	}

	public static void OnMegaPunchHit(Character hitter)
	{
		if (!available || !instance.enabled)
			return;

		foreach (AiAgent agent in instance.usings)
			agent.OnMegaPunchHit(hitter);
	}

	public static void OnMegaPunchEnd(Character sender)
	{
		if (!available || !instance.enabled)
			return;

		foreach (AiAgent agent in instance.usings)
		{
			agent.OnMegaPunchEnd(sender);
		}
	}

	public static void OnMegaPunchStop(Character sender)
	{
		if (!available || !instance.enabled)
			return;

		foreach (AiAgent agent in instance.usings)
			agent.OnMegaPunchStop(sender);
	}

	public static void OnGameStart()
	{
		if (!available || !instance.enabled)
			return;

		foreach (AiAgent agent in instance.usings)
			agent.OnGameStart();
		// Clears the login term after agents have been told the game started, so later GetOnlineAi
		// calls use 0 days.
		instance.loginTermDay = 0;
	}

	public static void OnGameOver()
	{
		if (!available || !instance.enabled)
			return;

		foreach (AiAgent agent in instance.usings)
			agent.OnGameOver();
	}

	public static void OnEvade(Character sender)
	{
		if (!available || !instance.enabled)
			return;

		foreach (AiAgent agent in instance.usings)
			agent.OnEvade(sender);
	}

	public static void OnBlockBegin(Character sender)
	{
		if (!available || !instance.enabled)
			return;

		foreach (AiAgent agent in instance.usings)
			agent.OnBlockBegin(sender);
	}

	public static void OnBlockEnd(Character sender)
	{
		if (!available || !instance.enabled)
			return;

		foreach (AiAgent agent in instance.usings)
			agent.OnBlockEnd(sender);
	}

	public static void OnBlockBroken(Character sender)
	{
		if (!available || !instance.enabled)
			return;

		foreach (AiAgent agent in instance.usings)
			agent.OnBlockBroken(sender);
	}

	public static void OnAttackCancel(Character sender, CommandID command)
	{
		if (!available || !instance.enabled)
			return;

		foreach (AiAgent agent in instance.usings)
			agent.OnAttackCancel(sender, command);
	}

	public static void OnEvadeCancel(Character sender, CommandID command)
	{
		if (!available || !instance.enabled)
			return;

		foreach (AiAgent agent in instance.usings)
			agent.OnEvadeCancel(sender, command);
	}

	public static void OnCommandDone(Character sender)
	{
		if (!available || !instance.enabled)
			return;

		// Unlike the broadcast handlers, this one notifies only the sender's own agent.
		var agent = instance.FindAgent(sender);
		if (agent == null)
			return;

		agent.OnCommandDone();
	}

	public static void OnRage(Character boxer)
	{
		if (!available || !instance.enabled)
			return;

		foreach (AiAgent agent in instance.usings)
			agent.OnRage(boxer);
	}

	public static void OnRageEnd(Character boxer)
	{
		if (!available || !instance.enabled)
			return;

		foreach (AiAgent agent in instance.usings)
			agent.OnRageEnd(boxer);
	}

	public static void OnHit(AttackResult result)
	{
		if (!available || !instance.enabled)
			return;

		foreach (AiAgent agent in instance.usings)
			agent.OnHit(result);
	}

	public static void OnBlock(AttackResult result)
	{
		if (!available || !instance.enabled)
			return;

		foreach (AiAgent agent in instance.usings)
			agent.OnBlock(result);
	}

	public static void OnDamaged(AttackResult result)
	{
		if (!available || !instance.enabled)
			return;

		foreach (AiAgent agent in instance.usings)
			agent.OnDamaged(result);
	}

	public static void OnMiss(AttackResult result)
	{
		if (!available || !instance.enabled)
			return;

		foreach (AiAgent agent in instance.usings)
			agent.OnMiss(result);
	}

	public static void OnClinchEnabled(Character target)
	{
		if (!available || !instance.enabled)
			return;

		foreach (AiAgent agent in instance.usings)
			agent.OnClinchEnabled(target);
	}

	public static void OnClinchDisabled(Character target)
	{
		if (!available || !instance.enabled)
			return;

		foreach (AiAgent agent in instance.usings)
			agent.OnClinchDisabled(target);
	}

	public static void OnClinchBegin(Character hitter)
	{
		if (!available || !instance.enabled)
			return;

		foreach (AiAgent agent in instance.usings)
			agent.OnClinchBegin(hitter);
	}

	public static void OnClinch(Character hitter)
	{
		if (!available || !instance.enabled)
			return;

		foreach (AiAgent agent in instance.usings)
			agent.OnClinch(hitter);
	}

	public static void OnClinchEnd(Character hitter)
	{
		if (!available || !instance.enabled)
			return;

		foreach (AiAgent agent in instance.usings)
			agent.OnClinchEnd(hitter);
	}

#endregion

	/// <summary>
	/// Lowers the trophy count by the larger of two penalties, then picks a random id within the
	/// matching grade's range, or returns 0 when no grade matches.
	/// </summary>
	public int GetOnlineAi(int trophy)
	{
		var cachedTable = AiTable.Instance;

		// 난이도 조절을 위한 설정
		int unit = cachedTable.GetHandlerValue<int>("GradeDefeatUnit");
		int adjust1 = cachedTable.GetHandlerValue<int>("GradeDefeatTrophy");
		int day = cachedTable.GetHandlerValue<int>("GradeLoginTerm");
		int adjust2 = cachedTable.GetHandlerValue<int>("GradeLoginTrophy");

		int offsetByDefeatCount = 0;
		if (continuousDefeatCount > 0 && unit > 0 && adjust1 > 0)
			offsetByDefeatCount = Mathf.FloorToInt(continuousDefeatCount / unit) * adjust1;

		// A login term of 7 days with GradeLoginTerm 7 and adjust2 150 gives 150; with the streak
		// above, max(200, 150) = 200 and 1000 trophies become 800, and the result never drops
		// below 0.
		int offsetByLoginTerm = (loginTermDay >= day) ? adjust2 : 0;

		// 위 보정치중에 큰 것으로 내 트로피를 보정함
		int trophyOffset = Mathf.Max(0, trophy - Mathf.Max(offsetByDefeatCount, offsetByLoginTerm));

		var grade = AiTable.Instance.GetGradeData(trophyOffset);
		if (grade == null)
			return 0;
		// Unity's integer Random.Range excludes its upper bound, so adding 1 makes grade.max a
		// possible result.
		var ai = UnityEngine.Random.Range(grade.min, grade.max + 1);
		return ai;
	}

	public void OnMatchResult(JsonData ack)
	{
		// Replaces the stored streak with the server's value, and the next GetOnlineAi uses it.
		continuousDefeatCount = ack.GetValue<int>("LOSING_STREAK");
	}


	/// <summary>
	/// Both overloads have empty bodies, so calls to Log have no effect.
	/// </summary>
	public static void Log(object message)
	{
	}

	public static void Log(object message, UnityEngine.Object context)
	{

	}
}
