using System;
using System.Collections.Generic;
using Marlboro.GameItem;
using UnityEngine;

/// <summary>
/// The frame of a gear slot, in its rarity's look: SetBackground gives the sprite the frame set
/// for that rarity (the first frame for a rarity without one).
/// </summary>
[RequireComponent(typeof(UISprite))]
public class UIGearListItemBackground : MonoBehaviour
{
	[Serializable]
	public class Frame
	{
		public Rarity rarity;

		public string spriteName;
	}

	[SerializeField]
	private List<Frame> frames = new List<Frame>();

	private UISprite sprite;

	public void SetBackground(Rarity rarity)
	{
		if (sprite == null)
		{
			sprite = GetComponent<UISprite>();
		}
		if (sprite == null || frames.Count == 0)
		{
			return;
		}
		Frame frame = frames.Find(f => f.rarity == rarity) ?? frames[0];
		if (!string.IsNullOrEmpty(frame.spriteName))
		{
			sprite.spriteName = frame.spriteName;
		}
	}
}
