/*
 * Collects animation, effect and sequence names in three separate sets. Each Add method skips null
 * or empty names and leaves an existing name untouched, so every name is stored once per set.
 */
using System.Collections.Generic;
using UnityEngine;

public class PreloadData {

	public HashSet<string> animations = new HashSet<string>();
	public HashSet<string> effects = new HashSet<string>();
	public HashSet<string> sequences = new HashSet<string>();

	public void AddAnimation(string name) {
		if (string.IsNullOrEmpty(name)) {
			return;
		}

		if (animations.Contains(name)) {
			return;
		}

		animations.Add(name);
	}

	public void AddEffect(string name) {
		if (string.IsNullOrEmpty(name)) {
			return;
		}

		if (effects.Contains(name)) {
			return;
		}

		effects.Add(name);
	}

	public void AddSequence(string name) {
		if (string.IsNullOrEmpty(name)) {
			return;
		}

		if (sequences.Contains(name)) {
			return;
		}

		sequences.Add(name);
	}
}
