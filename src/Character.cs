/*
 * Runs one boxer in a fight. It keeps HP and DP, drives a PlayMaker FSM through named events and
 * bound FSM variables, validates and queues player commands, and times each attack through three
 * absolute deadlines (hit begin, hit end, attack end) measured against Time.time. Round, match,
 * attack, clinch and mega-punch events are fanned out to a list of CharacterComponent subsystems,
 * in the order Init created them. Setup must run in order: Awake builds stats, binds FSM variables
 * and indexes child transforms; Init creates components and the command lookup tables; Start
 * registers the round and match listeners. Per-tick work is not done in Unity's Update: an outside
 * caller must call UpdateRoundTime, which advances components, recovery animations and attack
 * phases, while LateUpdate only handles facing and shake.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using HutongGames.PlayMaker;
using Marlboro;
using Marlboro.GearSet;
using Marlboro.GameItem;
using Marlboro.MatchRound;
using Marlboro.Npc;
using Marlboro.Replay;
using Evdebex.Skill;
using Marlboro.Stat;
using Champion.Skill;
using Champion.Game;
using Champion.CharacterComponent;
	
public class Character : MonoBehaviour ,Champion.IPreload, Champion.IPreloadable, RoundEventHandler, MatchEventHandler, UnityEngine.EventSystems.IEventSystemHandler
{
	/// <summary>
	/// Attack in progress, or null when idle. Write it through curAttack so that prevAttack and the
	/// current side stay in step.
	/// </summary>
	protected AttackAttribute _curAttack;
	protected AttackState _attackState;
	protected AttackResult _lastAttackResult;
	/// <summary>
	/// These three deadlines are absolute Time.time values in seconds. Null means that phase has
	/// nothing pending: UpdateAttackState fires each phase once and then clears its deadline, and
	/// ResetAttackState clears all three.
	/// </summary>
	protected float? _hitBeginTime;
	protected float? _hitEndTime;
	protected float? _attackEndTime;
	protected float? _attackSpeed;

	// shortcut properties
	public AttackAttribute curAttack {
		get {
			return _curAttack;
		}
		// The outgoing attack moves to prevAttack only when it is non-null. Clearing curAttack (as
		// ResetAttackState does) therefore keeps prevAttack on the last real attack, which Down()
		// falls back on. The side follows the attack and becomes Invalid when cleared, and
		// GetFingerTransform then picks a random hand.
		set {
			if (_curAttack != null) {
				prevAttack = _curAttack;
			}
			_curAttack = value;
			_curSide = (value != null) ? value.side : SideType.Invalid;
		}
	}

	public AttackAttribute prevAttack { get; protected set; }

	public AttackState attackState {
		get {
			return _attackState;
		}
		// Entering Begin clears isAttackSuccess so that each new attack starts unsuccessful.
		// Moving to Hit, End or Invalid leaves the flag as it is.
		protected set {
			if (value == AttackState.Begin) {
				isAttackSuccess = false;
			}

			_attackState = value;
		}
	}

	public AttackResult lastAttackResult {
		get {
			return _lastAttackResult;
		}
		set {
			_lastAttackResult = value;
		}
	}

	/// <summary>
	/// The three delay properties below are backed by FSM float variables that Awake binds. With no
	/// FSM, or no such variable, they read as NaN and writes are silently dropped, so the FSM can
	/// also see the durations Attack computes.
	/// </summary>
	public float hitBeginDelay {
		get {
			return (_hitBeginDelay != null) ? _hitBeginDelay.Value : float.NaN;
		}
		protected set {
			if (_hitBeginDelay != null) {
				_hitBeginDelay.Value = value;
			}
		}
	}

	public float hitEndDelay {
		get {
			return (_hitEndDelay != null) ? _hitEndDelay.Value : float.NaN;
		}
		protected set {
			if (_hitEndDelay != null) {
				_hitEndDelay.Value = value;
			}
		}
	}

	public float attackDuration {
		get {
			return (_attackEndDelay != null) ? _attackEndDelay.Value : float.NaN;
		}
		protected set {
			if (_attackEndDelay != null) {
				_attackEndDelay.Value = value;
			}
		}
	}

	/// <summary>
	/// Reads NaN while no deadline is set. Writes are clamped to at least zero, so a negative time
	/// becomes 0 and fires on the next UpdateAttackState.
	/// </summary>
	public float hitBeginTime {
		get {
			return _hitBeginTime.HasValue ? _hitBeginTime.Value : float.NaN;
		}
		protected set {
			_hitBeginTime = Mathf.Max(0.0f, value);
		}
	}

	public float hitEndTime {
		get {
			return _hitEndTime.HasValue ? _hitEndTime.Value : float.NaN;
		}
		protected set {
			_hitEndTime = Mathf.Max(0.0f, value);
		}
	}

	public float attackEndTime {
		get {
			return _attackEndTime.HasValue ? _attackEndTime.Value : float.NaN;
		}
		protected set {
			_attackEndTime = Mathf.Max(0.0f, value);
		}
	}

	/// <summary>
	/// Reads 1.0 until an attack has computed a speed. GetHit uses this as the fallback animation
	/// speed for the character being hit.
	/// </summary>
	public float attackSpeed {
		get {
			return _attackSpeed.HasValue ? _attackSpeed.Value : 1.0f;
		}
		protected set {
			_attackSpeed = Mathf.Max(0.0f, value);
		}
	}

	public int comboCount {
		get {
			return gameResultAttribute.curComboCount;
		}
	}

	public int maxComboCount {
		get {
			return gameResultAttribute.maxComboCount;
		}
	}

	/// <summary>
	/// Prefers the attack that matches the animation now playing, which can differ from curAttack
	/// during skill or custom animations. It falls back to curAttack when the table has no entry
	/// for that animation.
	/// </summary>
	public Vector3 GetHitPosition()
	{
		AttackAttribute attack = AttackAttributeTable.instance.FindAttackByAnim( curAnimName ) ?? curAttack;

		return GetHitPosition( attack );
	}

	/// <summary>
	/// hitPosition is a local offset, rotated by the character's facing and added to its position.
	/// For example, an offset of (0,1,0.5) on a character at (2,0,0) turned 90 degrees about Y
	/// gives (2.5,1,0). With no attack it uses the finger bone of the current side, then the root
	/// position if that bone is missing.
	/// </summary>
	public Vector3 GetHitPosition( AttackAttribute attack )
	{
		if ( attack == null ) {
			Transform fingerTM = GetFingerTransform( curSide );
			return ( fingerTM != null ) ? fingerTM.position : TM.position;
		}
		
		return TM.position + TM.rotation * attack.hitPosition;
	}

	/// <summary>
	/// Static, so it is shared by every character and built once, lazily, on the first evade-speed
	/// lookup.
	/// </summary>
	private static Dictionary<AttackType, GearOptionType> AttackSpeedUpOnEvadeTable;

	/// <summary>
	/// Pairs each AttackType with a gear option by naming convention. Hook becomes
	/// "SPEED_UP_ON_EVADE_HOOK", and the pair is added only if GearOptionType defines that exact
	/// name. Attack types without a matching option are left out, and lookups for them give a zero
	/// bonus. A new gear option following the pattern is picked up without code changes.
	/// </summary>
	private void InitAttackSpeedUpOnEvadeTable()
	{
		AttackSpeedUpOnEvadeTable = new Dictionary<AttackType, GearOptionType>();
		int enumLength = EnumUtil<AttackType>.Instance.EnumCount;

		for (int i = 0; i < enumLength; ++i) {
			AttackType type = EnumUtil<AttackType>.Instance.EnumValues[i];
			string enumStr = EnumUtil<AttackType>.Instance.GetEnumString(type).ToUpper();

			string gearOptionEnumString = string.Format("SPEED_UP_ON_EVADE_{0}", enumStr);

			if (EnumUtil<GearOptionType>.Instance.IsDefined(gearOptionEnumString)) {
				GearOptionType gearOptionEnum = EnumUtil<GearOptionType>.Instance.Parse(gearOptionEnumString);
				AttackSpeedUpOnEvadeTable.Add(type, gearOptionEnum);
			}
		}
	}

	/// <summary>
	/// 방어 성공 시 속도 증가 효과
	/// </summary>
	/// <param name="attackType">Attack type.</param>
	private int GetAttackSpeedUpOnEvadeSuccess(AttackType attackType)
	{
		// Returns the special extra level that equipped gear grants for the option mapped to this
		// attack type. It is 0 when the type has no mapped option.
		int bonusSpeed = 0;

		if (AttackSpeedUpOnEvadeTable == null) {
			InitAttackSpeedUpOnEvadeTable();
		}

		GearOptionType type;
		if (AttackSpeedUpOnEvadeTable.TryGetValue(attackType, out type))
		{
			bonusSpeed = stats.GetSpecialExtraLevel(type);
		}

		return bonusSpeed;
	}

	/// <summary>
	/// With originalSpeed set, only the attribute's base speed is used, and stats, stamina, gear
	/// and costume bonuses are skipped; Attack passes isAttackingMegaPunch here. Otherwise an evade
	/// bonus is added only after a successful evade and only when positive. It is folded into the
	/// slow-down calculation, and the result goes, together with the costume option value, into the
	/// full speed formula with stats and stamina.
	/// </summary>
	private float CalcAttackSpeed(AttackAttribute attribute, bool originalSpeed, bool evadeSuccess)
	{
		if (originalSpeed) {
			return GameLogicFunc.CalcAttackSpeed( attribute );
		}

		float fAttackSpeedUp = 0.0f;

		//방어 성공 시 스킬 속도
		if (evadeSuccess) {
			int bonusSpeed = GetAttackSpeedUpOnEvadeSuccess(attribute.type);

			if (bonusSpeed > 0) {
				fAttackSpeedUp += bonusSpeed;
			}
		}

		float fAttackSpeedDown = GameLogicFunc.CalcAttackeSpeedDown(fAttackSpeedUp, this);

		float fAttackSpeed = 0.0f;

		// 공격 중 피격 시 감소 스탯 변경
		float fVampirePunchAttackUp = GetEquipCostumeOptionValue(CostumeItemOption.VAMPIRE_PUNCH_ON_ATTACK_ATTACK_UP);
		fAttackSpeed = GameLogicFunc.CalcAttackSpeed( attribute, stats, staminaGauge, fAttackSpeedDown, fVampirePunchAttackUp );

		return fAttackSpeed;
	}

	/// <summary>
	/// Checks the deadlines in phase order, and each Proc method requires the phase before it.
	/// After a long frame in which all three deadlines passed, Begin, Hit and End can therefore all
	/// complete in a single call, while a phase that is out of order is ignored.
	/// </summary>
	protected void UpdateAttackState()
	{
		if ( curAttack == null ) {
			return;
		}

		if ( _hitBeginTime != null && hitBeginTime <= Time.time ) {
			ProcAttackHit();
		}

		if ( _hitEndTime != null && hitEndTime <= Time.time ) {
			ProcAttackHitEnd();
		}

		if ( _attackEndTime != null && attackEndTime <= Time.time ) {
			ProcAttackEnd();
		}
	}

	// 캐릭터에 의해서 강제로 공격 상태를 리셋해야 할 때만 사용한다.
	public void ResetAttackState()
	{
		curAttack			= null;
		attackState			= AttackState.Invalid;

		_hitBeginTime		= null;
		_hitEndTime			= null;
		_attackEndTime		= null;

		doHitCancel			= false;

		hitBeginDelay		= 0.0f;
		hitEndDelay			= 0.0f;
		attackDuration		= 0.0f;

		isWhileAvoidingAttack 			= false;
	}

	/// <summary>
	/// Runs only from Begin, so a second call, or a call after a reset, does nothing. When the
	/// attack was started through the public Attack, the animation speed drops back to the
	/// attribute's base speed at the moment of impact. Speed modifiers therefore stretch or shrink
	/// only the wind-up. Listeners on onAttackResult are raised after the state is already Hit.
	/// </summary>
	protected void ProcAttackHit()
	{
		if ( attackState != AttackState.Begin ) {
			return;
		}

		if ( resetAnimSpeedOnHit ) {
			animSpeed = GameLogicFunc.CalcAttackSpeed( curAttack );
			SetAnimSpeed( curAnimName, animSpeed );

			resetAnimSpeedOnHit = false;
		}

		attackState = AttackState.Hit;
		_hitBeginTime = null;

		if(onAttackResult != null)
			onAttackResult(this);
	}

	public event Action <Character> onAttackResult;

	/// <summary>
	/// Moves Hit to End and notifies GameManager and every component. If the queued command counts
	/// as a combo (see IsComboCommand), the attack ends at once instead of waiting for
	/// attackEndTime, which lets combos chain faster.
	/// </summary>
	protected void ProcAttackHitEnd()
	{
		if ( attackState != AttackState.Hit ) {
			return;
		}

		attackState = AttackState.End;
		_hitEndTime = null;

		GameManager.OnAttackEnd( this );

		for ( int ii = 0 ; ii < components.Count ; ++ii ) {
			components[ii].OnAttackHitEnd();
		}

		if ( hasCommands && IsComboCommand( nextCommand ) ) {
			ProcAttackEnd();
		}
	}

	/// <summary>
	/// Runs only from End. Components are told first, then the FSM gets "COMMAND DONE", and only
	/// after that is the attack state cleared.
	/// </summary>
	protected void ProcAttackEnd()
	{
		if ( attackState != AttackState.End ) {
			return;
		}

		for ( int ii = 0 ; ii < components.Count ; ++ii ) {
			components[ii].OnAttackEnd();
		}

		SendFsmEvent( "COMMAND DONE" );
		ResetAttackState();
	}

	#region 등급 아이템 살려 주자

	public GearSetItem GearSet { get; private set; }
	private List<GearItem> equippedGears;

	/// <summary>
	/// Strips everything gear granted: skills in the Gear group, stat option values and every
	/// extra-level table. Each component then receives OnStatsChanged followed by OnOptionReset, in
	/// that order.
	/// </summary>
	public void ResetGearOptions()
	{
		if ( skillSystem != null ) {
			skillSystem.RemoveSkill( Champion.Skill.SkillGroup.Gear );
		}

		if ( stats != null ) {
			stats.ResetOptionValues();
			stats.ResetExtraLevel();
			stats.ResetSpecialExtraLevel();
			stats.ResetNpcStatDownLevel();
			stats.ResetStanceSkillDamage();
		}


		foreach ( var component in components ) {
			component.OnStatsChanged();
			
			component.OnOptionReset();
		}
	}

	/// <summary>
	/// Resets first so that options never stack across repeated calls. Each gear option is applied
	/// at that gear's own level index, skipping null gear, null option lists and null options. A
	/// completed set then adds its options at the set level. If the set carries a costume part,
	/// only that part's slot is replaced in the current parts list before re-equipping.
	/// </summary>
	public void ApplyGearOptions( List<GearItem> gears )
	{
		ResetGearOptions();

		equippedGears = gears;

		GearSet = Marlboro.GearSet.GearSetTable.Instance.GetGearSet( gears );

		if ( gears != null ) {
			foreach ( var gear in gears ) {
				if ( gear == null || gear.Options == null ) {
					continue;
				}

				foreach ( var option in gear.Options ) {
					if ( option == null ) {
						continue;
					}

					option.Apply( this, gear.GetOptionLevelIndex( option ) );
				}
			}
		}

		if ( GearSet != null ) {
			foreach ( var option in GearSet.Options ) {
				if ( option == null ) {
					continue;
				}

				option.Apply( this, GearSet.Level );
			}

			PartsData partsData = PartsAsset.instance[ GearSet.SetData.PartsName ];
			if ( partsData != null ) {
				string[] partsNames = GetPartsNames();
				PartsAsset.SetPartsName( ref partsNames, (CostumeType)partsData.Type, partsData.Name );

				Equip( partsNames );
			}
		}
	}

	/// <summary>
	/// Reads only the special extra level, and gives 0 when stats is null.
	/// </summary>
	public int GetOptionValue( GearOptionType type )
	{
		int val = 0;

		if ( stats != null ) {
			val += stats.GetSpecialExtraLevel( type );
		}

		return val;
	}
	public float GetEquipCostumeOptionValue( CostumeItemOption type )
	{
		if ( costumeOptionSystem != null )
			return costumeOptionSystem.GetEquipCostumeOptionValue(type);

		return 0.0f;
	}

	#endregion

	#region preload

	/// <summary>
	/// True when nothing is tracked, including an empty or null list. Otherwise it is true only
	/// when every tracked preload reports done.
	/// </summary>
	public bool isDone {
		get {
			if ( preloads != null ) {
				foreach ( var preload in preloads ) {
					if ( preload.isDone == false ) {
						return false;
					}
				}
			}

			return true;
		}
	}

	private List<Champion.IPreload> preloads = new List<Champion.IPreload>();

	/// <summary>
	/// Clears and rebuilds the tracked list on each call. Only the AnimationHelper on this object
	/// is preloaded and tracked, so isDone waits on nothing else.
	/// </summary>
	public void Preload( PreloadData data = null )
	{
		if ( preloads == null ) {
			preloads = new List<Champion.IPreload>();
		} else {
			preloads.Clear();
		}
		
		AnimationHelper helper = GetComponent<AnimationHelper>();
		if ( helper != null ) {
			helper.Preload( data );

			preloads.Add( helper );
		}
	}

	/// <summary>
	/// Forwards to every component that also implements IPreloadable. Components exist only after
	/// Init, so calling this earlier compiles nothing.
	/// </summary>
	public void Compile( GameObject owner, PreloadData data )
	{
		for ( int i = 0; i < components.Count; ++i ) {
			Champion.IPreloadable preloadable = components[i] as Champion.IPreloadable;

			if ( preloadable != null ) {
				preloadable.Compile( owner, data );
			}
		}
	}

	#endregion

	#region 캐릭터 shape 스위칭

	public void SelectShape( string shapeName )
	{
		if ( shapeName == null ) {
			return;
		}
		
		BodyShape shapeComponent = GetComponent<BodyShape>();

		if ( shapeComponent != null ) {
			shapeComponent.Set( shapeName );
		}
	}

	#endregion

	#region custom state animation

	public event Action <Character, BoxerState, BoxerState> onStateChange;

	public string stateName
	{
		get {
			return ( _FSM != null ) ? _FSM.ActiveStateName : string.Empty;
		}
	}

	public string prevStateName
	{
		get {
			return ( _FSM != null && _FSM.Fsm.PreviousActiveState != null ) ? _FSM.Fsm.PreviousActiveState.Name : string.Empty;
		}
	}

	public float roundTimeInCurrentState { get; private set; }

	public void SendFsmEvent( string eventName )
	{
		if ( _FSM == null ) {
			return;
		}

		_FSM.SendEvent( eventName );
	}
	
	public BoxerState curState { get; private set; }
	CustomAnimationSystem customAnimations = new CustomAnimationSystem();
	
	public EvadeState evadeState { get; private set; }

	/// <summary>
	/// The event fires, and the time spent in the state resets, only on a real change of state. The
	/// evade sub-state is cleared on every call whose new state is not Evade, even when the state
	/// did not change.
	/// </summary>
	public void OnStateChange( BoxerState newState )
	{
		BoxerState oldState = curState;
		curState = newState;

		if ( oldState != curState ) {
			if ( onStateChange != null ) {
				onStateChange( this, oldState, curState );
			}
			ResetStateTimeInfo();
		}

		if ( newState != BoxerState.Evade ) {
			evadeState = EvadeState.Invalid;
		}
	}

	public bool CheckState( BoxerState state )
	{
		return ( curState == state );
	}

	public bool CheckAttackState( AttackState state )
	{
		return ( CheckState( BoxerState.Attack ) && attackState == state );
	}

	public bool CheckPrevState( string name )
	{
		return ( prevStateName == name );
	}

	/// <summary>
	/// Compares the enum member's name with the FSM's previous state name. It only works while the
	/// FSM states are named exactly like the BoxerState members.
	/// </summary>
	public bool CheckPrevState( BoxerState state )
	{
		return ( CheckPrevState( EnumUtil<BoxerState>.Instance.GetEnumString( state ) ) );
	}

	#region time tracking

	void UpdateStateTimeInfo()
	{
		// Uses round time rather than frame time. It is advanced only through UpdateRoundTime,
		// which skips while paused.
		roundTimeInCurrentState += GameTime.deltaRoundTime;
	}
	
	void ResetStateTimeInfo()
	{
		roundTimeInCurrentState = 0.0f;
	}

	#endregion

	#endregion

	#region Custom animation

	public void SetAnimation(BoxerState state, string animName, int priority = 0)
	{
		customAnimations.Set(state, animName, priority);
	}

	public void ResetAnimation(BoxerState state)
	{
		customAnimations.Reset(state);
	}

	#endregion

	#region Etc For Script

	// 스킬 코드 작성할 때 사용됨
	protected bool[] _rollupFlag = new bool[3];
	/// <summary>
	/// Slot 0 is HP, 1 is DP and 2 is rage, matching UpdateRollupData and the RollupEnum casts in
	/// ResetRollup. A true flag marks an active recovery animation, and the paired float is its
	/// target value.
	/// </summary>
	protected float[] _rollupTargetData = new float[3];

	public bool isRollUp
	{
		get {
			// Only HP and DP recovery count; a rage-gauge rollup in slot 2 does not make this
			// true.
			return _rollupFlag != null && ( _rollupFlag[0] || _rollupFlag[1] );
		}
	}

	protected bool _isWhileAvoidingAttack;
	/// <summary>
	/// 회피 실행후 상대가 공격 시작했는지 여부 
	/// </summary>
	/// <value><c>true</c> if is while avoiding attack; otherwise, <c>false</c>.</value>
	public bool isWhileAvoidingAttack { get {return _isWhileAvoidingAttack;} set {_isWhileAvoidingAttack = value;} }

	protected bool _isSuccessEvade;
	/// <summary>
	/// 회피 성공 여부
	/// </summary>
	/// <value><c>true</c> if is success evade; otherwise, <c>false</c>.</value>
	public bool isSuccessEvade { get {return _isSuccessEvade;} set {_isSuccessEvade = value;} }

	protected float _weavingSpeed = 1.0f;

	/// <summary>
	///  위빙 속도 스킬에 의한 변경
	/// </summary>
	/// <value>The weaving speed.</value>
	public float weavingSpeed { get {return _weavingSpeed;} set {_weavingSpeed = value;} }

	#endregion

	#region wander (buffer zone)

	public bool wasRingCollision
	{
		get {
			if ( wanderSystem != null ) {
				return wanderSystem.isCollision;
			}

			return false;
		}
	}

	public bool isHitMoving
	{
		get {
			if ( wanderSystem != null ) {
				return wanderSystem.CheckHitMove();
			}

			return false;
		}
	}

	#endregion

	#region shortened properties

	public PlayMakerFSM fsm {
		get {
			return _FSM;
		}
	}

	public GameObject cachedGameObject {
		get {
			return _go;
		}
	}
	public bool canEvade{
		get{
			return !CheckBuffActivated(SkillAbilityType.EVADE_BAN)
				&& !CheckBuffActivated(SkillAbilityType.CANT_COMMAND_ITEM);
		}
	}
	public bool canGuard{
		get{
			return !CheckBuffActivated(SkillAbilityType.GUARD_BAN)
				&& !CheckBuffActivated(SkillAbilityType.CANT_COMMAND_ITEM);
		}
	}

	public bool canAttack{
		get{
			return !CheckBuffActivated(SkillAbilityType.GUARD_BAN)
				&& !CheckBuffActivated(SkillAbilityType.CANT_COMMAND_ITEM);
		}
	}

	/// <summary>
	/// Returns the first component of type T in creation order, still typed as CharacterComponent.
	/// It returns null when the list is empty or nothing matches.
	/// </summary>
	public CharacterComponent GetCharacterComponent<T>()
	{
		if ( components == null || components.Count == 0 ) {
			return null;
		}

		for ( int i = 0 ; i < components.Count ; ++i ) {
			CharacterComponent component = components[i] as CharacterComponent;

			if ( component is T ) {
				return component;
			}
		}

		return null;
	}

	public string curAnimName
	{
		get {
			return ( _curAnimName != null ) ? _curAnimName.Value : string.Empty;
		}
	}

	protected string animName {
		get { return ( _animName != null ) ? _animName.Value : string.Empty; }
		set { if ( _animName != null ) _animName.Value = value; }
	}

	public string defaultIdleAnimName {
		// Falls back to "Idle" when the FSM has no such variable. The setter ignores empty names
		// and names for which IsAnimExists finds no clip, so an unknown animation never becomes
		// the default idle.
		get { return ( _defaultIdleAnimName != null ) ? _defaultIdleAnimName.Value : "Idle"; }
		set { 
			if (string.IsNullOrEmpty(value) == false && IsAnimExists(value)) {
				_defaultIdleAnimName.Value = value;
			}	
		}
	}
	
	public SideType curSide
	{
		get {
			return _curSide;
		}
	}
	
	protected float animSpeed	{
		get { return ( _animSpeed != null ) ? _animSpeed.Value : 1.0f; }
		set { if ( _animSpeed != null ) _animSpeed.Value = value; }
	}
	
	protected float animSkip {
		get { return ( _animSkip != null ) ? _animSkip.Value : 0.0f; }
		set { if ( _animSkip != null ) _animSkip.Value = value; }
	}
	
	protected float animBlendTime {
		get {
			return ( _animBlendTime != null ) ? _animBlendTime.Value : 0.0f;
		}
	}
	
	protected float evadeBlendTime {
		get { return ( _evadeBlendTime != null ) ? _evadeBlendTime.Value : 0.0f; }
		set { if ( _evadeBlendTime != null ) _evadeBlendTime.Value = value; }
	}
	
	public bool hasFeiting {
		get {
			if ( skillSystem == null ) {
				return false;
			}

			// A positive evade-move-power ability is what enables feints. CheckExecutableEvade
			// uses this to allow an opposite-direction evade during an evade wind-up.
			if ( skillSystem.GetSkillAbilityValue(SkillAbilityType.EVADE_MOVEPOWER_UP) > 0.0f ) {
				return true;
			}

			return false;
		}
	}

	public float ADUpOpponentWeavingValue {
		get{
			if ( skillSystem == null ) {
				return 0.0f;
			}

			return skillSystem.GetSkillAbilityValue(SkillAbilityType.OP_ADUP_WEAVING_POWERUP);
		}
	}


	public bool isSuperArmor
	{
		get
		{
			return _skillSystem != null ? _skillSystem.isSuperArmor : false;
		}
	}

	public float superArmorTime
	{
		get
		{
			return _skillSystem != null ? _skillSystem.superArmorTime : 0.0f;
		}
	}

	public float superArmorLeftTime
	{
		get
		{
			return _skillSystem != null ? _skillSystem.superArmorLeftTime : 0.0f;
		}
	}


	public bool hasQuickBlock
	{
		get {
			return _enableQuickBlock;
		}
	}


	public Marlboro.MatchRound.GameResultAttribute gameResultAttribute {
		get {
			return _gameResultAttribute;
		}
	}

	public DownRecoverySystem downRecoverySystem {
		get {
			return _downRecoverySystem;
		}
	}

	public SkillSystem skillSystem {
		get {
			return _skillSystem;
		}
	}
	
	public Transform TM	{
		get { return _TM; }
	}
	
	public Transform hitTransform
	{
		get {
			return GetFingerTransform( curSide );
		}
	}

	public Color skinColor {
		get { return _SkinColor; }
		protected set { _SkinColor = value; }
	}
	
	public Dictionary <string, Color> partsColors {
		get { return _PartsColors; }
		set { _PartsColors = value; }
	}
	
	public ColorEffect colorEffect {
		get { return _colorEffect; }
	}

	public CommandID lastCommand {
		get { return _lastCommand; }
		set { _lastCommand = value; }
	}
	public float commandTime {
		get { return _CommandTime; }
		protected set { _CommandTime = value; }
	}

	public bool paused { get; protected set; }
	public float pausedTime { get; protected set; }
	
	public bool isShaking {
		get { return _ShakeTime.HasValue && _ShakeTime.Value > 0.0f; }
	}
	
	public BaseCharacterData characterData {
		get { return _characterData; }
	}

	public float staminaGauge {
		// With no stamina system, the gauge and penalty read 1.0. That keeps lowStamina false,
		// because it requires a penalty strictly below 1.0.
		get { return staminaSystem != null ? staminaSystem.gauge : 1.0f; }
	}

	public bool staminaInfinite {
		get { return staminaSystem != null ? staminaSystem.infiniteGauge : false; }
	}

	public float staminaGauge_thenAttack {
		get { return staminaSystem != null ? staminaSystem.gauge_then_attack : 1.0f; }
	}

	public float staminaPenalty {
		get { return staminaSystem != null ? staminaSystem.penaltyValue : 1.0f; }
	}

	public bool lowStamina {
		get { return staminaPenalty < 1.0f; }
	}
	
	public CommandID nextCommand
	{
		get {
			if ( hasCommands ) {
				// Peeks without removing; only TryNextCommand takes commands out of the queue.
				return queueCommands.Peek().command;
			}
			
			return CommandID.Invalid;
		}
	}
	
	public bool hasCommands
	{
		get {
			return queueCommands.Count > 0;
		}
	}
	
	public bool blockCommands {
		get {
			return ( _blockCommands != null ) ? _blockCommands.Value : false;
		}
	} 
	
	public bool facingOpponent {
		get {
			return ( _facingOpponent != null ) ? _facingOpponent.Value : false;
		}
	}
	
	public bool wandering {
		get {
			return ( _wandering != null ) ? _wandering.Value : false;
		}
	} 

	public bool isAttackSuccess { get; protected set; }

	private bool isHitDelayNow
	{
		get {
			// True only during the window between impact and hit end of this character's own
			// attack. Every executable check except mega punch refuses new commands during it.
			return CheckState( BoxerState.Attack ) && attackState == AttackState.Hit;
		}
	}

	public bool isHitClinchPreviousState
	{
		get 
		{
			return CheckState( BoxerState.ClinchTry ) && attackState == AttackState.Begin;
		}
	}

	public bool isGroggy {
		get { return groggyStateSystem != null ? groggyStateSystem.isGroggy : false; }
	}

	public bool isGroggyWarning {
		get { return groggyStateSystem != null ? groggyStateSystem.isWarning : false; }
	}

	public bool groggyRecoverable { get; private set; }
	
	public bool isDown {
		get {
			// Down is tied to DP alone. DP can be at most curHP, so an HP of zero also forces
			// down.
			return ( curDP <= 0.0f );
		}
	}

	public bool isMegaPunchDown {
		get;
		protected set;
	}

	public bool isRage {
		get {
			return ( _rageSystem != null ) ? _rageSystem.isRage : false;
		}
	}

	public float rageGauge {
		get {
			return ( _rageSystem != null ) ? _rageSystem.gauge : 0.0f;
		}
	}

	public float rageDuration {
		get {
			if (_rageSystem == null)
				return 0;

			return _rageSystem.duration;
		}
	}

	public float curHP {
		get { return _curHP; }
		set {
			// Clamps to [0, maxHP] and recomputes the normalized value through the precomputed
			// inverse. With maxHP 200, writing 250 stores 200 (normalized 1.0) and writing 50
			// gives 0.25. DP is not re-clamped here, so a caller lowering HP should write DP
			// afterwards, as ProcDamage does.
			_curHP = Mathf.Clamp( value, 0.0f, maxHP );
			_curHP.customMessage = "CurrentHP";
			_normalizeHP = Mathf.Clamp01( _curHP * inverseMaxHP );
			_normalizeHP.customMessage = "NormalizeHP";

			// Only for the player during an active mission: the normalized HP is sent as a whole
			// percent, rounded up, so 0.231 is sent as 24.
			if (GameManager.IsPlayer(this) && MonoSingleton<SuperrichMissionManager>.instance.isMissionActive) {
				MonoSingleton<SuperrichMissionManager>.instance.UpdateHPRate(Mathf.CeilToInt(GameManager.player.normalizeHP * 100f));
			}
		}
	}

	public float curDP {
		get { return _curDP; }
		set {
			// DP is capped by current HP, not max HP, but normalized against max HP. With maxHP
			// 200 and curHP 120, writing 150 stores 120 and normalizeDP becomes 0.6.
			_curDP = Mathf.Clamp( value, 0.0f, curHP );
			_curDP.customMessage = "CurrentDP";
			_normalizeDP = Mathf.Clamp01( _curDP * inverseMaxHP );
			_normalizeDP.customMessage = "NormalizeDP";
		}
	}

	public int displayDP
	{
		get
		{
			// Rounded up so that any positive remainder shows at least 1. Only exactly zero DP,
			// the down condition, shows 0.
			return Mathf.CeilToInt(curDP);
		}
	}

	// usequencer 변수 바인딩 목적으로 만듦
	public float normalizeHP {
		get { return _normalizeHP; }
	}

	public float normalizeDP {
		get { return _normalizeDP; }
	}
	
	public BoxerStats stats {
		get { return _stats; }
	}

	public CostumeOptionSystem costumeOption{
		get { return costumeOptionSystem; }
	}
	
	public bool isTriedToClinch
	{
		get {
			return clinchSystem.isTriedToClinch;
		}
	}

	public bool isClinching
	{
		get {
			if ( clinchSystem == null ) {
				return false;
			}
		
			// Also true while the FSM sits in any state whose name contains "Clinch", even if the
			// clinch system itself is not active.
			return clinchSystem.isClinching || stateName.Contains("Clinch");
		}
	}

	public float clinchTime
	{
		get {
			if ( clinchSystem == null ) {
				return 0.0f;
			}
			
			return clinchSystem.clinchTime;
		}
	}

	public bool isClinchEnabled
	{
		get {
			if ( clinchSystem == null ) {
				return false;
			}
			
			return clinchSystem.enabled;
		}
	}

	public void SetClinchEnable( bool enable )
	{
		clinchSystem.SetEnable( enable );
	}

	public bool isReservationClinchBlock
	{
		get {
			if ( clinchSystem == null ) {
				return false;
			}

			return clinchSystem.isReservationClinchBlock;
		}
	}

	public float maxHP {
		get { return _stats.HP; }
	}
	
	public float inverseMaxHP {
		get { return _stats.inverseHP; }
	}

	public bool lowHP {
		// Despite its name, this compares normalized DP, not HP, with the configured threshold.
		get { return (normalizeDP < MonoSingleton<Constants>.instance.lowHpValue); }
	}

	public bool dontRestoreBackground {
		get { return _skillSystem != null ? _skillSystem.dontRestoreBackground : false; }
	}

	public bool isAttackingMegaPunch
	{
		get {
			return _skillSystem != null ? _skillSystem.isAttackingMegaPunch : false;
		}
	}

	public SuperArmorSkill superArmorSkill
	{
		get {
			return _skillSystem != null ? _skillSystem.superArmorSkill : null;
		}
	}

	public bool isBuffTextSpawned {
		get {
			if ( _skillSystem != null ) {
				return _skillSystem.isTextSpawned;
			}

			return false;
		}
	}
	#endregion

	#region hand, finger transform

	public Transform GetFingerTransform( SideType side )
	{
		// An Invalid side is replaced by a random hand. Random.Range(0,100) yields 0 to 99, so
		// Left takes the 49 values 51 to 99 and Right the 51 values 0 to 50. Arrays use slot 1 for
		// the left hand and slot 2 for the right, as filled in InitTransforms.
		if ( side == SideType.Invalid ) {
			side = UnityEngine.Random.Range( 0, 100 ) > 50 ? SideType.Left : SideType.Right;
		}

		return _fingerTransforms[ (int)side ];
	}
	
	public Transform GetHandTransform( SideType side )
	{
		if ( side == SideType.Invalid ) {
			side = UnityEngine.Random.Range( 0, 100 ) > 50 ? SideType.Left : SideType.Right;
		}

		return _handTransforms[ (int)side ];
	}

	#endregion

	#region set side

	public void SetSide( SideType side )
	{
		_curSide = side;
	}

	#endregion

	#region parts name

	public string[] GetPartsNames()
	{
		// Returns an empty array rather than null before the first Equip, so callers can iterate
		// without a check.
		return _PartsNames ?? new string[ 0 ];
	}

	public string GetPartsName( CostumeType type )
	{
		int iType = (int)type;

		// Returns an empty string for out-of-range types or before any Equip. A slot that Equip
		// never filled returns null instead.
		if ( _PartsNames == null || iType >= _PartsNames.Length ) {
			return string.Empty;
		}

		return _PartsNames[ iType ];
	}

	#endregion

	#region helper method

	/// <summary>
	/// Asks AnimationHelper first and falls back to the legacy Animation component's clip list.
	/// Null or empty names, or neither component, give false.
	/// </summary>
	private bool IsAnimExists( string anim )
	{
		if (string.IsNullOrEmpty(anim)) {
			return false;
		}

		AnimationHelper helper = GetComponent<AnimationHelper>();
		if ( helper != null ) {
			return helper.IsExist(anim);
		}

		Animation animation = GetComponent<Animation>();
		if ( animation != null ) {
			return (animation.GetClip( anim ) != null);
		}

		return false;
	}

	public static Character FindWithTag( string tagName )
	{
		Character character = null;

		GameObject go = GameObject.FindGameObjectWithTag( tagName );
		if ( go != null ) {
			character = go.GetComponent<Character>();
		}

		return character;
	}

	/// <summary>
	/// Clip length divided by the animation speed: a 1.5 s clip at speed 2 lasts 0.75 s. A missing
	/// clip yields 1 second.
	/// </summary>
	protected float GetExpressionDuration()
	{
		AnimationClip clip = GetComponent<Animation>().GetClip( animName );
		if ( clip == null ) {
			return 1.0f;
		}

		return clip.length / animSpeed;
	}

	#endregion
	
	#region methods

	// NOTE : Update 될 때 먼저 실행되는 GameStart 외의 IEventDelegate들에게 다음 이벤트를 보낼 수 있도록
	// Awake에서 하던 작업을 Init 으로 이전함
	public virtual void Init()
	{
		#region components

		// Components must exist before the command tables and physics sleep, because later calls
		// in Init and every broadcast iterate the components list.
		InitComponents();

		#endregion

		#region check executable functions

		InitCheckExecutableFuncs();

		#endregion
		
		#region command execute functions
		
		InitCommandExecuteFuncs();
		
		#endregion

		#region etc

		ResetRollupFlag();

		// 라운드가 진행되지 않을 때 물리 계산에서 제외하기위해서 캠프에서도 아싸리 Attackeff에 붙어 있는 RigidBody 무력화 시켜주기 (기본 공격 프랩)
		SleepBoxer( true );

		#endregion
	}

	void Start()
	{
		// Listener registration waits for Start, so the singleton event manager is asked only
		// after every object's Awake has run.
		AttachListener();

	}

	void Awake()
	{
		// Stats and the result record are created here, before Init, so their properties are safe
		// to read as soon as the object exists.
		_stats = new BoxerStats( this );

		_gameResultAttribute = new GameResultAttribute();

		// Reuses a ColorEffect found anywhere in the children and adds one to the root only when
		// none exists.
		_colorEffect = GetComponentInChildren<ColorEffect>();
		if ( _colorEffect == null ) {
			_colorEffect = gameObject.AddComponent<ColorEffect>();
		}

		#region fsm

		// Every FSM variable is bound once by name here. The wrapper properties read these handles
		// and fall back to defaults when the FSM or a variable is missing.
		_FSM = GetComponent<PlayMakerFSM>();
		if ( _FSM != null ) {
			_curAnimName			= _FSM.FsmVariables.GetFsmString( "curAnimName" );
			_defaultIdleAnimName	= _FSM.FsmVariables.GetFsmString( "defaultIdleAnimName" );

			_animSpeed				= _FSM.FsmVariables.GetFsmFloat( "animSpeed" );
			_animName				= _FSM.FsmVariables.GetFsmString( "animName" );
			_animSkip				= _FSM.FsmVariables.GetFsmFloat( "animSkip" );
			_animBlendTime			= _FSM.FsmVariables.GetFsmFloat( "blendTime" );
			_evadeBlendTime			= _FSM.FsmVariables.GetFsmFloat( "evadeBlendTime" );
			
			_blockCommands			= _FSM.FsmVariables.GetFsmBool( "blockCommands" );
			_facingOpponent			= _FSM.FsmVariables.GetFsmBool( "facingOpponent" );
			_wandering				= _FSM.FsmVariables.GetFsmBool( "wandering" );
			
			_hitBeginDelay			= _FSM.FsmVariables.GetFsmFloat( "hitBeginDelay" );
			_hitEndDelay			= _FSM.FsmVariables.GetFsmFloat( "hitEndDelay" );
			_attackEndDelay			= _FSM.FsmVariables.GetFsmFloat( "attackEndDelay" );				
		}

		#endregion

		#region local transforms

		_TM = transform;

		_go = gameObject;

		InitTransforms();
		
		#endregion
	}

	/// <summary>
	/// Components are told before the listeners are removed. Unregistering is skipped when the
	/// event manager singleton is no longer available.
	/// </summary>
	void OnDestroy()
	{
		if ( components != null && components.Count > 0 ) {
			for ( int i = 0; i < components.Count; ++i ) {
				components[i].OnDestory();
			}
		}

		DetachListener();
	}

	#endregion

	#region listener

	private void AttachListener()
	{
		MonoSingleton<EventDelegateManager>.instance.AddListener( EventExecuteID.GameStart, this );
		MonoSingleton<EventDelegateManager>.instance.AddListener( EventExecuteID.GameEnd, this );
		MonoSingleton<EventDelegateManager>.instance.AddListener( EventExecuteID.RoundStart, this );
		MonoSingleton<EventDelegateManager>.instance.AddListener( EventExecuteID.RoundResumeAfterDown, this );
		MonoSingleton<EventDelegateManager>.instance.AddListener( EventExecuteID.RoundEnd, this );
	}

	private void DetachListener()
	{
		if ( MonoSingleton<EventDelegateManager>.available ) {
			MonoSingleton<EventDelegateManager>.instance.DetachListener( EventExecuteID.GameStart, this );
			MonoSingleton<EventDelegateManager>.instance.DetachListener( EventExecuteID.GameEnd, this );
			MonoSingleton<EventDelegateManager>.instance.DetachListener( EventExecuteID.RoundStart, this );
			MonoSingleton<EventDelegateManager>.instance.DetachListener( EventExecuteID.RoundResumeAfterDown, this );
			MonoSingleton<EventDelegateManager>.instance.DetachListener( EventExecuteID.RoundEnd, this );
		}
	}

	#endregion

	#region method for component

	private void ResetRollupFlag()
	{
		_rollupFlag[0] = false;
		_rollupFlag[1] = false;
		_rollupFlag[2] = false;
			
		_rollupTargetData[0] = 0.0f;
		_rollupTargetData[1] = 0.0f;
		_rollupTargetData[2] = 0.0f;
	}

	#region component creation

	/// <summary>
	/// Does nothing without a components list or a running GameManager, leaving the character with
	/// no subsystems and the null-guarded properties on their defaults. The add order here is the
	/// order in which every broadcast loop reaches the components.
	/// </summary>
	private void InitComponents()
	{
		if ( components == null ) {
			return;
		}

		if ( MonoSingleton<GameManager>.available == false ) {
			return;
		}

		_rageSystem = new RageSystem( this );
		components.Add( _rageSystem );

		_faceScar = new FaceScar( this );
		components.Add( _faceScar );

		_damageRecovery = new DamageRecovery( this ); 
        components.Add( _damageRecovery );

		_skillSystem = new SkillSystem( this );
		components.Add( _skillSystem );

		wanderSystem = new WanderSystem( this );
		components.Add( wanderSystem );

		groggyStateSystem = new GroggyStateSystem(this);
		components.Add( groggyStateSystem );

		clinchSystem = new ClinchSystem( this );
		components.Add( clinchSystem );
		
		statusSystem = new StatusSystem( this );
		components.Add( statusSystem );

		costumeOptionSystem = new CostumeOptionSystem(this);
		components.Add( costumeOptionSystem );  

		staminaSystem = new StaminaSystem( this );
		components.Add( staminaSystem );
		
		// Starts with an undefined match type, so the player gets the controlled system and
		// opponents the AI one. OnStartGame re-evaluates this with the real match type.
		InitDownRecoverySystem(MatchType.UNDEFIEND);

		_damageRecovery.AddListener( clinchSystem );
	}

	private void InitDownRecoverySystem( MatchType match )
	{
		// Tutorial matches and every non-player character use the AI-driven recovery; only the
		// player outside a tutorial gets the controlled one.
		bool ignoreControllSystem = ( match == MatchType.TUTORIAL );
		bool isOpponent = ( GameManager.IsPlayer( this ) == false );

		bool useAiDownRecovery = ignoreControllSystem || isOpponent;

		Type curSystemType = ( downRecoverySystem != null ) ? downRecoverySystem.GetType() : null;
		Type fitSystemType = ( useAiDownRecovery ) ? typeof( AiDownRecoverySystem ) : typeof( ControllDownRecoverySystem );

		// Keeps the existing instance when its type already fits, so repeated game starts do not
		// recreate it. A replacement is removed from the list and the new system is appended at
		// the end of components.
		if ( curSystemType == fitSystemType ) {
			return;
		}

		if ( downRecoverySystem != null ) {
			components.Remove( downRecoverySystem );
		}

		if ( useAiDownRecovery ) {
			_downRecoverySystem = new AiDownRecoverySystem( this );
		} else {
			_downRecoverySystem = new ControllDownRecoverySystem( this );
		}

		components.Add( downRecoverySystem );
	}

	#endregion

	#region scar

	public void MakeScar()
	{
		if ( _faceScar == null ) {
			return;
		}

		_faceScar.Scar();
	}

	public void MakeFullScar()
	{
		if ( _faceScar == null ) {
			return;
		}

		_faceScar.FullScar();
	}

	public void ResetScar()
	{
		if ( _faceScar == null ) {
			return;
		}

		_faceScar.Reset();
	}

	#endregion

	#region Transform Methods

	/// <summary>
	/// Runs once; later calls return early. The map includes inactive children, and when two
	/// transforms share a name the first one returned by GetComponentsInChildren is kept.
	/// </summary>
	private void InitTransforms()
	{
		if ( transformTable != null ) {
			return;
		}

		transformTable = new Dictionary<string, Transform> ();
		
		Transform[] childTransforms = gameObject.GetComponentsInChildren<Transform>( true );
		foreach ( Transform tm in childTransforms ) {
			if ( transformTable.ContainsKey( tm.name ) ) {
				continue;
			}
			
			transformTable.Add( tm.name, tm );
		}

		int iSidesCount = Enum.GetValues( typeof( SideType ) ).Length;

		_handTransforms		= new Transform[ iSidesCount ];
		_fingerTransforms	= new Transform[ iSidesCount ];
		
		_handTransforms[0]		= null;
		// The hand bones and the root bone are read with the dictionary indexer, so the rig must
		// contain these names or a KeyNotFoundException is thrown. The arrays are sized by the
		// number of SideType values, and slot 0 stays empty for Invalid.
		_handTransforms[1]		= transformTable["Bip001 L Hand"];
		_handTransforms[2]		= transformTable["Bip001 R Hand"];

		_fingerTransforms[0]	= null;

		Transform fingerTM;
		// The presence of the left custom finger bone decides the whole pair. If it exists, the
		// right one is also expected under its custom name; otherwise both come from the standard
		// finger nub bones.
		if ( transformTable.TryGetValue("Bone_FingerL", out fingerTM) ) {
			_fingerTransforms[1]	= transformTable["Bone_FingerL"];
			_fingerTransforms[2]	= transformTable["Bone_FingerR"];
		} else {
			_fingerTransforms[1]	= transformTable["Bip001 L Finger0Nub"];
			_fingerTransforms[2]	= transformTable["Bip001 R Finger0Nub"];
		}

		_RootBone = transformTable[ "Bip001" ];
	}
	
	public void InvalidateCurrentAnimation( string animName )
	{
		_curAnimName.Value = animName;
	}
	
	/// <summary>
	/// A name containing "/" is treated as a hierarchy path relative to this object. A bare name is
	/// looked up in the table and yields null when absent, rather than throwing.
	/// </summary>
	public Transform FindTransform( string name )
	{
		if ( transformTable == null ) {
			InitTransforms();
		}

		if (name.Contains("/")) {
			return transform.Find(name);
		} else {
			Transform finding = null;
			transformTable.TryGetValue (name, out finding);
			
			return finding;
		}
	}
	
	#endregion
	
	/// <summary>
	/// Returns the character to a fresh idle state. Pending commands go and a paused animation is
	/// resumed, though postponed invokes are discarded rather than replayed. Attack state clears,
	/// HP and DP refill, and components and round results are reset. Idle is sent to the FSM, then
	/// every pending Invoke is cancelled and skill and forced states are cleared. Temporary stat
	/// levels are dropped and OnStatsChanged runs, refilling HP and DP against the recalculated
	/// maximum.
	/// </summary>
	public void Reset()
	{
		#region reset timer

		lastCommand		= CommandID.Invalid;
		evadeState		= EvadeState.Invalid;
		commandTime		= 0.0f;
		
		#endregion
		
		#region reset queuedCommands

		queueCommands.Clear();
		
		#endregion
		
		#region reset pause
		
		if ( paused ) {
			AnimationHelper animationHelper = GetComponent<AnimationHelper>();
			if ( animationHelper != null ) {
				animationHelper.Resume();
			}

			paused = false;
		}
		
		#endregion		

		#region etc		

		isMegaPunchDown = false;
		ResetAttackState();

		_isWhileAvoidingAttack	= false;
		_isSuccessEvade			= false;

		curHP		= maxHP;
		curDP		= maxHP;
	
		foreach ( CharacterComponent component in components ) {
			component.Reset();
		}

		if ( gameResultAttribute != null ) {
			gameResultAttribute.Reset();
		}
	
		#endregion

		#region set idle

		animName = defaultIdleAnimName;
		SendFsmEvent( "idle" );

		#endregion
		
		#region after the idle

		postponedInvokes.Clear();
		CancelInvoke();
		
		ResetRollupFlag();

		ResetSkillExecute();

		ResetForceState();

		ResetStateTimeInfo();

		_stats.ResetTempLevel();
		OnStatsChanged();

		_characterData = null;
		isSkillActive = true;
		groggyRecoverable = true;

		#endregion
	}

	public void ResetForceState()
	{
		blockBreakState = ForceState.Invalid;
		clinchState = ForceState.Invalid;
		megaPunchState = ForceState.Invalid;
		groggyForceState = ForceState.Invalid;

	}


	#region parts

	public void Equip( string[] partsNames )
	{
		Equip(partsNames, null);
	}

	/// <summary>
	/// A null or empty array is ignored and the previous parts stay. Otherwise the slot array is
	/// rebuilt by each part's costume type: unknown or empty names are skipped, and a later part of
	/// the same type overwrites an earlier one.
	/// </summary>
	public void Equip( string[] partsNames, string bodyShapeName )
	{
		if ( partsNames == null || partsNames.Length == 0 ) {
			return;
		}

		_PartsNames = new string[ PartsAsset.TypeCount ];

		foreach ( string eachName in partsNames ) {
			if ( string.IsNullOrEmpty( eachName ) ) {
				continue;
			}

			PartsData data = PartsAsset.instance[ eachName ];
			if ( data == null ) {
				continue;
			}

			_PartsNames[ data.Type ] = data.Name;
		}

		// With no shape name given, the current shape is kept. Without a BodyShape component the
		// method returns after updating _PartsNames, before meshes, effects or change events are
		// refreshed.
		if ( string.IsNullOrEmpty( bodyShapeName ) ) {
			BodyShape shapeComponent = GetComponent<BodyShape>();
			if ( shapeComponent == null ) {
				return;
			}
			
			bodyShapeName = shapeComponent.curShapeName;
		}

		PartsAsset.Refresh( gameObject, partsNames, bodyShapeName );
		
		SelectShape( bodyShapeName );

		RefreshPartsEffects();

		OnPartsChanged();
	}

	/// <summary>
	/// Compares the effects the current parts need with those already playing. Matching effects are
	/// kept, effects no longer needed are destroyed, and only the missing ones are created and
	/// started. Matched names are removed from the set that GetPartsEffects returned while
	/// iterating. An effect that fails to create is skipped and is not retried.
	/// </summary>
	private void RefreshPartsEffects()
	{
		HashSet<string> effectSet = PartsAsset.instance.GetPartsEffects(_PartsNames);

		// no effect
		if ( effectSet == null || effectSet.Count == 0 ) {
			ClearPartsEffects();
			return;
		}

		Dictionary<string, EffectObject> newTable = new Dictionary<string, EffectObject>();
		List<string> removeNameList = new List<string>();


		foreach ( KeyValuePair<string, EffectObject> keyPair in effectTable ) {
			if ( effectSet.Contains( keyPair.Key ) ) {
				newTable[keyPair.Key] = keyPair.Value;
				effectSet.Remove( keyPair.Key );
			} else {

				keyPair.Value.Destroy();
			}
		}

		foreach ( var effectName in effectSet ) {
			EffectObject effectObject = EffectObject.Create( gameObject, effectName );
			if ( effectObject == null ) {
				continue;
			}

			newTable[ effectName ] = effectObject;
			effectObject.Play();
		}


		effectTable = newTable;
	}


	private void ClearPartsEffects()
	{
		foreach ( var effect in effectTable.Values ) {
			effect.Destroy();
		}
		
		effectTable.Clear();
	}

	public void ChangePartsColor( string partsName, Color color )
	{
	}
	
	public void ChangeFaceTexture( Texture2D newTexture )
	{
		Material[] faceMaterials = PartsAsset.instance.GetPartsMaterials( gameObject, CostumeType.HAIRSTYLE );

		// 2014-04-24 eyebrow 버그?로 추정되는 것이 생김 원인은 tile 단위의 texture mapping 이므로 
		// body texture가 meshInfo[3] 의 struct 의 추가
		faceMaterials[1].mainTexture = newTexture;
	}

	[Obsolete("Diffuse Texture 를 사용하는 방식으로 변경해야 합니다.")]
	public void ChangeSkinColor( Color color )
	{
	}

	#endregion
	
	#region rollup

	public void DownHealthRecovery()
	{
		_rollupFlag[1] = true;
		// The DP target closes a configured percentage of the gap up to current HP. With HP 100,
		// DP 40 and a rate of 50, the target is 40 + 0.5 × 60 = 70, never more than HP.
		_rollupTargetData[1] = Mathf.Min( curDP + MonoSingleton<Constants>.instance.injuryRecoveryRate / 100.0f * ( curHP - curDP ), curHP );

		MonoSingleton<GameManager>.instance.OnStatListener( this, _rollupTargetData );
	}

	public void KoHealthRecovery()
	{
		_rollupFlag[0] = true;
		_rollupFlag[1] = true;

		var chocolateHp = MonoSingleton<Constants>.instance.chocolateBarHPRecoveryRate / 100f * maxHP;
		var chocolateDp = MonoSingleton<Constants>.instance.chocolateBarDPRecoveryRate / 100f * maxHP;

		// HP rises by a percentage of max HP, capped at max. DP rises by its own percentage, but
		// no further than the new HP target. With max 200, HP 60, DP 0 and rates of 20 and 30, HP
		// targets 100. DP adds min(60, 40 + 60 − 0) = 60, giving 60.
		_rollupTargetData[0] = Mathf.Min(curHP + chocolateHp, maxHP);
		_rollupTargetData[1] = Mathf.Min(curDP + Mathf.Min(chocolateDp, (chocolateHp + curHP - curDP)), _rollupTargetData[0]);

		MonoSingleton<GameManager>.instance.OnStatListener( this, _rollupTargetData );
	}

	public void FullUpHealthRecovery()
	{
		// Targets are set only in a tutorial with auto-recovery on. The listener is notified in
		// every case, with whatever targets the array already holds.
		if ( TutorialManager.Use && MonoSingleton<TutorialManager>.instance.isTutorial
			    && MonoSingleton<TutorialManager>.instance.IsTutorialOptionActive(TutorialOptionType.AutoRecovery) ) {
			_rollupFlag[0] = true;		
			_rollupFlag[1] = true;


			_rollupTargetData[0] = maxHP;
			_rollupTargetData[1] = maxHP;

			if ( MonoSingleton<GameManager>.available && MonoSingleton<GameManager>.instance.CheckGameMode( GameType.InGameTutorialMode ) && GameManager.rounding ) {
				UIRoundPanel roundPanel = MonoSingleton<UIPanelManager>.instance.FindPanel( "RoundPanel" ) as UIRoundPanel;
				roundPanel.ClearDamageEffect();
			}
		}
		
		MonoSingleton<GameManager>.instance.OnStatListener( this, _rollupTargetData );	
	}

	public void RageGauseRise()
	{
		_rageSystem.OnBreakTimeSelect();

		MonoSingleton<GameManager>.instance.OnStatListener( this, _rollupTargetData );
	}

	public void SetRageInitGauge( float value )
	{
		_rageSystem.SetInitGauge( value );
	}

	#endregion

	#region stat

	public void SetStats( BaseCharacterData newData )
	{
		_characterData = newData;
		_stats.SetData( newData );

		OnStatsChanged();
	}

	public void SetStats( StatData levels )
	{
		_stats.SetData( levels );
		OnStatsChanged();
	}

	/// <summary>
	/// Any stat change refills HP and DP to the new maximum, so SetStats during a round also heals
	/// fully.
	/// </summary>
	private void OnStatsChanged()
	{
		curHP = maxHP;
		curDP = maxHP;

		foreach ( CharacterComponent component in components ) {			
			component.OnStatsChanged();
		}
	}

	public int GetStat( StatType type )
	{
		return stats.GetStatLevel( type );
	}

	public int GetTrainingLevel(StatType type)
	{
		return stats.GetTrainingLevel( type );
	}

	#endregion

	#endregion

	#region for update
	
	/// <summary>
	/// Runs after animation has posed the skeleton for the frame, so facing and the shake offset
	/// apply on top of the animated pose. Both are skipped without a GameManager.
	/// </summary>
	void LateUpdate()
	{
		if (!MonoSingleton<GameManager>.available)
			return;
		
		UpdateFacing();
		UpdateShaking();
	}
	
	private void UpdateFacing()
	{
		// Facing is enforced only while the FSM flag asks for it, during a round and when not
		// paused.
		if ( facingOpponent == false || GameManager.rounding == false || paused ) {
			return;
		}			
		
		Facing();
	}
	
	/** 대상을 바라본다. */
	public void Facing()
	{
		Character opponent = GameManager.GetOpponent( this );
		if ( opponent == null ) {
			return;
		}
		
		TurnAround( opponent.TM.position );
	}
	
	private void TurnAround( Vector3 target )
	{
		// 판속을 바라보고 있는 상황에서 뒤로 빼면
		// 캐릭터가 약간 대상을 외면하게 되는 상황이 발생한다.
		// 그래서 수직 틀어짐에 대해선 처리하지 않겠다.
		target.y = TM.position.y;
		
		TM.LookAt( target );
	}
	
	#region shakeing
	
	/// <summary>
	/// Durations of zero or less are ignored. A new call replaces the range and the remaining time
	/// of a running shake instead of adding to them.
	/// </summary>
	public void Shake( Vector3 range, float duration, bool realtime = false )
	{
		if ( duration <= 0.0f ) {
			return;
		}
		
		_ShakeRange				= range;
		_ShakeTime				= duration;
		_IsShakeRealTime		= realtime;
	}
	
	private void UpdateShaking()
	{
		if ( GameManager.paused || paused || !isShaking ) {
			return;
		}
		
		// Real-time shakes keep counting down while Time.timeScale is slowed or zero; others
		// follow scaled time.
		float elapsedTime = _IsShakeRealTime ? Time.unscaledDeltaTime : Time.deltaTime;

		_ShakeTime = Mathf.Max( 0.0f, _ShakeTime.Value - elapsedTime );

		// The frame that reaches zero clears the shake and applies no offset. Each other frame
		// offsets the root bone by an independent random amount within ±range on each axis.
		if ( _ShakeTime.Value == 0.0f ) {
			_ShakeTime = null;
			return;
		}

		if ( _RootBone != null ) {
			_RootBone.position += new Vector3(
				UnityEngine.Random.Range( -_ShakeRange.x, _ShakeRange.x ),
				UnityEngine.Random.Range( -_ShakeRange.y, _ShakeRange.y ),
				UnityEngine.Random.Range( -_ShakeRange.z, _ShakeRange.z )
			);
		}
	}
	
	#endregion
	
	#region update state

	/// <summary>
	/// This is the per-tick driver and must be called from outside. Components update before
	/// rollups and attack phases, so a component change this tick is visible to the attack deadline
	/// checks in the same tick.
	/// </summary>
	public void UpdateRoundTime()
	{
		if ( paused ) {
			return;
		}

		UpdateStateTimeInfo();
		
		for ( int ii = 0 ; ii < components.Count ; ++ii ) {
			components[ii].Update();
		}
		
		UpdateRollupData();
		UpdateAttackState();
		UpdateReplayState();
	}

	protected void ResetRollup( RollupEnum flag )
	{
		_rollupFlag[(int)flag] = false;
		_rollupTargetData[(int)flag] = 0.0f;
	}

	protected void UpdateRollupData()
	{
		float movement = 0.0f;
		
		if ( !GameManager.paused ) {
			// Step size scales with the fixed timestep; at Unity's default 0.02 s it is 1.0. While
			// the game is paused it stays zero, so no rollup progresses.
			movement = UnityEngine.Time.fixedDeltaTime * 50.0f;
		}

		// roll up hp
		if ( _rollupFlag[0] && _rollupTargetData[0] > 0.0f ) {
			// Each tick adds half the target times the step size. With a step of 1.0 and an HP
			// target of 100, HP gains 50 per tick. When it reaches the target, or max HP, it snaps
			// to the target clamped to [0, maxHP], even if it overshot, and the slot is cleared.
			float amount = movement * ( _rollupTargetData[0] / 2.0f );
			ProcRecovery( amount, 0.0f );

			if ( _rollupTargetData[0] <= curHP || curHP >= maxHP ) {
				curHP = Mathf.Clamp( _rollupTargetData[0], 0.0f, maxHP );
				ResetRollup( RollupEnum.HP );
			}
		}

		// roll up dp
		if ( _rollupFlag[1] && _rollupTargetData[1] > 0.0f ) {
			float amount = movement * ( _rollupTargetData[1] / 2.0f );
			ProcRecovery( 0.0f, amount );

			
			// DP finishes only once it reaches the target. ProcRecovery also broadcasts a UI
			// recovery message on every DP step.
			if (_rollupTargetData[1] <= curDP ) {
				curDP = Mathf.Clamp( _rollupTargetData[1], 0.0f, maxHP );
				ResetRollup( RollupEnum.DP );
			}
		}

		// roll up rage
		if ( _rollupFlag[2] && _rollupTargetData[2] > 0.0f ) {
			float amount = movement * ( _rollupTargetData[2] / 2.0f );
			ProcRageGauge( amount, true );

			// Rage recovery stops only once the gauge is full and rage mode is active; until then
			// the gauge keeps being pushed with force.
			if ( _rageSystem.gauge >= 1.0f && _rageSystem.isRage ) {
				ResetRollup( RollupEnum.RAGE );
			}
		}
	}

	public void ClinchEnable()
	{
		clinchSystem.ClinchEnable();	
	}

	public void ApplyActiveSkillClinch(bool isActive)
	{
		clinchSystem.ApplyActiveSkillClinch(isActive);
	}

	public void ClinchStop()
	{
		clinchSystem.Stop();
	}

	public void SetAnimSpeed( string name, float speed )
	{
		AnimationHelper animHelper = GetComponent<AnimationHelper>();

		if ( animHelper != null ) {
			animHelper.SetSpeed( name, speed );
		}
	}

	#region boxer ragdoll sleep, resurrect

	/// <summary>
	/// Sleeping only puts the Rigidbody to sleep and disables the Collider, while waking reverses
	/// both. Missing components are skipped.
	/// </summary>
	public void SleepBoxer( bool sleep )
	{
		Rigidbody rigid = GetComponent<Rigidbody>();
		Collider coll = GetComponent<Collider>();
		
		if ( rigid != null ) {
			if ( sleep ) {
				rigid.Sleep();
			} else {
				rigid.WakeUp();
			}
		}

		if ( coll != null ) {
			coll.enabled = !sleep;
		}
	}

	#endregion

	public void HitCancel( bool force = false )
	{
		// Acts only while a hit-end deadline is pending. Without force and with nothing queued, it
		// just flags the cancel so that Command applies it when the next command arrives.
		// Otherwise it moves the hit end to now, and the next UpdateAttackState ends the phase.
		if ( !_hitEndTime.HasValue ) {
			return;
		}
		
		if ( !force && !hasCommands ) {
			doHitCancel = true;
			return;
		}
		
		hitEndTime = Time.time;
		doHitCancel = false;
	}

	public void ProcDamage( float damageHP, float damageDP )
	{
		// HP is lowered before DP so that DP clamps against the reduced HP. HP 100 and DP 80 hit
		// for 40 HP and 0 DP become 60 and 60.
		curHP = curHP - damageHP;
		curDP = curDP - damageDP;

		MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel( "OnBoxerDamage", this );
	}

	#region 다운 리커버리

	public void OnProcDownAnimation()
	{
		if (_downRecoverySystem != null) {
			_downRecoverySystem.ProcRecovery();
		}
	}
	
	/// <summary>
	/// 다운리커버리 시스템 레귤 강제 리셋을 위한 코드
	/// </summary>
	public void SetRecoveryRollup(bool isIncrease)
	{
		if (_downRecoverySystem != null) {
			_downRecoverySystem.SetRecoveryRollup(isIncrease);
		}
	}
	
	public void ProcRecovery( float hp, float dp )
	{
		// Zero amounts are skipped. The UI broadcast follows only a DP change, so an HP-only
		// recovery sends nothing.
		if ( hp != 0.0f ) {
			curHP += hp;
		}

		if ( dp != 0.0f ) {
			curDP += dp;
		}

		if ( dp != 0.0f ) {
			MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel( "OnBoxerRecovery", this );
		}
	}

	#endregion

	#region 분노 게이지 conditional methods

	public void ProcRageGauge( float value, bool isAddForce = false )
	{
		if ( _rageSystem != null ) {
			_rageSystem.AddRageGauge( value, isAddForce );
		}
	}

	public void ProcForceGauge( float value ) {
		if ( _rageSystem != null ) {
			_rageSystem.ForceRageGauge( value );
		}
	}

	#endregion

	public bool ShouldGroggyOnDamage( AttackType attack )
	{
		return ( groggyStateSystem != null && groggyStateSystem.ShouldGroggyOnDamage( attack ) );
	}

	#region status

	/// <summary>
	/// The new idle animation takes effect at once only when the character is idle now. In other
	/// states it is used at the next return to idle.
	/// </summary>
	protected void OnStatusChange() {
		defaultIdleAnimName = statusSystem.idleAnimName;

		if ( CheckState( BoxerState.Idle ) ) {
			Idle();
		}
	}

	/// <summary>
	/// Uses the stance skill's idle animation when one is configured, and otherwise passes null,
	/// which the status system receives as a stance reset.
	/// </summary>
	public void ApplyStance() {
		string anim = null;

		var stanceSkill = skillSystem.stanceSkill;
		if (stanceSkill != null) {
			var animData = Evdebex.Skill.SkillTable.Instance.GetIdleAnimationData(stanceSkill.Skill_ID);
			if (animData != null) {
				anim = animData.Idle_Animation;
			}
		}

		ApplyStance( anim);
	}

	public void ApplyStance( string animName ) {
		statusSystem.ApplyAnim( animName );
		OnStatusChange();
	}

	public void ApplyStatus( int id, string animName, string effectName ) {
		statusSystem.Apply( id, animName, effectName );
		OnStatusChange();
	}

	public void ResetStance() {
		ApplyStance(null);
	}

	public void ResetStatus( int id ) {
		statusSystem.Reset( id );
		OnStatusChange();
	}

	public void PlayEffectStatus( int id, bool play ) {
		statusSystem.PlayEffect( id, play );
	}
	#endregion

	#region 유휴 애니메이션 재생 후 호출되는 콜백 메서드
	public void OnIdleAnimEnd() {
		// AI is notified only while a match is being played, not in menus or previews.
		if (GameManager.playing) {
			AiManager.OnIdle(this);
		}
	}
	#endregion

	#region pause/resume

	public void Resume()
	{
		if ( !paused ) {
			return;
		}
		
		paused = false;

		// Each postponed invoke is rescheduled with the delay that remained when Pause ran.
		foreach ( KeyValuePair<string, float> pair in postponedInvokes ) {
			base.Invoke( pair.Key, pair.Value );
		}
		postponedInvokes.Clear();

		// Attack deadlines move forward by the time spent paused, so the remaining time in each
		// phase is preserved. Paused at 10.0 and resumed at 12.5, a hit begin at 10.3 moves to
		// 12.8.
		float pausedTime = Time.time - this.pausedTime;
		if ( pausedTime > 0.0f ) {
			if ( _hitBeginTime != null ) {
				hitBeginTime	+= pausedTime;
			}
					
			if ( _hitEndTime != null ) {
				hitEndTime		+= pausedTime;
			}
					
			if ( _attackEndTime != null ) {
				attackEndTime	+= pausedTime;
			}
		}
			
		AnimationHelper animationHelper = GetComponent<AnimationHelper>();
		if ( animationHelper != null ) {
			animationHelper.Resume();
		}
	}
		
	public void Pause()
	{
		if ( paused ) {
			return;
		}
		
		paused = true;

		// Only these five invoked methods survive a pause. OnClinchTryHit keeps its remaining time
		// until hitBeginTime, and the rest resume with no delay. Every other pending Invoke, such
		// as the Idle from IdleSafely, is cancelled below and not restored.
		string[]	methodNames		= new string[]{ "OnClinchTryBegin", "OnClinchTryHit", "OnClinchEnd", "OnClinchPush", "TryNextCommand" };
		float[]		invokeTimes		= new float[]{ Time.time, hitBeginTime, Time.time, Time.time, Time.time };

		for ( int ii = 0; ii < methodNames.Length; ++ii ) {
			if ( !IsInvoking( methodNames[ii] ) ) {
				continue;
			}
			
			postponedInvokes[methodNames[ii]] = Mathf.Max( 0, invokeTimes[ii] - Time.time );
		}
				
		CancelInvoke ();
				
		AnimationHelper animationHelper = GetComponent<AnimationHelper>();
		if ( animationHelper != null ) {
			animationHelper.Pause();
		}
		
		pausedTime = Time.time;
	}
	
	#endregion

	#region command

	/// <summary>
	/// The command history and queue are always cleared. An attack already past its wind-up is left
	/// to finish on its own timeline; otherwise the character goes idle and every component is told
	/// to stop.
	/// </summary>
	public void Stop()
	{
		_lastCommand = CommandID.Invalid;
		ClearQueuedCommands();

		if ( CheckState( BoxerState.Attack ) && attackState != AttackState.Begin ) {
			return;
		}

		ExecuteCommand( CommandID.Idle );
		components.ForEach( p => p.Stop() );
	}

	public void ClearQueuedCommands()
	{
		queueCommands.Clear();
	}

	/// <summary>
	/// One pending command with its optional parameter, such as a skill attack name or an idle
	/// animation name.
	/// </summary>
	protected struct CommandQueueData
	{
		public CommandID command;
		public string param;
		
		public CommandQueueData( CommandID c, string p )
		{
			command = c;
			param	= p;
		}
	}
	
	#region clinch
	
	public virtual void ClinchMiss()
	{
		if ( !CheckState( BoxerState.ClinchTry ) ) {
			return;
		}

		SendFsmEvent( "miss" );
		Expression( ExpressionType.Embarrass, GetExpressionDuration() );

		if ( wanderSystem != null ) {
			wanderSystem.Stop();
		}
	}

	#endregion

	#region defence

	public virtual void Blocking( AttackResult result )
	{
		string targetAnim = "Blocking";

		// Perfect blocks use an animation named after the attacker's current animation,
		// "Blocking_" plus that name, when such a clip exists.
		if ( result.type == AttackResultType.PerfectBlock ) {
			string attackName = string.Format("Blocking_{0}", result.hitter.curAnimName);
			if ( IsAnimExists( attackName )) {
				targetAnim = attackName;
			}
		}

		animName = targetAnim;
		SendFsmEvent( "block" );
	}

	public virtual void BlockBroken()
	{
		animName = "Block_Broken";
		SendFsmEvent( "broken" );
		Expression( ExpressionType.Embarrass, GetExpressionDuration() );
		
		AiManager.OnBlockBroken( this );
	}

	#endregion

	#region expression

	public void Expression( ExpressionType type, float duration = 0.0f )
	{
		
	}
	
	public void ResetExpression()
	{
		
	}

	#endregion

	#region idle

	public void IdleSafely()
	{
		if (isDown)
			return;

		float maxDuration = 0.0f;

		// Delays Idle by the time the current clip still needs: a 1.2 s clip at time 0.4 and speed
		// 2 waits 0.4 s. A missing state or zero speed leaves the delay at 0, so Idle runs as soon
		// as Unity processes the invoke.
		AnimationState state = GetComponent<Animation>()[curAnimName];
		if ( state != null && state.speed != 0.0f ) {
			maxDuration = ( state.length - state.time ) / state.speed;
		}

		Invoke( "Idle", maxDuration ); // hit end 시점에 호출된다.
	}

	public virtual void Idle()
	{
		// Looks for an idle that follows the current animation, such as "Jab_L_Idle". Idle(string)
		// falls back to the default idle when no such clip exists.
		string anim = string.Format( "{0}_Idle", curAnimName);
		Idle( anim );
	}

	public virtual void Preview( string anim, SideType side ) {
		Idle( anim );
		_curSide = side;
	}

	public virtual void Preview( SideType side ) {
		Idle();
		_curSide = side;
	}

	public virtual void Idle( string anim )
	{
		// Idle requests are ignored while clinching. AI hears about the end of a block and the
		// return to idle only when leaving another state.
		if ( isClinching ) {
			return;
		}

		if ( !CheckState( BoxerState.Idle ) ) {
			if ( CheckState( BoxerState.Block ) ) {
				AiManager.OnBlockEnd( this );
			}
			AiManager.OnIdle( this );
		}

		if ( !IsAnimExists( anim ) ) {
			anim = defaultIdleAnimName;
		}

		animName = anim;
		SendFsmEvent( "idle" );
		
		_isSuccessEvade 		= false;
		_isWhileAvoidingAttack	= false;
		
		// The command time is refreshed only on the transition into idle, so repeated idle
		// requests do not keep resetting it.
		if ( lastCommand != CommandID.Idle ) {
			lastCommand			= CommandID.Idle;
			UpdateCommandTime();
		}
	}

	public virtual void Provoke()
	{
		// Provoking needs the character to be idle on its default idle animation. ForceProvoke
		// skips this check.
		if ( !CheckState( BoxerState.Idle ) || curAnimName != defaultIdleAnimName ) {
			return;
		}
		
		Idle( provokeAnimNames );
	}

	public void ForceProvoke()
	{
		Idle( provokeAnimNames );
	}

	public virtual void Gesture()
	{
		Idle( gestureAnimNames );
	}

	public virtual void PromoterGesture()
	{
		Idle( promoterAnimNames );
	}

	private void Idle( List <string> animNames )
	{
		if ( animNames == null || animNames.Count == 0 ) {
			return;
		}
		
		// Picks uniformly at random; the integer Random.Range excludes the upper bound, so every
		// index is reachable.
		int index = UnityEngine.Random.Range( 0, animNames.Count );
		string name = animNames[index];
		
		Idle( name );
	}

	#endregion

	#region hit

	/// <summary>
	/// Tries in order the hit animation named by the attacker's current attack, "Hit_" plus the
	/// attacker's animation, the same name with its direction removed, and finally "Hit_Jab".
	/// </summary>
	protected string GetHitAnimName( Character hitter )
	{
		string anim = hitter != null && hitter.curAttack != null ? hitter.curAttack.hitAnimName : String.Empty;
		if ( IsAnimExists( anim ) ) {
			return anim;
		}
		
		anim = String.Format( "Hit_{0}", hitter.curAnimName );
		if ( IsAnimExists( anim ) ) {
			return anim;
		}
		
		anim = GameManager.RemoveDirectionFromTypeName( anim );
		if ( IsAnimExists( anim ) ) {
			return anim;
		}
		
		return "Hit_Jab";
	}

	public virtual void GetHit( Character hitter, bool useHitMove = true )
	{
		string name = GetHitAnimName( hitter );
		if ( curAttack != null ) {
			ResetAttackState();
		}

		// The hit reaction is stretched to last as long as the attacker's wind-up: a 0.6 s clip
		// against a 0.3 s delay plays at speed 2. With no clip or no positive delay it simply
		// matches the attacker's speed.
		float hitDelay = hitter.hitBeginDelay;
		AnimationClip clip = GetComponent<Animation>().GetClip( name );
		if ( clip != null && hitDelay > 0.0f ) {
			animSpeed = clip.length / hitDelay;
		} else {
			animSpeed = hitter.attackSpeed;
		}

		animName = name;
		SetAnimSpeed( animName, animSpeed );

		// Only the player's queue is cleared, so a command queued just before the hit does not
		// fire after it.
		if ( GameManager.IsPlayer( this ) ) {
			ClearQueuedCommands();
		}
		
		Expression( ExpressionType.Cry, GetExpressionDuration() );
		SendFsmEvent( "hit" );

		if ( useHitMove ) {
			MonoSingleton<GameManager>.instance.HitMove( this );
		}
	}


	//특정한 duration으로 히트 애니메이션을 출력함 2015-04-08
	public virtual void GetHit(Character hitter, bool useHitMove, float duration)
	{
		GetHit(hitter, useHitMove);
		// A positive duration overrides the speed chosen above so that the clip fills exactly that
		// time.
		if(duration > 0.0f) {
			AnimationClip clip = GetComponent<Animation>().GetClip( animName );
			if ( clip != null ) {
				animSpeed = clip.length / duration;
				SetAnimSpeed( animName, animSpeed );
			}
		}
	}

	public void HitMove( bool isHitter )
	{
		if ( wanderSystem == null ) {
			return;
		}

		wanderSystem.HitMove( isHitter );
	}

	public virtual void GetDamage( Character hitter )
	{
		Expression( ExpressionType.Cry, GetExpressionDuration() );
	}

	public virtual void Groggy()
	{
		// Groggy is refused under super armor, while already groggy, or while its cooldown runs.
		// It is also refused in replays and in tutorial practice mode.
		if ( isSuperArmor || isGroggy || !CheckCompletedSkillCooltime( SkillPrioritiesType.Groggy ) ) {
			return;
		}

		if(MonoSingleton<GameManager>.instance.isReplayMatch)
		{
			return;
		}


		if (TutorialManager.Use && MonoSingleton<TutorialManager>.instance.isTutorial 
			&& MonoSingleton<GameManager>.available && GameManager.practiceMode )
		{
			return;
		}

		if ( groggyStateSystem != null ) {
			groggyStateSystem.ExcuteGroggy();
		}

		// During a hit reaction the groggy animation is not started, so the hit animation is not
		// cut off.
		if ( CheckState( BoxerState.Hit ) == false ) {
			GroggyAnimation();
		}

		if ( GameManager.IsPlayer( this ) ) {
			ClearQueuedCommands();
		}
	}

	protected virtual void GroggyAnimation()
	{
		animName = "Groggy";
		SendFsmEvent( "groggy" );		
	}

	public void GroggyForce()
	{
		// Blocks RecoveryGroggy until GroggyStop or Reset sets the flag back.
		groggyRecoverable = false;

		if ( groggyStateSystem != null ) {
			groggyStateSystem.ExcuteGroggy();
		}

		if ( CheckState( BoxerState.Hit ) == false ) {
			Groggy();
		}

		if ( GameManager.IsPlayer( this ) ) {
			ClearQueuedCommands();
		}
	}

	public void GroggyResume()
	{
		if ( !isGroggy ) {
			return;
		}

		Groggy();
	}

	public void GroggyStop()
	{
		groggyRecoverable = true;

		if ( groggyStateSystem != null ) {
			groggyStateSystem.Reset();
		}
	}

	public void GroggyEffectHide()
	{
		if ( groggyStateSystem != null ) {
			groggyStateSystem.GroggyEffect(false);
		}
	}

	public void RecoveryGroggy()
	{
		if ( !groggyRecoverable ) {
			return; // 강제 그로기 중 회복 제한
		}

		if ( groggyStateSystem != null ) {
			groggyStateSystem.GroggyRecovery();
		}
	}
	#endregion

	#region clinch (hold)

	public void Clinching( bool hitter )
	{
		if ( clinchSystem == null ) {
			return;
		}

		// The attack is cancelled first so that no pending deadline fires during the clinch.
		ResetAttackState();
		
		if ( GameManager.IsPlayer( this ) ) {
			ClearQueuedCommands();
		}

		if ( wanderSystem != null ) {
			wanderSystem.StartClinchMove();
		}

		animName	= ClinchSystem.GetClinchingAnimName( hitter );
		clinchSystem.Activate( hitter );

		SendFsmEvent( "clinch" );
	}

	public void CheckAttackResultToClinch( AttackResult result )
	{
		clinchSystem.OnAttackResult( result );
	}

	public void RecoveryClinch()
	{
		if ( clinchSystem == null ) {
			return;
		}

		clinchSystem.Recovery();
	}

	#endregion

	#region knock down

	public void RecoveryDown( string anim )
	{
		animName = anim;		
		SendFsmEvent( "recover" );
	}
	
	public void StandUp( bool vipExecute )
	{
		isMegaPunchDown = false;	
		if ( !CheckState( BoxerState.Recovery ) ) {
			SendFsmEvent( "recover" );
		}
		
		// Skills and the recovery rollup are informed before the stand-up animation is chosen. A
		// custom Recovery animation wins, and "Recover" is the fallback.
		skillSystem.OnDownRecoveryComplete( vipExecute );
		SetRecoveryRollup( true );
		animName = customAnimations.Get( BoxerState.Recovery );
		if ( string.IsNullOrEmpty( animName) ) {
			animName = "Recover";
		}
		SendFsmEvent( "standup" );
	}

	public void Down( MegaPunchAttribute megapunch )
	{
		if ( megapunch == null ) {
			return;
		}

		// A mega-punch down clears the pause and its postponed invokes without calling Resume, so
		// the animation is not resumed and attack deadlines are not shifted.
		if ( paused ) {
			postponedInvokes.Clear();
			paused = false;
		}

		isMegaPunchDown = true;

		if ( IsAnimExists(megapunch.downAnimName) == false ) {
			Down();
			return;
		}

		Down( megapunch.downAnimName, megapunch.downSideType, megapunch.downAttackType, false );
	}

	public void Down()
	{
		string downAnim = string.Empty;
		SideType downSide = SideType.Left;
		AttackType downAttack = AttackType.Jab;

		Character opponent = GameManager.GetOpponent( this );
		if ( opponent != null ) {
			// Uses the opponent's current attack, or the last one when it has already ended, to
			// pick the down animation, side and attack type.
			AttackAttribute attack = (opponent.curAttack ?? opponent.prevAttack);
			
			if ( attack != null ) {
				downAnim = attack.downAnimName;
				downSide = attack.side;
				downAttack = attack.type;
			}
		}

		if ( !IsAnimExists( downAnim ) ) {
			// Fallback names are tried in order: "Down_" plus the opponent's animation, then
			// "Down_Hook_R" style (attack type and opponent side), then "Down_L" or "Down_R". The
			// private Down adds one more fallback based on downSide.
			string[] anims = {
				String.Format("Down_{0}", opponent.curAnimName),
				String.Format("Down_{0}_{1}", downAttack.ToString(), opponent.curSide == SideType.Left ? "L" : "R"),
				String.Format("Down_{0}", opponent.curSide == SideType.Left ? "L" : "R"),
			};
			
			foreach ( string name in anims ) {
				if ( IsAnimExists( name ) ) {
					downAnim = name;
					break;
				}
			}
		}

		Down( downAnim, downSide, downAttack, false );
	}

	public void ImmediatelyDown( string downAnimName, SideType downSide, AttackType downAttack)
	{
		Down(downAnimName, downSide, downAttack, true);
	}

	private void Down( string downAnimName, SideType downSide, AttackType downAttack, bool immediately)
	{
		// An immediate down skips the falling animation by sending "recover" instead of "down".
		// The down recovery system also applies its immediate effect.
		string fsmEvent = immediately ? "recover" : "down";

		if ( IsAnimExists( downAnimName ) ) {
			animName = downAnimName;
		} else {
			animName = downSide == SideType.Left ? "Down_L" : "Down_R";
		}

		if ( _downRecoverySystem != null ) {
			_downRecoverySystem.Init( animName, downSide, downAttack );

			if ( immediately ) {
				_downRecoverySystem.ApplyImmediatelyDownEffect();
			}
		}
		
		SendFsmEvent( fsmEvent );

		Expression( ExpressionType.Cry );

		ResetAttackState();
	}

	public void ApplyForceDownRecovery( bool isFullRecovery = false )
	{
		if ( !isDown ) {
			return;
		}
		
		_downRecoverySystem.ApplyForceDownRecovery( isFullRecovery );
	}

	#endregion

	public bool isGroggyHitCancel
	{
		get {
			if ( groggyStateSystem != null ) {
				return groggyStateSystem.isGroggyHitCancel;
			}
			
			return false;
		}
		set { groggyStateSystem.isGroggyHitCancel = value; }
	}

	protected delegate bool CheckExecutablFunc( CommandID command );
	protected delegate void CommandExecuteFunc( CommandID command, string param );

	#region check and execute command

	#region init

	private void InitCheckExecutableFuncs()
	{
		// Filled once; later Init calls keep the existing table. Commands without an entry pass
		// CheckExecutable after its global checks.
		if ( _executableFuncs.Count > 0 ) {
			return;
		}
		
		_executableFuncs.Add( CommandID.Evade_L, CheckExecutableEvade );
		_executableFuncs.Add( CommandID.Evade_R, CheckExecutableEvade );
		_executableFuncs.Add( CommandID.Jab_L, CheckExecutableAttack );
		_executableFuncs.Add( CommandID.Jab_R, CheckExecutableAttack );
		_executableFuncs.Add( CommandID.Hook_L, CheckExecutableAttack );
		_executableFuncs.Add( CommandID.Hook_R, CheckExecutableAttack );
		_executableFuncs.Add( CommandID.Uppercut_L, CheckExecutableAttack );
		_executableFuncs.Add( CommandID.Uppercut_R, CheckExecutableAttack );
		_executableFuncs.Add( CommandID.CustomAttack, CheckExecutableCustomAttack );
		_executableFuncs.Add( CommandID.Clinch, CheckExecutableClinch );
		_executableFuncs.Add( CommandID.Block, CheckExecutableBlock );
		_executableFuncs.Add( CommandID.MegaPunch, CheckExecutableMegaPunch );
	}

	private void InitCommandExecuteFuncs()
	{
		// A command without an entry does nothing in ExecuteCommand, but still resets the attack
		// state and is still recorded as lastCommand.
		if ( _commandFuncs.Count > 0 ) {
			return;
		}
		
		_commandFuncs.Add( CommandID.Jab_L, ExecuteCommandAttack );
		_commandFuncs.Add( CommandID.Jab_R, ExecuteCommandAttack );
		_commandFuncs.Add( CommandID.Hook_L, ExecuteCommandAttack );
		_commandFuncs.Add( CommandID.Hook_R, ExecuteCommandAttack );
		_commandFuncs.Add( CommandID.Uppercut_L, ExecuteCommandAttack );
		_commandFuncs.Add( CommandID.Uppercut_R, ExecuteCommandAttack );
		_commandFuncs.Add( CommandID.CustomAttack, ExecuteCommandCustomAttack );
		_commandFuncs.Add( CommandID.Evade_L, ExecuteCommandEvade );
		_commandFuncs.Add( CommandID.Evade_R, ExecuteCommandEvade );
		_commandFuncs.Add( CommandID.Clinch, ExecuteCommandClinch );
		_commandFuncs.Add( CommandID.Block, ExecuteCommandBlock );
		_commandFuncs.Add( CommandID.Idle, ExecuteCommandIdle );
		_commandFuncs.Add( CommandID.MegaPunch, ExecuteCommandMegaPunch );
	}

	#endregion

	#region handling

	public bool IsComboCommand( CommandID command )
	{
		// The order of checks matters. A forced combo after a block break always chains, and a
		// mega punch never does. Any repeat is allowed against a groggy opponent. Otherwise only a
		// different command chains: Jab_L then Jab_R is a combo, Jab_L twice is not.
		if ( forceCombo ) {
			return true;
		}

		if ( command == CommandID.MegaPunch ) {
			return false;
		} 

		Character opponent = GameManager.GetOpponent( this );
		if ( opponent != null && opponent.isGroggy ) {
			return true;
		}
		
		return ( lastCommand != command );
	}
	
	public bool CheckQueueCommand( CommandID id )
	{
		// Scans the whole queue for the command without removing anything.
		if ( queueCommands.Count <= 0) {
			return false;
		}

		foreach ( CommandQueueData cmdQueueData in queueCommands ) {
			if ( cmdQueueData.command == id ) {
				return true;
			}
		}

		return false;
	}
	
	/// <summary>
	/// Set when HitCancel is requested while nothing is queued; Command applies it when the next
	/// command arrives.
	/// </summary>
	protected bool doHitCancel;

	protected RageSystem _rageSystem;
	
	protected FaceScar _faceScar;

	protected DamageRecovery _damageRecovery;

	protected DownRecoverySystem _downRecoverySystem;
	
	protected SkillSystem _skillSystem;
	
	protected WanderSystem wanderSystem;
	
	protected ClinchSystem clinchSystem;

	protected StatusSystem statusSystem;
	
	protected BaseCharacterData _characterData;

	protected CostumeOptionSystem costumeOptionSystem;

	protected StaminaSystem staminaSystem;

	protected GroggyStateSystem groggyStateSystem;

	protected ColorEffect _colorEffect;

	#region command

	protected GameResultAttribute _gameResultAttribute;

	/// <summary>
	/// 커맨드를 체크하니전 기본 무시없이 스킵할 커맨드 체크
	/// </summary>
	/// <returns><c>true</c>, if ignore command was checked, <c>false</c> otherwise.</returns>
	/// <param name="cmd">Cmd.</param>
	private bool CheckIgnoreCommand( CommandID cmd )
	{
		//라운드 진행중이 아닐때는 모든 명령이 활성화 되어 있으므로 체크할 필요 없음
		if (!GameManager.rounding)
			return false;

		//Npc 시나리오에 의한 스킵 체크
		if ( GameManager.IsPlayer( this ) && MonoSingleton<Npc>.instance.selectedMission != null ) {
			NpcMissionType missionType = MonoSingleton<Npc>.instance.selectedMission.MissionType;

			if ( missionType == NpcMissionType.LOCK_JAB ) {
				if ( cmd == CommandID.Jab_L || cmd == CommandID.Jab_R ) {
					return true;
				}
			} 
			
			if ( missionType == NpcMissionType.LOCK_HOOK ) {
				if ( cmd == CommandID.Hook_L || cmd == CommandID.Hook_R ) {
					return true;
				}
			} 
			
			if ( missionType == NpcMissionType.LOCK_UPPERCUT ) {
				if ( cmd == CommandID.Uppercut_L || cmd == CommandID.Uppercut_R ) {
					return true;
				}
			}
		}

		//회피방지 어빌리티 체크
		bool canCmd = !(CheckBuffActivated(SkillAbilityType.EVADE_BAN)
				|| CheckBuffActivated(SkillAbilityType.CANT_COMMAND_ITEM));

		if ( !canCmd ) {
			if ( cmd == CommandID.Evade_L || cmd == CommandID.Evade_R ) {
				return true;
			}
		}


		//hook ban 스킬 판단
		if ( CheckBuffActivated(SkillAbilityType.HOOK_BAN) ) {
			if ( cmd == CommandID.Hook_L || cmd == CommandID.Hook_R ) {
				return true;
			}
		}


			
		//가드, 공격을 못할때 체크
		canCmd = !(CheckBuffActivated(SkillAbilityType.GUARD_BAN)
					|| CheckBuffActivated(SkillAbilityType.CANT_COMMAND_ITEM));

		if ( !canCmd ) {
			if ( ((int)cmd >= 2 && (int)cmd <= 7)
				|| cmd == CommandID.Block
				|| cmd == CommandID.MegaPunch) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Only the newest command is kept: the queue is emptied before each new one. A command that
	/// cannot run now is queued for TryNextCommand and also triggers any pending hit cancel. A
	/// command that can run and cancels an attack still in wind-up is reported to the AI, and an
	/// evade doing so is counted as a feint.
	/// </summary>
	public void Command( CommandID cmd, string param = "" )
	{		
		if ( cmd == CommandID.Invalid )
			return;

		if ( CheckIgnoreCommand( cmd ) )
			return;

		UpdateCommandTime();

		GameManager.OnPlayerCommand( this, cmd );

		queueCommands.Clear();
		
		if ( !CheckExecutable( cmd ) ) {
			queueCommands.Enqueue( new CommandQueueData(cmd, param) );
			
			if ( doHitCancel ) {
				HitCancel();
			}
		} else {
			if ( CheckState( BoxerState.Attack ) && attackState == AttackState.Begin ) {
				AiManager.OnAttackCancel( this, cmd );

				if ( cmd == CommandID.Evade_L || cmd == CommandID.Evade_R ) {
					++gameResultAttribute.FakeCount;
				}
			} else if ( CheckState( BoxerState.Evade ) ) {
				AiManager.OnEvadeCancel( this, cmd );
			}

			ExecuteCommand( cmd, param );
		}
	}

	/// <summary>
	/// Skips the ignore rules, the executable checks and the queue, so the command runs at once.
	/// </summary>
	public void SystemCommand( CommandID command, string param = "" )
	{
		if ( command == CommandID.Invalid ) {
			return;
		}

		ExecuteCommand( command, param );
	}
	
	/// <summary>
	/// Blocked states return without consuming the queue. Otherwise one entry is taken; if it still
	/// cannot run it is dropped and the character goes idle instead.
	/// </summary>
	public void TryNextCommand()
	{
		if ( isClinching || isDown || _skillSystem.blockCommands || MegaPunchHandler.isProcessingHit) {
			return;
		}

		CommandID command = CommandID.Idle;
		string param = String.Empty;

		if ( hasCommands ) {
			CommandQueueData data = queueCommands.Dequeue();
			
			if ( CheckExecutable( data.command ) ) {
				command = data.command;
				param = data.param;
			}
		}
		
		ExecuteCommand( command, param );
	}

	#region check can execute command

	/// <summary>
	/// Replays accept every command so that recorded input plays back as recorded. Otherwise the
	/// FSM or skill command blocks, a clinch wind-up, pausing or a mega punch in progress refuse
	/// everything before the per-command check.
	/// </summary>
	public bool CheckExecutable( CommandID cmd )
	{
		if(MonoSingleton<GameManager>.instance.isReplayMatch) {
			return true;
		}

		if ( blockCommands || isHitClinchPreviousState || paused || _skillSystem.blockCommands || MegaPunchHandler.isProcessingHit) {
			return false;
		}

		CheckExecutablFunc func;
		if ( _executableFuncs.TryGetValue( cmd, out func ) ) {
			return func( cmd );
		}

		return true;
	}

	protected bool CheckExecutableClinch( CommandID command )
	{
		if ( MonoSingleton<GameManager>.instance.isReplayMatch ) {
			return true;
		}

		return clinchSystem.enabled;
	}
	
	/// <summary>
	/// During an evade wind-up, a second evade is allowed only in the other direction and only with
	/// the feint ability.
	/// </summary>
	protected bool CheckExecutableEvade( CommandID cmd )
	{
		if ( isHitDelayNow ) {
			return false;
		}

		if ( CheckState( BoxerState.Evade ) && evadeState == EvadeState.Begin ) {
			return lastCommand != cmd && hasFeiting;
		} else {
			return true;
		}
	}
	
	protected bool CheckExecutableAttack( CommandID cmd )
	{
		// The groggy hit-cancel permission is used up by the first attack check that sees it,
		// bypassing the normal timing rules once.
		if ( isGroggyHitCancel ) {
			isGroggyHitCancel = false;
			return true;
		}

		if ( isHitDelayNow ) {
			return false;
		}
		
		if ( CheckState( BoxerState.Attack ) ) {
			switch ( attackState ) {
			case AttackState.Begin:
			case AttackState.Hit:
				return false;
				
			case AttackState.End:
				return IsComboCommand( cmd );
			default:
				return true;
			}
		}
		
		return true;
	}

	protected bool CheckExecutableCustomAttack( CommandID command )
	{
		if ( isHitDelayNow ) {
			return false;
		}
		
		if ( CheckState( BoxerState.Attack ) ) {
			switch ( attackState ) {
			case AttackState.Begin:
			case AttackState.Hit:
				return false;
			default:
				return true;
			}
		}
		
		return true;
	}
	
	protected bool CheckExecutableBlock( CommandID cmd )
	{
		if ( isHitDelayNow ) {
			return false;
		}

		if ( CheckState( BoxerState.Attack ) ) {
			switch ( attackState ) {
			case AttackState.Begin:
				// Quick block is the only way to block during an attack wind-up; after impact
				// blocking is refused until the hit ends.
				return hasQuickBlock;
				
			case AttackState.Hit:
				return false;
				
			default:
				return true;
			}
		}
		
		return true;
	}

	protected bool CheckExecutableMegaPunch( CommandID cmd )
	{
		// A mega punch needs rage and a mega-punch skill, and is refused while one is playing,
		// while clinching, groggy, being hit or block-broken.
		if ( isPlayingMegaPunch || isClinching || isGroggy || CheckState( BoxerState.Hit ) || CheckState( BoxerState.BlockBroken ) ) {
			return false;
		}
		
		return canUseMegaPunch;
	}
	#endregion

	public void ExecuteSkillAttack( int skill_id, SideType sideType )
	{
		AttackAttribute fingerAttribute = null;
		
		// Both the skill item and its data must exist; otherwise nothing executes and no listener
		// is called. The hand attack runs only when the skill's parameter names an attack for the
		// given side.
		BaseSkillItem skill = GetSkillItem(skill_id);
		SkillItemData skillData = MonoSingleton<SkillManager>.instance.GetSkillItemData(skill_id);
		if ( skill != null && skillData != null ) {
			fingerAttribute = AttackAttributeTable.GetAttack(skillData.Skill_Param, sideType);


			SkillExecute( skill );

			if(fingerAttribute != null) {
				//손공격 처리 로직
				Attack(fingerAttribute);
			}

			MonoSingleton<GameManager>.instance.OnSkillListener( this, sideType, skill_id );
		}
	}

	protected void ExecuteCommandAttack( CommandID command, string param)
	{
		AttackAttribute attribute = null;
		BaseSkillItem skill = null;
		// The side comes from the command's name, so the left and right commands of one punch
		// share a code path.
		SideType sideType = GameManager.ParseDirectionFromTypeName( command.ToString() ); 
		
		// A named parameter selects a specific skill and uses its own attack. Without one, the
		// command's punch type is mapped to a skill control type and may randomly trigger a skill.
		if ( !String.IsNullOrEmpty(param) ) {
			skill	= _skillSystem != null ? _skillSystem.FindSkillByAttackName(param) : null;
			attribute = (skill != null) ? AttackAttributeTable.GetAttack(param, sideType) : null;
		} else {
			var skillControlType = SkillControlType.UNDEFINED;

			// magnify 타입 체크
			CommandSkillControllTable.TryGetValue(command, out skillControlType);

			// skill 등록 되어 있냐?
			skill = CheckSkillAppearRateUp( skillControlType );
		}
		
		// 공격시 자신에게 달린 ResetSkillExecute 체크를 해제함
		if ( _skillSystem != null ) {
			_skillSystem.ResetLastUse();
		}
		
		// With a skill, the attack defaults to the one named by the skill's data. Without one, any
		// lingering skill execution is reset and a plain attack is reported.
		if ( skill != null ) {
			SkillItemData skillData = MonoSingleton<SkillManager>.instance.GetSkillItemData(skill.Skill_ID);

			if ( skillData != null && attribute == null ) {
				attribute = AttackAttributeTable.GetAttack(skillData.Skill_Param, sideType );
			}			

			SkillExecute( skill );
			MonoSingleton<GameManager>.instance.OnSkillListener( this, sideType, skill.Skill_ID );
		} else { // 스킬의 영향을 받지 않는 일반의 경우
			ResetSkillExecute();
			
			MonoSingleton<GameManager>.instance.OnAttackListener(this, command.ToString());				
		}
		
		// Falls back to the plain attack for the command; if even that is missing, nothing is
		// attacked, although the listener calls above have already run.
		if ( attribute == null ) {
			attribute = AttackAttributeTable.GetAttack( command );
			if ( attribute == null ) {
				return;
			}
		}

		Attack(attribute);
	}

	protected void ExecuteCommandCustomAttack( CommandID command, string param )
	{
		AttackAttribute attribute = AttackAttributeTable.GetAttack( param );
		if ( attribute == null ) {
			return;
		}

		OnReplayEvent(ACTION_TYPE.CUSTOM_ATTACK, param.ToString());
		// Custom attacks keep their computed speed through impact, because Attack is called
		// without the speed reset.
		Attack( attribute, false );
	}

	protected void ExecuteCommandEvade( CommandID command, string param )
	{
		OnReplayEvent(ACTION_TYPE.EVADE_GUARD, command.ToString());
		Evade( command );		
	}

	protected void ExecuteCommandBlock( CommandID command, string param )
	{
		OnReplayEvent(ACTION_TYPE.BLOCK, string.Empty);
		Block( command );
	}
	
	protected void ExecuteCommandClinch( CommandID command, string param )
	{
		Clinch ( command );
	}

	protected void ExecuteCommandIdle( CommandID command, string param )
	{
		Idle( param );
	}

	protected void ExecuteCommandMegaPunch( CommandID command, string param )
	{
		if ( CheckState( BoxerState.Hit ) || isGroggy ) {
			return;
		}

		skillSystem.SkillExecute( skillSystem.megapunchSkill );
	}

	#region execution

	#region command dictionary
	
	private static Dictionary <CommandID, SkillControlType> CommandSkillControllTable = new Dictionary<CommandID, SkillControlType> {
		{ CommandID.Jab_L, SkillControlType.JAB },
		{ CommandID.Jab_R, SkillControlType.JAB },
		{ CommandID.Hook_L, SkillControlType.HOOK },
		{ CommandID.Hook_R, SkillControlType.HOOK }, 
		{ CommandID.Uppercut_L, SkillControlType.UPPERCUT },
		{ CommandID.Uppercut_R, SkillControlType.UPPERCUT }
	};
	#endregion
	
	protected void ExecuteCommand( CommandID command, string param = "" )
	{
		#region handling previous data

		// Every command, including Idle and unmapped ones, discards the previous attack's timeline
		// before running.
		ResetAttackState();

		#endregion
		
		#region execute command
		
		CommandExecuteFunc func = null;
		_commandFuncs.TryGetValue( command, out func );

		if ( func != null ) {
			func( command, param );
			OnCommand( command );
		}

		#endregion

		#region finalizing
		
		_lastCommand = command;
		
		#endregion
	}

	#endregion

	public virtual void Evade( CommandID cmd )
	{
		string anim = cmd.ToString();
		// The side is read from the command's name, and the evade animation starts out named after
		// the command itself.
		_curSide = GameManager.ParseDirectionFromTypeName( cmd.ToString() );
		
		animSkip = 0.0f;
		evadeBlendTime = animBlendTime;

		float moveDir = MonoSingleton<Constants>.instance.moveDirOnEvading;
		if ( curSide == SideType.Left ) {
			moveDir = -moveDir;
		}

		float moveSpeed = MonoSingleton<Constants>.instance.moveSpeedOnEvading;
		
		Character opponent = GameManager.GetOpponent( this );
		bool isPerfectTiming = false;

		if ( opponent != null ) {
			// Only an opponent wind-up changes the evade. Against a clinch try it is always
			// perfect and uses "Evade_Uppercut_" plus the side letter. Against an attack it uses
			// "Evade_<type>_<side>", perfect when the sides match, with the attack's own move
			// direction and speed.
			if ( opponent.CheckState( BoxerState.Attack ) || opponent.CheckState( BoxerState.ClinchTry ) ) {
				if ( opponent.attackState == AttackState.Begin ) {
					if ( opponent.CheckState( BoxerState.ClinchTry ) ) {
						isPerfectTiming = true;
						anim = string.Format( "Evade_Uppercut_{0}", anim[anim.Length-1] );
					} else {
						AttackAttribute attack = opponent.curAttack;
						isPerfectTiming = GameLogicFunc.CheckEvadeSide( attack.side, curSide );
						anim = string.Format( "Evade_{0}_{1}", attack.type.ToString(), anim[anim.Length-1] );
						moveDir = attack.evadeMoveDir;
						moveSpeed = attack.evadeMoveSpeed;
					}
					
					if ( !IsAnimExists( anim ) ) {
						anim = cmd.ToString();
					}
					
					// When impact is nearer than the skip window, blending is turned off and the
					// start of the clip is skipped, so a late perfect evade still shows in time.
					if ( isPerfectTiming ) {
						if ( ( opponent.hitBeginTime - Time.time ) < MonoSingleton<Constants>.instance.evadeSkipTime ) {
							evadeBlendTime = 0.0f;
							animSkip = MonoSingleton<Constants>.instance.evadeSkipTime;
						}
					} 
				}
			}
		}

		float effectSpeed = 0;
		if (CheckBuffActivated (SkillAbilityType.GUARD_BAN)) {
			effectSpeed = GetBuffAbilityValue (SkillAbilityType.CANT_MOVEMENT_MOREFASTER,SkillAbilityType.CANT_GUARD_ITEM);
		}

		// Evade speed depends on stamina and the weaving multiplier. Under a guard ban it also
		// takes the value of the movement-speed buff.
		animSpeed = GameLogicFunc.CalcWeavingSpeed( staminaGauge, _weavingSpeed, effectSpeed );
		animName = anim;
		
		SetAnimSpeed( animName, animSpeed );
		SendFsmEvent( "evade" );
		
		gameResultAttribute.AddAction( ActionType.EVADE );
		
		// Evade tracking and movement run only if the FSM actually entered Evade after the event.
		// The move rotates the forward vector by moveDir degrees about Y, and its duration is the
		// clip length minus the skipped part.
		if ( CheckState( BoxerState.Evade ) ) {
			evadeState = EvadeState.Begin;

			AiManager.OnEvade( this );
			if ( wanderSystem != null ) {
				if ( moveSpeed > 0.0f && MonoSingleton<Constants>.instance.moveOnEvading ) {
					AnimationClip clip = GetComponent<Animation>().GetClip( animName );
					if ( clip != null ) {
						float duration = clip.length - animSkip;
						Vector3 moveDirection = Quaternion.Euler( 0.0f, moveDir, 0.0f ) * TM.forward;

						wanderSystem.Move( moveDirection, moveSpeed, duration );
					}
				}
			}
		}
	}

	protected void AddGameResult( AttackAttribute attack )
	{
		if ( attack == null || gameResultAttribute == null ) {
			return;
		}

		// Counts the punch by type, then records counter-attacks thrown while an evade was still
		// counting as successful.
		switch ( attack.type ) {
		case AttackType.Hook:
			gameResultAttribute.AddAction( ActionType.HOOK );
			break;

		case AttackType.Jab:
			gameResultAttribute.AddAction( ActionType.JAB );
			break;

		case AttackType.Uppercut:
			gameResultAttribute.AddAction( ActionType.UPPERCUT );
			break;

		default:
			break;
		}

		if ( !isWhileAvoidingAttack ) {
			return;
		}
		
		Character opponent = GameManager.GetOpponent( this );
		if ( opponent.curAttack == null || opponent.curAttack.type == AttackType.Invalid ) {
			return;
		}
		
		// The counter table is indexed by the opponent's AttackType value minus one.
		int prevAttackIndex = (int)opponent.curAttack.type - 1;

		switch ( attack.type ) {
		case AttackType.Jab:
			gameResultAttribute.evadeAttackCounts[prevAttackIndex].jab++;
			break;
			
		case AttackType.Hook:
			gameResultAttribute.evadeAttackCounts[prevAttackIndex].hook++;
			break;
			
		case AttackType.Uppercut:
			gameResultAttribute.evadeAttackCounts[prevAttackIndex].uppercut++;
			break;
		}
	}

	public void Attack( AttackAttribute attribute )
	{
		// no side reset.
		Attack( attribute, true );
	}
	
	private void Attack( AttackAttribute attribute, bool resetAnimSpeed )
	{
		if ( attribute == null ) {
			return;
		}
		
		// A successful evade turns into an attack-while-avoiding. That flag grants the evade speed
		// bonus in CalcAttackSpeed and counts counters in AddGameResult, and OnAttackResult clears
		// it.
		if ( isSuccessEvade ) {
			isWhileAvoidingAttack = true;
			isSuccessEvade = false;
		}
	
		curAttack			= attribute;
		attackState			= AttackState.Begin;

		#region prepare of begin
		
		// 상대의 상태는 이미 변경된 상태이고 현재 수행하는 명령어에 대한 상태는 FSM의 Get Hit이 감지하지 못한 상태이므로
		// 강제로 계산해준다.
		Character opponent = GameManager.GetOpponent( this );
		float? groggyHitDelayRatio = null;
		if ( opponent.isGroggy ) {
			groggyHitDelayRatio = GameLogicFunc.CalcGroggyHitDelayRatio( attribute.type );
		}

		// Deadlines are absolute. At Time.time 5.0, delays of 0.25 (hit begin), 0.5 (hit end) and
		// 0.8 (attack end) give deadlines 5.25, 5.5 and 5.8. A groggy opponent changes only the
		// hit-end delay, through its ratio.
		attackSpeed				= CalcAttackSpeed( attribute, isAttackingMegaPunch, isWhileAvoidingAttack );
		hitBeginDelay			= GameLogicFunc.CalcHitBeginTime( attribute, attackSpeed );
		hitEndDelay				= GameLogicFunc.CalcHitEndTime( attribute, stats, hitBeginDelay, lowStamina, groggyHitDelayRatio );
		attackDuration			= GameLogicFunc.CalcAttackDuration( attribute, hitBeginDelay );
		
		hitBeginTime			= Time.time + hitBeginDelay;
		hitEndTime				= Time.time + hitEndDelay;
		attackEndTime			= Time.time + attackDuration;

		animName				= attribute.animName;
		animSpeed				= attackSpeed;

		SetAnimSpeed( animName, animSpeed );
		resetAnimSpeedOnHit		= resetAnimSpeed;
		// A manual combo ends forceCombo; only OnBreakBlocking sets it.
		forceCombo				= false;

		SendFsmEvent( "attack" );
		
		#endregion

		#region game result
		
		AddGameResult( attribute );
		
		#endregion

		GameManager.OnAttackBegin( this );
	}

	/// <summary>
	/// Recomputes speed mid-attack, keeping the attack's start time. Each pending deadline becomes
	/// the old deadline minus the old delay plus the new delay. An attack started at 5.0 with a
	/// 0.25 delay, recalculated to 0.2, now hits at 5.2. Deadlines already passed and cleared stay
	/// cleared.
	/// </summary>
	public void ResetAttackSpeed()
	{
		if ( !CheckState( BoxerState.Attack ) || curAttack == null ) {
			return;
		}
		
		Character opponent = GameManager.GetOpponent( this );

		attackSpeed				= CalcAttackSpeed( curAttack, isAttackingMegaPunch, isWhileAvoidingAttack );

		float? groggyHitDelayRatio = null;
		if ( opponent.isGroggy ) {
			groggyHitDelayRatio = GameLogicFunc.CalcGroggyHitDelayRatio( curAttack.type );
		}
					
		float hitDelay			= GameLogicFunc.CalcHitBeginTime( curAttack, attackSpeed );
		float hitEndDelay		= GameLogicFunc.CalcHitEndTime( curAttack, stats, hitDelay, lowStamina, groggyHitDelayRatio );
		float attackDur			= GameLogicFunc.CalcAttackDuration( curAttack, hitDelay );

		if ( _hitBeginTime != null ) {
			_hitBeginTime = _hitBeginTime - this.hitBeginDelay + hitDelay;
			this.hitBeginDelay		= hitDelay;
			
			animSpeed				= attackSpeed;
			SetAnimSpeed( curAnimName, animSpeed );
		}

		if ( _hitEndTime != null ) {
			_hitEndTime = _hitEndTime - this.hitEndDelay + hitEndDelay;
			this.hitEndDelay		= hitEndDelay;
		}
				
		// The attack-end deadline is rebased whether or not it is still pending.
		attackEndTime			= attackEndTime - attackDuration + attackDur;
		attackDuration			= attackDur;
	}
	
	public virtual void Block( CommandID cmd )
	{
		Character opponent = GameManager.GetOpponent( this );
		string anim = "Block_On";
		
		// A perfect block uses "Block_" plus the opponent's current animation when such a clip
		// exists, and "Block_On" otherwise.
		if ( GameLogicFunc.CheckPerfectBlock( opponent, this ) ) {
			string attackName = string.Format( "Block_{0}", opponent.curAnimName );
			if ( IsAnimExists( attackName ) ) {
				anim = attackName;
			}
		}

		// 같은 방어상태일 경우 Block_On일때만 방어성공, 그외엔 Idle_Block커맨드를 씹히게만든다
		if ( curAnimName == anim ) {
			return;
		}

		animName = anim;
		SendFsmEvent( "block" );
		
		gameResultAttribute.BlockCount++;
		gameResultAttribute.AddAction( ActionType.BLOCK );
		
		AiManager.OnBlockBegin( this );
	}

	public virtual void Clinch( CommandID cmd )
	{
		// Replays skip the enabled check. Live clinch attempts need the clinch system enabled and
		// otherwise do nothing.
		if ( !MonoSingleton<GameManager>.instance.isReplayMatch && clinchSystem.enabled == false ) {
			return;
		}
				
		ClinchAttribute clinchAttribute	= AttackAttributeTable.instance.clinchAttribute;
		
		// Clinch tries reuse the attack deadlines with fixed timings from the clinch attribute and
		// normal animation speed. Begin is set after the reset, so UpdateAttackState can advance
		// it.
		ResetAttackState();

		hitBeginDelay			= clinchAttribute._HitBeginTime;
		hitEndDelay				= clinchAttribute._HitEndTime;
		attackDuration			= clinchAttribute.duration;
		
		hitBeginTime			= Time.time + hitBeginDelay;
		hitEndTime				= Time.time + hitEndDelay;
		attackEndTime			= Time.time + attackDuration;
		
		animName				= clinchAttribute.animName;
		animSpeed				= 1.0f;
		
		attackState				= AttackState.Begin;
		
		SendFsmEvent( "clinchTry" );
		Expression( ExpressionType.Embarrass, GetExpressionDuration() );

		gameResultAttribute.ClinchCount++;
		gameResultAttribute.AddAction( ActionType.CLINCH );
		
		if ( clinchSystem != null ) {
			clinchSystem.OnClinchTry();
		}
		
		GameManager.OnClinchBegin( this );

		// The clinch button is disabled only during a round with both managers present;
		// SendMessage does not fail when no receiver exists.
		if (MonoSingleton<GameManager>.available && MonoSingleton<UIPanelManager>.available && GameManager.rounding) {
			UIPanelActivity roundPanel = MonoSingleton<UIPanelManager>.instance.FindPanel("RoundPanel");
			if (roundPanel != null) {
				roundPanel.SendMessage("OnClinchButtonEnable", false, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	protected void OnReplayEvent( ACTION_TYPE actionType, string param = "" )
	{
		MonoSingleton<GameManager>.instance.OnReplayListener( this, actionType, param );
	}

	#endregion

	#region event handler

	public delegate void SimpleEventFunc();
	public event SimpleEventFunc onPartsChange;

	#region stamina event
	/// <summary>
	/// Subscriptions are forwarded to the stamina system. One made before Init, while it is null,
	/// is dropped without error and has to be made again.
	/// </summary>
	public event Action <Character, bool> onStaminaWarning {
		add {
			if ( staminaSystem != null ) {
				staminaSystem.onWarningChange += value;
			}
		}

		remove {
			if ( staminaSystem != null ) {
				staminaSystem.onWarningChange -= value;
			}
		}
	}

	public event Action <Character, float> onStaminaChange {
		add {
			if ( staminaSystem != null ) {
				staminaSystem.onGaugeChange += value;
			}
		}
		
		remove {
			if ( staminaSystem != null ) {
				staminaSystem.onGaugeChange -= value;
			}
		}
	}

	#endregion

	#region groggy state event

	public event Action <Character, GroggyState> OnGroggyStateChange {
		add {
			if ( groggyStateSystem != null ) {
				groggyStateSystem.OnStateChange += value;
			}
		}
		
		remove {
			if ( groggyStateSystem != null ) {
				groggyStateSystem.OnStateChange -= value;
			}
		}
	}

	#endregion

	public void OnAttackResult( AttackResult result )
	{
		// Only results where this character was the hitter are stored; every result is still
		// passed to components.
		if ( result.hitter == this ) {
			lastAttackResult = result;
		}

		// 히터일 경우 마지막 공격 결과를 저장해 놓는 로직.
		for ( int ii = 0 ; ii < components.Count ; ++ii ) {
			components[ii].OnAttackResult( result );
		}

		// Cleared after the components run, so they still see whether the attack was a counter
		// after an evade.
		isWhileAvoidingAttack = false;
	}

	public void OnFakeFunctionCall()
	{
		for ( int ii = 0 ; ii < components.Count ; ++ii ) {
			components[ii].OnFakeFunctionCall();
		}
	}

	public void OnPartsChanged()
	{
		for ( int ii = 0 ; ii < components.Count ; ++ii ) {
			components[ii].OnPartsChanged();
		}

		if ( onPartsChange != null ) {
			onPartsChange();
		}
	}


	public void OnDown() // new down system
	{
		if ( _downRecoverySystem == null ) {
			return;
		}

		_downRecoverySystem.Start();
		

		UpdateCommandTime();
	}	
	protected void UpdateCommandTime()
	{
		commandTime = GameTime.totalRoundTime;		
	}
	
	public void OnRecovery() // new down system
	{
		if ( _downRecoverySystem == null ) {
			return;
		}
		
		_downRecoverySystem.ProcRecovery();
	}

	public void OnRage()
	{
		if ( skillSystem != null ) {
			skillSystem.OnRage();
		}

		if ( hasMegaPunch && GearSet != null ) {
			string effect = GearSet.SetData.EffectName;

			if ( !string.IsNullOrEmpty( effect ) ) {
				EffectObject effectObj = EffectObject.Create( gameObject, GearSet.SetData.EffectName );
				if ( effectObj != null ) {
					effectObj.Play();
				}
			}
		}
	}

	public void OnRemoveBuff()
	{
		if ( skillSystem != null ) {
			skillSystem.OnRemoveBuff();
		}
	}

	public void OnClinchBegin()
	{
		for ( int ii = 0 ; ii < components.Count ; ++ii ) {
			components[ii].OnClinchBegin();
		}
	}
	
	public void OnClinchEnd()
	{
		for ( int ii = 0 ; ii < components.Count ; ++ii ) {
			components[ii].OnClinchEnd();
		}
	}

	public void OnCommand( CommandID cmd )
	{
		for ( int ii = 0 ; ii < components.Count ; ++ii ) {
			components[ii].OnCommand( cmd );
		}
	}

 	public void OnHitDown( Character downer )
	{
		components.ForEach( p => p.OnHitDown(downer) );
	}
	
	/// <summary>
	/// Counts the successful evade by the opponent's current attack type. The success flag lasts
	/// until the next Attack converts it or Idle clears it.
	/// </summary>
	public void OnEvadeSuccess()
	{
		Character opponent = GameManager.GetOpponent( this );
		switch ( opponent.curAttack.type ) {
		case AttackType.Jab:
			gameResultAttribute.evadeSuccess.jab++;
			break;
		case AttackType.Hook:
			gameResultAttribute.evadeSuccess.hook++;
			break;
		case AttackType.Uppercut:
			gameResultAttribute.evadeSuccess.uppercut++;
			break;
		}
		
		evadeState = EvadeState.Evading;
		isSuccessEvade = true; // 상대 명령 시작될 때까지는 성공인 것으로...
		
		SendFsmEvent( "miss" );
	}

	private void OnEvadeEnd()
	{
		if ( MonoSingleton <SequenceManager>.available ) {
			MonoSingleton <SequenceManager>.instance.OnEvadeEnd();
		}

		SoundManager.OnEvadeEnd();

		for ( int ii = 0 ; ii < components.Count ; ++ii ) {
			components[ii].OnEvadeEnd();
		}

		evadeState = EvadeState.End;
	}

	public void OnCommandDone()
	{
		AiManager.OnCommandDone( this );
	}

	void OnCollisionEnter( Collision collision )
	{
		for ( int ii = 0 ; ii < components.Count ; ++ii ) {
			components[ii].OnCollisionEnter( collision );
		}
	}

	void OnCollisionExit( Collision collision )
	{
		for ( int ii = 0 ; ii < components.Count ; ++ii ) {
			components[ii].OnCollisionExit( collision );
		}
	}

	/// <summary>
	/// Forces the next attack to count as a combo and ends the current hit phase early when a
	/// command is queued, or else marks the cancel as pending.
	/// </summary>
	public void OnBreakBlocking()
	{
		HitCancel();
		forceCombo = true;
	}

	/// <summary>
	/// Only components that implement RoundEventHandler receive round events; the others are
	/// skipped.
	/// </summary>
	public void OnRoundStart()
	{
		foreach ( var p in components ) {
			RoundEventHandler handler = p as RoundEventHandler;
			if ( handler == null ) {
				continue;
			}
			
			handler.OnRoundStart();
		}
	}

	public void OnRoundResumeAfterDown()
	{
		foreach ( var p in components ) {
			RoundEventHandler handler = p as RoundEventHandler;
			if ( handler == null ) {
				continue;
			}
			
			handler.OnRoundResumeAfterDown();
		}
	}

	/// <summary>
	/// After components are told, the FSM gets "ROUND END" and Stop clears commands and returns to
	/// idle unless an attack is already past its wind-up.
	/// </summary>
	public void OnRoundEnd()
	{
		foreach ( var p in components ) {
			RoundEventHandler handler = p as RoundEventHandler;
			if ( handler == null ) {
				continue;
			}

			handler.OnRoundEnd();
		}

		SendFsmEvent("ROUND END"); 
		Stop();
	}

	public void OnStartGame( MatchType matchType )
	{
		// The down recovery system is swapped before components are notified, so a newly created
		// one also receives the start event.
		InitDownRecoverySystem( matchType );

		foreach ( var p in components ) {
			MatchEventHandler handler = p as MatchEventHandler;
			if ( handler == null ) {
				continue;
			}
			
			handler.OnStartGame( matchType );
		}
	}

	public void OnEndGame()
	{
		foreach ( var p in components ) {
			MatchEventHandler handler = p as MatchEventHandler;
			if ( handler == null ) {
				continue;
			}
			
			handler.OnEndGame();
		}
		
	}

	public void OnSuperArmorHit()
	{
		if ( superArmorSkill == null ) {
			return;
		}

		superArmorSkill.ApplySuperArmorHit( null, null );
	}

	public void OnMegaArmor()
	{
		if ( superArmorSkill == null ) {
			return;
		}

		SkillEffectData effect = Evdebex.Skill.SkillTable.Instance.GetSkillEffect( SkillAbilityType.SUPERARMOR_ALL_N );
		string selfEffect = null;
		if (effect != null)
			selfEffect = effect.EffectNameSelf;
		
		superArmorSkill.ApplySuperArmorHit( null, selfEffect );
	}

	public void OnActiveGroggyNotice( GroggyState state )
	{
		groggyStateSystem.OnActiveGroggyNotice( state );
		staminaSystem.OnActiveGroggyNotice( state );
	}

	public void OnDeactiveGroggyNotice( GroggyState state )
	{
		groggyStateSystem.OnDeactiveGroggyNotice( state );
	}

	public void OnReplayReset()
	{
		skillSystem.EndMegaPunch();
		GroggyStop();
	}

	public void OnMegaPunchStart( Character hitter )
	{
		components.ForEach( p => p.OnMegaPunchStart(hitter) );

		if ( MonoSingleton<GameManager>.available && MonoSingleton<UIPanelManager>.available && GameManager.rounding && GameManager.IsPlayer(hitter) ) {
			UIPanelActivity roundPanel = MonoSingleton<UIPanelManager>.instance.FindPanel("RoundPanel");
			if ( roundPanel != null ) {
				roundPanel.SendMessage( "OnMegaPunchButtonEnable", false, SendMessageOptions.DontRequireReceiver );
			}
		}
	}

	public void OnMegaPunchEnd( Character hitter )
	{
		SendFsmEvent( "MEGAPUNCH END" );

		components.ForEach( p => p.OnMegaPunchEnd(hitter) );
	}

	public void OnMegaPunchStop( Character hitter )
	{
		components.ForEach( p => p.OnMegaPunchStop(hitter) );
	}

	public void OnClinchTryEnd()
	{
		ResetAttackState();
		
		GameManager.OnClinchEnd( this );
	}
	
	public void OnClinchTryHit()
	{		
		if ( clinchSystem == null ) {
			return;
		}

		// A clinch connecting with no round time left is ignored and stays in Begin.
		if (GameTime.leftRoundTime == 0)
			return;

		attackState = AttackState.Hit;
		
		GameManager.OnClinchHit( this );
	}

	/// <summary>
	/// The push animation depends on who started the clinch. Outside a round the character goes
	/// straight to idle; inside one the FSM gets "end". The clinch system is reset only after
	/// GameManager has been told.
	/// </summary>
	public void ProcClinchEnd()
	{
		if ( clinchSystem == null ) {
			return;
		}

		animName = ClinchSystem.GetClinchPushAnimName( clinchSystem.isTriedToClinch );

		if ( wanderSystem != null ) {
			wanderSystem.StopClinchMove();
		}

		if ( !GameManager.rounding ) {
			SendFsmEvent( "idle" );
			Stop();
		} else {
			SendFsmEvent("end");
		}

		GameManager.OnClinchEnd( this );
		clinchSystem.Reset();
		clinchSystem.HideEffect();
	}

	public void OnMegaPunchHitDown()
	{
		AnimationState anim = GetComponent<Animation>()[curAnimName];
		if ( anim == null ) {
			return;
		}
		
		// A frozen animation is restarted at normal speed, so the remaining time is finite. A 2 s
		// clip at time 0.5 and speed 1 ends the attack 1.5 s from now. The hit deadlines are
		// dropped so that no second hit fires.
		if ( anim.speed == 0.0f ) {
			anim.speed = 1.0f;
		}
		
		float duration = ( anim.length - anim.time ) / anim.speed;
		_hitBeginTime		= null;
		_hitEndTime			= null;
		_attackEndTime		= Time.time + duration;
		
		// If the clip stopped, it is replayed from where it was rather than from the start.
		if ( !GetComponent<Animation>().IsPlaying( curAnimName ) ) {
			float time = anim.time;
			GetComponent<Animation>().Play( curAnimName );
			anim.time = time;
		}
	}

	/// <summary>
	/// In replays only, while a mega punch is playing, the recorded evade is triggered once the hit
	/// is within the replay manager's lead time.
	/// </summary>
	protected void UpdateReplayState()
	{
		if ( curAttack == null ) {
			return;
		}
 		
		if ( MonoSingleton<GameManager>.instance.isReplayMatch == false ) {
			return;
		}

		if ( isPlayingMegaPunch == false ) {
			return;
		}
		
		if ( _hitBeginTime == null ) {
			return;
		}

		if(hitBeginTime - MonoSingleton<ReplayManager>.instance.hitBeginTime <= Time.time) {
			MonoSingleton<ReplayManager>.instance.HitAttackEvade(this);
		}
	}

	#endregion
	
	#region ETC

	
	#region for extra (script)

	/// 스킬 스크립트만 알고 있어야 할 것
	public bool isSkillActive { get; set; }

	#endregion

	public BaseSkillItem skillExecuteItem {
		get {
			return _skillSystem != null ? _skillSystem.executingSkill : null;
		}
	}

	public BaseSkillItem lastUseSkill {
		get {
			return _skillSystem != null ? _skillSystem.lastUseSkill : null;
		}
	}

	public SkillItemData skillExecuteItemData {
		get {
			return _skillSystem != null ? _skillSystem.executingSkillData : null;
		}
	}

	public SkillItemData lastUseSkillData {
		get {
			return _skillSystem != null ? _skillSystem.lastUseSkillData : null;
		}
	}

	public bool hasMegaPunch
	{
		get {
			return _skillSystem != null ? _skillSystem.hasMegaPunch : false;
		}
	}

	public bool canUseMegaPunch
	{
		get {
			// Needs both active rage and an owned mega-punch skill.
			return isRage && hasMegaPunch;
		}
	}

	public bool isPlayingMegaPunch
	{
		get {
			return _skillSystem != null ? _skillSystem.isPlayingMegaPunch : false;
		}
	}

	public BaseSkillItem GetSkillItem( int skillId )
	{
		if ( _skillSystem == null ) {
			return null;
		}

		return _skillSystem.GetSkillItem( skillId );	
	}

	public void ResetIdleAnimation()
	{
		ApplyStance();
	}

	public BaseSkillItem CheckSkillAppearRateUp( SkillControlType type)
	{
		if ( _skillSystem != null ) {
			return _skillSystem.CheckSkillAppearRateUp( type );
		}

		return null;
	}

	public void SkillExecute( BaseSkillItem skillItem )
	{
		if ( _skillSystem != null) {
			_skillSystem.SkillExecute( skillItem );
		}
	}

	public void ResetSkillExecute()
	{
		if ( _skillSystem != null ) {
			_skillSystem.ResetSkillExecute();
		}
	}
	public float GetSkillExecuteAbility( SkillAbilityType type )
	{
		if ( _skillSystem != null ) {
			return _skillSystem.GetSkillExecuteAbility( type );
		}

		return 0.0f;
	}

	public float GetPassiveSkillExecuteAbility( SkillAbilityType type )
	{
		if ( _skillSystem != null ) {
			return _skillSystem.GetSkillAbilityValue( type );
		}
		
		return 0.0f;
	}
		
	public void InitSkillAbility( VipOption option, Character target )
	{
		if ( _skillSystem != null ) {
			_skillSystem.InitSkillAbility(option, target);
		}
	}
		
	public void ExecuteBuffSkill( BaseSkillItem skillItem )
	{
		// Buffs are refused after a KO once the downed player's HP has reached zero.
		if(MonoSingleton<GameManager>.instance.isKO && MonoSingleton<GameManager>.instance.downPlayer.curHP <= 0.0f)
			return;

		if ( _skillSystem != null ) {
			_skillSystem.AddBuff( skillItem );
		}
	}

	public List<BaseBuff> GetActivatedBuffList()
	{
		if ( _skillSystem != null ) {
			return _skillSystem.GetActivatedBuffList();
		}

		return null;
	}

	/// <summary>
	/// True if any active buff's main ability bans recovery; buffs without item data are skipped.
	/// </summary>
	public bool IsRecoveryBlock()
	{
		List<BaseBuff> buff_list = GetActivatedBuffList();

		if ( buff_list == null ) {
			return false;
		}

		for ( int i = 0 ; i < buff_list.Count ; ++i ) {
			BuffItemData item = buff_list[i].buffItemData;

			if ( item == null ) {
				continue;
			}

			if ( item.MainAbilityType == SkillAbilityType.RECOVERY_BAN ) {
				return true;
			}
		}

		return false;
	}

	public bool RemoveBuffFromType( BuffType buffType, BuffTarget targetType )
	{
		if ( _skillSystem != null ) {
			return _skillSystem.RemoveBuffFromType(buffType, targetType);
		}

		return false;
	}

	public bool CheckBuffActivated( SkillAbilityType type )
	{
		if ( _skillSystem != null ) {
			return _skillSystem.CheckBuffActivated( type );
		}
		return false;
	}

	public float GetBuffAbilityValue( SkillAbilityType mainAbilityType, SkillAbilityType checkAbilityType )
	{
		if ( _skillSystem != null ) {
			return _skillSystem.GetBuffAbilityValue( mainAbilityType, checkAbilityType );
		}

		return 0.0f;
	}

	/// <summary>
	/// Checks the VIP option activated.
	/// </summary>
	/// <returns><c>true</c>, if VIP option activated was checked, <c>false</c> otherwise.</returns>
	/// <param name="type">Type.</param>
	public bool CheckVIPOptionActivated( VIPOptionSystem.abilityType type )
	{
		if ( _skillSystem != null ) {
			return _skillSystem.VIPOptionActivated( type );
		}
			
		return false;
	}

	/// <summary>
	/// Defaults to 1.0 rather than 0 when there is no skill system.
	/// </summary>
	public float CalcVIPAbilityValue( VIPOptionSystem.abilityType type )
	{
		if ( _skillSystem != null ) {
			return _skillSystem.CalcVIPAbilityValue( type );
		}

		return 1.0f;
	}

	public List<BaseSkillItem> GetAllSkillItem()
	{
		if ( _skillSystem != null ) {
			return _skillSystem.GetAllSkillItem();
		}
		return new List<BaseSkillItem>();
	}

	public void ApplySkillCooltime( SkillPrioritiesType type )
	{
		if ( _skillSystem != null ) {
			_skillSystem.ApplySkillCooltime( type );
		}
	}
	
	/// <summary>
	/// Without a skill system a cooldown never counts as complete, so Groggy() always returns
	/// early.
	/// </summary>
	public bool CheckCompletedSkillCooltime( SkillPrioritiesType type )
	{
		if ( _skillSystem != null ) {
			return _skillSystem.CheckCompletedSkillCooltime( type );
		}
		
		return false;
	}

	#endregion

	#region command

	protected CommandID _lastCommand;
	/// <summary>
	/// Round time of the last command or down, set through UpdateCommandTime.
	/// </summary>
	public float _CommandTime = 0.0f;

	/// <summary>
	/// Command-to-handler tables, filled once in Init by the two Init functions.
	/// </summary>
	protected Dictionary<CommandID, CheckExecutablFunc> _executableFuncs = new Dictionary<CommandID, CheckExecutablFunc>();
	protected Dictionary<CommandID, CommandExecuteFunc> _commandFuncs = new Dictionary<CommandID, CommandExecuteFunc>();

	/// <summary>
	/// Only Command enqueues, and it empties the queue first, so at most one command is ever
	/// waiting.
	/// </summary>
	protected Queue<CommandQueueData> queueCommands = new Queue<CommandQueueData>();

	/// <summary>
	/// Maps the name of an invoked method to the delay it still had when Pause ran; Resume
	/// reschedules and clears it.
	/// </summary>
	protected Dictionary<string, float> postponedInvokes = new Dictionary<string, float>();

	private bool forceCombo;

	#endregion

	#region shake

	protected Vector3 _ShakeRange;
	/// <summary>
	/// Remaining shake time in seconds; null or zero means no shake is running.
	/// </summary>
	protected float? _ShakeTime;
	protected bool _IsShakeRealTime;

	#endregion

	#region core field

	/// <summary>
	/// Always written through curHP and curDP, so that the clamps and normalized values stay
	/// consistent.
	/// </summary>
	protected Marlboro.Security.ev_float _curHP = 0.0f;
	protected Marlboro.Security.ev_float _curDP = 0.0f;
	protected Marlboro.Security.ev_bool _enableQuickBlock = true;

	private Marlboro.Security.ev_float _normalizeHP;
	private Marlboro.Security.ev_float _normalizeDP;

	protected BoxerStats _stats;

	[HideInInspector]
	public ForceState blockBreakState;
	[HideInInspector]
	public ForceState clinchState;
	[HideInInspector]
	public ForceState megaPunchState;
	[HideInInspector]
	public ForceState groggyForceState;

	#endregion

	#region debug
	
	[HideInInspector]
	public string[] _PartsNames;
	
	#endregion

	#region shortened members

	protected PlayMakerFSM _FSM;
	
	private FsmString _curAnimName;
	private FsmString _animName;
	private FsmString _defaultIdleAnimName;
	private FsmFloat _animSpeed;
	private FsmFloat _animSkip;
	private FsmFloat _animBlendTime;
	private FsmFloat _evadeBlendTime;
	private FsmBool _blockCommands;
	private FsmFloat _hitBeginDelay;
	private FsmFloat _hitEndDelay;
	private FsmFloat _attackEndDelay;
	private FsmBool _facingOpponent;
	private FsmBool _wandering; // 현재 이동중인가? 하는 상태.
	
	protected Transform _TM;
	protected Transform _RootBone;
	protected Transform[] _handTransforms;
	protected Transform[] _fingerTransforms;
	protected Dictionary<string, Transform> transformTable;
	
	private GameObject _go;

	#endregion

	#region provoke & gesture

	[SerializeField]
	protected List <string> provokeAnimNames;
	[SerializeField]
	protected List <string> gestureAnimNames;
	[SerializeField]
	protected List <string> promoterAnimNames;

	#endregion

	// Model part
	[HideInInspector]
	public Color _SkinColor = Color.white;
	protected Dictionary <string, Color> _PartsColors = new Dictionary<string, Color>();	

	private Dictionary<string, EffectObject> effectTable = new Dictionary<string, EffectObject>();
	
	/// <summary>
	/// Order matters: every broadcast loop calls components in list order, which is the creation
	/// order in InitComponents, with a replaced down recovery system moved to the end.
	/// </summary>
	protected List<CharacterComponent> components = new List<CharacterComponent>();
	
	protected SideType _curSide;
	/// <summary>
	/// Set by Attack from its resetAnimSpeed argument and read by ProcAttackHit, which restores the
	/// base speed at impact and then clears it.
	/// </summary>
	private bool resetAnimSpeedOnHit;

	#endregion

	#endregion

	#endregion

	#endregion

	#endregion
}
