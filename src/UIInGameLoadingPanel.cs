/*
 * Chooses a loading screen by player level and runs its contents: a random picture and a tip label
 * that changes every few seconds. Tips and pictures are drawn from static queues that hold a
 * shuffled order of the numbers 1..count. Every number is therefore shown once before any repeats,
 * and the order carries over between panel instances. Each number is written as two digits after a
 * prefix to build a texture path or a string key. OnEnter sets the picture before forcing the
 * child resizers, then starts the tip coroutine, which ShowLoadingTip(false) stops.
 */
using Marlboro;
using Marlboro.StringTable;
using Marlboro.Xml;
using System;
using System.Collections;
using System.Collections.Generic;
using Text;
using UnityEngine;
using Random = UnityEngine.Random;

public class UIInGameLoadingPanel : UIPanelActivity
{
	/// <summary>
	/// Shared by all instances and refilled only when empty, so it holds the tip numbers still left
	/// in the current shuffled round.
	/// </summary>
	protected static Queue<int> StringIndices = new Queue<int>();

	protected static Queue<int> ImageIndices = new Queue<int>();

	[SerializeField]
	private GameObject _Tip;

	[SerializeField]
	private UILabelHelper _TipLabel;

	[SerializeField]
	private UITexture _Image;

	protected UIWidgetResizer[] _Resizer;

	[SerializeField]
	private string _TipPrefix = "LoadingTip_";

	[SerializeField]
	private int _TipCount = 10;

	[SerializeField]
	private float _TipInterval = 3.0f;

	[SerializeField]
	private string _ImagePrefix = string.Empty;

	[SerializeField]
	private int _ImageCount = 1;


	/// <summary>
	/// Collects every entry that has at least one level range containing the player's level, with
	/// both bounds inclusive, and returns one of them at random. For level 5, the ranges 1–5 and
	/// 5–10 both match. Returns defaultPanel when the constants singleton is unavailable or nothing
	/// matches. The inner break keeps an entry from being added twice, which would double its odds.
	/// </summary>
	public static string GetPanelNameByPlayerLevel(LoadingPanelInfo[] loadingPanelInfos, string defaultPanel)
	{
		if (MonoSingleton<Constants>.available)
		{
            List<LoadingPanelInfo> selectablePanelList = new List<LoadingPanelInfo>();

            int playerLevel = MonoSingleton<PCDataManager>.instance.level;

            for (int i = 0; i < loadingPanelInfos.Length; i++)
            {
                LoadingPanelInfo info = loadingPanelInfos[i];
                for (int j = 0; j < info.levelRangeInfos.Length; j++)
                {
                    LevelRangeInfo level = info.levelRangeInfos[j];
                    if (level.levelMin <= playerLevel && level.levelMax >= playerLevel)
                    {
                        selectablePanelList.Add(info);
                        break;
                    }
                }
            }

            if (selectablePanelList.Count > 0)
            {

                LoadingPanelInfo info = selectablePanelList[UnityEngine.Random.Range(0, selectablePanelList.Count)];
                return info.panelName;
            }

		}
		return defaultPanel;
	}

	

	public override void OnEnter()
	{
		// Resizers are collected again on each entry and forced only after the new texture is set,
		// so they size to that picture.
		_Resizer = GetComponentsInChildren<UIWidgetResizer>();
		base.OnEnter();
		LoadRandomImage();
		foreach (UIWidgetResizer resizer in _Resizer)
		{
			resizer.ForceResize();
		}
		ShowLoadingTip(true);
	}

	/// <summary>
	/// Shuffles the array in place: for each n from Length down to 2, it swaps slot n-1 with a
	/// random slot in 0..n-1, since the int upper bound of Random.Range is exclusive. The same
	/// array is returned.
	/// </summary>
	public T[] Shuffle<T>(T[] array)
	{
		for (int n = array.Length; n > 1; n--)
		{
			int k = Random.Range(0, n);
			var temp = array[n - 1];
			array[n - 1] = array[k];
			array[k] = temp;
		}

		return array;
	}
	public void LoadRandomImage()
	{
		if (_Image == null || _ImageCount == 0 || string.IsNullOrEmpty(_ImagePrefix))
		{
			return;
		}

		// Refills with the numbers 1.._ImageCount in shuffled order; a count of 3 could give the
		// queue 2, 3, 1.
		if (ImageIndices.Count == 0)
		{
			int[] indices = new int[_ImageCount];
			for (int i = 0; i < indices.Length; i++)
			{
				indices[i] = i + 1;
			}
			indices = Shuffle(indices);
			ImageIndices = new Queue<int>(indices);
		}

		int id = ImageIndices.Dequeue();
		// {1:00} pads to two digits, so prefix plus 7 gives prefix07, while 12 stays 12.
		string image = string.Format("{0}{1:00}", _ImagePrefix, id);

		Texture texture = ResourceManager.LoadTexture(image);
		// A missing texture leaves the previous picture in place, but its number has still been
		// taken from the queue.
		if (texture == null)
		{
			return;
		}
		_Image.mainTexture = texture;
	}

	public void ShowLoadingTip(bool show)
	{
		if (_Tip == null)
		{
			return;
		}

		_Tip.SetActive(show);

		if (show)
		{
			// Starting by name is what lets the StopCoroutine call below stop it by name.
			StartCoroutine("RandomLoadingTip");
		}
		else
		{
			StopCoroutine("RandomLoadingTip");
		}
	}

	public void RefreshLoadingTip()
	{
		if (StringIndices.Count == 0)
		{
			int[] indices = new int[_TipCount];

			for (int i = 0; i < indices.Length; i++)
			{
				indices[i] = i + 1;
			}
			indices = Shuffle(indices);
			StringIndices = new Queue<int>(indices);
		}

		int id = StringIndices.Dequeue();
		string stringText = string.Format("{0}{1:00}", _TipPrefix, id);

		// A missing key is skipped, and the old text stays until the next interval.
		if (!StringTable.Instance.IsExist(stringText))
		{
			return;
		}

		_TipLabel.StringId = stringText;
		_TipLabel.DoRefresh();
	}

	private IEnumerator RandomLoadingTip()
	{
		// The wait object is built once, so a change to _TipInterval takes effect only after the
		// coroutine is started again.
		var delay = new WaitForSeconds(_TipInterval);
		while (true)
		{
			// Refreshes at once, then again every _TipInterval seconds until the coroutine is
			// stopped.
			RefreshLoadingTip();
			yield return delay;
		}
	}
}
