/*
 * Once started, sends the message named by _eventCallFunc to this object on every frame after
 * _eventDelayTime seconds have passed since StartEvent or ResetTimer, until StopEvent is called.
 * With _isStart set, it starts again on each enable.
 */
using UnityEngine;

public class UIAutoEventControl : MonoBehaviour
{
	[SerializeField]
	private float _eventDelayTime;
	[SerializeField]
	private string _eventCallFunc;
	[SerializeField]
	private bool _isStart;

	private float _deltaTime;
	private bool _isEventStart = false;

	public void OnEnable()
	{
		if (_isStart)
		{
			StartEvent();
		}
	}

    public void ResetTimer()
    {
        _deltaTime = Time.time;
    }

	public void StartEvent()
	{
		_isEventStart = true;
		_deltaTime = Time.time;
	}

	public void StopEvent()
	{
		_isEventStart = false;
	}

	void Update () 
	{
		if (_isEventStart == false || (_eventDelayTime > (Time.time - _deltaTime)))
		{
			return;
		}

		if (transform == null)
		{
			return;
		}

		transform.SendMessage(_eventCallFunc, SendMessageOptions.DontRequireReceiver);
	}
}
