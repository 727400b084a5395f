using System;
using System.Collections;
using Champion.UI;
using Marlboro.GameItem;
using UnityEngine;

namespace Marlboro.Rewards
{
	/// <summary>
	/// The glove a draw gave, revealed by its box's animation: Init sets the glove and the box's picture
	/// (the glove stays hidden), SetAnimationName picks the animation (the full one or the short one of a
	/// skip), OnAnimationStart plays it and, once it has run, shows the glove and reports the end.
	/// </summary>
	public class GloveGachaItem : MonoBehaviour
	{
		[SerializeField]
		private UITexture boxTexture;

		[SerializeField]
		private Animation boxAnimation;

		[SerializeField]
		private GameObject gloveRoot;

		[SerializeField]
		private UITexture gloveIcon;

		[SerializeField]
		private UILabel gloveName;

		[SerializeField]
		private UIWidgetStyleController rarityStyle;

		private Action onComplete;

		private string animationName;

		private bool started;

		public void Init(GearItemData glove, Texture box, Action onAnimationComplete)
		{
			onComplete = onAnimationComplete;
			started = false;

			if (boxTexture != null)
			{
				boxTexture.mainTexture = box;
			}
			if (gloveIcon != null)
			{
				gloveIcon.Set(glove);
			}
			if (gloveName != null)
			{
				gloveName.text = glove != null ? Marlboro.StringTable.StringTable.Instance.GetItem(glove.nameID) : string.Empty;
			}
			if (rarityStyle != null && glove != null)
			{
				rarityStyle.Select(EnumUtil<Rarity>.Instance.GetEnumString((Rarity)glove.rarity));
			}
			if (gloveRoot != null)
			{
				gloveRoot.SetActive(false);
			}
		}

		public void SetAnimationName(string name)
		{
			animationName = name;
		}

		public void OnAnimationStart()
		{
			if (started)
			{
				return;
			}
			started = true;
			StartCoroutine(Reveal());
		}

		private IEnumerator Reveal()
		{
			float length = 0f;
			if (boxAnimation != null && !string.IsNullOrEmpty(animationName) && boxAnimation[animationName] != null)
			{
				boxAnimation.Play(animationName);
				length = boxAnimation[animationName].length;
			}
			if (length > 0f)
			{
				yield return new WaitForSeconds(length);
			}

			if (gloveRoot != null)
			{
				gloveRoot.SetActive(true);
			}
			if (onComplete != null)
			{
				onComplete();
			}
		}
	}
}
