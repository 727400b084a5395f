using System;

/// <summary>
/// One kind of "new" mark a UINewIcon can show (set on the icon's view): its id, the sprite and text
/// shown, and the animations played in order when it appears.
/// </summary>
[Serializable]
public class NewIconData
{
	public string ID;

	public string iconName;

	public string iconText;

	public string[] animNames;
}
