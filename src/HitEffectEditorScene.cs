/*
 * Maps A/D key presses to a recovery value between 0 and 1 that scrubs a uSequencer timeline. Each
 * press raises the value, and once input stops it drains away. The property setter only records a
 * lerp start, end and time. UpdateTime eases the real value over 0.1 s, then sets the sequencer's
 * playback time to that fraction of its duration while its rate stays at 0. A button plays a jab,
 * then a hit reaction and a sequence replay 0.15 s later.
 */
using UnityEngine;
using WellFired;

public class HitEffectEditorScene : MonoBehaviour {

	public USSequencer sequencer;
	public float skipTimeline;
	public GameObject player;
	public GameObject enemy;

	protected float lastInputTime;
	protected float kAdd = 0.025f;
	protected float kReduce = 0.5f;
	protected float reduceTime = 0.3f;

	protected float _recovery;
	protected float _lerpEnd;
	protected float _lerpBegin;
	protected float _beginTime;
	protected float _lerpTime = 0.1f;
	protected float recovery
	{
		get { return _recovery; }
		// The setter never writes _recovery itself, and it clamps the target to the 0 to 1 range.
		set 
		{
			_lerpBegin = _recovery;
			_lerpEnd = Mathf.Clamp01(value);
			_beginTime = Time.time;
		}
	}


	void Start ()
	{
	}

	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.D))
		{
			recovery += kAdd;
			lastInputTime = Time.time;
		}
		else if(Time.time - lastInputTime >= reduceTime)
		{
			// Draining starts only 0.3 s after the last press. At 0.5 per second, going from 1 to
			// 0 takes about two seconds.
			recovery -= kReduce * Time.deltaTime;
		}

		UpdateTime();
	}

	void UpdateTime()
	{
		float t = 0f;
		if(_lerpBegin < _lerpEnd)
		{
			t = Mathf.Clamp01((Time.time - _beginTime) / _lerpTime);
			_recovery = Mathf.Lerp(_lerpBegin, _lerpEnd, t);
		}
		else
		{
			t = Mathf.Clamp01((Time.time - _beginTime) / _lerpTime);
			_recovery = Mathf.Lerp(_lerpEnd, _lerpBegin, t);
		}

		if(sequencer == null)
		{
			return;
		}

		if(sequencer.IsPlaying == false)
		{
			sequencer.Play();
			// Starting playback and then zeroing the rate keeps the sequencer active but frozen,
			// so only recovery moves its time.
			sequencer.SetPlaybackRate(0f);
		}

		// For example, a recovery of 0.4 on a 2.5 s sequence shows the frame at 1.0 s.
		sequencer.SetPlaybackTime(recovery * sequencer.Duration);
	}

	void OnGUI()
	{
		string playPause = "Play";
		if(Time.timeScale == 0)
		{
			playPause = "Resume";
		}

		GUI.Label(new Rect(10, 10, 300, 20), "Recovery: " + recovery);
		if(GUI.Button(new Rect(10, Screen.height - 110, Screen.width - 20, 100), playPause))
		{
			if(Time.timeScale == 0)
			{
				Time.timeScale = 1f;
			}
			else
			{
				Play();
			}
		}
	}

	void Play()
	{
		// Invoke delays count in scaled time, so these calls wait while the time scale is 0.
		Invoke("PlayerJab", 0f * 1f);
		Invoke("EnemyHit", 0.15f * 1f);
		Invoke("PlaySequence", 0.15f * 1f);
	}

	void PlayerJab()
	{
		player.GetComponent<Animation>().Stop();
		player.GetComponent<Animation>().Play("Jab_L");
	}

	void EnemyHit()
	{
		enemy.GetComponent<Animation>().Stop();
		enemy.GetComponent<Animation>().Play("Hit_Jab");
	}

	void PlaySequence()
	{
		if(sequencer == null)
		{
			return;
		}

		sequencer.Stop();
		sequencer.SkipTimelineTo(skipTimeline);
		sequencer.Play();
	}

	void PauseGame()
	{
		Time.timeScale = 0f;
	}
}
