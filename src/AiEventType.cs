/*
 * Lists the AI event kinds, mostly as begin and end pairs, with Invalid as the zero default.
 */
using Marlboro;

public enum AiEventType
{
    Invalid,		// 널
    IDLE,
    EVADE,			// 회피
    GROGGY,			// 그로기 시작
    GROGGY_END,		// 그로기 끝
    RAGE,			// 분노 시작
    RAGE_END,		// 분노 끝
    ATTACK,			// 공격 시작
    ATTACK_RESULT,	// 공격 결과
    ATTACK_END,		// 공격 종료
    HIT,			// 맞기전의 상태
    DAMAGE,			// 맞은 후의 상태
    MISS,			// 이전 노드의 Player가 Miss
    GUARD_BROKEN,	// Broken이 타입으로 되었을 경우
    ATTACK_CANCEL,	// 공격 취소
    CLINCH_BEGIN,	// 클린치 시작
    CLINCH,			// 클린치
    CLINCH_END,		// 클린치 종료
    CLINCH_ENABLED,	// 클린치 활성
    CLINCH_DISABLED,// 클린치 비활성
    BLOCK,			// 블록 상태
    BLOCK_BEGIN,	// 블록 시작
    BLOCK_END,		// 블록 끝
    MEGAPUNCH_START,
    MEGAPUNCH_END,
    MEGAPUNCH_STOP,
    /// <summary>
    /// No member has an explicit value, so inserting one earlier renumbers every later member.
    /// </summary>
    EVADE_CANCEL
}
