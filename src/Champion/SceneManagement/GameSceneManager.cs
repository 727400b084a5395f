using System;
using System.Collections;
using System.Collections.Generic;
using Champion.UI;
using UnityEngine;

namespace Champion.SceneManagement
{
	/// <summary>
	/// Moves the game between logical scenes, the rows of GameSceneTable (a mode, a panel, a
	/// background, music, a menu style). Goto enters a scene with a context (an Intent the panels and
	/// modes read through GetContext); the scene left is kept in a history with the backups of the
	/// mode and the UI, so that Back returns to it and restores them. A change runs over frames: the
	/// fade, the handlers (the game mode, the UI, the background), then waiting for the background;
	/// isDone is false meanwhile, and a Goto asked for during a change runs once it has ended. Back never
	/// returns into a fight (a fight scene left is passed over, its mode dismissed).
	/// </summary>
	public class GameSceneManager : MonoBehaviour
	{
		/// <summary>
		/// A scene left for another: entered again by Back, with its context and backups.
		/// </summary>
		private class History
		{
			public GameSceneData scene;
			public Intent context;
			public List<KeyValuePair<IBackupable, IBackup>> backups;
		}

		/// <summary>
		/// A change asked for while another was running.
		/// </summary>
		private class Request
		{
			public string sceneName;
			public Intent context;
			public bool back;
		}

		public event SceneChangeEvent onChangeBegin;

		public event SceneChangeEvent onChanged;

		public event SceneChangeEvent onChangeEnd;

		private GameSceneTable table;

		private readonly List<History> history = new List<History>();

		private Request pending;

		private GameSceneData current;

		private Intent context;

		private bool changing;

		private BackgroundManager background;

		// The most frames a change waits for the fade screen to cover the screen.
		private const int FadeWaitFrames = 60;

		/// <summary>
		/// The name of the scene entered last (the one being entered during a change); null before
		/// the first Goto.
		/// </summary>
		public string SceneName
		{
			get { return current != null ? current.name : null; }
		}

		/// <summary>
		/// The row of the current scene, its background as the game mode chose it.
		/// </summary>
		public GameSceneData sceneData
		{
			get { return current; }
		}

		public bool isDone
		{
			get { return !changing && pending == null; }
		}

		/// <summary>
		/// True when the current scene lets the player go back and there is a scene to go back to.
		/// </summary>
		public bool canBack
		{
			get { return current != null && current.canBack && history.Count > 0; }
		}

		public Intent GetContext()
		{
			return context;
		}

		private GameSceneTable Table
		{
			get
			{
				if (table == null)
				{
					table = GameSceneTable.Load();
				}
				return table;
			}
		}

		private BackgroundManager Background
		{
			get
			{
				if (background == null)
				{
					background = FindObjectOfType<BackgroundManager>();
				}
				return background;
			}
		}

		#region Goto and Back

		public void Goto(string sceneName, Intent it)
		{
			if (changing)
			{
				pending = new Request { sceneName = sceneName, context = it };
				return;
			}

			GameSceneData next = Table.GetScene(sceneName);
			if (next == null)
			{
				Debug.LogError("GameSceneManager.Goto: no scene " + sceneName);
				return;
			}

			if (current != null && !string.Equals(current.name, next.name, StringComparison.OrdinalIgnoreCase))
			{
				if (next.resetBackup)
				{
					history.Clear();
				}
				else
				{
					history.Add(new History { scene = current, context = context, backups = Backup() });
				}
			}
			else if (next.resetBackup)
			{
				history.Clear();
			}

			StartCoroutine(Change(next, it, null));
		}

		public bool Back()
		{
			return Back((Intent)null);
		}

		/// <summary>
		/// Returns to the scene left last, with the given context (else the one it had) and its
		/// backups; false when the current scene does not allow it or there is none.
		/// </summary>
		public bool Back(Intent ctx)
		{
			if (changing)
			{
				return false;
			}
			if (!canBack)
			{
				return false;
			}

			// A fight that has ended is not entered again: Back passes over the scenes of fights and
			// dismisses their modes; a mode that goes elsewhere on its dismissal (RankerMatchFightMode:
			// the Menu) ends the Back there. It passes over the scene it stands in too (the list a fight
			// left to and came back to: InGameTutorialSelectMode after a practice).
			while (history.Count > 0 && (IsFight(history[history.Count - 1].scene) || IsCurrent(history[history.Count - 1].scene)))
			{
				GameSceneData passed = history[history.Count - 1].scene;
				history.RemoveAt(history.Count - 1);
				if (IsCurrent(passed))
				{
					continue;
				}
				MonoSingleton<GameModeManager>.instance.Get(passed.gameMode).DismissMode();
				if (!isDone)
				{
					return true;
				}
			}
			if (history.Count == 0)
			{
				return false;
			}

			History last = history[history.Count - 1];
			history.RemoveAt(history.Count - 1);
			StartCoroutine(Change(last.scene, ctx ?? last.context, last));
			return true;
		}

		private bool IsCurrent(GameSceneData scene)
		{
			return current != null && string.Equals(current.name, scene.name, StringComparison.OrdinalIgnoreCase);
		}

		private static bool IsFight(GameSceneData scene)
		{
			return MonoSingleton<GameModeManager>.available && MonoSingleton<GameModeManager>.instance.Get(scene.gameMode) is FightMode;
		}

