/*
 * Shows the reward for sharing a just-bought item and lets the player post it to Facebook to earn
 * it. OnEnter resets the share flags and reads the item id from the navigation context. The share
 * button takes a screenshot, starts a timeout and calls the share API. Whichever comes first, the
 * share callback or the timeout, reaches OnShareFinish, which requests the reward once; a
 * successful reply hides the share button.
 */
using System;
using System.Collections;

using Champion;
using Champion.SocialPlatforms;

using Marlboro;
using Marlboro.GameAuth;
using Marlboro.GameCustomData;
using Marlboro.Xml;
using Marlboro.StringTable;

using MaldivesUnity;
using MaldivesUnity.UI;
using MaldivesUnity.Util;
using MaldivesUnity.Core;
using MaldivesUnity.LitJson;

using UnityEngine;

public class UISuperRichPurchasePanel : UIPanelActivity, IResponse
{
	[SerializeField]
	UILabelHelper _rewardValue;

	[SerializeField]
	GameObject _btnShare;

	int itemId;

	bool published;
	bool tried;

	/// <summary>
	/// Guards OnShareFinish so the share callback and the timeout together request the reward only
	/// once per entry.
	/// </summary>
	bool rewardRequested;


	bool showButton
	{
		get
		{
			return _btnShare != null && _btnShare.activeSelf;
		}
		set
		{
			if (_btnShare != null)
			{
				_btnShare.SetActive(value);
			}
		}
	}

	/// <summary>
	/// Registers this panel with the shared wait indicator while a request is pending; does nothing
	/// when the indicator is unavailable.
	/// </summary>
	private void SetWait(bool wait)
	{
		if (UIWaitResponse.available)
		{
			if (wait)
			{
				UIWaitResponse.instance.Add(this, false);
			}
			else
			{
				UIWaitResponse.instance.Remove(this);
			}
		}
	}

	public override void OnEnter()
	{
		showButton = true;

		published = false;
		tried = false;
		rewardRequested = false;

		if (_rewardValue != null)
		{
			_rewardValue.DoRefresh(Constants.instance.REWARD_FACEBOOK_SHARE_SUPERRICH);
		}

		Intent intentContext = GameManager.instance.GetContext();
		if (intentContext != null)
		{
			if (true == intentContext.Contains("SUPERRICH_ID"))
			{
				itemId = intentContext.GetValue<int>("SUPERRICH_ID");
			}
		}
	}

	/// <summary>
	/// Logs a done action if the share button was pressed at all, otherwise a skip. It always
	/// clears the wait state and the saved screenshot.
	/// </summary>
	public override void OnExit()
	{
		if (tried)
		{
			LogManager.instance.UserAction(LogBase.ActionName.SHARE_DONE, new[] { "swank" });
		}
		else
		{
			LogManager.instance.UserAction(LogBase.ActionName.SHARE_SKIP, new[] { "swank" });
		}

		SetWait(false);
		ScreenShotManager.instance.ResetScreenshot();


		base.OnExit();
	}

	public void OnBackButton()
	{
		GameManager.instance.OnBackButton();
	}

	public void OnShareButton()
	{
		tried = true;
		if (published)
		{
			RequestReward();
			return;
		}

		ScreenShotManager.instance.Shot(false);
		ScreenShotManager.instance.SavetoFileSelf();

		SetWait(true);

		StartCoroutine(CheckTimeout());

		var platform = CustomSocial.Get(PlatformType.Facebook);

		string title = StringTable.instance.GetItem("Facebook_Share_SuperRich_Title");
		string message = StringTable.instance.Format("Facebook_Share_SuperRich_Desc");
		string link = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetStringValue("SHARE_URL_SWANK");
		string caption = "og.likes";
		string hashtag = "#boxingstar";

		// The success flag and post id are not examined; any callback leads to the reward request.
		platform.Share(title, message, caption, MaldivesResources.facebookImgPath, link, hashtag, string.Empty, (success, postId) =>
		{
			OnShareFinish();
		});
	}


	/// <summary>
	/// Fallback for a share that never calls back: after the configured seconds it finishes the
	/// same way.
	/// </summary>
	IEnumerator CheckTimeout()
	{
		yield return new WaitForSeconds(Champion.SocialPlatforms.Facebook.ShareTimeOutSeconds);

		OnShareFinish();
	}


	/// <summary>
	/// The first caller wins and later calls return at once. Stopping the coroutines cancels the
	/// pending timeout when the share callback arrives first.
	/// </summary>
	void OnShareFinish()
	{
		if (rewardRequested == true)
		{
			return;
		}

		rewardRequested = true;
		published = true;

		SetWait(false);
		RequestReward();

		// timeout 코루틴 정리
		StopAllCoroutines();
	}

	/// <summary>
	/// The mail list is invalidated whatever the outcome. On success the profile is refreshed and
	/// the button is hidden, so the reward cannot be asked for again from this screen.
	/// </summary>
	void RequestReward()
	{
		SetWait(true);

		// 보상 요청
		JsonData requestObj = new JsonData();
		requestObj["SUPERRICH_ID"] = itemId;

		MaldivesUnityController.Instance.SendPacket("SuperRich/RequestSuperrichReward", requestObj,
			(MaldivesResult req_result, JsonData req, JsonData ack) =>
			{
				SetWait(false);
				MaldivesMailPost.Instance.Invalidate();

				if (req_result.isSuccess)
				{
					PCDataManager.instance.RefreshProfile(ack, true);

					showButton = false;
				}
				else
				{
					UIPopupShortcut.CreateServerRequestFailed(req_result, () =>
					{
					});
				}
			});
	}
}
