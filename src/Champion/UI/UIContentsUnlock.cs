/*
 * Enables a button only when the named content is unlocked, and shows the lock objects while it is
 * locked. The state is checked again each time the object is enabled.
 */
using UnityEngine;
using Champion.Game;

namespace Champion.UI
{
    [RequireComponent(typeof(UIButton))]
    [AddComponentMenu("NGUI/Interaction/Contents Unlock")]
    public class UIContentsUnlock : MonoBehaviour
    {
        [SerializeField]
        private string contentsName;

        [SerializeField]
        private GameObject[] lockObjects;

        UIButton target;

        void OnAwake()
        {
            target = GetComponent<UIButton>();
        }

        void OnEnable()
        {
            Refresh();
        }

        void Refresh()
        {
            // The button is fetched lazily if it is not cached yet; without one, nothing is
            // updated.
            if (target == null)
            {
                target = GetComponent<UIButton>();
                if (target == null)
                    return;
            }

            // The game manager refreshes unlock data before the check, so the result reflects
            // current progress.
            MonoSingleton<GameManager>.instance.RefreshContentsUnlock();

            bool isEnabled = Champion.Game.ContentsUnlock.IsUnlock(contentsName);
            target.isEnabled = isEnabled;

            if (lockObjects != null)
            {
                // Lock objects are shown exactly when the button is disabled.
                for (int i = 0; i < lockObjects.Length; i++)
                    lockObjects[i].SetActive(!isEnabled);
            }
        }

        public bool IsUnlock()
        {
            return Champion.Game.ContentsUnlock.IsUnlock(contentsName);
        }
    }
}
