/*
 * Moves a UISlider toward a target fraction. For HP, DP and CONDITION, LateUpdate reads the target
 * from player HP, player DP or the stamina ratio whenever a refresh is pending. MANUAL has no case
 * in UpdateSlider, so its target comes only from the three-argument RefreshSlider. ProcSlider then
 * jumps straight to the target when no animation time is set or just after enabling. Otherwise it
 * interpolates from the start value over _animationTime seconds.
 */
using UnityEngine;

public class UISliderUpdater : MonoBehaviour
{
    public eSliderUpdate _updateType;
    public float _animationTime;
    /// <summary>
    /// When true, _update stays set and the target is re-read every frame, which restarts the
    /// interpolation each time.
    /// </summary>
    public bool _realTimeRefresh;
    public UISlider _slider;
    
    public enum eSliderUpdate
    {
        HP,
        DP,
		CONDITION,
        MANUAL,
    }

	protected float _targetSliderValue;
    protected float _oldSliderValue;
	protected bool _update;
    protected bool _instantUpdate;
	protected float _procTime;

    void OnEnable()
    {
        // The first change after enabling jumps instead of animating from whatever value the
        // slider held before.
        _instantUpdate = true;
        RefreshSlider();
    }

    void OnDisable()
    {
        
    }

    public void RefreshSlider()
    {
        _update = true;
    }

    public void RefreshSlider(float curValue, float maxValue, float animateTime)
    {
        _animationTime = animateTime;
        _oldSliderValue = _slider.value;
        // For example, curValue 30 and maxValue 120 give 0.25.
        _targetSliderValue = curValue / maxValue;
        _procTime = 0;
    }

    void LateUpdate()
    {
        if (_update)
        {
            UpdateSlider();
            _update = _realTimeRefresh;
        }

        ProcSlider();
    }

    void UpdateSlider()
	{
        if(_slider == null)
        {
            return;
        }

        // Each case restarts the interpolation from the slider's current value.
        switch (_updateType)
        {
            case eSliderUpdate.HP:
                {
                    _targetSliderValue = GameManager.player.normalizeHP;
                    _procTime = 0;
                    _oldSliderValue = _slider.value;
                }
                break;

            case eSliderUpdate.DP:
                {
                    _targetSliderValue = GameManager.player.normalizeDP;
                    _procTime = 0;
                    _oldSliderValue = _slider.value;
                }
                break;

            case eSliderUpdate.CONDITION:
                {
                    _targetSliderValue = MonoSingleton<PCDataManager>.instance.CurrentStaminaRatio;
                    _procTime = 0;
                    _oldSliderValue = _slider.value;
                }
                break;
        }
    }

    void ProcSlider()
    {
        if(_slider == null)
        {
            return;
        }

        float sliderValue = _slider.value;

        // An exact float comparison. Reaching the target also clears _instantUpdate.
        if (sliderValue == _targetSliderValue)
        {
            _instantUpdate = false;
            return;
        }

        // 시간이 0일 때 즉시 바로 최종값으로 갱신
        if (_animationTime <= 0.0f || _instantUpdate)
        {
            if (_slider != null)
            {
                _slider.value = _targetSliderValue;
            }

            _instantUpdate = false;

            return;
        }

        // _procTime is the elapsed fraction of _animationTime. For example, a 0.5 s animation with
        // 0.1 s frames adds 0.2 per frame. Lerp clamps at 1, so the slider lands exactly on the
        // target and the equality check then stops updates.
        _procTime += Time.deltaTime / _animationTime;

        if (_slider != null)
        {
            _slider.value = Mathf.Lerp(_oldSliderValue, _targetSliderValue, _procTime);
        }
    }
}
