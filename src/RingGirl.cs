using UnityEngine;

// The ring girl of the arena (the scene's "Ringgirl" object): a staff member's ring girl takes the default one's
// place at the breaks, and the default one comes back.
public static class RingGirl
{
	private const string RootName = "Ringgirl";

	private static GameObject current;
	private static string currentName;

	private static GameObject FindRoot()
	{
		return GameObject.Find(RootName);
	}

	// The ring girl of a prefab (its resource path) in place of the default one.
	public static void ChangeRinggirl(string prefabName)
	{
		GameObject root = FindRoot();
		if (root == null || string.IsNullOrEmpty(prefabName))
		{
			return;
		}
		if (current != null && currentName == prefabName && current.transform.parent == root.transform)
		{
			return;
		}
		GameObject prefab = ResourceManager.Load<GameObject>(prefabName, null);
		if (prefab == null)
		{
			RestoreDefaultRinggirl();
			return;
		}
		RemoveCurrent();
		current = (GameObject)Object.Instantiate(prefab, root.transform);
		current.name = prefabName;
		currentName = prefabName;
		SetDefaultsActive(root, false);
	}

	public static void RestoreDefaultRinggirl()
	{
		RemoveCurrent();
		GameObject root = FindRoot();
		if (root != null)
		{
			SetDefaultsActive(root, true);
		}
	}

	private static void RemoveCurrent()
	{
		if (current != null)
		{
			Object.Destroy(current);
		}
		current = null;
		currentName = null;
	}

	// The scene's own ring girl: the root's children but the changed one.
	private static void SetDefaultsActive(GameObject root, bool active)
	{
		foreach (Transform child in root.transform)
		{
			if (current == null || child.gameObject != current)
			{
				child.gameObject.SetActive(active);
			}
		}
	}
}
