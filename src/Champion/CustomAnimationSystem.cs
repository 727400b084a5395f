/*
 * Keeps, for each boxer state, a set of animation names ranked by integer priority, and reports
 * the name with the highest priority. Set creates a state's container on first use and stores the
 * name at that priority, replacing any name already held at the same priority. Reset either
 * empties a state or removes one name from it. Get returns null for a state that was never set or
 * has been emptied.
 */
using Marlboro;
using System.Collections.Generic;
using UnityEngine;

namespace Champion
{
	namespace CharacterComponent
	{
		public class CustomAnimationSystem
		{
			class Container
			{
				public SortedList<int, string> animations = new SortedList<int, string> ();

				public string current {
					get {
						// SortedList keeps its keys in ascending order, so the last value belongs
						// to the largest priority. For an empty list Count - 1 is -1, the check
						// fails and the result is null. E.g. with priorities 1 and 5 set, the name
						// at 5 is returned.
						if (0 <= (animations.Count - 1) && (animations.Count - 1) < animations.Count) {
							return animations.Values [animations.Count - 1];
						}
						return null;
					}
				}

				public void Add (int priority, string animName)
				{
					animations [priority] = animName;
				}

				public void Remove (string animName)
				{
					// When the same name sits at several priorities, only the first match is
					// removed.
					int index = animations.IndexOfValue (animName);
					if (0 <= index && index < animations.Count) {
                        animations.RemoveAt (index);
					}
				}

				public void Clear ()
				{
					animations.Clear ();
				}
			}

			Dictionary<BoxerState, Container> items = new Dictionary<BoxerState, Container> ();

			public string Get (BoxerState state)
			{
				Container container = null;
				items.TryGetValue (state, out container);

				return container != null ? container.current : null;
			}

			public void Set (BoxerState state, string animName, int priority)
			{
				if (string.IsNullOrEmpty (animName)) {
					return;
				}
				Container container = null;
				items.TryGetValue (state, out container);

				if (container == null) {
					container = new Container ();
					items.Add (state, container);
				}

				container.Add (priority, animName);
			}

			public void Reset (BoxerState state)
			{
				Container container = null;
				items.TryGetValue (state, out container);

				if (container != null) {
					container.Clear ();
				}
			}

			public void Reset (BoxerState state, string animName)
			{
                if (string.IsNullOrEmpty (animName)) {
					return;
				}
				Container container = null;
				items.TryGetValue (state, out container);

				if (container != null) {
					container.Remove (animName);
				}
			}
		}
	}
}
