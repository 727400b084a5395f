/*
 * Abstract base for AI parts tied to one AiAgent. It keeps the agent for subclasses and supplies
 * empty virtual hooks for per-frame updates, resets, and round and match events, so subclasses
 * override only what they need.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Champion.AI
{
    /// <summary>
    /// AI 관련 컴포넌트 입니다.
    /// </summary>
    public abstract class AiComponent : RoundEventHandler, MatchEventHandler
    {
        public AiComponent(AiAgent agent)
        {
            ai = agent;
        }

        public virtual void Update() { }
        public virtual void Reset() { }

        #region Round/Match Events
        public virtual void OnRoundStart() { }
        public virtual void OnRoundEnd() { }
        public virtual void OnRoundResumeAfterDown() { }
        public virtual void OnStartGame(Marlboro.MatchRound.MatchType matchType) { }
        // 매치 끝나면 AI 한테 내려주는 이벤트
        public virtual void OnEndGame() { }
        #endregion

        protected AiAgent ai;
    }
}
