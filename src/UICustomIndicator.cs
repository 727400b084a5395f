/*
 * Animates sliders, picked by key, from their current value to a target over a fixed duration,
 * with a roll-up sound while any of them runs. Each CommonSliderInfo holds a UISlider plus its
 * start, end and elapsed time. UICustomSlider indexes them by key in Awake and zeroes them.
 * BeginSlider starts from the value reached so far, and LateUpdate advances time and interpolates
 * linearly; when a slider finishes it is pinned to its end value and the running count drops, and
 * once the count reaches zero the sound is stopped.
 */
using UnityEngine;

[System.Serializable]
public class CommonSliderInfo
{
	[SerializeField]
	protected string 	key;
	[SerializeField]
	protected UISlider slider;
	[SerializeField]
	protected float duration;
	/// <summary>
	/// True while idle. BeginSlider clears it and LateUpdate sets it again, and runningSliderCount
	/// depends on these two staying paired.
	/// </summary>
	protected bool isDone = true;

	public bool 	IsDone
	{
		set { isDone = value; }
		get { return isDone; }
	}

	public float startValue
	{
		get;
		protected set;
	}

	public float endValue
	{
		get;
		protected set;
	}

	public float currentTime
	{
		get;
		set;
	}

	public float 	Duration
	{
		get { return duration; }
	}

	public float value
	{
		// Write-only setter that clamps to 0..1 before the value reaches the slider.
		set { slider.value = Mathf.Clamp01(value); }
	}

	public string 	Key
	{
		get
		{
			return key;
		}
	}

	public void UpdateTime(float deltaTime)
	{
		currentTime += deltaTime;
	}

	public void SetValue(float start, float end)
	{
		startValue = start;
		endValue = end;
	}
}

public class UICustomSlider : MonoBehaviour
{
    [SerializeField]
    protected CommonSliderInfo[] SliderInfos;

    [SerializeField]
    protected string soundName;


    /// <summary>
    /// Number of sliders whose IsDone is false; it decides when the sound starts and stops.
    /// </summary>
    int runningSliderCount;
    private bool SoundPlay;

    protected System.Collections.Generic.Dictionary<string, CommonSliderInfo> SliderTable;

    /// <summary>
    /// 딕셔너리로 보관
    /// </summary>
    void Awake()
    {
        if (SliderInfos == null || SliderInfos.Length == 0) return;

        var _cnt = SliderInfos.Length;
        SliderTable = new System.Collections.Generic.Dictionary<string, CommonSliderInfo>(_cnt);

        for (int i = 0; i < _cnt; ++i)
        {
            var _info = SliderInfos[i];

            // Assigning through the indexer lets a later entry with the same key replace an
            // earlier one in the table, while SliderInfos still holds both for LateUpdate.
            SliderTable[_info.Key] = _info;
            _info.value = 0;
            _info.currentTime = 0;
        }
    }

    CommonSliderInfo GetSlider(string key)
    {
        CommonSliderInfo ret = null;
        if (SliderTable != null)
        {
            SliderTable.TryGetValue(key, out ret);
        }

        return ret;
    }

    CommonSliderInfo GetSlider(int index)
    {
        if (SliderInfos == null || index < 0 || index >= SliderInfos.Length) return null;
        return SliderInfos[index];
    }

    public void BeginSlider(string key, float Value)
    {
        var slider = GetSlider(key);
        if (slider == null)
            return;

        // Starting from the interpolated value lets a retarget during a run carry on smoothly;
        // e.g. start 0.2 and end 0.8 at half the duration give 0.5, which becomes the new start.
        slider.SetValue(GetCurrentValue(slider), Value);
        slider.currentTime = 0;

        // 진행중인 슬라이드바 개수 증가
        if (slider.IsDone)
        {
            ++runningSliderCount;
            slider.IsDone = false;
        }

        // 사운드
        if (!AudioController.IsPlaying(soundName) && runningSliderCount > 0)
        {
            SoundManager.PlayRollUp(soundName);
        }
    }

    void LateUpdate()
    {
        // 진행중인 슬라이드바가 없는 경우 사운드 정지
        if (runningSliderCount <= 0)
        {
            if (!string.IsNullOrEmpty(soundName) && AudioController.IsPlaying(soundName))
            {
                SoundManager.StopRollUp(soundName);
            }
            return;
        }

        // SliderInfos is non-null here: the count can only rise through a key found in the table,
        // and the table is built only from a non-empty SliderInfos.
        for (int i = 0; i < SliderInfos.Length; i++)
        {
            var slider = GetSlider(i);
            if (slider == null)
                continue;

            // 끝났으면 스킵
            if (slider.IsDone)
            {
                slider.value = slider.endValue;
                continue;
            }

            // 끝난건지 체크
            if (slider.currentTime >= slider.Duration)
            {
                // 끝남표시
                slider.IsDone = true;

                // 슬라이드바 값 변경
                slider.value = slider.endValue;

                // 현재 시간을 duration으로 세팅
                slider.currentTime = slider.Duration;

                //  종료된 슬라이드바 개수 차감
                --runningSliderCount;
            }
            else
            {
                // 시간 업데이트
                slider.UpdateTime(Time.deltaTime);

                // 슬라이드값 변경
                slider.value = GetCurrentValue(slider);
            }
        }
    }

    /// <summary>
    /// Linear interpolation clamped to 0..1; e.g. start 0.2, end 1, duration 2 and currentTime 0.5
    /// give a ratio of 0.25 and 0.2 + 0.8 * 0.25 = 0.4. A duration of 0 or less jumps straight to
    /// the end value, and a negative start or end gives 0.
    /// </summary>
    float GetCurrentValue(CommonSliderInfo slider)
    {
        float end = slider.endValue;
        float start = slider.startValue;

        if (slider.Duration <= 0)
        {
            return slider.endValue;
        }

        // error
        if (start < 0 || end < 0)
            return 0;

        // 진행 비율 구하기
        float ratio = Mathf.Clamp(slider.currentTime, 0f, slider.Duration) / slider.Duration;

        // 현재 값  = 현재값 + ((전체 - 현재) * 진행률)
        return Mathf.Clamp01(start + ((end - start) * ratio));
    }

    float GetCurrentValue(int index)
    {
        var _slider = GetSlider(index);
        return GetCurrentValue(_slider);
    }


    void StopSound()
    {
        // 사운드
        if (!string.IsNullOrEmpty(soundName) && AudioController.IsPlaying(soundName))
        {
            SoundManager.StopRollUp(soundName);
        }
    }

    void OnDisable()
    {
        StopSound();
    }

    void OnDestroy()
    {
        StopSound();
    }
}
