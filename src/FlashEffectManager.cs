using System.Collections;
using UnityEngine;

// The audience's camera flashes a cut-scene asks for (USSpawnFlashEffectEvent): a random number of flashes, one
// after another at random delays, each a flash effect of the FlashEffect pool at a random point of the stands.
public class FlashEffectManager : MonoSingleton<FlashEffectManager>
{
	// The flash effects (resource paths) and the box of the stands they appear in.
	[SerializeField] private string[] _FlashPrefabNames = new string[0];
	[SerializeField] private Vector3 _AreaCenter = Vector3.zero;
	[SerializeField] private Vector3 _AreaSize = Vector3.zero;

	private Coroutine playing;

	// Loads the flash effects into their pool (so a fight's loading warms them up).
	public override void Init()
	{
		base.Init();
		foreach (string prefabName in _FlashPrefabNames)
		{
			PoolExtension.Load(PoolExtension.PoolName.FlashEffect, prefabName, string.Empty);
		}
	}

	// Between countMin and countMax flashes (both included), delayMin to delayMax seconds apart.
	public void Play(int countMin, int countMax, float delayMin, float delayMax)
	{
		if (_FlashPrefabNames == null || _FlashPrefabNames.Length == 0)
		{
			return;
		}
		if (playing != null)
		{
			StopCoroutine(playing);
		}
		int count = Random.Range(Mathf.Min(countMin, countMax), Mathf.Max(countMin, countMax) + 1);
		playing = StartCoroutine(Flash(count, Mathf.Min(delayMin, delayMax), Mathf.Max(delayMin, delayMax)));
	}

	private IEnumerator Flash(int count, float delayMin, float delayMax)
	{
		for (int i = 0; i < count; i++)
		{
			string prefabName = _FlashPrefabNames[Random.Range(0, _FlashPrefabNames.Length)];
			EffectObject effect = EffectObject.Create(gameObject, prefabName, PoolExtension.PoolName.FlashEffect);
			if (effect != null)
			{
				Vector3 offset = new Vector3(Random.Range(-0.5f, 0.5f) * _AreaSize.x, Random.Range(-0.5f, 0.5f) * _AreaSize.y, Random.Range(-0.5f, 0.5f) * _AreaSize.z);
				effect.transform.position = _AreaCenter + offset;
				effect.Play();
			}
			yield return new WaitForSeconds(Random.Range(delayMin, delayMax));
		}
		playing = null;
	}

	public override void OnReset()
	{
		if (playing != null)
		{
			StopCoroutine(playing);
			playing = null;
		}
	}
}
