/*
 * Login panel with default, extra and guest platform buttons, plus a support link. Each button
 * checks for a guest-account warning first, and login runs either immediately or after the warning
 * is confirmed. Login runs by raising clickLogin with the chosen platform. On enable, the panel
 * shows the last user name next to the button of the last login platform.
 */
using UnityEngine;
using MaldivesUnity.Util;
using Marlboro;
using Marlboro.GameAuth;
using Marlboro.StringTable;
using Marlboro.Xml;

namespace Champion.UI
{
	/// <summary>
	/// 로그인팝업
	/// </summary>
	public class UILoginPanel : MonoBehaviour
	{
		public UILabel descLabel;

		[SerializeField]
		private UIGrid gridPlatform;
		[SerializeField]
		private UILabelHelper userName;
		[SerializeField]
		private Vector3 offsetUserName;

		private UIPlatformItem[] platforms;

		/// <summary>
		/// Subscribers perform the actual login; Execute does nothing when there are none.
		/// </summary>
		public event System.Action<PlatformType> clickLogin;

		private void Awake()
		{
			if (gridPlatform != null)
			{
				// Only active UIPlatformItem children are found at Awake, and this cached array is
				// what GetPlatformItem searches.
				platforms = gridPlatform.GetComponentsInChildren<UIPlatformItem>();
			}
		}

		public void Show(bool show)
		{
			gameObject.SetActive(show);
		}

		private bool CheckAccountLostWarning(PlatformType targetPlatform)
		{
			// Warns only when the last login was Guest and a different platform is chosen. For
			// example, last Guest plus the default button shows the popup, while last Guest plus
			// the guest button logs in directly.
			bool isResult = GameService.LastLoginPlatform != targetPlatform && GameService.LastLoginPlatform == PlatformType.Guest;
			if (isResult)
			{
				string title = StringTable.Instance.GetItem("Popup_WarningGuestLogin_Title");
				string desc = StringTable.Instance.GetItem("Popup_WarningGuestLogin_Desc");
				// Login proceeds only from the popup's confirm callback, and the method returns
				// true so the caller does not log in a second time.
				UIPopupUtil.ShowCommonPopup(title, desc, false, () =>
				{
					Execute(targetPlatform);
				});
			}
			return isResult;
		}

		public void OnClickLoginDefault()
		{
			PlatformType targetPlatform = CustomSocial.DefaultPlatform;
			if (CheckAccountLostWarning(targetPlatform))
			{
				return;
			}
			Execute(targetPlatform);
		}

		public void OnClickLoginExtra()
		{
			PlatformType targetPlatform = CustomSocial.ExtraPlatform;
			if (CheckAccountLostWarning(targetPlatform))
			{
				return;
			}
			Execute(targetPlatform);
		}

		private void Execute(PlatformType platform)
		{
			if (clickLogin != null)
			{
				clickLogin(platform);
			}
		}

		public void OnClickLoginGuest()
		{
			PlatformType targetPlatform = PlatformType.Guest;
			if (CheckAccountLostWarning(targetPlatform))
			{
				return;
			}
			Execute(targetPlatform);
		}

		public void OnClickSupport()
		{
			// The support URL is built from the last login's user id and name.
			string url = NorveVan.NorveVanClient.GetCsUrl(GameService.LastLoginUserId, GameService.LastLoginUserName);
			UIPopupUtil.ShowWebviewPopup(url);
		}

		private void OnEnable()
		{
			if (gridPlatform != null)
			{
				gridPlatform.repositionNow = true;
			}
			UpdateUserName();
		}

		private void UpdateUserName()
		{
			if (userName == null)
			{
				return;
			}

			UIPlatformItem item = GetPlatformItem(GameService.LastLoginPlatform);
			bool exist = (item != null && !string.IsNullOrEmpty(GameService.LastLoginUserName));
			userName.gameObject.SetActive(exist);

			// The label stays hidden when no item matches the last login platform or no user name
			// is stored.
			if (exist == false)
			{
				return;
			}

			userName.DoRefresh(GameService.LastLoginUserName);
			// The label is moved under the matching platform item and placed at offsetUserName
			// relative to it.
			userName.transform.SetParent(item.transform);
			userName.transform.localPosition = offsetUserName;
		}

		private UIPlatformItem GetPlatformItem(PlatformType platform)
		{
			if (platforms != null)
			{
				foreach (UIPlatformItem item in platforms)
				{
					if (item.platformType == platform)
					{
						return item;
					}
				}
			}
			return null;
		}
	}
}
