using UnityEngine;

// A character drawn as a flat animated mesh in the screens (the ring girl of popups): its renderer shows its
// frames one after another at _FramesPerSecond, and its mouth part opens while it talks.
public class Mesh2DAnimation : MonoBehaviour
{
	private const string Folder = "prefabs/mesh2d/";

	[SerializeField] private Renderer _Renderer;
	[SerializeField] private Texture[] _Frames = new Texture[0];
	[SerializeField] private float _FramesPerSecond = 12f;
	[SerializeField] private GameObject _Mouth;

	private float time;
	private int frame = -1;

	// The animation of a name (prefabs/mesh2d/<name>) under parent; null when there is none.
	public static GameObject CreateMesh2DAnimation(string name, GameObject parent)
	{
		if (string.IsNullOrEmpty(name))
		{
			return null;
		}
		GameObject prefab = ResourceManager.Load<GameObject>(Folder + name, null);
		if (prefab == null)
		{
			return null;
		}
		GameObject instance = parent != null ? (GameObject)Object.Instantiate(prefab, parent.transform) : (GameObject)Object.Instantiate(prefab);
		instance.name = name;
		instance.transform.localPosition = Vector3.zero;
		if (parent != null)
		{
			instance.layer = parent.layer;
		}
		return instance;
	}

	public void SetActiveMouth(bool active)
	{
		if (_Mouth != null)
		{
			_Mouth.SetActive(active);
		}
	}

	void Update()
	{
		if (_Renderer == null || _Frames == null || _Frames.Length == 0 || _FramesPerSecond <= 0f)
		{
			return;
		}
		time += Time.deltaTime;
		int next = (int)(time * _FramesPerSecond) % _Frames.Length;
		if (next != frame)
		{
			frame = next;
			_Renderer.material.mainTexture = _Frames[frame];
		}
	}
}
