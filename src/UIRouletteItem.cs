/*
 * Draws one wedge of a roulette wheel for a single reward. OnCreate sets the reward icon and text,
 * sizes the wedge from the total wedge count and rotates it to its slot by index.
 * SetBackgroundColor then picks the wedge colour from the reward type code.
 */
using UnityEngine;
using System;
using Champion.UI;
using Marlboro;

public class UIRouletteItem : MonoBehaviour {

	[SerializeField] private UITexture _background = null;
	[SerializeField] private GameObject _rewardObjects = null;
	[SerializeField] private GameObject _lineObject = null;
	[SerializeField] private UILabel _rewardValue = null;
	[SerializeField] private UITexture _rewardTexture = null;
	[SerializeField] private RewardBgColor[] _colors = null;

	public void OnCreate (int rewardID, string rewardType, int rewardValue, int itemIndex, int itemMaxCount) {
		// Returns without changes for a negative index, a zero count or an index greater than the
		// count. A zero count would otherwise cause a division by zero below.
		if (itemIndex < 0 || itemMaxCount == 0 || itemMaxCount < itemIndex) {
			return;
		}

		var stampRewardItem = new Marlboro.Rewards.RewardItem(rewardType, rewardID, rewardValue);
		_rewardTexture.Set(stampRewardItem);

		_rewardValue.text = rewardID.GetRewardText (rewardType, rewardValue); 
		// The fill is 2 divided by the wedge count. For example, 8 wedges give a fill of 0.25 and
		// a slot angle of 45 degrees. Wedge 3 is then turned to 135 degrees, and the background
		// and divider line are offset by 22.5 degrees.
		_background.fillAmount = (float)2/itemMaxCount;

		var degree = 360f / itemMaxCount;

		_rewardObjects.transform.localRotation = Quaternion.Euler (0f, 0f, degree * itemIndex);
		_background.transform.localRotation = Quaternion.Euler (0f, 0f, degree / 2);
		_lineObject.transform.localRotation = Quaternion.Euler (0f, 0f, degree / 2);
		// Every odd-indexed wedge mirrors its divider line horizontally.
		_lineObject.transform.localScale = (itemIndex % 2) == 0 ? Vector3.one : new Vector3 (-1, 1, 1);
		SetBackgroundColor (rewardType);
	}

	/// <summary>
	/// Each type code maps to a fixed position in _colors, from 0 to 9. The type field of each
	/// entry is never consulted, so the inspector order must follow this mapping. Any code not
	/// listed gets white.
	/// </summary>
	private void SetBackgroundColor(string type) {
        if (type == "A") {
            _background.color = _colors[0].color;
        }
        else if (type == "C") {
            _background.color = _colors[1].color;
        }
        else if (type == "H") {
            _background.color = _colors[2].color;
        }
        else if (type == "Z") {
            _background.color = _colors[3].color;
        }
        else if (type == "P") {
            _background.color = _colors[4].color;
        }
        else if (type == "T") {
            _background.color = _colors[5].color;
        }
        else if (type == "G") {
            _background.color = _colors[6].color;
        }
        else if (type == "I") {
            _background.color = _colors[7].color;
        }
        else if (type == "S") {
            _background.color = _colors[8].color;
        }
        else if (type == "X") {
            _background.color = _colors[9].color;
        }
        else { 
            _background.color = Color.white;
        }
	}

	/// <summary>
	/// Serializable so the colour table can be edited in the inspector as part of _colors.
	/// </summary>
	[Serializable]
	private class RewardBgColor {
		[SerializeField] public string type = null;
		[SerializeField] public Color color = new Color();
	}
}