		/// <summary>
		/// Returns to the named scene: the history is unwound to its last visit (its backups are
		/// restored); a scene not in the history is entered afresh with an empty history.
		/// </summary>
		public bool Back(string sceneName, Intent ctx = null)
		{
			if (changing)
			{
				pending = new Request { sceneName = sceneName, context = ctx, back = true };
				return true;
			}

			for (int i = history.Count - 1; i >= 0; --i)
			{
				History h = history[i];
				if (string.Equals(h.scene.name, sceneName, StringComparison.OrdinalIgnoreCase))
				{
					history.RemoveRange(i, history.Count - i);
					StartCoroutine(Change(h.scene, ctx ?? h.context, h));
					return true;
				}
			}

			GameSceneData next = Table.GetScene(sceneName);
			if (next == null)
			{
				Debug.LogError("GameSceneManager.Back: no scene " + sceneName);
				return false;
			}
			history.Clear();
			StartCoroutine(Change(next, ctx, null));
			return true;
		}

		#endregion

		#region Background

		public BackgroundData GetBackgroundData()
		{
			if (current == null)
			{
				return null;
			}
			return Table.GetBackground(current.backgroundName);
		}

		public string GetBackgroundBGM()
		{
			BackgroundData data = GetBackgroundData();
			return data != null ? data.bgm : null;
		}

		/// <summary>
		/// The objects of the current background scene that carry the tag (every loaded object
		/// when no background scene is loaded).
		/// </summary>
		public List<GameObject> GetTargetObjects(TargetTag tag)
		{
			string tagName = tag.ToString();
			List<GameObject> result = new List<GameObject>();

			BackgroundManager bg = Background;
			if (bg != null && bg.current.IsValid())
			{
				foreach (GameObject root in bg.current.GetRootGameObjects())
				{
					foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
					{
						if (t.gameObject.CompareTag(tagName))
						{
							result.Add(t.gameObject);
						}
					}
				}
				return result;
			}

			GameObject[] found = GameObject.FindGameObjectsWithTag(tagName);
			if (found != null)
			{
				result.AddRange(found);
			}
			return result;
		}

		#endregion

		#region Change

		private List<KeyValuePair<IBackupable, IBackup>> Backup()
		{
			List<KeyValuePair<IBackupable, IBackup>> backups = new List<KeyValuePair<IBackupable, IBackup>>();
			foreach (IBackupable backupable in Backupables())
			{
				backups.Add(new KeyValuePair<IBackupable, IBackup>(backupable, backupable.Backup()));
			}
			return backups;
		}

		private IEnumerable<IBackupable> Backupables()
		{
			if (MonoSingleton<GameModeManager>.available && MonoSingleton<GameModeManager>.instance.curGameMode != null)
			{
				yield return MonoSingleton<GameModeManager>.instance;
			}
			if (UIManager.available && UIPanelManager.available)
			{
				yield return UIManager.instance;
			}
		}

		private IEnumerator Change(GameSceneData row, Intent ctx, History restore)
		{
			changing = true;
			GameSceneData prev = current;

			bool fadedOut = false;
			if (row.useFade && UIManager.available)
			{
				// A fade asked for while another plays is dropped: then wait for that one to end.
				UIManager.instance.Fade(true, delegate { fadedOut = true; });
				int frames = 0;
				while (!fadedOut && UIManager.available && UIManager.instance.fading && frames++ < FadeWaitFrames)
				{
					yield return null;
				}
			}

			if (prev != null)
			{
				SoundManager.OnSceneLeave(prev);
			}

			GameSceneData next = new GameSceneData();
			next.Set(row);
			current = next;
			context = ctx;

			if (onChangeBegin != null)
			{
				onChangeBegin(next);
			}

			GameModeManager modes = MonoSingleton<GameModeManager>.instance;
			if (modes != null)
			{
				// The next mode prepares before it is entered (GameMode.PreProcessor).
				GameMode nextMode = modes.Get(next.gameMode);
				if (nextMode != null && nextMode != modes.curGameMode)
				{
					nextMode.PreProcessor();
				}
				modes.Change(next);
				// The mode may show another background than the row's (MenuMode: the player's house).
				if (modes.curGameMode != null)
				{
					next.backgroundName = modes.GetBackgroundName(next);
				}
			}

			UIManager ui = UIManager.instance;
			if (ui != null)
			{
				ui.Change(next);
			}

			ILoadable loading = null;
			BackgroundManager bg = Background;
			if (bg != null)
			{
				if (bg.ShouldChange(next.backgroundName))
				{
					loading = bg;
				}
				bg.Change(next);
			}

			if (restore != null && restore.backups != null)
			{
				foreach (KeyValuePair<IBackupable, IBackup> pair in restore.backups)
				{
					if (pair.Key != null && pair.Value != null)
					{
						pair.Key.Restore(pair.Value);
					}
				}
			}

			if (onChanged != null)
			{
				onChanged(next);
			}

			if (loading != null)
			{
				while (!loading.isLoaded)
				{
					yield return null;
				}
			}

			SoundManager.OnSceneEnter(next);

			if (fadedOut && UIManager.available)
			{
				UIManager.instance.Fade(false);
			}

			changing = false;

			if (onChangeEnd != null)
			{
				onChangeEnd(next);
			}

			RunPending();
		}

		private void RunPending()
		{
			if (changing || pending == null)
			{
				return;
			}
			Request request = pending;
			pending = null;
			if (request.back)
			{
				Back(request.sceneName, request.context);
			}
			else
			{
				Goto(request.sceneName, request.context);
			}
		}

		#endregion
	}
}
