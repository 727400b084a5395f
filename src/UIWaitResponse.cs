/*
 * Blocks input and shows a spinner while server responses are pending. Each response object is
 * tracked once in a set. Adding a new one blocks input once and removing it unblocks once, so
 * block and unblock calls stay paired per response. The spinner hides only when the set is empty.
 * The static instance is set in Awake and cleared in OnDestroy, and the dimmed overlay is
 * controlled separately through Dimmed.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIWaitResponse : MonoBehaviour
{
    [SerializeField] private GameObject loadingSprite;
    [SerializeField] private UISprite dimmedSprite;


    /// <summary>
    /// Only turning the dimmed overlay on depends on this flag; turning it off is always allowed.
    /// </summary>
    public static bool use = false;
    HashSet<Champion.IResponse> items = new HashSet<Champion.IResponse>();

    public static UIWaitResponse instance { get; private set; }
    public static bool available { get { return instance != null; } }
    public static bool waiting { get { return available && instance.IsShow; } }

    public bool IsShow
    {
        // Reports false when there is no loading sprite, so waiting is then false too.
        get { return loadingSprite != null && loadingSprite.activeSelf; }
        private set
        {
            if (loadingSprite != null)
            {
                loadingSprite.SetActive(value);
            }
        }
    }

    private bool showDimmed
    {
        get
        {
            return dimmedSprite != null && dimmedSprite.gameObject.activeSelf;
        }
        set
        {
            if (dimmedSprite != null)
            {
                dimmedSprite.gameObject.SetActive(value);
            }
        }
    }

    public static UIWaitResponse Create(Transform parent, string prefabName)
    {
        GameObject prefab = ResourceManager.LoadPrefab(prefabName, null);
        UIWaitResponse instance = GameObjectUtils.AttatchObject<UIWaitResponse>(parent, prefab);
        return instance;
    }

    void Awake()
    {
        instance = this;
        IsShow = false;
        showDimmed = false;
    }
    void OnDestroy()
    {
        instance = null;
    }

    public void Dimmed(bool show, float alpha = 0.47f)
    {
        if (!use && show)
        {
            return;
        }

        // Returning when the overlay is already in the requested state keeps the alpha of an
        // overlay that is already shown.
        if (show == dimmedSprite.gameObject.activeSelf)
        {
            return;
        }

        dimmedSprite.gameObject.SetActive(show);
        if (show)
        {
            dimmedSprite.alpha = alpha;
        }
    }

    public void Add(Champion.IResponse item, bool hideUI=false)
    {
        // In fight mode nothing is tracked or blocked, so a later Remove for the same item finds
        // nothing and does nothing.
        if (MonoSingleton<GameManager>.available && MonoSingleton<GameManager>.instance.IsFightMode)
        {
            return;
        }

        // Adding an item a second time neither blocks input again nor grows the set.
        if (!items.Contains(item))
        {
            items.Add(item);
            MonoSingleton<UIPanelManager>.instance.BlockInput();
        }

        // With hideUI set, input is blocked but the spinner stays as it was, which may already be
        // on for another item.
        if (!hideUI)
        {
            IsShow = true;
        }
    }

    public void Remove(Champion.IResponse item)
    {
        if (items.Contains(item))
        {
            items.Remove(item);
            MonoSingleton<UIPanelManager>.instance.UnblockInput();
            // Only removing the last pending item hides the spinner.
            if (items.Count == 0)
            {
                IsShow = false;
            }
        }
    }
}
