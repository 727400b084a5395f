/*
 * Serializable attack attribute for a clinch: it stores an animation name and duration, and
 * reports Invalid for attack type and side.
 */
using UnityEngine;
using Champion.Game;

[System.Serializable]
public class ClinchAttribute : IAttackAttribute
{
	[SerializeField]
	private string _ID = "Clinch";

	[SerializeField]
	private string _AnimName;

	[SerializeField]
	private float _Duration;

	/// <summary>
	/// Both hit times default to float.MaxValue when not set.
	/// </summary>
	public float _HitBeginTime = float.MaxValue;

	public float _HitEndTime = float.MaxValue;

	public string ID => _ID;

	public AttackType type => AttackType.Invalid;

	public SideType side => SideType.Invalid;

	public string animName => _AnimName;

	public float duration => _Duration;
}
