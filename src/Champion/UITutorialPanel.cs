/*
 * Tutorial overlay that shows localized captions in a dialog and lets the player skip the current
 * tutorial mode.
 */
using UnityEngine;
using Marlboro;
using Marlboro.StringTable;
using Marlboro.Xml;

namespace Champion
{
	public class UITutorialPanel : UIPanelActivity, IBackable
	{
		[SerializeField]
		private UIDialog Dialog;

		public void ShowCaption(string stringId)
		{
			if (Dialog != null)
			{
				string text = StringTable.Instance.GetItem(stringId);
				Dialog.Show(text);
			}
		}

		public void Skip()
		{
			// The current mode's id decides the action: the intro tutorial skips entirely, while
			// the tutorial fight skips only its outro.
			if (GameManager.instance.curGameMode.ModeId == GameType.IntroTutorialMode)
			{
				IntroTutorialMode mode = GameManager.instance.curGameMode as IntroTutorialMode;
				mode.Skip();
			}
			
			if (GameManager.instance.curGameMode.ModeId == GameType.TutorialFightMode)
			{
				TutorialFightMode mode = GameManager.instance.curGameMode as TutorialFightMode;
				mode.SkipOutro();
			}
		}

		/// <summary>
		/// Back always skips and reports true.
		/// </summary>
		public bool Back()
		{
			Skip();

			return true;
		}
	}
}
