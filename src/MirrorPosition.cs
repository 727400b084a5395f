/*
 * Extends the position flip by also negating the same flagged axes of the local scale, so the
 * object is mirrored as well as moved. The original scale is saved on its first write and restored
 * together with the position on Revert.
 */
using UnityEngine;

public class MirrorPosition : InvertPosition
{
	protected Vector3? backupScale;

	protected Vector3 localScale
	{
		get
		{
			return (!backupScale.HasValue) ? base.transform.localScale : backupScale.Value;
		}
		set
		{
			if (!backupScale.HasValue)
			{
				backupScale = base.transform.localScale;
			}
			base.transform.localScale = value;
		}
	}

	protected override void Apply(SideType side)
	{
		base.Apply(side);
		float num = (side != SideType.Left) ? (-1f) : 1f;
		Vector3 vector = localScale;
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
		localScale = vector;
	}

	protected override void Revert()
	{
		base.Revert();
		if (backupScale.HasValue)
		{
			base.transform.localScale = backupScale.Value;
			backupScale = null;
		}
	}
}
