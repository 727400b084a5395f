/*
 * Shows a screenshot sharing overlay as a single lazily loaded instance: Show loads the prefab
 * under the UI root on first use, activates it and hides the rest of the UI. Sharing checks
 * storage permission, captures a watermarked screenshot to a temporary file and plays a blink
 * effect on success; the effect's end calls OnBlinkFinished, which builds the text, link and MIME
 * type and passes them to NativeShare. Closing only deactivates the object, but OnDisable then
 * restores the UI and destroys it, and OnDestroy clears the static instance so the next Show loads
 * the prefab again.
 */
using System.Collections;
using System.IO;
using UnityEngine;

namespace Champion.UI
{
    public class UISharing : MonoBehaviour, IBackable
    {
        private static readonly string PrefabName = "prefabs/ui/common/sharing";
        /// <summary>
        /// Holds the one live overlay and is reset to null in OnDestroy.
        /// </summary>
        private static UISharing instance;

        [SerializeField]
        private UIButton[] buttons;
        [SerializeField]
        private GameObject blinkEffect;
        [SerializeField]
        private Texture watermark;

        private UIPanel mPanel;

        private bool showBlink
        {
            // Reads false and ignores writes when no blink effect is assigned.
            get { return blinkEffect != null ? blinkEffect.activeSelf : false; }
            set { if (blinkEffect != null) blinkEffect.SetActive(value); }
        }

        public static void Show()
        {
            // A missing prefab or a failed attach returns quietly, without hiding the main UI.
            if (instance == null)
            {
                GameObject prefab = ResourceManager.Load<GameObject>(PrefabName);
                if (prefab == null)
                    return;

                instance = GameObjectUtils.AttatchObject<UISharing>(UIManager.instance.Root, prefab);
                if (instance == null)
                    return;
            }

            instance.gameObject.SetActive(true);

            UIManager.instance.Hide();
        }

        #region MonoBehaviour Implements
        private void Awake()
        {
            mPanel = GetComponent<UIPanel>();
            showBlink = false;
        }

        void OnEnable()
        {
            // Registered with UIManager as a backable while active, so Back can close it.
            if (UIManager.available)
                UIManager.instance.Add(this);
        }

        void OnDisable()
        {
            // Disabling is the close path: the overlay unregisters, shows the main UI that Show
            // hid, then destroys itself, so a hidden overlay is never kept for reuse.
            if (UIManager.available)
            {
                UIManager.instance.Remove(this);

                UIManager.instance.Show();
            }

            GameObjectUtils.SafeDestroy(gameObject);
        }

        void OnDestroy()
        {
            instance = null;
        }
        #endregion

        #region Event Implements
        public void OnClickExit()
        {
            gameObject.SetActive(false);
        }

        public void OnClickShare()
        {
            // 안드로이드인경우 권한 체크
            if (!AndroidPermissionsManager.IsPermissionGranted(AndroidPermissionsManager.STORAGE_PERMISSION))
            {
                // Without permission the request is made and this call returns; the callback given
                // first starts DelayedShare instead of sharing here.
                AndroidPermissionsManager.RequestPermission(new[] { AndroidPermissionsManager.STORAGE_PERMISSION }
                    , new AndroidPermissionCallback(permission => StartCoroutine(DelayedShare()), null));
                    
                return;
            }

            Share();
        }

        IEnumerator DelayedShare()
        {
            // Waits until the app has focus again, which it may lack while a system dialog is up,
            // and then for the end of the frame so the capture sees a fully rendered frame.
            yield return new WaitUntil(() => Application.isFocused);
            yield return new WaitForEndOfFrame();
            Share();
        }

        string GetScreenShotFilePath()
        {
            // Always the same file, so each share overwrites the previous capture.
            string path = Path.Combine(Application.temporaryCachePath, "temp.png");
            return path;
        }

        void Share()
        {
            string path = GetScreenShotFilePath();

            // Buttons stay disabled until the capture callback runs, which blocks a second share
            // in the meantime.
            SetButtonEnable(false);

            MonoSingleton<ScreenShotManager>.instance.ShotForSharing(path, watermark, (bool success)=>
            {
                // Setting false first turns an already active effect off and on again; a failed
                // capture leaves it off and no blink plays.
                showBlink = false;
                showBlink = success;

                SetButtonEnable(true);
            });
        }

        //블링크 연출이 끝난 후 호출된다.
        public void OnBlinkFinished()
        {
            var gameCustomTable = Marlboro.Xml.BaseTable<int, Marlboro.GameCustomData.GameCustomData, Marlboro.GameCustomData.GameCustomContainer, Marlboro.GameCustomData.GameCustomTable>.Instance;

            string message = null;
            string title = null;
            string desc_message = null;
            string url = gameCustomTable.GetStringValue("SHARE_URL_INVITE");
            string path = GetScreenShotFilePath();
            var mimeType = "image/png";

            // URL 과 이미지 파일이 모두 있는 경우 * 으로 보내자.
            if (!string.IsNullOrEmpty(url) && File.Exists(path))
            {
                mimeType = "*/*";
            }
            
            // Without the image only the text and link go out, with path set to null and type
            // text/html; for example, no URL and an existing file keeps image/png.
            if( !File.Exists(path) )
            {
                path = null;
                mimeType = "text/html";
            }


            // Each text is optional, and an id absent from the string table leaves its value null.
            var title_id = gameCustomTable.GetStringValue("SHARE_TITLE_ID");
            if (Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.IsExist(title_id))
            {
                title = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem(title_id);
            }

            var message_id = gameCustomTable.GetStringValue("SHARE_MESSAGE_ID");
            if (Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.IsExist(message_id))
            {
                message = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem(message_id);
            }

            var desc_id = gameCustomTable.GetStringValue("SHARE_DESC_ID");
            if (Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.IsExist(desc_id))
            {
                desc_message = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem(desc_id);
            }

            try
            {
                NativeShare.Share(message, path, url, title, mimeType, true, desc_message);
            }
            catch (System.Exception e)
            {
                // Failures from the native share are logged, not rethrown.
                Debug.LogException(e);
            }
        }

        private void SetButtonEnable(bool enable)
        {
            if (buttons != null)
            {
                foreach (UIButton button in buttons)
                {
                    if (button != null)
                        button.isEnabled = enable;
                }
            }
        }
        #endregion

        #region IBackable Implements
        public bool Back()
        {
            // Closing through the back action reports the event as handled.
            OnClickExit();
            return true;
        }
        #endregion
    }
}
