using UnityEngine;

/// <summary>
/// Plays an audio toolkit sound for a UI event of its object (NGUI's UIPlaySound for the audio
/// toolkit): a tap on a button, or the object appearing (a notification).
/// </summary>
public class UIPlayAudioToolkit : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnPress,
		OnRelease,
		OnEnable,
		OnDisable,
	}

	/// <summary>
	/// The sound's audio id (nothing plays for an empty one).
	/// </summary>
	public string audioName;

	public Trigger trigger = Trigger.OnClick;

	private bool canPlay
	{
		get
		{
			if (!enabled || string.IsNullOrEmpty(audioName))
			{
				return false;
			}
			UIButton button = GetComponent<UIButton>();
			return button == null || button.isEnabled || trigger == Trigger.OnEnable || trigger == Trigger.OnDisable;
		}
	}

	void OnEnable()
	{
		if (trigger == Trigger.OnEnable)
		{
			Play();
		}
	}

	void OnDisable()
	{
		if (trigger == Trigger.OnDisable)
		{
			Play();
		}
	}

	void OnPress(bool isPressed)
	{
		if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))
		{
			Play();
		}
	}

	void OnClick()
	{
		if (trigger == Trigger.OnClick)
		{
			Play();
		}
	}

	public void Play()
	{
		if (canPlay)
		{
			AudioController.Play(audioName);
		}
	}
}
