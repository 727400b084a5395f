/*
 * Registers this button with the tutorial manager under _indicatorIndex and switches its highlight
 * object _obj on request. If _obj is not assigned, Awake takes the first direct child whose name
 * equals strEffect. SetActive ignores the request while checkObject is active in the hierarchy,
 * forces the highlight off while customButton is disabled, and otherwise applies it. OnClick hides
 * the highlight when isClickDisable is set.
 */
using UnityEngine;

public class UIIndicatorBtn : MonoBehaviour
{
	[SerializeField]
	private int _indicatorIndex;
	
    [SerializeField]
	private GameObject _obj;
	
    public const string strEffect = "Tapani";
    public bool isClickDisable = false;

    public GameObject checkObejct;
    public Champion.UI.UICustomButton customButton;

    // Use this for initialization
    void Awake()
    {
        if (_obj == null)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i).name == strEffect)
                {
                    _obj = transform.GetChild(i).gameObject;
                    break;
                }
            }
        }

        MonoSingleton<OutGameTutorialManager>.instance.AddIndicatorBtn(_indicatorIndex, this);

        // 4,5,6셔틀 체크
        if (_indicatorIndex == 13 || _indicatorIndex == 15 || _indicatorIndex == 21)
        {
            MonoSingleton<OutGameTutorialManager>.instance.PlayIndicator();
        }
    }

    public void SetActive(bool active)
    {
        if (checkObejct != null)
        {
            if (!checkObejct.activeInHierarchy && _obj != null)
            {
                _obj.SetActive(active);
            }
        }
        else if (customButton != null && _obj != null)
        {
            if (customButton.isEnabled)
            {
                _obj.SetActive(active);
            }
            else
            {
                _obj.SetActive(false);
            }
        }
        else if (_obj != null)
        {
            _obj.SetActive(active);
        }
    }

    public void OnClick()
    {
        if (isClickDisable && _obj != null)
        {
            _obj.SetActive(false);
        }
    }
}
