using UnityEngine;

/// <summary>
/// The photo edit screen's body-type choice: a body type chosen (UIPhotoeditBodyTypeSelect) is put
/// on the player's boxer and every choice button shows whether it is the one chosen (FaceChange).
/// </summary>
public class UIPhotoeditPanel : UIPanelActivity
{
	public string bodyTypeName { get; private set; }

	public void OnSelectBodyType(string typeName)
	{
		if (string.IsNullOrEmpty(typeName))
		{
			return;
		}
		bodyTypeName = typeName;

		if (GameManager.player != null)
		{
			Champion.CharacterComponent.BodyShape shape = GameManager.player.GetComponent<Champion.CharacterComponent.BodyShape>();
			if (shape != null)
			{
				shape.Set(typeName);
			}
		}
		BroadcastMessage("FaceChange", new string[] { typeName }, SendMessageOptions.DontRequireReceiver);
	}
}
