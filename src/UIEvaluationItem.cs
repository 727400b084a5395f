using UnityEngine;

/// <summary>
/// A line of the match detail result: the part's title, its rank and its score, on a background
/// sprite.
/// </summary>
public class UIEvaluationItem : MonoBehaviour
{
	[SerializeField]
	private UISprite background;

	[SerializeField]
	private UILabel titleLabel;

	[SerializeField]
	private UILabel rankLabel;

	[SerializeField]
	private UILabel scoreLabel;

	public void SetBackSprite(string spriteName)
	{
		if (background != null && !string.IsNullOrEmpty(spriteName))
		{
			background.spriteName = spriteName;
		}
	}

	public void SetLabels(string title, string rank, string score)
	{
		SetText(titleLabel, title);
		SetText(rankLabel, rank);
		SetText(scoreLabel, score);
	}

	private static void SetText(UILabel label, string text)
	{
		if (label != null)
		{
			label.text = text ?? string.Empty;
		}
	}
}
