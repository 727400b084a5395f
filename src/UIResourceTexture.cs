using UnityEngine;

/// <summary>
/// A texture widget whose picture is a resource named at run time (a notification's icon, a
/// glove's icon): SetTexture loads it from the folder set on the widget.
/// </summary>
public class UIResourceTexture : UITexture
{
	/// <summary>
	/// The resources folder the names are in (empty: the names are whole paths).
	/// </summary>
	[SerializeField]
	private string folder = string.Empty;

	public void SetTexture(string textureName)
	{
		if (string.IsNullOrEmpty(textureName))
		{
			mainTexture = null;
			return;
		}

		string path = string.IsNullOrEmpty(folder) ? textureName : folder.TrimEnd('/') + "/" + textureName;
		Texture texture = ResourceManager.Load<Texture>(path);
		if (texture == null)
		{
			Debug.LogWarning("UIResourceTexture: no texture " + path);
		}
		mainTexture = texture;
	}
}
