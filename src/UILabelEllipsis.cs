/*
 * Shortens a label's text so that it fits the label's width, dropping trailing characters and
 * appending an ellipsis. The ellipsis can be wrapped through a string-table format key. With
 * autoEllipsis on, the check runs on every render of the label through the onRender hook added in
 * Awake and removed in OnDestroy. Text that already fits returns early, so later renders leave it
 * unchanged.
 */
using UnityEngine;
using Marlboro;
using Marlboro.StringTable;

/// <summary>
/// UILabel에 설정된 문자열이 UILabel.width를 넘어서는 경우 말줄임표('...') 처리를 해준다
/// </summary>
public class UILabelEllipsis : MonoBehaviour
{
	[SerializeField]
	private UILabel targetLabel;

	[SerializeField]
	private bool autoEllipsis = false;

	[SerializeField]
	private string formatKey = string.Empty;

	public void Ellipsis()
	{
		if(targetLabel == null)
			return;

		var originalText = targetLabel.text;
		targetLabel.UpdateNGUIText();

		NGUIText.regionWidth = int.MaxValue;  // calculate string width with infinite area width
		var width = NGUIText.CalculatePrintedSize(originalText).x;
		// Text that already fits is left alone, so repeated calls after one truncation cost one
		// measurement each.
		if (width <= targetLabel.localSize.x)
			return;

		var ellipsis = GetEllipsis();
		var ellipsisWidth = NGUIText.CalculatePrintedSize(ellipsis).x;
		// The search runs from the full length downward and keeps the longest prefix that fits
		// with the ellipsis. For example, with a label width of 100 and an ellipsis width of 12,
		// the first prefix no wider than 88 is used. If no prefix fits, the text is unchanged.
		for (var i = originalText.Length; i > 0; --i)
		{
			var tempText = originalText.Substring(0, i);
			var textWidth = NGUIText.CalculatePrintedSize(tempText).x;
			if (textWidth + ellipsisWidth > targetLabel.localSize.x)
				continue;

			targetLabel.text = tempText + ellipsis;
			break;
		}
	}

	public void SetStringFormat(string formatKey)
	{
		this.formatKey = formatKey;
	}

	private string GetEllipsis()
	{
		var result = "...";
		if (!string.IsNullOrEmpty(formatKey))
		{
			result = StringTable.Instance.Format(formatKey, result);
		}

		return result;
	}

	private void Awake()
	{
		if (targetLabel != null)
			targetLabel.onRender += OnRender;
	}

	private void OnDestroy()
	{
		if (targetLabel != null)
			targetLabel.onRender -= OnRender;
	}

	private void OnRender(Material mat)
	{
		if (autoEllipsis)
			Ellipsis();
	}
}
