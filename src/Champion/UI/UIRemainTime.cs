/*
 * Counts down to an expiry time on a label, refreshing from a coroutine that sleeps until the
 * shown value would next change. Set stores the time and restarts the coroutine if the object is
 * active. OnEnable restarts it after reactivation, because Unity stops coroutines when an object
 * is disabled. Updated fires after every refresh and Finished fires once the time has passed.
 * Reset clears the time and stops updates but leaves the last text on the label.
 */
using System;
using System.Collections;
using MaldivesUnity.Util;
using UnityEngine;

namespace Champion.UI
{
    /// <summary>
    /// 아이템, 스킬의 잔여시간 표시에 사용됨
    /// UILabelHelper 사용해서 quantityString 주입방식으로 잔여시간을 표시함.
    /// </summary>
    public class UIRemainTime : MonoBehaviour
    {
        [SerializeField]
        private UILabelHelper labelTime;
        [SerializeField]
        private int digit; // 잔여시간 표출 단위(2: 2단계 표시)

        /// <summary>
        /// Null means no countdown is running, and UpdateText then shows an empty string.
        /// </summary>
        private DateTime? expireTime;

        public event Action Updated;
        public event Action Finished;

        //===========================================================================
        // MonoBehaviour implements
        //===========================================================================
        void Awake()
        {
            UpdateText();
        }
        
        void OnEnable()
        {
            if (expireTime.HasValue)
            {
                StartCoroutine(UpdateTime());
            }
        }

        public void Set(DateTime time)
        {
            // A time that has already expired clears the state instead of starting a countdown, so
            // Finished is not raised in that case.
            if (CommonUtil.IsExpired(time))
            {
                Reset();
                return;
            }

            expireTime = time;

            if (gameObject.activeInHierarchy)
            {
                // Stopping first keeps a second Set call from leaving two update loops driving the
                // same label.
                StopAllCoroutines();
                StartCoroutine(UpdateTime());
            }
        }

        public void Reset()
        {
            expireTime = null;
            StopAllCoroutines();
        }

        //===========================================================================
        // private methods
        //===========================================================================
        private void UpdateText()
        {
            if (labelTime == null)
                return;

            var text = string.Empty;
            if (expireTime.HasValue)
            {
                var remain = CommonUtil.GetRemainTime(expireTime.Value);
                text = remain.ToString(digit);
            }
            labelTime.DoRefresh(text);
        }

        /// <summary>
        /// 시간을 갱신한다.
        /// </summary>
        IEnumerator UpdateTime()
        {
            // The do-while refreshes at least once, even when the time expires during the first
            // wait. When CalculateUpdateSecond returns zero or less, the loop repeats without
            // waiting.
            do
            {
                UpdateText();
                if (Updated != null)
                    Updated();

                var remain = CommonUtil.GetRemainTime(expireTime.Value);
                var waitTime = CommonUtil.CalculateUpdateSecond(remain, digit);
                if (waitTime > 0.0f)
                    yield return new WaitForSecondsRealtime(waitTime); // 단순 표출 시간만 업데이트 하기 때문에 timescale 무시하고 처리
            }
            while (CommonUtil.IsExpired(expireTime.Value) == false);
            
            // Raised once per completed countdown. It is not raised when Reset or disabling stops
            // the coroutine first.
            if (Finished != null)
                Finished();
        }
    }
}
