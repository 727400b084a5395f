using System;
using System.Collections.Generic;
using Marlboro.Storytelling;
using Marlboro.StringTable;
using UnityEngine;

/// <summary>
/// The story scene of the tutorials: Play shows a storytelling of the table line by line, each
/// with its speaker's name and line (and its voice), a tap on the next button going on; after the
/// last line the view closes and the callback runs. Leave and Out entries only end a speaker's
/// part. Pause and Resume hold it while the tutorial does something else; Stop takes it away
/// without the callback. The view is made once from the Storytelling panel prefab.
/// </summary>
public class UIStorytelling : MonoBehaviour
{
	/// <summary>
	/// A character on the story scene (the NPC id and its object).
	/// </summary>
	public class StorytellingActor
	{
		public int id;

		public GameObject ActorGameObject;
	}

	private static UIStorytelling instance;

	[SerializeField]
	private UILabel nameLabel;

	[SerializeField]
	private UILabel scriptLabel;

	[SerializeField]
	private GameObject balloon;

	[SerializeField]
	private GameObject nextButton;

	private List<StorytellingData> lines;

	private int index;

	private Action onEnd;

	private bool paused;

	/// <summary>
	/// True while a line waits for the player's tap on the next button.
	/// </summary>
	public bool isEnableAutoTalkNextBtn
	{
		get { return lines != null && !paused && nextButton != null && nextButton.activeInHierarchy; }
	}

	public static void Play(string value, Action onFinished)
	{
		int id;
		if (!int.TryParse(value, out id))
		{
			Debug.LogWarning("UIStorytelling: not a storytelling id: " + value);
			if (onFinished != null)
			{
				onFinished();
			}
			return;
		}
		Play(id, onFinished);
	}

	public static void Play(int storytellingId, Action onFinished)
	{
		UIStorytelling view = GetView();
		if (view == null || !StorytellingTable.Items.ContainsKey(storytellingId))
		{
			if (onFinished != null)
			{
				onFinished();
			}
			return;
		}
		view.Begin(storytellingId, onFinished);
	}

	private static UIStorytelling GetView()
	{
		if (instance != null)
		{
			return instance;
		}
		instance = FindObjectOfType<UIStorytelling>();
		if (instance != null)
		{
			return instance;
		}

		Transform parent = null;
		if (MonoSingleton<UIPanelManager>.available)
		{
			parent = MonoSingleton<UIPanelManager>.instance.PanelRoot;
		}
		if (parent == null && UIRoot.list.Count > 0)
		{
			parent = UIRoot.list[0].transform;
		}
		string path = MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.PANEL, "Storytelling");
		instance = GameObjectUtils.AttatchObject<UIStorytelling>(parent, path);
		return instance;
	}

	private void Begin(int storytellingId, Action onFinished)
	{
		Storytelling storytelling = StorytellingTable.Instance.CreateStorytelling(storytellingId);
		StorytellingNode node = storytelling != null ? storytelling.GetCurrentNode() : null;
		onEnd = onFinished;
		paused = false;
		lines = node != null ? node.storytellingDataList : null;
		index = -1;
		gameObject.SetActive(true);
		Next();
	}

	/// <summary>
	/// The next button.
	/// </summary>
	public void OnClickNext()
	{
		if (!paused)
		{
			Next();
		}
	}

	private void Next()
	{
		if (lines == null)
		{
			Finish();
			return;
		}
		while (++index < lines.Count)
		{
			StorytellingData line = lines[index];
			if (line == null || line.TransformType == StorytellingTransformType.Leave || line.TransformType == StorytellingTransformType.Out)
			{
				continue;
			}
			if (string.IsNullOrEmpty(line.DescriptionID))
			{
				continue;
			}
			Show(line);
			return;
		}
		Finish();
	}

	private void Show(StorytellingData line)
	{
		if (nameLabel != null)
		{
			nameLabel.text = StringTable.Instance.GetItem(string.Format("Common_ArcadeNpcName_{0}", line.NpcID));
		}
		if (scriptLabel != null)
		{
			scriptLabel.text = StringTable.Instance.GetItem(line.DescriptionID);
		}
		if (balloon != null)
		{
			balloon.SetActive(true);
		}
		if (nextButton != null)
		{
			nextButton.SetActive(true);
		}
		if (!string.IsNullOrEmpty(line.AudioName))
		{
			AudioController.Play(line.AudioName);
		}
	}

	private void Finish()
	{
		lines = null;
		gameObject.SetActive(false);
		Action callback = onEnd;
		onEnd = null;
		if (callback != null)
		{
			callback();
		}
	}

	public void Pause()
	{
		paused = true;
	}

	public void Resume()
	{
		paused = false;
	}

	public void Stop()
	{
		lines = null;
		onEnd = null;
		paused = false;
		gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
}
