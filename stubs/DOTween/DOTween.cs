// Stand-in for DOTween: DG.Tweening.DOTween (the tweens alive, run each frame by a hidden "[DOTween]" object; the
// calls on tweens by target or id: Restart, Kill, Complete, TweensByTarget; and DOTween.To for any float).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static DOTweenComponent driver;

        /// <summary>
        /// Init takes no settings and returns nothing in this stub; DOTween.Init takes recycling,
        /// safe-mode and log options and returns an object for more settings.
        /// </summary>
        public static void Init()
        {
            Driver();
        }

        private static void Driver()
        {
            if (driver != null)
                return;
            GameObject go = new GameObject("[DOTween]");
            Object.DontDestroyOnLoad(go);
            driver = go.AddComponent<DOTweenComponent>();
        }

        internal static void Add(Tween tween)
        {
            Driver();
            tweens.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            tweens.Remove(tween);
        }

        // The driver is gone (the player starts afresh): so are the tweens.
        internal static void Clear(DOTweenComponent from)
        {
            if (driver != from && driver != null)
                return;
            driver = null;
            tweens.Clear();
        }

        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.active)
                    tween.Update(tween.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
            }
        }

        private static bool Matches(Tween tween, object targetOrId)
        {
            return tween.active && targetOrId != null && (ReferenceEquals(tween.target, targetOrId) || (tween.id != null && tween.id.Equals(targetOrId)));
        }

        private static List<Tween> Find(object targetOrId)
        {
            List<Tween> found = new List<Tween>();
            foreach (Tween tween in tweens)
            {
                if (Matches(tween, targetOrId))
                    found.Add(tween);
            }
            return found;
        }

        /// <summary>
        /// This stub has only the float overload; DOTween.To has overloads for many value types.
        /// </summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return DOTweenValues.Float(() => getter(), x => setter(x), endValue, duration);
        }

        public static int Restart(object targetOrId, bool includeDelay = true)
        {
            List<Tween> found = Find(targetOrId);
            foreach (Tween tween in found)
                tween.Restart(includeDelay);
            return found.Count;
        }

        public static int Restart(object target, object id, bool includeDelay = true)
        {
            int count = 0;
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.active && ReferenceEquals(tween.target, target) && tween.id != null && tween.id.Equals(id))
                {
                    tween.Restart(includeDelay);
                    count++;
                }
            }
            return count;
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            List<Tween> found = Find(targetOrId);
            foreach (Tween tween in found)
                tween.Kill(complete);
            return found.Count;
        }

        public static int Complete(object targetOrId, bool withCallbacks = false)
        {
            List<Tween> found = Find(targetOrId);
            foreach (Tween tween in found)
                tween.Complete();
            return found.Count;
        }

        /// <summary>
        /// This method is internal in this stub; DOTween.Pause(targetOrId) is public.
        /// </summary>
        internal static int Pause(object targetOrId)
        {
            int count = 0;
            foreach (Tween tween in Find(targetOrId))
            {
                if (tween.isPlaying)
                {
                    tween.isPlaying = false;
                    count++;
                }
            }
            return count;
        }

        // The tweens alive with that target (playing ones only, if asked), or null if there are none.
        public static List<Tween> TweensByTarget(object target, bool playingOnly = false)
        {
            List<Tween> found = new List<Tween>();
            foreach (Tween tween in tweens)
            {
                if (tween.active && ReferenceEquals(tween.target, target) && (!playingOnly || tween.isPlaying))
                    found.Add(tween);
            }
            return found.Count > 0 ? found : null;
        }
    }
}
