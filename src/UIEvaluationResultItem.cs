using UnityEngine;

/// <summary>
/// The total line of the match detail result: the score taken, the score line (taken of the most),
/// and the experience and gold earned.
/// </summary>
public class UIEvaluationResultItem : MonoBehaviour
{
	[SerializeField]
	private UILabel scoreLabel;

	[SerializeField]
	private UILabel totalScoreLabel;

	[SerializeField]
	private UILabel expLabel;

	[SerializeField]
	private UILabel goldLabel;

	public void SetLabels(float score, string totalScore, string exp, string gold)
	{
		if (scoreLabel != null)
		{
			scoreLabel.text = ((int)score).ToString();
		}
		if (totalScoreLabel != null)
		{
			totalScoreLabel.text = totalScore ?? string.Empty;
		}
		if (expLabel != null)
		{
			expLabel.text = exp ?? string.Empty;
		}
		if (goldLabel != null)
		{
			goldLabel.text = gold ?? string.Empty;
		}
	}
}
