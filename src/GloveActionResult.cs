/*
 * Base popup for glove combine and draw results. OnCreate wires a click on the animation instance
 * to OnNextAnimation, reads the optional main and sub gloves from the intent, and puts their icons
 * on child textures named main_glove and sub_glove. Subclasses call Play to start the intro
 * animation and CreateResultObject to swap in a result prefab. They must override OnNextAnimation,
 * because the base version throws.
 */
using UnityEngine;
using Marlboro;
using Marlboro.GameItem;
using MaldivesUnity = global::MaldivesUnity;

public class GloveActionResult : UIPopupActivity
{
    [SerializeField]
    private GameObject _resultobject;
    
    protected UIEventTrigger _trigger;

    private UITexture _mainGloveTexture;
    private UITexture _subGloveTexture;

    protected GearItem mainGlove;
    protected GearItemData mainGloveData;

    protected GearItem subGlove;
    protected GearItemData subGloveData;

    /// <summary>
    /// Not assigned here; OnCreate wires it only if it is already set when base.OnCreate runs.
    /// </summary>
    protected GameObject animationInstance;
    protected GameObject resultInstance;

    public override void OnCreate(Intent it)
    {
        if (animationInstance != null)
        {
            _trigger = animationInstance.GetComponent<UIEventTrigger>();
            // A missing child gives null, and the icon for that side is then skipped.
            _mainGloveTexture = FindGloveTextureObject(animationInstance.gameObject, "main_glove");
            _subGloveTexture = FindGloveTextureObject(animationInstance.gameObject, "sub_glove");
            // The delegate is bound by method name, so the override must keep the name
            // OnNextAnimation.
            _trigger.onClick.Add(new EventDelegate(this, "OnNextAnimation"));
        }

        // Each glove is optional; the data for an absent glove stays null.
        if (it.Contains(Gacha_IntentParamKeys.MAIN_GLOVE))
        {
            mainGlove = it[Gacha_IntentParamKeys.MAIN_GLOVE] as GearItem;
            mainGloveData = GameItemTable.Instance.GetGear(mainGlove.id);
        }

        if (it.Contains(Gacha_IntentParamKeys.SUB_GLOVE))
        {
            subGlove = it[Gacha_IntentParamKeys.SUB_GLOVE] as GearItem;
            subGloveData = GameItemTable.Instance.GetGear(subGlove.id);
        }
        
        SetGloveTexture(mainGloveData, subGloveData);

        SetOnOK(it);
        SetOnCancel(it);
    }

    private UITexture FindGloveTextureObject(GameObject rootObj, string findName)
    {
        Transform resultTransform = rootObj.transform.Find(findName);
        if (resultTransform == null)
        {
            return null;
        }
        return resultTransform.GetComponent<UITexture>();
    }

    protected void SetGloveTexture(GearItemData mainGlove, GearItemData subGlove)
    {
        if (_mainGloveTexture != null && mainGlove != null)
        {
            _mainGloveTexture.mainTexture = mainGlove.GetResourceIcon();
        }

        if (_subGloveTexture != null && subGlove != null)
        {
            _subGloveTexture.mainTexture = subGlove.GetResourceIcon();
        }
    }

    protected virtual void OnNextAnimation()
    {
        throw new System.NotImplementedException("must implement OnNextAnimation Method");
    }


    protected void Play()
    {
        if (animationInstance != null && animationInstance.GetComponent<Animation>() != null)
        {
            // Raises the popup depth to 500 before showing; nothing happens when there is no
            // Animation component.
            SetPopupDepth(500);
            animationInstance.SetActive(true);
            animationInstance.GetComponent<Animation>().Play();
        }
    }

    protected T CreateResultObject<T>() where T : MonoBehaviour
    {
        // Only one result object exists at a time; the previous one is destroyed first.
        if (resultInstance != null)
        {
            GameObjectUtils.SafeDestroy(resultInstance);
        }

        T obj = GameObjectUtils.AttatchObject<T>(transform, _resultobject);
        resultInstance = obj.gameObject;
        return obj;
    }

    protected T CreateResultObject<T>(string prefabName) where T : MonoBehaviour
    {
        if (resultInstance != null)
        {
            GameObjectUtils.SafeDestroy(resultInstance);
        }

        // A prefabName of "X" loads "Prefabs/UI/popups/X" from Resources.
        var resPath = string.Format("Prefabs/UI/popups/{0}", prefabName);
        T obj = GameObjectUtils.AttatchObject<T>(transform, (GameObject) Resources.Load(resPath));
        resultInstance = obj.gameObject;
        return obj;
    }

    /// <summary>
    /// Closing adds no behaviour at this level; GloveCombineResultpopup overrides it to handle
    /// equipping.
    /// </summary>
    public override void OnClose()
    {
    }
}
