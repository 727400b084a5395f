/*
 * Shows or hides scene objects by whether a named content is unlocked. Each time it is enabled, it
 * has GameManager refresh unlock state, then turns on the activates list and turns off the
 * deactivates list when unlocked, and does the opposite when locked. Null arrays and null entries
 * are skipped.
 */
using UnityEngine;

namespace Champion.Game
{
    public class ContentsUnlockObject : MonoBehaviour
    {
        [SerializeField]
        private string contentsName;

        [SerializeField]
        private GameObject[] activates;

        [SerializeField]
        private GameObject[] deactivates;

        private void OnEnable()
        {
            Refresh();
        }

        private void Refresh()
        {
            MonoSingleton<GameManager>.instance.RefreshContentsUnlock();
            bool flag = ContentsUnlock.IsUnlock(contentsName);
            if (activates != null)
            {
                GameObject[] array = activates;
                foreach (GameObject gameObject in array)
                {
                    if (!(gameObject == null))
                    {
                        gameObject.SetActive(flag);
                    }
                }
            }
            if (deactivates == null)
            {
                return;
            }
            GameObject[] array2 = deactivates;
            foreach (GameObject gameObject2 in array2)
            {
                if (!(gameObject2 == null))
                {
                    gameObject2.SetActive(!flag);
                }
            }
        }
    }
}
