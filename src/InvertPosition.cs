/*
 * Effect element that, on Play, flips the sign of the selected local-position axes of its own
 * transform, based on the side of the Character found under the target. Stop restores the saved
 * position. The localPosition property saves the original position on its first write, so repeated
 * Apply calls start from that saved value instead of compounding.
 */
using System;
using UnityEngine;

public class InvertPosition : EffectElement
{
	[Flags]
	public enum AxisFlag
	{
		None = 0x0,
		X = 0x1,
		Y = 0x2,
		Z = 0x4
	}

	[HideInInspector]
	public AxisFlag _Flag;

	protected GameObject target;

	protected Vector3? backupPosition;

	protected Vector3 localPosition
	{
		get
		{
			return (!backupPosition.HasValue) ? base.transform.localPosition : backupPosition.Value;
		}
		set
		{
			if (!backupPosition.HasValue)
			{
				backupPosition = base.transform.localPosition;
			}
			base.transform.localPosition = value;
		}
	}

	public override void Init(GameObject target)
	{
		base.Init(target);
		this.target = target;
	}

	public override void Play()
	{
		SideType currentSide = SideType.Invalid;
		Character componentInChildren = target.GetComponentInChildren<Character>();
		if (componentInChildren != null)
		{
			currentSide = GetCurrentSide(componentInChildren);
		}
		Apply(currentSide);
	}

	public override void Stop()
	{
		base.Stop();
		Revert();
	}

	protected virtual void Apply(SideType side)
	{
		if (side != 0)
		{
			// Left keeps each value (factor 1) and any other side negates it. For example, with X
			// flagged and side Right, (3, 2, 0) becomes (-3, 2, 0).
			float num = (side != SideType.Left) ? (-1f) : 1f;
			Vector3 vector = localPosition;
			AxisFlag[] array = new AxisFlag[3]
			{
				AxisFlag.X,
				AxisFlag.Y,
				AxisFlag.Z
			};
			for (int i = 0; i < 3; i++)
			{
				vector[i] = vector[i] * (((_Flag & array[i]) != array[i]) ? 1f : num);
			}
			localPosition = vector;
		}
	}

	protected virtual void Revert()
	{
		if (backupPosition.HasValue)
		{
			base.transform.localPosition = backupPosition.Value;
			backupPosition = null;
		}
	}
}
