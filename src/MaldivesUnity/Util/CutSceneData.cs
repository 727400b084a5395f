using System;
using System.Collections.Generic;

using UnityEngine;

namespace MaldivesUnity.Util
{
	/// <summary>
	/// A cut scene of CutSceneManager: its id and the prefabs it plays one after the other. Init queues
	/// them; Dequeue hands out the next, Length says how many are left.
	/// </summary>
	[Serializable]
	public class CutSceneData
	{
		public eCutSceneMode ID = eCutSceneMode.Invalid;
		public GameObject[] cutScenes = new GameObject[0];

		private Queue<GameObject> queue = new Queue<GameObject>();

		/// <summary>
		/// Nothing (left) to play.
		/// </summary>
		public bool Empty
		{
			get { return this.Length == 0; }
		}

		public int Length
		{
			get { return (this.queue != null) ? this.queue.Count : 0; }
		}

		/// <summary>
		/// The next prefab to play, taken off the queue; null when none is left.
		/// </summary>
		public GameObject Dequeue
		{
			get { return (this.Length > 0) ? this.queue.Dequeue() : null; }
		}

		public void Init()
		{
			this.queue = new Queue<GameObject>();
			if (this.cutScenes == null)
			{
				return;
			}
			foreach (GameObject cutScene in this.cutScenes)
			{
				if (cutScene != null)
				{
					this.queue.Enqueue(cutScene);
				}
			}
		}
	}
}
