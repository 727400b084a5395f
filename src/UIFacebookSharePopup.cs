/*
 * Shows the screenshot of a story-mode win with its share reward, posts it to Facebook, and then
 * claims the reward from the server. OnCreate resets the per-popup flags. OnShare starts the share
 * alongside a timeout coroutine, and whichever finishes first runs OnShareFinish, which lets only
 * one reward request through. RequestReward sends the NPC id and hides the share button once the
 * server accepts. SetWait keeps the waiting indicator in step with each pending call, and OnClose
 * clears it and logs whether a share was attempted.
 */
using System.Collections;
using System.Collections.Generic;
using MaldivesUnity;
using MaldivesUnity.Core;
using MaldivesUnity.LitJson;
using MaldivesUnity.Util;
using Marlboro;
using Marlboro.Constants;
using Marlboro.GameCustomData;
using Marlboro.StringTable;
using Marlboro.Xml;
using UnityEngine;

public class UIFacebookSharePopup : UIPopupActivity, Champion.IResponse
{
    [SerializeField]
    private UILabelHelper _rewardValue;
    [SerializeField]
    private UITexture _scrshotBack;
    [SerializeField]
    private GameObject _btnShare;

    /// <summary>
    /// Comes from the intent's NPC_ID and is sent with the reward request, so the server knows
    /// which stage win is being rewarded.
    /// </summary>
    private int npcId;
    private UIPopupActivity.OnClickAction _onNextCallback;
    private bool published;
    private bool tried;
    /// <summary>
    /// Set by the first call to OnShareFinish so that the late one of the timeout and the share
    /// callback does nothing.
    /// </summary>
    private bool rewardRequested;

    /// <summary>
    /// Null-safe wrapper for the share button's active state. It is hidden after a successful claim
    /// so the reward cannot be requested twice from the same popup.
    /// </summary>
    private bool showButton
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

    public override void OnCreate(Intent it)
    {
        _scrshotBack.mainTexture = MonoSingleton<ScreenShotManager>.instance.GetShotImg();
        _scrshotBack.MakePixelPerfect();
        if (it.Contains("ON_NEXT"))
        {
            _onNextCallback = it["ON_NEXT"] as UIPopupActivity.OnClickAction;
        }
        if (it.Contains("NPC_ID"))
        {
            npcId = it.GetValue<int>("NPC_ID");
        }
        // Fills in the reward amount from a client constant before any request is made, so the
        // value shown does not depend on the server.
        _rewardValue.DoRefresh(MonoSingleton<Constants>.instance.REWARD_FACEBOOK_SHARE_CAMPAIGNBOSS);
        showButton = true;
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

    /// <summary>
    /// Routes cancel through OnOK, so the ON_NEXT callback runs however the popup is dismissed.
    /// </summary>
    public override void OnCancel()
    {
        OnOK();
    }

    /// <summary>
    /// Removes this popup's wait entry in case it closes while a share or request is still pending,
    /// then resets the screenshot so the next win starts fresh.
    /// </summary>
    public override void OnClose()
    {
        if (tried)
        {
            LogManager.instance.UserAction(LogBase.ActionName.SHARE_DONE, new[] { "story" });
        }
        else
        {
            LogManager.instance.UserAction(LogBase.ActionName.SHARE_SKIP, new[] { "story" });
        }

        SetWait(false);
        MonoSingleton<ScreenShotManager>.instance.ResetScreenshot();
    }

    public void OnShare()
    {
        tried = true;
        // When published is true, the reward request is sent at once without sharing again.
        if (published)
        {
            RequestReward();
        }
        else
        {
            SetWait(true);
            // The timeout runs alongside the share so the popup cannot stay blocked if the share
            // callback never arrives.
            StartCoroutine(CheckTimeout());
            var social = Champion.CustomSocial.Get(Marlboro.GameAuth.PlatformType.FACEBOOK);
            // Writes the screenshot to a file before Share is called, since the share passes the
            // image by the path in MaldivesResources.facebookImgPath.
            MonoSingleton<ScreenShotManager>.instance.SavetoFileSelf();
            var caption = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Facebook_Share_CampaignBoss_Title");
            var description = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Facebook_Share_CampaignBoss_Desc");
            var platform_story = "games.celebrate";
            var shareUrl = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetStringValue("SHARE_URL_STORYMODE");
            var hashtag = "#boxingstar";
            social.Share(caption, description, platform_story, MaldivesResources.facebookImgPath, shareUrl, hashtag, string.Empty, delegate
            {
                OnShareFinish();
            });
        }
    }

    private IEnumerator CheckTimeout()
    {
        yield return new WaitForSeconds(Champion.SocialPlatforms.Facebook.ShareTimeOutSeconds);
        OnShareFinish();
    }

    /// <summary>
    /// Turns on the guard flag and clears the wait before requesting the reward. StopAllCoroutines
    /// then cancels the pending timeout after a real callback. When the timeout itself calls this,
    /// the flag already blocks any later share callback.
    /// </summary>
    private void OnShareFinish()
    {
        if (!rewardRequested)
        {
            rewardRequested = true;
            published = true;
            SetWait(false);

            RequestReward();
            StopAllCoroutines();
        }
    }

    /// <summary>
    /// The wait indicator stays on until the server answers. The mail post is invalidated whatever
    /// the outcome, and on failure the button stays visible so the player can try again.
    /// </summary>
    private void RequestReward()
    {
        SetWait(true);
        var json = new JsonData();
        json["NPC_ID"] = npcId;
        MaldivesUnityController.Instance.SendPacket("ArcadeMatch/RequestArcadeReward", json,
        delegate (MaldivesResult req_result, JsonData req, JsonData ack)
        {
            SetWait(false);
            MaldivesMailPost.Instance.Invalidate();
            if (req_result.isSuccess)
            {
                if (ack.ContainsKey("USER_DATA"))
                {
                    MonoSingleton<PCDataManager>.instance.RefreshProfile(ack["USER_DATA"], true);
                }
                showButton = false;
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(req_result, delegate
                {
                });
            }
        });
    }

    /// <summary>
    /// Registers this popup as the key with UIWaitResponse, so Add and Remove must be paired for
    /// the same instance. Both calls are skipped when the wait UI is not available.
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
}
