/*
 * Sets the OK and cancel callbacks from the intent and shows a found game history's level and user
 * name.
 */
using UnityEngine;

namespace Champion.UI
{
	public class UIGameHistoryFoundPopup : UIPopupActivity
	{
		[SerializeField]
		private UILabelHelper labelUserData;

		public override void OnCreate(Intent it)
		{
			SetOnOK(it);
			SetOnCancel(it);
			SetUserData(it);
		}

		public override void OnClose()
		{

		}

		private void SetUserData(Intent it)
		{
			if (it == null || labelUserData == null)
			{
				return;
			}

			int level = 0;
			string userName = string.Empty;

			// Missing keys leave level at 0 and the name empty. A present "LEVEL" must be a boxed
			// int for the cast to succeed.
			if (it.Contains("LEVEL"))
			{
				level = (int)it["LEVEL"];
			}

			if (it.Contains("USER_NAME"))
			{
				userName = (string)it["USER_NAME"];
			}

			labelUserData.DoRefresh(level, userName);
		}
	}
}
