using UnityEngine;

/// <summary>
/// A costume option's gauge on the costume purchase screen (damage, speed, stamina): the option's
/// value against the most any costume gives (Constants.GetCostumeOptionMaxValue), as a bar and as
/// a row of level marks.
/// </summary>
public class UICostumeOptionGauge : MonoBehaviour
{
	public enum CostumeOptionType
	{
		DMG,
		Speed,
		Stamina,
	}

	[SerializeField]
	private UIProgressBar bar;

	/// <summary>
	/// The level marks, lit from the first as far as the value reaches.
	/// </summary>
	[SerializeField]
	private GameObject[] levelMarks = new GameObject[0];

	[SerializeField]
	private UILabel valueLabel;

	public void SetOptionValue(float value, CostumeOptionType type)
	{
		int max = MonoSingleton<Constants>.instance.GetCostumeOptionMaxValue(type);
		float ratio = max > 0 ? Mathf.Clamp01(value / max) : 0f;
		if (bar != null)
		{
			bar.value = ratio;
		}
		int lit = Mathf.CeilToInt(ratio * levelMarks.Length);
		for (int i = 0; i < levelMarks.Length; ++i)
		{
			if (levelMarks[i] != null)
			{
				levelMarks[i].SetActive(i < lit);
			}
		}
		if (valueLabel != null)
		{
			valueLabel.text = value.ToString("0.##");
		}
	}
}
