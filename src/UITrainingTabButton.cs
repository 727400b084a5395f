/*
 * A tab button with an extra not-employed overlay. Setting isNotEmployTabChecked to true shows the
 * overlay and forces the unchecked look. Setting isChecked always hides the overlay, so whichever
 * property is set last decides what shows.
 */
using UnityEngine;

public class UITrainingTabButton : UITabButton
{
    [SerializeField]
    protected GameObject _notEmployTabButton; // 캐릭터가 고용되지 않았을 경우 표시하는 오브젝트

    [SerializeField]
    protected UISprite _conditionTexture; // 금일 컨디션 상태

    [SerializeField]
    protected UISprite _spotSprite;

    [SerializeField]
    protected UnityEngine.GameObject _newMark;

    public GameObject[] tabOn { get { return _tabOn; } }

    public GameObject[] tabOff { get { return _tabOff; } }

    public GameObject notEmployTabButton { get { return _notEmployTabButton; } }
    public UISprite conditionTexture { get { return _conditionTexture; } }
    public UISprite spotSprite { get { return _spotSprite; } }
    public UnityEngine.GameObject newMark { get { return _newMark; } }

    public bool isNotEmployTabChecked
    {
        get { return _notEmployTabButton.activeSelf; }
        set
        {
            _notEmployTabButton.SetActive(value);

            // The unchecked visuals are set directly rather than through isChecked, because the
            // isChecked override would hide the overlay again.
            if(value)
            {
                _checked = false;

                foreach (GameObject go in _tabOn)
                    go.SetActive(_checked);

                foreach (GameObject go in _tabOff)
                    go.SetActive(!_checked);
            }
        }
    }
    public override bool isChecked
    {
        get { return base.isChecked; }
        set
        {
            base.isChecked = value;
            this.isNotEmployTabChecked = false;
        }
    }
}
