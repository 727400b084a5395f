/*
 * Shows one toast at a time from a single pending slot: Add stops whatever is playing and replaces
 * the pending toast, and Update, called every frame by its owner, starts the pending toast once
 * nothing is playing. Only the latest Add survives, so adding A and then B before the next Update
 * shows only B.
 */
using UnityEngine;

using Champion.Game;
using DG.Tweening;

namespace Champion.UI
{
    public class ToastManager
    {
        Transform		group;
        UIToast			toast;
        Toast			next;

        /// <summary>
        /// Loads the toast prefab under parent and keeps its UIToast child hidden until a toast
        /// plays; the prefab must carry a UIPanel and a UIToast, because both lookups are used
        /// without checks.
        /// </summary>
        public ToastManager(Transform parent)
        {
            // load toast prefab and create ui toast component
            string path = "prefabs/ui/common/toast";
			GameObject prefab = ResourceManager.LoadPrefab(path);
			GameObject obj = GameObjectUtils.AttatchObject(parent, prefab);

            UIPanel panel = obj.GetComponent<UIPanel>();
            group = panel.transform;
            
            toast = obj.GetComponentInChildren<UIToast>();
            toast.gameObject.SetActive(false);
        }
        
        public bool isPlaying
        {
            get { return toast != null && toast.isPlaying; }
        }

        public void Update()
        {
            if (isPlaying || next == null)
                return;

            toast.Set(next);
            next = null;

            toast.Play();
        }

        public void Add(Toast newItem)
        {
            Reset();
            next = newItem;
        }

        public void Reset()
        {
            if(isPlaying)
                toast.Stop();
            next = null;
        }
    }
}
