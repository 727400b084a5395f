using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the engine scenes the game names: the start scenes and the background scenes of the
/// logical scenes. A load with no scene name gives null (nothing to wait for).
/// </summary>
public static class SceneManagerExtension
{
	public static void LoadScene(string sceneName)
	{
		if (string.IsNullOrEmpty(sceneName))
		{
			Debug.LogError("SceneManagerExtension.LoadScene: no scene name");
			return;
		}
		SceneManager.LoadScene(sceneName, LoadSceneMode.Single);
	}

	public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
	{
		if (string.IsNullOrEmpty(sceneName))
		{
			return null;
		}
		return SceneManager.LoadSceneAsync(sceneName, mode);
	}
}
