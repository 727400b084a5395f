using UnityEngine;

/// <summary>
/// A picture drawn in the player's language (banners, product images with text): Set shows the
/// named texture of the user language's folder, or the common one when that language has none.
/// </summary>
[RequireComponent(typeof(UITexture))]
public class UILocalizeTexture : MonoBehaviour
{
	/// <summary>
	/// The resources folder of the pictures: {folder}/{language}/{name}, else {folder}/{name}.
	/// </summary>
	[SerializeField]
	private string folder = "Textures/Localize";

	private UITexture target;

	public string textureName { get; private set; }

	public void Set(string name)
	{
		textureName = name;
		if (target == null)
		{
			target = GetComponent<UITexture>();
		}
		if (target == null)
		{
			return;
		}
		if (string.IsNullOrEmpty(name))
		{
			target.mainTexture = null;
			return;
		}

		string root = folder.TrimEnd('/');
		string localized = string.Format("{0}/{1}/{2}", root, MaldivesLocale.userLanguage, name);
		Texture texture = ResourceManager.Load<Texture>(localized);
		if (texture == null)
		{
			texture = ResourceManager.Load<Texture>(string.Format("{0}/{1}", root, name));
		}
		target.mainTexture = texture;
	}
}
