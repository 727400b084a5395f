/*
 * Runs the clan chat panel. OnEnter loads the player's thumbnail, resets the input label, stamps
 * the last-check time, hides the parent's new-chat mark and requests the chat list. Each list that
 * arrives is sorted oldest first and feeds a recycling scroll view, which calls OnScrolling to
 * fill visible rows from _listClanChat by index. Sending rejects square brackets, masks banned
 * words and replaces the list with the one returned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Marlboro.Clan;
using Marlboro.Xml;
using Marlboro.StringTable;
using MaldivesUnity.Util;

public class UIClanChatting : MonoBehaviour
{
    [SerializeField] protected UITexture _socialTexture;
    [SerializeField] UIClanMainPanel _parent;
    [SerializeField] UIRecyclingScrollView _scrollView;

    List<ClanChatInfo> _listClanChat;
    [SerializeField] UILabel _labelMyChat;
    [SerializeField] UIInput _inputMyChat;

    public void OnEnter()
    {
        gameObject.SetActive(true);
        // Only a failed download is handled here, by falling back to the default thumbnail.
        _socialTexture.DownloadTextureEncrypt(this, PCDataManager.instance.ThumbnailUrl, (result, texture) =>
        {
            if (result.isSuccess == false)
            {
                _socialTexture.mainTexture = Constants.instance.defaultThumbnail;
                return;
            }
        });

        RefreshChat();
        DateTime submitTime = CommonUtil.UTCNow;
        // The same key is written on exit, so both entering and leaving count as having seen the
        // chat.
        CommonUtil.SetDateTime("CLAN_CHAT_LASTCHECK_TIME", submitTime);
        _parent._chanChatNewMark.SetActive(false);

        MonoSingleton<ClanManager>.instance.RequestGetClanChatList(((result, chatList) =>
        {
            InitChatList(chatList);
        }));
    }

    /// <summary>
    /// Unlike InitChatList, this scrolls to the last entry only when the view was already at the
    /// end before the rebuild.
    /// </summary>
    public void RefreshChatList(List<ClanChatInfo> chatList)
    {
        _listClanChat = chatList;
        if (_listClanChat != null && _listClanChat.Count > 0)
        {
            _listClanChat.Sort(CompareFunc);
            bool isScrollToBottom = _scrollView.IsAtEnd();
            _scrollView.Initialization(_listClanChat.Count, OnScrolling);

            if (isScrollToBottom)
            {
                _scrollView.AutoScroll(_listClanChat.Count, 50f);
            }
        }
    }

    void InitChatList(List<ClanChatInfo> chatList)
    {
        _listClanChat = chatList;
        if (_listClanChat != null && _listClanChat.Count > 0)
        {
            _listClanChat.Sort(CompareFunc);
            _scrollView.Initialization(_listClanChat.Count, OnScrolling);

            // Fewer than four messages are shown from the top; longer lists open at the newest
            // entry.
            if (_listClanChat.Count < 4)
            {
                _scrollView.ResetFirstPosition();
            }
            else
            {
                _scrollView.MoveTo(_listClanChat.Count);
            }
        }
    }

    /// <summary>
    /// Orders by SubmitDateTime ascending. The same reference, a null on either side, or equal
    /// times all compare as 0.
    /// </summary>
    public int CompareFunc(ClanChatInfo a, ClanChatInfo b)
    {
        if (a != b && a != null && b != null)
        {
            if (a.SubmitDateTime < b.SubmitDateTime)
            {
                return -1;
            }
            else if (a.SubmitDateTime > b.SubmitDateTime)
            {
                return 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Index is the data position the recycled row now shows. Rows without a UIClanChatListItem are
    /// left as they are.
    /// </summary>
    void OnScrolling(UIRecyclingListItem item, int index)
    {
        UIClanChatListItem clanChatListItem = item.GetComponent<UIClanChatListItem>();
        if (clanChatListItem == null)
        {
            return;
        }

        var chatInfo = _listClanChat[index];
        clanChatListItem.SetChatInfo(chatInfo);
    }

    #region UIInput
    public void OnInputSelect()
    {
        if (_inputMyChat == null)
        {
            return;
        }
        _inputMyChat.value = string.Empty;
        _inputMyChat.isSelected = true;
    }
    
    public void OnChatInputDeselect()
    {
        RefreshChat();
    }
    
    /// <summary>
    /// Puts the localized chat-available prompt back in the label; used on enter and when the field
    /// loses focus.
    /// </summary>
    public void RefreshChat()
    {
        if (_labelMyChat == null)
        {
            return;
        }
        _labelMyChat.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance
            .GetItem("Popup_ChatMessage_Chatavailable");
    }

    public void OnInputChat()
    {
        _labelMyChat.text = _inputMyChat.value;
    }

    public void OnChattingSubmit()
    {
        if (_labelMyChat == null)
        {
            return;
        }
        var inputMessage = _inputMyChat.value;
        if (string.IsNullOrEmpty(inputMessage))
        {
            return;
        }

        // A message with either bracket is refused with a guide popup and is not sent.
        if (inputMessage.Contains("[") || inputMessage.Contains("]"))
        {
            string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_MessageEditBigBracketsGuide_Title");
            string desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_MessageEditBigBracketsGuide_Desc");
            UIPopupUtil.ShowCommonPopup(title, desc);
            return;
        }

        // The banned-word table is loaded on first use. The check then runs in the load callback,
        // so sending waits for the load.
        if (BaseTable<string, string, BannedWordContainer, BannedWordTable>.Items.Count == 0)
        {
            MonoSingleton<ContainerLoader>.instance.Load(BaseTable<string, string, BannedWordContainer, BannedWordTable>.Instance, () =>
            {
                CheckBannedWords(inputMessage);
            });
        }
        else
        {
            CheckBannedWords(inputMessage);
        }
    }

    private void CheckBannedWords(string message)
    {
        // The table's Replace is given '*' as the mask character, and only its result is sent.
        string replacedMessage = BaseTable<string, string, BannedWordContainer, BannedWordTable>.Instance.Replace(message, '*');
        RequestChatting(replacedMessage);
    }

    private void RequestChatting(string message)
    {
        MonoSingleton<ClanManager>.instance.RequestSendClanChat(message, (result, chatList) =>
        {
            // The reply may arrive after the panel was closed; in that case the input and list are
            // left untouched.
            if (gameObject.activeSelf == false)
            {
                return;
            }
            _inputMyChat.RemoveFocus();
            InitChatList(chatList);
        });
    }
    #endregion

    /// <summary>
    /// Repeats the stamp and mark reset made in OnEnter before hiding the panel.
    /// </summary>
    public void OnExit()
    {
        // 체킹을 한 시간을 기록함
        DateTime submitTime = CommonUtil.UTCNow;
        CommonUtil.SetDateTime("CLAN_CHAT_LASTCHECK_TIME", submitTime);
        _parent._chanChatNewMark.SetActive(false);
        
        gameObject.SetActive(false);
    }
}
