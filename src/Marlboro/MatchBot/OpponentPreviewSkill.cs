using System.Collections.Generic;
using Evdebex.Skill;
using Marlboro.Replay;
using UnityEngine;

namespace Marlboro.MatchBot
{
	/// <summary>
	/// A boxer's skills on a match preview: one icon per skill the boxer takes into the match (the
	/// icons beyond them stay empty), and the mark telling whether its stance has the advantage over
	/// the other boxer's.
	/// </summary>
	public class OpponentPreviewSkill : MonoBehaviour
	{
		[SerializeField]
		private UIOpponentSkillListItem[] skillIcons = new UIOpponentSkillListItem[0];

		[SerializeField]
		private GameObject advantageMark;

		[SerializeField]
		private GameObject disadvantageMark;

		public void Init(stOpponentData data)
		{
			List<BaseSkillItem> skills = data != null ? data.skills : null;
			for (int i = 0; i < skillIcons.Length; ++i)
			{
				if (skillIcons[i] != null)
				{
					skillIcons[i].Init(skills != null && i < skills.Count ? skills[i] : null);
				}
			}
			HideStanceAdvantage();
		}

		// advantage: this boxer's stance beats the other's; otherwise the other's beats this one's.
		public void ShowStanceAdvantage(bool advantage)
		{
			SetMarks(advantage, !advantage);
		}

		public void HideStanceAdvantage()
		{
			SetMarks(false, false);
		}

		private void SetMarks(bool advantage, bool disadvantage)
		{
			if (advantageMark != null)
			{
				advantageMark.SetActive(advantage);
			}
			if (disadvantageMark != null)
			{
				disadvantageMark.SetActive(disadvantage);
			}
		}
	}
}
