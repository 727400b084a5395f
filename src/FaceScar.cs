/*
 * Builds up a bruise look on the face as qualifying hits land. OnPartsChanged collects the blend
 * shapes whose names begin with "swelling" on every child mesh, including inactive ones, and
 * compiles the face-part materials. OnAttackResult calls Scar only for a nonzero hit on this
 * character when normalized DP is at or below the HP threshold and the hit is large enough. Scar
 * raises the stored weight within 0 to 100, and Apply writes that weight to each collected blend
 * shape and, as a 0–1 decal alpha, to each material. Reset sets the weight back to zero, and the
 * two thresholds are read from Constants once and then cached for all instances.
 */
using UnityEngine;
using System.Collections.Generic;

public class FaceScar : CharacterComponent {
	public static readonly Marlboro.GameItem.CostumeType TargetPartsType = Marlboro.GameItem.CostumeType.FACE;
	static readonly string BlendShapeNamePrefix = "swelling";

	public static readonly float WeightMin = 0f;
	public static readonly float WeightMax = 100f;

	static float? _ScarHpRate; // 흉터 생성시 기준이 되는 HP 비율
	static float? _ScarDamageRate; // 흉터 생성시 기준이 되는 유효 데미지 비율


	Dictionary<SkinnedMeshRenderer, int[]> bruiseTargets;
	Material[] bruiseMaterials;
	float _BruiseWeight;


	public FaceScar(Character c) : base(c) {
		bruiseWeight = WeightMin;
	}

	/// <summary>
	/// Read from Constants on first access and cached statically, so later changes to the constant
	/// are not seen.
	/// </summary>
	static float ScarHpRate {
		get {
			if (_ScarHpRate == null) {
				_ScarHpRate = MonoSingleton<Constants>.instance._scar_hp_rate;
			}
			return _ScarHpRate.Value;
		}
	}

	static float ScarDamageRate {
		get {
			if (_ScarDamageRate == null) {
				_ScarDamageRate = MonoSingleton<Constants>.instance._scar_damage_rate;
			}
			return _ScarDamageRate.Value;
		}
	}

	public float bruiseWeight {
		get { return _BruiseWeight; }
		private set { _BruiseWeight = Mathf.Clamp(value, WeightMin, WeightMax); }
	}

	public void Scar() {
		// The weight stays within 0 to 100, so a weight of 90 plus a step of 20 stays at 100.
		bruiseWeight += MonoSingleton<Constants>.instance._scar_blendShape_rate;
		Apply(bruiseWeight);
	}

	public void FullScar() {
		// Shows the maximum without changing bruiseWeight, so a later Scar continues from the
		// stored weight.
		Apply(WeightMax);
	}

	public override void Update() {
	}

	public override void OnPartsChanged() {
		bruiseTargets = new Dictionary<SkinnedMeshRenderer, int[]>();

		var smrs = target.GetComponentsInChildren<SkinnedMeshRenderer>(true);
		foreach (var smr in smrs) {
			if (smr == null) {
				continue;
			}

			// The same renderer is collected only once.
			if (bruiseTargets.ContainsKey(smr)) {
				continue;
			}

			var bruiseBlendShapes = FindBlendShapeIndices(smr, BlendShapeNamePrefix);
			if (bruiseBlendShapes == null || bruiseBlendShapes.Length == 0) {
				continue;
			}

			bruiseTargets.Add(smr, bruiseBlendShapes);
		}

		bruiseMaterials = PartsMaterial.Compile(target.gameObject, TargetPartsType);
	}

	void Apply(float weight) {
		// 흉터 메쉬 텍스처가 여러개(베리에이션)일 경우에는 블렌드쉐입을 사용하므로 이 블렌드쉐입을 수정해야 한다.
		if (this.bruiseTargets != null) {
			foreach (var kv in this.bruiseTargets) {
				if (kv.Key == null || kv.Value == null) {
					continue;
				}
				var indices = kv.Value;
				for (int i = 0; i < indices.Length; ++i) {
					kv.Key.SetBlendShapeWeight(indices[i], weight);
				}
			}
		}

		// 흉터 메쉬의 텍스처가 하나일 경우에는 셰이더를 수정해주어야 한다.
		if (this.bruiseMaterials != null) {
			// The weight is mapped to a 0–1 alpha; for example, 25 out of the 0–100 range gives
			// 0.25.
			float decalAlpha = Mathf.Clamp01(weight / (WeightMax - WeightMin));
			for (int i = 0; i < this.bruiseMaterials.Length; ++i) {
				var m = this.bruiseMaterials[i];
				PartsMaterial.ApplyDecalAlpha(m, decalAlpha);
			}
		}
	}

	static int[] FindBlendShapeIndices(SkinnedMeshRenderer smr, string prefixName) {
		var indices = new List<int>();
		if (smr != null && smr.sharedMesh.blendShapeCount > 0) {
			var mesh = smr.sharedMesh;
			for (int s = 0; s < mesh.blendShapeCount; ++s) {
				string name = mesh.GetBlendShapeName(s);
				// Names are matched by ordinal prefix; a mesh without matches yields an empty
				// array, which the caller skips.
				if (name.StartsWith(prefixName, System.StringComparison.Ordinal)) {
					indices.Add(s);
				}
			}
		}
		return indices.ToArray();
	}

	public override void Reset() {
		bruiseWeight = WeightMin; // 딱지 블렌드쉐입웨이트 초기화
		Apply(bruiseWeight);
	}

	public override void OnAttackResult(AttackResult result) {
		if (result.target != target) {
			return;
		}

		if (result.damageDP == 0) {
			// 가드했을시 데미지가 0이상인 상태가 있다.
			return;
		}

		float dp = target.normalizeDP;
		// A hit can scar only while normalized DP is at or below the HP threshold.
		if (dp > ScarHpRate) {
			return;
		}

		// "DP 기준 데미지 %"는 유효 데미지를 맥스 DP 기준 비율로 계산합니다.
		float damageRate = result.damageDP * target.inverseMaxHP;
		if (damageRate < ScarDamageRate) {
			return;
		}

		Scar();
	}
}
