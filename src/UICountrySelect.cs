using System;
using System.Collections.Generic;
using Marlboro.Country;
using UnityEngine;

/// <summary>
/// The country choice of the character creation: the chosen country's flag and name, and a list of
/// every country of the table (made when first shown, each line a copy of the line template with a
/// flag and a name) whose tap chooses that country and tells the delegate.
/// </summary>
public class UICountrySelect : MonoBehaviour
{
	[SerializeField]
	private UISprite selectedFlag;

	[SerializeField]
	private UILabel selectedName;

	[SerializeField]
	private GameObject listRoot;

	[SerializeField]
	private UIGrid grid;

	/// <summary>
	/// A country line: a UISprite (the flag), a UILabel (the name) and a collider.
	/// </summary>
	[SerializeField]
	private GameObject lineTemplate;

	private Action<string> onSelect;

	private readonly Dictionary<GameObject, string> lines = new Dictionary<GameObject, string>();

	public string country { get; private set; }

	public void SetSelectDelegate(Action<string> onSelectCountry)
	{
		onSelect = onSelectCountry;
	}

	public void SetCountry(string countryCode)
	{
		country = countryCode;
		MarlboroExtension.SetFlagImage(selectedFlag, countryCode);
		if (selectedName != null)
		{
			selectedName.text = MarlboroExtension.GetCountryDisplayName(countryCode);
		}
	}

	public void Show()
	{
		BuildList();
		if (listRoot != null)
		{
			listRoot.SetActive(true);
		}
		else
		{
			gameObject.SetActive(true);
		}
	}

	public void Hide()
	{
		if (listRoot != null)
		{
			listRoot.SetActive(false);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	private void BuildList()
	{
		if (lines.Count > 0 || lineTemplate == null)
		{
			return;
		}
		lineTemplate.SetActive(false);
		GameObject parent = grid != null ? grid.gameObject : lineTemplate.transform.parent.gameObject;
		List<string> codes = new List<string>(CountryTable.Items.Keys);
		codes.Sort((a, b) => string.CompareOrdinal(MarlboroExtension.GetCountryDisplayName(a), MarlboroExtension.GetCountryDisplayName(b)));
		foreach (string code in codes)
		{
			GameObject line = NGUITools.AddChild(parent, lineTemplate);
			line.name = code;
			line.SetActive(true);
			MarlboroExtension.SetFlagImage(line.GetComponentInChildren<UISprite>(), code);
			UILabel label = line.GetComponentInChildren<UILabel>();
			if (label != null)
			{
				label.text = MarlboroExtension.GetCountryDisplayName(code);
			}
			UIEventListener.Get(line).onClick = OnClickLine;
			lines[line] = code;
		}
		if (grid != null)
		{
			grid.Reposition();
		}
	}

	private void OnClickLine(GameObject line)
	{
		string code;
		if (!lines.TryGetValue(line, out code))
		{
			return;
		}
		SetCountry(code);
		Hide();
		if (onSelect != null)
		{
			onSelect(code);
		}
	}
}
