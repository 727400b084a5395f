/*
 * Runs the top bar of each menu scene: the scene's style decides visibility, the currency items
 * shown, the back button and chat preview, and whether overlay panels follow pop-ups. Change
 * applies a scene's data and hooks the end of the scene change for one final table layout.
 * Currency and notification refresh requests are merged into one end-of-frame pass through a bit
 * flag and a coroutine. Overlay panels keep their Awake depths and are lifted above any open
 * pop-up, then returned to those depths when it closes.
 */
using Champion.SceneManagement;
using DG.Tweening;
using Marlboro;
using Marlboro.StringTable;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Champion.UI
{
    /// <summary>
    /// Serves as the scene handler, the back-key handler and a listener for pop-up open and close
    /// events.
    /// </summary>
    public class UITopMenu : MonoBehaviour, IGameSceneHandler, IBackable
    {
        /// <summary>
        /// Bits for refresh work that is still pending; UpdateDirties clears each bit once its work
        /// is done.
        /// </summary>
        [Flags]
        private enum DirtyFlag : int
        {
            None = 0,
            Asset = (1 << 0),
            Notification = (1 << 1)
        }

        /// <summary>
        /// Shared by every instance and filled by the first Awake.
        /// </summary>
        private static MenuStyleTable menuStyles;

        [SerializeField]
        private string assetItemPrefabName;

        [SerializeField]
        private UILabelHelper title;

        [SerializeField]
        private GameObject backButton;

        [SerializeField]
        private UITable backButtonTable;

        [SerializeField]
        private UIPanel[] overlays;

        [SerializeField]
        private UITable tableAssets;

        [SerializeField]
        private UICommonMenu commonMenu;

        [SerializeField]
        private UINotificationIcon newIcon;

        [SerializeField]
        private UIMessagePreview messagePreview;

        private MenuStyleData style;
        /// <summary>
        /// Depth of each overlay panel at Awake, used both to restore it and as the offset above a
        /// pop-up.
        /// </summary>
        private Dictionary<UIPanel, int> overlayBackups = new Dictionary<UIPanel, int>();

        /// <summary>
        /// Holds one item for every AssetType, built once; activeAssets is the subset the current
        /// style shows, in style order.
        /// </summary>
        private Dictionary<AssetType, UIAssetItem> assets = new Dictionary<AssetType, UIAssetItem>();
        private List<UIAssetItem> activeAssets = new List<UIAssetItem>();

        private bool dirty = false;
        private DirtyFlag dirtyFlag = DirtyFlag.None;

        /// <summary>
        /// Wires the popup controller's open and close events to the new menu, so overlays follow
        /// pop-ups from creation on; a null instance gets no handlers.
        /// </summary>
        public static UITopMenu Create(Transform parent, string prefabName, IPopupController popupManager)
        {
            GameObject prefab = ResourceManager.LoadPrefab(prefabName);
            UITopMenu instance = GameObjectUtils.AttatchObject<UITopMenu>(parent, prefab);

            if (instance != null)
            {
                popupManager.onOpen += instance.OnOpenPopup;
                popupManager.onClose += instance.OnClosePopup;
            }
            return instance;
        }

        public bool showBackButton
        {
            get { return ((backButton != null) ? backButton.activeSelf : false); }
            private set
            {
                if (backButton != null)
                {
                    // The table is repositioned only when visibility actually changes, which
                    // avoids a layout pass on every scene change.
                    bool changed = (backButton.gameObject.activeSelf != value);

                    backButton.SetActive(value);

                    if (backButtonTable != null && changed)
                        backButtonTable.Reposition();
                }
            }
        }
        public bool showMessagePreview
        {
            get { return ((messagePreview != null) ? messagePreview.gameObject.activeSelf : false); }
            private set
            {
                if (messagePreview != null)
                {
                    messagePreview.gameObject.SetActive(value);

                    // The tweens on the preview restart only when it is shown, so its animation
                    // plays from the start each time.
                    if (value == true)
                        DOTween.Restart(messagePreview.gameObject);
                }
            }
        }

        void Awake()
        {
            if (menuStyles == null)
                menuStyles = MenuStyleTable.Instance;

            InitAssetItems();
            BackupOverlays();

            // The static event is subscribed only in play mode; OnDestroy checks the same
            // condition so that subscribe and unsubscribe stay paired.
            if (Application.isPlaying == true)
            {
                Champion.Game.NotificationExtension.onCountChange += OnNotificationChange;
            }

            if (UIManager.available == true)
                UIManager.instance.Add(this);
        }

        private void OnEnable()
        {
            // Deactivation stops the pending pass, so a refresh still flagged resumes here.
            if (dirtyFlag != DirtyFlag.None)
                StartCoroutine("UpdateDirties");
        }

        private void OnDestroy()
        {
            if (Application.isPlaying == true)
            {
                Champion.Game.NotificationExtension.onCountChange -= OnNotificationChange;
            }

            if (UIManager.available == true)
                UIManager.instance.Remove(this);
        }

        private void InitAssetItems()
        {
            // Items already exist, so a second call builds nothing.
            if (assets.Count > 0)
                return;

            EnumUtil<AssetType> enumType = EnumUtil<AssetType>.Instance;
            for (int i = 0; i < enumType.EnumCount; ++i)
            {
                AssetType type = enumType.EnumValues[i];
                UIAssetItem assetItem = UIAssetItem.Create(type, tableAssets.transform, assetItemPrefabName);
                assetItem.onReposition += OnAssetReposition;
                assetItem.gameObject.SetActive(false);

                assets.Add(type, assetItem);
            }
        }

        /// <summary>
        /// Style goes first because SetStyle chooses the active currency items that
        /// UpdateAssetsImmediate then refreshes.
        /// </summary>
        public void Change(GameSceneData scene)
        {
            SetStyle(scene.menuStyle);
            SetTitle(scene.titleStringId);

            showBackButton = GameManager.instance.sceneManager.canBack;
            showMessagePreview = scene.chatButton;

            UpdateAssetsImmediate();

            // The handler removes itself once it runs, so a later scene change lays out the table
            // only once.
            GameManager.instance.onSceneChangeEnd += OnSceneChangeEnd;
        }

        private void OnSceneChangeEnd(GameSceneData scene)
        {
            OnAssetReposition();
            GameManager.instance.onSceneChangeEnd -= OnSceneChangeEnd;
        }

        public void Show(bool show)
        {
            gameObject.SetActive(show);
        }

        private void SetStyle(string styleName)
        {
            MenuStyleData style = menuStyles.Get(styleName);
            // An unknown style name keeps the previous style and visibility.
            if (style == null)
                return;

            this.style = style;

            Show(style.show);
            // A hidden bar skips the remaining setup, so menu, overlays and assets keep their
            // earlier state.
            if (style.show == false)
                return;

            if (commonMenu != null)
            {
                commonMenu.isEnabled = style.enableCommonMenu;
                // The home button is turned off only on the style named "Home".
                commonMenu.isHomeButtonEnabled = ((style.name == "Home") == false);
            }

            // Styles without overlay put panels back to their Awake depths at once, so no pop-up
            // offset lingers.
            if (style.overlay == false)
                RestoreOverlays();

            SetAssets(style.assets);
        }
        private void SetTitle(string stringId)
        {
            if (title != null)
            {
                if (StringTable.Instance.IsExist(stringId))
                {
                    title.SetTextWithId(stringId);
                }
                else
                {
                    title.Text = string.Empty;
                }
            }
        }
        private void SetAssets(List<AssetType> actives)
        {
            // Every item is hidden first, so only the types listed by this style stay visible.
            foreach (UIAssetItem item in assets.Values)
                item.gameObject.SetActive(false);

            activeAssets.Clear();

            int count = ((actives != null) ? actives.Count : 0);
            if (count > 0)
            {
                for (int i = 0; i < count; ++i)
                {
                    AssetType type = actives[i];

                    UIAssetItem assetItem = null;
                    assets.TryGetValue(type, out assetItem);

                    assetItem.gameObject.SetActive(true);
                    // Names count down in list order: with three actives the first is "3_Asset_…",
                    // the next "2_…" and the last "1_…".
                    assetItem.name = string.Format("{0}_Asset_{1}", count - i, type);

                    activeAssets.Add(assetItem);
                }
            }
        }

        /// <summary>
        /// Only the "Notification" key affects the new icon; other keys are ignored.
        /// </summary>
        private void OnNotificationChange(string key)
        {
            if (key.Equals("Notification") == true)
                RefreshNewIcon();
        }
        private void RefreshNewIcon()
        {
            // While the bar is inactive a coroutine can't start, so the request is dropped rather
            // than queued.
            if (gameObject.activeInHierarchy == false)
                return;

            // Only the first request since the flags were cleared starts the coroutine; later ones
            // in the same frame just add their bit.
            if (dirtyFlag == DirtyFlag.None)
                StartCoroutine("UpdateDirties");

            dirtyFlag |= DirtyFlag.Notification;
        }

        private void RefreshAssets()
        {
            if (gameObject.activeInHierarchy == false)
                return;

            if (dirtyFlag == DirtyFlag.None)
                StartCoroutine("UpdateDirties");

            dirtyFlag |= DirtyFlag.Asset;
        }

        private IEnumerator UpdateDirties()
        {
            // Waiting to end of frame merges all requests made in this frame into one pass.
            yield return new WaitForEndOfFrame();

            int checkBit = 0;
            checkBit = ((int)dirtyFlag & (int)DirtyFlag.Asset);
            if (checkBit != 0)
            {
                UpdateAssetsImmediate();
                // The bit is known to be set here, so XOR clears it.
                dirtyFlag ^= DirtyFlag.Asset;
            }

            checkBit = ((int)dirtyFlag & (int)DirtyFlag.Notification);
            if(checkBit != 0)
            {
                UpdateNotificationIcon();
                dirtyFlag ^= DirtyFlag.Notification;
            }
        }

        private void UpdateAssetsImmediate()
        {
            for (int i = 0; i < activeAssets.Count; ++i)
            {
                UIAssetItem assetItem = activeAssets[i];
                assetItem.Refresh();
                assetItem.RefreshTable();
            }

            OnAssetReposition();
        }

        private void UpdateNotificationIcon()
        {
            if (newIcon != null)
                newIcon.Refresh();
        }

        private void OnAssetReposition()
        {
            if (tableAssets != null)
                tableAssets.Reposition();
        }

        #region UIPanel.Depth
        private void BackupOverlays()
        {
            for (int i = 0; i < overlays.Length; ++i)
            {
                UIPanel panel = overlays[i];
                // Indexing by key overwrites any existing entry, so a panel listed twice keeps one
                // stored depth.
                overlayBackups[panel] = panel.depth;
            }
        }
        private void RestoreOverlays()
        {
            for (int i = 0; i < overlays.Length; ++i)
            {
                int depth = 0;

                UIPanel panel = overlays[i];
                // A panel with no stored depth gets depth 0.
                overlayBackups.TryGetValue(panel, out depth);
                panel.depth = depth;
            }
        }
        private void AdjustOverlays(int depth)
        {
            for (int i = 0; i < overlays.Length; ++i)
            {
                int added = 0;

                UIPanel panel = overlays[i];
                overlayBackups.TryGetValue(panel, out added);
                // The pop-up depth is added to the stored depth, which keeps the panels' order:
                // pop-up at 100 and a panel stored at 2 gives 102.
                panel.depth = depth + added;
            }
        }
        #endregion

        #region IPopupController
        private void OnOpenPopup(UIPopupActivity popup)
        {
            // Overlays are lifted only when the current style asks for it; before any style is set
            // nothing moves.
            if (style != null && style.overlay == true)
                AdjustOverlays(popup.depth);
        }

        private void OnClosePopup()
        {
            // Closing always restores depths, even for styles that never lifted them.
            RestoreOverlays();
        }
        #endregion

        #region IBackable
        /// <summary>
        /// Returns true when the press went to the open common menu; otherwise returns false and
        /// leaves the press unhandled here.
        /// </summary>
        public bool Back()
        {
            if (commonMenu != null && commonMenu.isOpened == true)
            {
                commonMenu.OnClickMenu();
                return true;
            }

            return false;
        }
        #endregion

        #region IGameSceneHandler
        public void OnBackButton()
        {
            GameManager.instance.OnBackButton();
        }
        #endregion
    }
}
