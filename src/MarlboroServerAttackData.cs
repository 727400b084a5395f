/*
 * Enums describe one attack: how it was judged, what it caused, which phase it is in and which
 * punch it is. In each enum Invalid comes first, so it is the zero default.
 */
using Marlboro;

public enum AttackJudgement
{
    Invalid,
    Default,        // 기본 타입       - 잽-기본 피해량, 훅-기본 피해량, 어퍼컷-기본 피해량
    Counter,        // 카운터 타입     - 잽-기본 x 2 피해량, 훅-기본 // 피해량 x 1.5, 어퍼컷-기본 피해량 x 2
    Critical,       // 크리티컬 타입   - 잽-기본 x 2 피해량, 훅-기본 피해량 x 1.5, 어퍼컷-기본 피해량 x 2
}

public enum AttackResultType
{
    Invalid,
    Miss,           // 공격 실패
    Hit,            // 공격 성공
    Block,          // 블락 성공
    PerfectBlock,   // 퍼펙트 블락 성공
    BlockBreak,     // 블락 브레이크
    /// <summary>
    /// The results run from Miss = 1 to MegaArmor = 10 by implicit numbering.
    /// </summary>
    Damaged,        // 일직여도 데미지를 입은상태
    Clinch,         // 붙기
    MegaPunch,      // 메가 펀치
    SuperArmor,     //슈퍼아머
    MegaArmor	    //메가아머
}

public enum AttackState
{
    Invalid,
    Begin,
    Hit,
    End
}

public enum AttackType
{
    Invalid,
    Jab,
    Hook,
    Uppercut,
    MAX,
    None = Invalid,
    unknown = Invalid,
    Haymaker = Uppercut
}
