using UnityEngine;

/// <summary>
/// The name and country form of the character creation: the name input, the country chosen (its
/// name shown), and the submit button, enabled once both are filled (OnRefreshSumbit, sent by the
/// creation screen after each change).
/// </summary>
public class UICharacterCustomize : MonoBehaviour
{
	public UIInput inputCharacterName;

	[SerializeField]
	private UILabel countryLabel;

	[SerializeField]
	private UIButton submitButton;

	private string _countryName = string.Empty;

	public string countryName
	{
		get { return _countryName; }
		set
		{
			_countryName = value ?? string.Empty;
			if (countryLabel != null)
			{
				countryLabel.text = MarlboroExtension.GetCountryDisplayName(_countryName);
			}
		}
	}

	void OnRefreshSumbit()
	{
		if (submitButton == null)
		{
			return;
		}
		bool named = inputCharacterName != null && !string.IsNullOrEmpty(inputCharacterName.value) && inputCharacterName.value.Trim().Length > 0;
		submitButton.isEnabled = named && !string.IsNullOrEmpty(_countryName);
	}
}
