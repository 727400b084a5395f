/*
 * Draws one mail row in a recycling scroll list and handles its buttons. CreateMailItem must run
 * first: it stores the mail, the read callback and the scroll view, then fills in the remaining
 * time, sender name and text, sender image, reward and ad toggle. A sender image starting with
 * "http" is downloaded into a texture, and the download is put off while the list is still
 * coasting. Any other value is used as a sprite name. Receiving checks stamina and inventory
 * limits first. "W" rewards go to a selection popup, and anything else asks the server to read the
 * mail. After a successful read the rewards are shown and the read callback runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MaldivesUnity;
using MaldivesUnity.Util;
using Marlboro;
using Marlboro.Mail;
using Marlboro.Rewards;
using Marlboro.StringTable;
using DG.Tweening;
using Marlboro.Xml;
using Champion.Advertisement;
using Champion.UI;

public class UIMailListItem : MonoBehaviour
{
    [SerializeField]
    private UITexture _giftTexture;
    [SerializeField]
    private UILabelHelper labelReward;

    [SerializeField]
    private string defaultSenderSpriteName;
    /// <summary>
    /// 보내는 사람 이모티콘
    /// </summary>
    [SerializeField]
    private UISprite senderIcon;

    [SerializeField]
    private UITexture senderTexture;

    [SerializeField]
    private UILabelHelper senderName;

    [SerializeField]
    private UILabelHelper mailContents;

    [SerializeField]
    private UILabelHelper labelRemainTime;

    [SerializeField]
    private UIToggle toggleAd;

    [SerializeField]
    private Champion.UI.Advertisement.UIAdButton buttonAd;


    /// <summary>
    /// Runs after a successful read or delete. It is also handed to the glove selection popup.
    /// </summary>
    private UIPopupActivity.OnClickAction onRead;
    private UIRecyclingScrollView _targetScrollView;
    /// <summary>
    /// Handle of a waiting DelayThumbnail run, or null when none is waiting.
    /// </summary>
    private Coroutine _delayThumbnail;

    public MailData Mail
    {
        get;
        private set;
    }

    private string cachedThumbnailUrl = string.Empty;

    private bool showSenderSprite
    {
        get
        {
            return senderIcon != null ? senderIcon.gameObject.activeInHierarchy : false;
        }
        set
        {
            if (senderIcon != null)
            {
                senderIcon.gameObject.SetActive(value);
            }
        }
    }

    private bool showSenderTexture
    {
        get
        {
            return senderTexture != null ? senderTexture.gameObject.activeInHierarchy : false;
        }
        // Hiding the texture also cancels any download, or delayed download, still pending for
        // this item.
        set
        {
            if (value == false)
            {
                StopCoroutine("DownloadUITexture");

                if (_delayThumbnail != null)
                {
                    StopCoroutine("DelayThumbnail");
                    _delayThumbnail = null;
                }
            }

            if (senderTexture != null)
            {
                senderTexture.gameObject.SetActive(value);
            }
        }
    }

    public void CreateMailItem(MailData mailData, UIRecyclingScrollView scrollView, UIPopupActivity.OnClickAction onReadMail)
    {
        Mail = mailData;
        onRead = onReadMail;
        _targetScrollView = scrollView;

        UpdateRemainTime();
        UpdateSenderInfo();
        UpdateSenderImage();
        UpdateReward();
        UpdateAd();
    }

    private IEnumerator DelayThumbnail()
    {
        // Waits while the list coasts, then another 0.25 seconds, so rows that fly past do not
        // start downloads.
        while( _targetScrollView != null && _targetScrollView.isMomentum )
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.25f);

        // Reads the URL when the wait ends, so a row reused for another mail fetches that mail's
        // image.
        senderTexture.DownloadTextureEncrypt( this, Mail.SenderProfileImgUrl );
    }

    private void UpdateRemainTime()
    {
        if (labelRemainTime != null)
        {
            // Time left until expiry in UTC. It becomes negative once the mail has expired.
            TimeSpan remainTime = Mail.ExpireDate - CommonUtil.UTCNow;
            labelRemainTime.DoRefresh(remainTime.ToString(1));
        }
    }

    private void UpdateSenderInfo()
    {
        MailSubTypeData subTypeData = MailTable.Instance.Get(Mail.MailSubType);

        if (senderName != null)
        {
            string senderNameText = Mail.SenderName;
            // Uses the table's sender name only when the mail carries none and its subtype is
            // found.
            if (string.IsNullOrEmpty(senderNameText) && subTypeData != null)
            {
                senderNameText = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(subTypeData.senderNameId);
            }

            senderName.DoRefresh(senderNameText);
        }
        if (mailContents != null)
        {
            string mailContentText = Mail.MailContent;
            if (string.IsNullOrEmpty(mailContentText) && subTypeData != null)
            {
                mailContentText = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(subTypeData.contentsId);
            }

            // A label with no string id takes the raw text. A label with one gets the text through
            // DoRefresh.
            if (string.IsNullOrEmpty(mailContents.StringId))
            {
                mailContents.Text = mailContentText;
            }
            else
            {
                mailContents.DoRefresh(mailContentText);
            }
        }
    }

    private void UpdateReward()
    {
        if (_giftTexture != null)
        {
            _giftTexture.Set(Mail.MailReward);
        }

        if (labelReward != null)
        {
            string rewardDesc = string.Empty;
            if (Mail.MailReward != null)
            {
                rewardDesc = Mail.MailReward.GetDesc();
            }

            if (string.IsNullOrEmpty(labelReward.StringId))
            {
                labelReward.Text = rewardDesc;
            }
            else
            {
                labelReward.DoRefresh(rewardDesc);
            }
        }
    }

    private void UpdateSenderImage()
    {
        string senderImgUrl = Mail.SenderProfileImgUrl;

        // Fallback order: the mail's URL, then the subtype's senderIcon, then the default sprite
        // name.
        if (string.IsNullOrEmpty(senderImgUrl))
        {
            MailSubTypeData subTypeData = MailTable.Instance.Get(Mail.MailSubType);
            if (subTypeData != null && string.IsNullOrEmpty(subTypeData.senderIcon) == false)
            {
                senderImgUrl = subTypeData.senderIcon;
            }
            else
            {
                senderImgUrl = defaultSenderSpriteName;
            }
        }

        // A value starting with "http" (including https) selects the texture. Any other value,
        // such as a sprite name, selects the sprite.
        bool isContainsHttp = senderImgUrl.StartsWith("http");
        showSenderSprite = !isContainsHttp;
        showSenderTexture = isContainsHttp;

        if (isContainsHttp)
        {
            if (senderTexture != null)
            {
                // A reused row first stops its earlier download and clears the old texture before
                // loading the new one.
                StopCoroutine("DownloadUITexture");

                if (_delayThumbnail != null)
                {
                    StopCoroutine("DelayThumbnail");
                    _delayThumbnail = null;
                }

                senderTexture.mainTexture = null;

                // Downloads at once when the list is not coasting. Otherwise it defers to
                // DelayThumbnail.
                if (_targetScrollView.isMomentum == false)
                {
                    senderTexture.DownloadTextureEncrypt(this, senderImgUrl);
                }
                else
                {
                    _delayThumbnail = StartCoroutine("DelayThumbnail");
                }

                cachedThumbnailUrl = senderImgUrl;
            }
        }
        else
        {
            if (senderIcon != null)
            {
                senderIcon.spriteName = senderImgUrl;
            }
        }
    }

    private void UpdateAd()
    {
        if (toggleAd != null)
        {
            toggleAd.value = Mail.IsAdvertisement;

            // Each time an ad mail is bound, an ad-show action is logged and "Mail" is set as the
            // current ad name.
            if (Mail.IsAdvertisement)
            {
                LogManager.instance.UserAction( LogBase.ActionName.ADMOB_FUNCTION_SHOW, new string[]{ "Mail" } );
                AdManager.instance.curAdName = "Mail";
            }
        }
    }

    private void Awake()
    {
        if (buttonAd != null)
        {
            // The ad button runs the same receive checks before it offers an ad.
            buttonAd.validator = ValidateReceive;
        }
    }

    public void OnReceivePresent()
    {
        // Stops when any receive check fails.
        if (!ValidateReceive(RequestReadMailNoAd))
            return;

        // "W" rewards open GloveSelectPopup with the mail and the read callback instead of reading
        // directly.
        if (Mail.RewardItemType == "W")
        {
            Intent it = new Intent();
            it["MAIL_DATA"] = Mail;
            it["MAIL_ON_READ"] = onRead;
            UIPopupManager.instance.ShowPopup(new PopupInfo("GloveSelectPopup", it));
            return;
        }

        RequestReadMailNoAd();
    }
    
    public void OnDeleteClick()
    {
        // On success, invalidates the mail post data and then calls onRead. On failure, shows the
        // server request error popup.
        MailService.DeleteMail(Mail, (result) =>
            {
                if (result.isSuccess)
                {
                    MaldivesMailPost.Instance.Invalidate();
                    if (onRead != null)
                    {
                        onRead();
                    }
                }
                else
                {
                    UIPopupShortcut.CreateServerRequestFailed(result);
                }
            }
        );
    }

    private bool ValidateReceive()
    {
        return ValidateReceive(null);
    }

    private bool ValidateReceive(Action callback)
    {
        // 체력
        if( Mail.RewardItemType == "A" && MonoSingleton<PCDataManager>.instance.isFullStamina && MonoSingleton<PCDataManager>.instance.isStaminaLimited == true )
        {
            // Stamina rewards are refused only when stamina is both full and limited.
            UIPopupShortcut.OnFullStamina();
            return false;
        }

        // 가방
        if (Mail.RewardItemType == "P" 
            && !UIPopupShortcut.CheckGearInventory(1)) // 1개 체크만 하면 된다
            return false;

        // "I" items need one free gear slot only when they are weapons. "E" boxes need as many
        // free slots as the box's InventoyCheckValue.
        if (Mail.RewardItemType == "I")
        {
            Marlboro.GameItem.GameItemData itemData = Marlboro.GameItem.GameItemTable.Instance.GetItemData(Mail.RewardItemID);
            if (itemData.category == Marlboro.GameItem.GameItemCategory.WEAPON)
            {
                if (!UIPopupShortcut.CheckGearInventory(1)) // 1개 체크만 하면 된다
                    return false;
            }
        }
        else if (Mail.RewardItemType == "E")
        {
            var data = Marlboro.Box.BoxTable.Instance.GetBoxData(Mail.RewardItemID);

            if (!UIPopupShortcut.CheckGearInventory(data.InventoyCheckValue))
            {
                return false;
            }
        }

        return true; // 검사를 통과했음
    }
    
    private void RequestReadMailNoAd()
    {
        RequestReadMail(false);
    }

    /// <summary>
    /// The flag tells the server whether the read came through an ad. OnAdReward passes true, and
    /// the other paths pass false.
    /// </summary>
    private void RequestReadMail(bool ad)
    {
        MaldivesBase<MaldivesMailPost>.Instance.ReadMail(Mail, ad, (result, data) =>
        {
            if (result.isSuccess)
            {
                OnReadMailSuccess(data.mail, data.rewards);
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }
        });
    }

    private void OnReadMailSuccess(MailData mail, List<Marlboro.Rewards.GameItemReward> rewards)
    {
        try
        {
            // A missing mail is logged as an exception, but the finally block still runs onRead.
            if (mail == null)
            {
                throw new System.Exception("쪽지 정보가 없습니다.");
            }

            if(rewards != null && rewards.Count > 0)
            {
                // Box rewards ("E") open the box-opening popup, and other types show a reward
                // toast. Nothing is shown when the reward list is null or empty.
                if(mail.MailReward.TYPE == "E")
                {
                    UIPopupUtil.ShowBoxOpenPopup(mail.RewardItemID, rewards);
                }
                else
                {
                    ToastCommonRewardIcon toast = ToastCommonRewardIcon.Create(rewards);
                    toast.ShowCommonRewardIcon();
                }
            }

            // Runs whenever the mail is present, whether or not any rewards came back.
            MonoSingleton<GameItemManager>.instance.RefreshTimeLimitedStack();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        finally
        {
            if (onRead != null)
            {
                onRead();
            }
        }
    }

    public void OnAdReward()
    {
        RequestReadMail(true);
    }
}
