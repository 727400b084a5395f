using UnityEngine;

/// <summary>
/// A bar that counts experience over several levels (the glove level-up): every perLevel points fill
/// the bar once. Init shows an amount at once; Play runs the bar up (or down) to a new amount over
/// the time given, going round once per level passed, and the level label counts along.
/// </summary>
public class UIMultipleScoringSlider : MonoBehaviour
{
	[SerializeField]
	private UISlider slider;

	[SerializeField]
	private UILabel levelLabel;

	private long perLevel = 1;

	private float shown;

	private float target;

	private float speed;

	public long value
	{
		get { return (long)target; }
	}

	public void Init(long exp, long expPerLevel)
	{
		perLevel = expPerLevel > 0 ? expPerLevel : 1;
		shown = exp;
		target = exp;
		speed = 0f;
		Show();
	}

	public void Play(long exp, float time)
	{
		target = exp;
		if (time <= 0f)
		{
			shown = target;
			speed = 0f;
			Show();
			return;
		}
		speed = Mathf.Abs(target - shown) / time;
	}

	void Update()
	{
		if (speed <= 0f || shown == target)
		{
			return;
		}
		shown = Mathf.MoveTowards(shown, target, speed * Time.deltaTime);
		if (shown == target)
		{
			speed = 0f;
		}
		Show();
	}

	private void Show()
	{
		long whole = (long)shown;
		long levels = whole / perLevel;
		float rest = (shown - levels * perLevel) / perLevel;
		if (slider != null)
		{
			// A whole number of levels shows the bar full rather than empty.
			slider.value = (rest <= 0f && levels > 0) ? 1f : rest;
		}
		if (levelLabel != null)
		{
			levelLabel.text = levels.ToString();
		}
	}
}
