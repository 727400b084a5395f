/*
 * Wraps a legacy Animation component so clips can be loaded by name from a resource folder, then
 * played, cross-faded, paused and resumed, with events raised when a clip starts, stops, loops or
 * finishes. Play, SetSpeed and IsExist load missing clips synchronously, while LoadAll goes async
 * when configured; names that fail to load are remembered and not requested again. Pause keeps
 * each state's original speed in a dictionary until Resume restores it. Update watches the state
 * picked by the current setter to detect loops and completion.
 */
using System.Collections.Generic;
using Champion;
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class AnimationHelper : MonoBehaviour, IPreload
{
	public delegate void AnimEventFunc(string animName);

	private Animation target = null;

	[SerializeField]
	private bool autoLoad = false;

	[SerializeField]
	private string resourcePath = null;

	/// <summary>
	/// Assigning a name looks up its AnimationState; when found, current takes the state's name and
	/// updateTime its length, the first threshold Update checks. When no state exists, anim becomes
	/// null, so Update stops reporting, but current keeps its old name.
	/// </summary>
	private string _current = null;
	public string current
	{
		get { return _current; }
		private set
		{
			if (value == null)
			{
				_current = null;
				anim = null;
				return;
			}

			anim = target[value];

			if(anim != null)
			{
				_current = anim.name;
				updateTime = anim.length;
			}
		}
	}

	[SerializeField]
	private string[] preserves = null;
	/// <summary>
	/// Names Clear never removes: each state on the component at Awake plus the serialized
	/// preserves.
	/// </summary>
	private HashSet<string> preserveTable = new HashSet<string>();

	/// <summary>
	/// Names whose load failed; Load and LoadAsync skip them.
	/// </summary>
	private HashSet<string> unavailables = new HashSet<string>();

	/// <summary>
	/// Speed each paused state had before Pause, keyed by name; an entry means the state is paused.
	/// </summary>
	private Dictionary<string, float> speeds = new Dictionary<string, float>();
	/// <summary>
	/// Pending async loads, asset path to animation name; isDone is true when this is empty.
	/// </summary>
	private Dictionary<string, string> loadings = new Dictionary<string, string>();

	public event AnimEventFunc	onStarted;
	public event AnimEventFunc	onStopped;

	public event AnimEventFunc	onLoop;
	public event AnimEventFunc	onFinished;

	void Awake()
	{
		UpdatePreserveTable();

		if (autoLoad)
		{
			LoadAll(preserves);
		}
	}

	private void UpdatePreserveTable()
	{
		target = GetComponent<Animation>();

		foreach (AnimationState anim in target)
		{
			if (preserveTable.Contains(anim.name) == true) { continue; }
			preserveTable.Add(anim.name);
		}

		foreach (string name in preserves)
		{
			if (preserveTable.Contains(name) == true) { continue; }
			preserveTable.Add(name);
		}
	}

	private void LoadAll(IEnumerable<string> animations)
	{
		if (animations == null)
		{
			return;
		}

		foreach (string animation in animations)
		{
			if (Champion.Util.Configuration.useLoadAsync)
			{
				LoadAsync(animation);
			}
			else
			{
				Load(animation);
			}
		}
	}

	private void LoadAsync(string animName)
	{
		if (XmlUtil.IsValidValue(animName) == false) { return; }
		if (unavailables.Contains(animName) == true) { return; }
		if (HasClip(animName) == true) { return; }

		string path = GetAssetPath(animName);
		// Keyed by path, so a second request for a clip already in flight is dropped.
		if (loadings.ContainsKey(path) == true) { return; }

		loadings.Add(path, animName);
		ResourceManager.LoadAsync(path, OnLoadDone);
	}

	private bool Load(string animName)
	{
		if (HasClip(animName) == true) { return true; }
		if (unavailables.Contains(animName) == true) { return false; }

		string path = GetAssetPath(animName);
		AnimationClip clip = ResourceManager.Load<AnimationClip>(path);
		if (clip == null)
		{
			unavailables.Add(animName);
			return false;
		}

		target.AddClip(clip, animName);
		return true;
	}

	public void Preload(PreloadData data)
	{
		Clear();
		LoadAll(preserves);
		if (data != null && data.animations != null)
		{
			LoadAll(data.animations);
		}
	}

	private void OnLoadDone(string path, Object asset)
	{
		if (loadings.ContainsKey(path) == false) { return; }

		string animName = null;
		loadings.TryGetValue(path, out animName);
		loadings.Remove(path);

		AnimationClip clip = asset as AnimationClip;
		if (clip == null)
		{
			unavailables.Add(animName);
			return;
		}

		// A synchronous Load may have added the clip while this request was pending.
		if (HasClip(animName) == true) { return; }
		target.AddClip(clip, animName);
	}

	public bool HasClip(string animName)
	{
		return ((target != null) && (target.GetClip(animName)));
	}

	public bool IsPlaying(string name)
	{
		return ((current != null) && (current.Equals(name)));
	}

	public void Play(string animName)
	{
		Play(animName, 0.0f);
	}
	public void Play(string animName, float fadeLength)
	{
		if (HasClip(animName) == false && Load(animName) == false) { return; }

		string prev = current;

		// Resume undoes an earlier Pause of this state, and Rewind restarts it from zero even if
		// it was already current.
		current = animName;
		Resume(current);
		target.Rewind(current);

		if (fadeLength <= float.Epsilon)
		{
			target.Play(animName);
		}
		else
		{
			// The outgoing state is frozen at its pose while the cross-fade blends it out.
			if (current.Equals(prev) == false)
			{
				Pause(prev);
			}
			target.CrossFade(animName, fadeLength);
		}

		if (onStarted != null)
		{
			onStarted(current);
		}
	}

	public void Pause()
	{
		Pause(current);
	}

	private void Pause(string name)
	{
		if (string.IsNullOrEmpty(name) == true) { return; }

		AnimationState anim = target[name];
		if (anim == null) { return; }

		// Only the first pause records the speed, so pausing twice never stores zero as the speed
		// to restore.
		if (speeds.ContainsKey(name) == false) { speeds.Add(name, anim.speed); }

		anim.speed = 0.0f;
	}

	public void Resume()
	{
		Resume(current);
	}

	private void Resume(string name)
	{
		if (string.IsNullOrEmpty(name) == true) { return; }

		float speed = 1.0f;
		if (speeds.TryGetValue(name, out speed) == false) { return; }

		AnimationState anim = target[name];
		if (anim != null) { anim.speed = speed; }

		speeds.Remove(name);
	}

	public void Restore()
	{
		if (target.IsPlaying(current) == false)
		{
			target.Play(current);
		}
	}

	public void SetSpeed(string animation, float speed)
	{
		if (HasClip(animation) == false && Load(animation) == false) { return; }

		// A paused state stays at speed zero; the new speed is stored and applied when Resume
		// runs.
		if (speeds.ContainsKey(animation))
		{
			speeds[animation] = speed;
		}
		else
		{
			AnimationState anim = target[animation];
			if (anim != null) { anim.speed = speed; }
		}
	}

	public void Stop()
	{
		if (target != null)
		{
			target.Stop();

			// Listeners get the name before current is cleared.
			if (onStopped != null)
			{
				onStopped(current);
			}

			current = null;
		}
	}

	public void Stop(string name)
	{
		if (string.IsNullOrEmpty(name) == true) { return; }

		if (target != null)
		{
			target.Stop(name);

			if (name.Equals(current) == true)
			{
				current = null;
			}
		}
	}

	public bool IsExist(string animation)
	{
		if (HasClip(animation) == true) { return true; }

		return (Load(animation));
	}

	private string GetAssetPath(string animName)
	{
		return System.IO.Path.Combine(resourcePath, animName);
	}

	public void Clear()
	{
		HashSet<string> removal = new HashSet<string>();

		foreach (AnimationState anim in target)
		{
			if (preserveTable.Contains(anim.name) == true) { continue; }
			removal.Add(anim.name);
		}

		// The playing animation is kept even when not preserved.
		if (removal.Contains(current) == true) { removal.Remove(current); }

		foreach (string name in removal)
		{
			target.RemoveClip(name);
		}
	}

	public bool isDone
	{
		get
		{
			return ((loadings == null) || (loadings.Count == 0));
		}
	}

	private AnimationState anim = null;
	private AnimationState prev = null;

	/// <summary>
	/// State time at which the next loop or finish is reported: for a 2 s looping clip it is 2,
	/// then 4, 6 and so on.
	/// </summary>
	private float? updateTime = null;
	private int loopCount = 0;

	void Update()
	{
		if (anim == null) { return; }
		if (updateTime.HasValue == false) { return; }

		bool done = false;
		// Default wrap mode counts as done once the state is disabled and its time is back at 0.
		if (anim.wrapMode == WrapMode.Default)
		{
			done = ((anim.enabled == false) && (anim.time == 0.0f));
		}
		else
		{
			done = (anim.time >= updateTime.Value);
		}
		if (done == false) { return; }

		bool loop = (anim.wrapMode == WrapMode.Loop);
		if (loop)
		{
			if (onLoop != null)
			{
				onLoop(current);
			}
			++loopCount;
			updateTime += anim.length;
		}
		else
		{
			if (onFinished != null)
			{
				onFinished(current);
			}
			// Clearing the threshold makes onFinished fire once per Play.
			updateTime = null;
		}
	}

	public bool isPlaying
	{
		get
		{
			return ((anim != null) && anim.enabled && (anim.normalizedTime < 1.0f));
		}
	}
}
