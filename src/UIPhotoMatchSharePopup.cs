/*
 * Popup that offers to share a photo-match screenshot on Facebook and grants a one-time reward for
 * the first share. OnCreate shows the screenshot and fills in the title and reward. OnShare posts
 * the image and starts a timeout, and whichever comes first, the share callback or the timeout,
 * runs OnShareFinish once. That step completes the reward achievement if it is still open. A wait
 * indicator covers the share and reward requests.
 */
using Champion;
using Champion.SocialPlatforms;
using Marlboro;
using Marlboro.Achievement;
using Marlboro.GameAuth;
using Marlboro.GameCustomData;
using Marlboro.Rewards;
using Marlboro.StringTable;
using Marlboro.Xml;
using MaldivesUnity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPhotoMatchSharePopup : UIPopupActivity, IResponse
{
	[SerializeField]
	private UILabelHelper _rewardValue;
	[SerializeField]
	private UITexture _scrshotBack;
	[SerializeField]
	private GameObject _btnShare;
	[SerializeField]
	private UILabelHelper _title;
	[SerializeField]
	private GameObject _rewardObject;

	private UIPopupActivity.OnClickAction _onNextCallback;

	private bool showButton
	{
		get { return _btnShare != null && _btnShare.activeSelf; }
		set { if (_btnShare != null) _btnShare.SetActive(value); }
	}

	public override void OnCreate(Intent it)
	{		
		_scrshotBack.mainTexture = MonoSingleton<ScreenShotManager>.instance.GetShotImg();
		_scrshotBack.MakePixelPerfect();


		if (MonoSingleton<AchievementManager>.instance.IsRewarded(MonoSingleton<Constants>.instance.PhotoMatchFirstRewardAchId) == true)
		{
			_rewardObject.SetActive(false);
		}
		else
		{
			_rewardObject.SetActive(true);
		}

		
		// The winner's name goes first: if the player won, the title reads player then enemy,
		// otherwise the reverse.
		string userName = MonoSingleton<GameManager>.instance.isPlayerWin ? MonoSingleton<PhotoMatchManager>.instance.GetPlayerName():MonoSingleton<PhotoMatchManager>.instance.GetEnemyName();
		string targetNmae = !MonoSingleton<GameManager>.instance.isPlayerWin ? MonoSingleton<PhotoMatchManager>.instance.GetPlayerName():MonoSingleton<PhotoMatchManager>.instance.GetEnemyName();

		_title.DoRefresh (userName,targetNmae);	

		if (it.Contains("ON_NEXT"))
		{
			_onNextCallback = it["ON_NEXT"] as UIPopupActivity.OnClickAction;
		}

		_rewardValue.DoRefresh(MonoSingleton<Constants>.instance.Reward_Facebook_Share_PhotoMatch);

		showButton = true; 
		// The flags are reset on each creation, so a reopened popup starts a fresh share attempt.
		published = false;
		tried = false;
		rewardRequested = false;
	}

	public override void OnOK()
	{
		if (_onNextCallback != null)
		{
			_onNextCallback();
		}

		base.OnOK();
	}

	public override void OnClose()
	{
		// tried is set on any share press, so a press counts as done even when the share failed or
		// timed out.
		if (tried)
		{
			LogManager.instance.UserAction(LogBase.ActionName.SHARE_DONE, "photo");
		}
		else
		{
			LogManager.instance.UserAction(LogBase.ActionName.SHARE_SKIP, "photo");
		}
		
		this.SetWait(false);
		
		MonoSingleton<ScreenShotManager>.instance.ResetScreenshot();

	}

	bool published;
	bool tried;

	bool rewardRequested;

	public void OnShare()
	{
		tried = true;
		if (published)
		{
			OnShareResult();
			return;
		}

		SetWait(true);
		StartCoroutine(CheckTimeout());

		ISocialPlatform facebook = CustomSocial.Get(PlatformType.FACEBOOK);

		MonoSingleton<ScreenShotManager>.instance.SavetoFileSelf();	

		string title = BaseTable<LangId, StringContainer, StringTable>.Instance.GetItem("Facebook_Share_PhotoMatch_Title");
		string description = BaseTable<LangId, StringContainer, StringTable>.Instance.Format("Facebook_Share_PhotoMatch_Desc");
		string filename = MaldivesResources.facebookImgPath;
		
		string webLink = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetStringValue("SHARE_URL_PHOTOMATCH");
		string category="games.celebrate";
		string suggestTags = "#boxingstar";

		// The share callback's success flag is ignored; finishing at all is enough to move on to
		// the reward step.
		facebook.Share(title, description, category, filename, webLink, suggestTags, string.Empty, (success, postId) =>
		               {
			OnShareFinish();   
		               });
	}

	IEnumerator CheckTimeout()
	{
		yield return new WaitForSeconds(Champion.SocialPlatforms.Facebook.ShareTimeOutSeconds);
		OnShareFinish();
	}

	private void OnShareFinish()
	{
		// This guard lets only the first of the share callback and the timeout go on;
		// StopAllCoroutines then cancels the timeout if the callback came first.
		if (rewardRequested)
		{
			return;
		}
		rewardRequested = true;

		SetWait(false);
		OnShareResult();

		StopAllCoroutines();
	}



	void OnShareResult()
	{		
		if (MonoSingleton<AchievementManager>.instance.IsRewarded(MonoSingleton<Constants>.instance.PhotoMatchFirstRewardAchId) == true)
		{
			showButton = false;
			SetWait(false);
		}
		else
		{
			SetWait(true);
			// The first-share achievement is completed on the player's behalf; once it answers,
			// the share button is hidden, the wait ends and the mail data is invalidated.
			MonoSingleton<AchievementManager>.instance.RequestForceComplete(MonoSingleton<Constants>.instance.PhotoMatchFirstRewardAchId, (result, status, rewardList) =>
			{
				showButton = false;				
				SetWait(false);
				
				MaldivesMailPost.Instance.Invalidate();
			});
		}
	}

	void SetWait(bool wait)
	{
		// Without an available wait indicator these calls are silently skipped.
		if (UIWaitResponse.available == true)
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
}
