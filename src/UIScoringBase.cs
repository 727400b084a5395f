/*
 * Animated number display: a typed value runs from one number to another over a duration and is
 * written each frame to labels as text and to sliders as a 0..1 ratio. The non-generic base holds
 * the inspector settings, and the generic class holds the run state and leaves interpolation,
 * slider ratio, string conversion and default Init to subclasses. Play sets up a run and enables
 * the component. Update advances time, scaled or real, and interpolates until OnFinished snaps to
 * the target, refreshes, stops the roll-up sound, disables the component and calls finishFunc.
 */
using UnityEngine;

public abstract class UIScoringBase : MonoBehaviour
{
	//---------------------------------------------------------------------------------------------
	// fields (interface)
	//---------------------------------------------------------------------------------------------
	public string stringId;
	public bool realTime;
	public string soundName;
	//---------------------------------------------------------------------------------------------
	// fields (internal)
	//---------------------------------------------------------------------------------------------
	public UILabel[] labels = new UILabel[0];
	public UISlider[] sliders = new UISlider[0];
	public string formatString = "n0";
}

public abstract class UIScoringBase<T> : UIScoringBase
{
	//---------------------------------------------------------------------------------------------
	// delegates
	//---------------------------------------------------------------------------------------------
	public delegate string TextFormatFunc(T cur, T min, T max);
	public delegate void SlideAnimationFinishFunc();
	//---------------------------------------------------------------------------------------------
	// properties
	//---------------------------------------------------------------------------------------------
	public bool playing
	{
		get
		{
			// A duration of 0, or a currentTime at or past duration, reads as not playing.
			return duration > 0f && currentTime < duration;
		}
	}
	public TextFormatFunc formatFunc { get; set; }
	public SlideAnimationFinishFunc finishFunc { get; set; }
	public T valueFrom { get; protected set; }
	public T valueTo { get; protected set; }
	public T valueCurrent { get; protected set; }
	public T valueMin { get; protected set; }
	public T valueMax { get; protected set; }
	//---------------------------------------------------------------------------------------------
	// methods 
	//---------------------------------------------------------------------------------------------
	public void Init(T value)
	{
		// Reuses the current min and max, which the subclass Init set during Awake.
		Init(value, valueMin, valueMax);
	}
	public void Init(T value, T min, T max)
	{
		// An active run is finished first, which snaps to valueTo and fires finishFunc before the
		// new value overwrites it.
		if (playing)
		{
			Stop();
		}
		valueCurrent = value;
		valueMin = min;
		valueMax = max;
		UpdateLabels();
		UpdateSliders();
	}
	public void Stop()
	{
		// Setting currentTime to duration makes playing false, so Update stops advancing.
		currentTime = duration;
		OnFinished();
	}
	public void UpdateLabels()
	{
		string valueString = GetValueString();
		UILabel[] labels = this.labels;
		for (int i = 0; i < labels.Length; ++i)
		{
			// Every entry has to be non-null; the arrays start empty, so an unset inspector list
			// simply updates nothing.
			labels[i].text = valueString;
		}
	}
	public void UpdateSliders()
	{
		float sliderValue = GetSliderValue();
		UISlider[] sliders = this.sliders;
		for (int i = 0; i < sliders.Length; ++i)
		{
            sliders[i].SetStatSliderValue(sliderValue);
		}
	}
	public void Play(T to, float duration)
	{
		Play(valueCurrent, to, duration);
	}
	public void Play(T from, T to, float duration)
	{
		_Play(from, to, valueMin, valueMax, duration);
	}
	private void _Play(T from, T to, T min, T max, float duration)
	{
		valueFrom = from;
		valueTo = to;
		valueMin = min;
		valueMax = max;
		valueCurrent = valueFrom;
		this.duration = duration;
		// A zero duration finishes at once: the value jumps to to, the labels refresh and
		// finishFunc runs, with no sound played.
		if (duration == 0f)
		{
			OnFinished();
			return;
		}
		// lastTime starts at 0 as an offset from startTime, and real-time mode measures each
		// frame's step from it.
		startTime = Time.realtimeSinceStartup;
		lastTime = Time.realtimeSinceStartup - startTime;
		currentTime = 0f;
		// Enabling resumes Update, which OnFinished turned off at the end of the previous run.
		this.enabled = true;
		PlaySound();
		UpdateLabels();
		UpdateSliders();
	}
	private void PlaySound()
	{
		// Sound is skipped when there is no name, when it is already playing, or when there is
		// nothing to count because the current value equals to; isSoundPlayed keeps PlayRollUp
		// from being called twice.
		if (string.IsNullOrEmpty(soundName) || isSoundPlayed || valueCurrent.Equals(valueTo))
		{
			return;
		}
		SoundManager.PlayRollUp(soundName);
		isSoundPlayed = true;
	}
	private void StopSound()
	{
		if (!isSoundPlayed)
		{
			return;
		}
		SoundManager.StopRollUp(soundName);
		isSoundPlayed = false;
	}
	protected string GetValueString()
	{
		string result = string.Empty;
		// formatFunc takes precedence over everything; otherwise the subclass string is inserted
		// into the string-table entry stringId when that entry exists.
		if (formatFunc != null)
		{
			result = formatFunc(valueCurrent, valueMin, valueMax);
		}
		else
		{
			result = ConvertValueToString();
			if (Marlboro.StringTable.StringTable.Instance.IsExist(this.stringId))
			{
				result = Marlboro.StringTable.StringTable.Instance.Format(this.stringId, result);
			}
		}
		return result;
	}
	//---------------------------------------------------------------------------------------------
	// mono behaviours
	//---------------------------------------------------------------------------------------------
	void Awake()
	{
		// Subclass Init sets the default value and bounds, which also draws the labels and sliders
		// once.
		Init();
	}
	void OnFinished()
	{
		valueCurrent = valueTo;
		UpdateLabels();
		UpdateSliders();
		StopSound();
		// Disabling stops Update between runs. It also triggers OnDisable, whose StopSound finds
		// isSoundPlayed already false and does nothing.
		this.enabled = false;
		if (finishFunc != null)
		{
			finishFunc();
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
	void Update()
	{
		if (!playing)
		{
			return;
		}
		float deltaTime = 0f;
		// Real-time mode reads realtimeSinceStartup, so counting continues while Time.timeScale is
		// 0; e.g. lastTime 1.0 and now 1.25 seconds after start give a step of 0.25.
		if (realTime)
		{
			deltaTime = Time.realtimeSinceStartup - startTime - lastTime;
			lastTime = Time.realtimeSinceStartup - startTime;
		}
		else
		{
			deltaTime = Time.deltaTime;
		}
		currentTime += deltaTime;
		if (currentTime >= duration)
		{
			OnFinished();
			return;
		}
		// e.g. duration 2 and currentTime 0.5 give a factor of 0.25 for CalcValue.
		float factor = Mathf.Clamp01(currentTime / duration);
		valueCurrent = CalcValue(valueFrom, valueTo, factor);
		UpdateLabels();
		UpdateSliders();
	}
	//---------------------------------------------------------------------------------------------
	// abstract methods (interface)
	//---------------------------------------------------------------------------------------------
	protected abstract void Init();
	protected abstract T CalcValue(T from, T to, float t); // 값 보간
	protected abstract float GetSliderValue(); // slider value 얻기
	protected abstract string ConvertValueToString(); // 값 -> 문자열 변환
	//---------------------------------------------------------------------------------------------
	// fields (internal)
	//---------------------------------------------------------------------------------------------
	protected float startTime;
	/// <summary>
	/// Length of the current run in seconds; playing reads it as well.
	/// </summary>
	protected float duration;
	protected float currentTime;
	protected float lastTime;
	protected bool isSoundPlayed;
}
