/*
 * Plays facial blend-shape animations in step with the character's body animations. Awake
 * subscribes to the character's parts-change event and to the AnimationHelper start and loop
 * events. On a parts change, RefreshTargets finds every child mesh that has blend shapes, gives it
 * an Animation component and loads the facial clips into it. When a body animation starts or
 * loops, OnPlayAnim looks up its entry in a static table loaded once from XML, rolls the play
 * chance and picks a facial clip by weight. The chosen clip is cross-faded on every target at a
 * speed scaled by the body animation's own speed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Champion.CharacterComponent {
	[RequireComponent(typeof(Character))]
	public class FacialExpression : MonoBehaviour {
		static string AssetPath = "Animation/FacialExpression";

		Character character;

		/// <summary>
		/// Shared by all instances and filled on first use; a null table means it has not been
		/// loaded yet.
		/// </summary>
		static Dictionary<string, FacialExpressionData> dataTable;
		static bool loaded { get { return dataTable != null; } }

		List<Animation> targets = new List<Animation>();
		bool skipOnPlaying;

		void Awake() {
			character = this.GetComponent<Character>();
			if (character != null) {
				character.onPartsChange += RefreshTargets;
			}

			var animHelper = character.GetComponent<AnimationHelper>();
			if (animHelper != null) {
				animHelper.onStarted += OnPlayAnim;
				animHelper.onLoop += OnPlayAnim;
			}
		}

		void OnDestroy() {
			if (character != null) {
				character.onPartsChange -= RefreshTargets;
			}

			var animHelper = character.GetComponent<AnimationHelper>();
			if (animHelper != null) {
				animHelper.onStarted -= OnPlayAnim;
				animHelper.onLoop -= OnPlayAnim;
			}
		}

		FacialExpressionData GetData(string mainAnimName) {
			if (!loaded) {
				LoadTable();
			}
			FacialExpressionData data = null;
			dataTable.TryGetValue(mainAnimName, out data);
			return data;
		}

		static void LoadTable() {
			// Keys ignore case, so "Idle" and "idle" find the same entry.
			dataTable = new Dictionary<string, FacialExpressionData>(StringComparer.OrdinalIgnoreCase);
			var cont = FaceExpressionContainer.Load();
			if (cont != null && cont.facialExpressions != null && cont.facialExpressions.Count > 0) {
				for (int i = 0; i < cont.facialExpressions.Count; ++i) {
					var data = cont.facialExpressions[i];
					// When main animation names repeat, the first entry is kept and later ones are
					// ignored.
					if (dataTable.ContainsKey(data.mainAnimName)) {
						continue;
					}
					dataTable.Add(data.mainAnimName, data);
				}
			}
		}


		void RefreshTargets() {
			targets.Clear();

			var smrs = GetComponentsInChildren<SkinnedMeshRenderer>();
			if (smrs != null && smrs.Length > 0) {
				for (int i = 0; i < smrs.Length; ++i) {
					var smr = smrs[i];
					if (!IsValidTarget(smr)) {
						continue;
					}

					// An Animation component is added when missing, because the facial clips can
					// only be attached through one.
					var anim = smr.gameObject.GetComponent<Animation>();
					if (anim == null) {
						anim = smr.gameObject.AddComponent<Animation>();
					}

					targets.Add(anim);
				}
			}

			// Clips are reloaded on every refresh because a parts change can bring in new mesh
			// objects that have no clips yet.
			LoadAnimations();
		}

		void LoadAnimations() {
			if (targets == null || targets.Count == 0) {
				return;
			}

			var clips = Resources.LoadAll<AnimationClip>(AssetPath);
			for (int i = 0; i < targets.Count; ++i) {
				var anim = targets[i];
				for (int j = 0; j < clips.Length; ++j) {
					var clip = clips[j];
					// Clips already present by name are skipped, so repeated refreshes don't add
					// duplicates.
					if (anim.GetClip(clip.name) == null) {
						anim.AddClip(clip, clip.name);
					}
				}
			}
		}

		bool IsValidTarget(SkinnedMeshRenderer smr) {
			// Only meshes with at least one blend shape can show an expression.
			return (smr != null && smr.sharedMesh != null && smr.sharedMesh.blendShapeCount > 0);
		}

		public void Play(string facialAnimName, float facialAnimSpeed = 1f) {
			if (targets == null) {
				return;
			}

			for (int i = 0; i < targets.Count; ++i) {
				var anim = targets[i];
				var state = anim[facialAnimName];
				// A target without this clip is skipped, and the other targets still play it.
				if (state == null) { continue; }
				state.speed = facialAnimSpeed;
				// Rewinding before the cross-fade restarts an expression that is already playing
				// instead of letting it continue.
				anim.Rewind(facialAnimName);
				anim.CrossFade(facialAnimName);
			}
		}


		public void OnPartsChanged() {
			RefreshTargets();
		}


		public void OnPlayAnim(string mainAnimName) {
			FacialExpressionData data = GetData(mainAnimName);
			if (data == null) {
				return;
			}

			// PlayChance 검사
			if (!data.playChance.RandomPercent()) {
				return;
			}
			// The data speed is multiplied by the body animation's speed, so 1.2 with a body speed
			// of 0.5 gives 0.6.
			float animSpeed = data.facialAnimSpeed * GetMainAnimSpeed(mainAnimName);

			// 애니메이션 및 가중치에 기반해 결정
			int index = data.facialAnimWeights.GetRandomWeightedIndex();
			// No clip plays when the weighted pick returns the invalid index.
			if (RandomExtensions.InvalidIndex == index) {
				return;
			}

			var animName = data.facialAnimNames[index];
			Play(animName, animSpeed);
		}


		float GetMainAnimSpeed(string mainAnimName) {
			float speed = 1f;

			// Reads the speed from the Animation on the character; it stays 1 when that component
			// or that state is missing.
			Animation idleAnim = character.GetComponent<Animation>();
			if (idleAnim != null) {
				var mainAnim = idleAnim[mainAnimName];
				if (mainAnim != null) {
					speed = mainAnim.speed;
				}
			}

			return speed;
		}
	}
}
