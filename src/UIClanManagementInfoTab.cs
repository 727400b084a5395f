/*
 * Shows and edits the current clan's settings: mark, name, notice, member count, minimum join
 * score and auto-join flag. OnRefresh copies ClanManager.instance.clanInfo into clanInfo, and the
 * edit handlers read that cached copy and replace it when a server reply arrives. A notice edit
 * runs through select, live preview, then either deselect (which restores the saved text) or
 * submit. Submit refuses square brackets, masks banned words (loading that table first if it is
 * empty) and only then sends the request. The join condition follows the same select, preview,
 * deselect and submit pattern, and renaming, mark changes and dissolving go through popups.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Marlboro.GameCustomData;
using Marlboro.Xml;
using Marlboro.Clan;
using Champion.UI;
using StringTable = Marlboro.StringTable;
using LangId = Marlboro.StringTable.LangId;

public class UIClanManagementInfoTab : UITabActivity
{
	// 클랜 마크
	[SerializeField]
	private UITexture _markTexture;
	[SerializeField]
	private UILabelHelper _nameLabel;
	[SerializeField]
	private UILabelHelper _memberCountLabel;
	[SerializeField]
	private UILabel _noticeLabel;
	// 인풋
	[SerializeField]
	private UIInput _inputNotice;
	[SerializeField]
	private UILabel _labelCondition;
	// 숫자 인풋
	[SerializeField]
	private UIInput _inputCondition;
	// 자동 가입 버튼
	[SerializeField]
	private UIToggle _autoJoinToggle;

	/// <summary>
	/// Cached clan data, set by OnRefresh and replaced by the clanInfo returned from option-change
	/// replies. OnRefresh must run before any handler that reads it.
	/// </summary>
	private ClanInfo clanInfo;
	/// <summary>
	/// Response wait item created when a notice or condition change is sent and disposed in the
	/// reply callback; both submits share this one field.
	/// </summary>
	private WaitResponseItem waitSubmitGreeting;
	/// <summary>
	/// Null-safe view of clanInfo.Notice: reads return null and writes are dropped while no clan
	/// data is cached.
	/// </summary>
	private string clanMemo
	{
		get
		{
			if (clanInfo != null)
			{
				return clanInfo.Notice;
			}

			return null;
		}
		set
		{
			if (clanInfo != null)
			{
				clanInfo.Notice = value;
			}
		}
	}
	[SerializeField]
	private UICustomButton _deleteClanBtn;

	public override void OnClose()
	{
	}

	public override void OnEnterPanel()
    {
		// 데이터 정보를 새로고침 합니다.
		OnRefresh();
	}

	/// <summary>
	/// Pulls the latest clan data from ClanManager and redraws every field, enabling the dissolve
	/// button only when MemberCount is exactly 1. clanInfo is dereferenced without a null check, so
	/// ClanManager must already hold clan data.
	/// </summary>
	public override void OnRefresh()
	{
		// 클랜 정보 새로고침
		clanInfo = ClanManager.instance.clanInfo;
		// 클랜 마크
		var url = string.Format("{0}{1}"
			, ClanManager.instance.ClanMarkPath
			, clanInfo.SymbolMarkId
		);
		// The url is ClanMarkPath with SymbolMarkId appended directly and no separator added, so
		// the prefix must already end where the id begins.
		_markTexture.SetTexture(url);
		// 클랜 이름
		_nameLabel.DoRefresh(clanInfo.Name);
		// 간단 설명
		_noticeLabel.text = string.Format(BaseTable<LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance.GetItem("Scene_ClanManagement_ClanNotice")
			, clanInfo.Notice
		);
		// 클랜 멤버 수
		int maxCount = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanMemberMaxCount();
		// Shown as current count against the clan maximum taken from the custom game table, e.g.
		// 12 and 30.
		_memberCountLabel.DoRefresh(clanInfo.MemberCount, maxCount);
		// 클랜 가입 최소 기준 점수
		_inputCondition.text = clanInfo.JoinCondition.ToString();
		// 클랜 자동 가입 버튼
		_autoJoinToggle.Set(clanInfo.AutoJoin);
		// 해체 버튼
		_deleteClanBtn.isEnabled = clanInfo.MemberCount == 1;
	}

	public override void OnLeavePanel()
	{
	}

	// 클랜 이름 변경
	public void OnChangeClanName()
	{
		// Opens the rename popup only if it isn't already showing, passing this tab under the
		// PARENT key.
		string popup = "ClanNameChangePopup";
		if (!UIPopupManager.instance.IsShowPopup(popup))
		{
			Intent intent = new Intent();
			intent.AddIntentData("PARENT", this);
			UIPopupUtil.ShowPopup(popup, intent);
		}
    }

    // 클랜 인사말 변경
    public void OnChangeClanGreeting()
	{
	}

	// 클랜 소개 변경
	public void OnChangeClanNotice()
	{

	}

    // 클랜 종류 변경 왼쪽(일반)
    public void OnLeftType()
	{
	}

	// 클랜 종류 변경 오른쪽(전문)
	public void OnRightType()
	{
	}

	// 클랜 가입 조건 변경 왼쪽(-)
	public void OnLeftCondition()
	{
	}

	// 클랜 가입 조건 변경 오른쪽(+)
	public void OnRightCondition()
	{
	}

	// 클랜 노티스 텍스트 입력 시작
	public void OnInputSelect()
	{
		// Seeds the input with the saved notice before focusing it, so editing starts from the
		// stored text rather than a leftover preview.
		if (_inputNotice == null)
		{
			return;
		}

        _inputNotice.value = clanMemo;
		_inputNotice.isSelected = true;
	}

	// 클랜 노티스 텍스트 입력 완료
	public void OnGreetingSubmit()
	{
		if (_inputNotice == null)
		{
			return;
		}

		string message = _inputNotice.value;
		// Any '[' or ']' stops the submit with a guide popup; no request is sent and no wait item
		// is created.
		if (message.Contains("[") || message.Contains("]") == true)
		{
            string title = BaseTable<LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance.GetItem("Popup_MessageEditBigBracketsGuide_Title");
            string contents = BaseTable<LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance.GetItem("Popup_MessageEditBigBracketsGuide_Desc");
            UIPopupUtil.ShowCommonPopup(title, contents);
            return;
		}

		// The banned-word table may not be loaded yet. When it has no items it is loaded first and
		// the check runs in the load callback; otherwise the check runs at once. Either way the
		// request goes out only after masking.
		waitSubmitGreeting = new WaitResponseItem();
		if (BaseTable<string, string, StringTable.BannedWordContainer, StringTable.BannedWordTable>.Items.Count == 0)
		{
			ContainerLoader.instance.Load(BaseTable<string, string, StringTable.BannedWordContainer, StringTable.BannedWordTable>.Instance
							  , delegate ()
							  {
								  CheckBannedWords(message);
							  });
		}
		else
		{
			CheckBannedWords(message);
		}
	}

	/// <summary>
	/// Replaces banned words with '*' through the banned-word table and sends the masked text, so
	/// the stored notice is the masked one, not what was typed.
	/// </summary>
	private void CheckBannedWords(string message)
	{
		string replacedString = BaseTable<string, string,
			StringTable.BannedWordContainer,
			StringTable.BannedWordTable>.Instance.Replace(message, '*');
		RequestChangeNotice(replacedString);
	}

	/// <summary>
	/// Sends the notice through ClanManager. In the reply, the wait item is disposed in both
	/// branches. The memo, input focus and label are updated only if this tab's GameObject is still
	/// active; if the tab was hidden meanwhile, the local memo keeps its old text.
	/// </summary>
	private void RequestChangeNotice(string message)
	{
		ClanManager.instance.UpdateClanNotice(message,
			delegate ()
			{
				if (!gameObject.activeSelf)
				{
					if (waitSubmitGreeting != null)
					{
						waitSubmitGreeting.Dispose();
						waitSubmitGreeting = null;
					}

					return;
				}

                clanMemo = message;
				_inputNotice.RemoveFocus();
				if (waitSubmitGreeting != null)
				{
					waitSubmitGreeting.Dispose();
					waitSubmitGreeting = null;
				}

				RefreshNoticeText();
			});
	}

	/// <summary>
	/// Formats the stored memo into the localized notice template. It is used after a successful
	/// submit and on deselect to discard the unsent preview.
	/// </summary>
	private void RefreshNoticeText()
	{
		if (_noticeLabel == null)
		{
			return;
		}

		_noticeLabel.text = string.Format(BaseTable<LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance.GetItem("Scene_ClanManagement_ClanNotice")
			, clanMemo
		);
	}

	private void RefreshConditionText()
	{
		_labelCondition.text = clanInfo.JoinCondition.ToString();
	}

	public void OnNoticeInputDeselect()
	{
		// 변경전 텍스트로 변경
		RefreshNoticeText();
	}

	/// <summary>
	/// Mirrors the raw input into the notice label as a live preview, without the template; nothing
	/// is sent until OnGreetingSubmit.
	/// </summary>
	public void OnInputNotice()
	{
		// 입력된 텍스트로 노티스 텍스트 변경
		_noticeLabel.text = _inputNotice.value;
	}

	/// <summary>
	/// Sends only when the toggle differs from the cached AutoJoin, so a toggle that matches the
	/// stored value sends nothing. The cached JoinCondition is passed unchanged so only the
	/// auto-join flag changes, and the reply's clanInfo replaces the cache.
	/// </summary>
	public void OnAutoJoinToggle()
	{
		// 변경 값이 없으면 무시한다.
		if (_autoJoinToggle.value == clanInfo.AutoJoin)
		{
			return;
		}

		// 자동 가입 상태, 가입 조건 변경
		ClanManager.instance.ChangeClanOption(_autoJoinToggle.value, true, true, clanInfo.JoinCondition, 
		delegate
		(
			MaldivesUnity.MaldivesResult result,
			ClanInfo packet_clanInfo
		)
		{
            clanInfo = packet_clanInfo;
        });
	}

	/// <summary>
	/// Validates the typed condition with CheckNumber. If it parses, the value is sent with the
	/// current auto-join toggle, and the reply updates the label and replaces clanInfo. Otherwise a
	/// number-only toast is shown and nothing is sent.
	/// </summary>
	public void OnConditionSubmit()
	{
		if (_inputCondition == null)
		{
			return;
		}

		string strCondition = _inputCondition.value;
		if (CheckNumber(strCondition))
		{
			waitSubmitGreeting = new WaitResponseItem();
			// 자동 가입 상태, 가입 조건 변경
			ClanManager.instance.ChangeClanOption(_autoJoinToggle.value, true, true, int.Parse(strCondition), delegate
			(
				MaldivesUnity.MaldivesResult result,
				ClanInfo ackClanInfo
			)
			{
				_inputCondition.RemoveFocus();
				if (waitSubmitGreeting != null)
				{
					waitSubmitGreeting.Dispose();
					waitSubmitGreeting = null;
				}

				_labelCondition.text = ackClanInfo.JoinCondition.ToString();
				clanInfo = ackClanInfo;
			});
		}
		else
		{
			string toastString = BaseTable<LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance.GetItem("FeedbackToast_InputPossibleNumber");
			Toast toast = Toast.Create(toastString);
			toast.Show();
		}
	}

	/// <summary>
	/// Uses int.TryParse with default settings: "150" and "-5" pass, while "abc", "" and
	/// "3000000000" (beyond int range) fail. int.Parse follows the same rules, so a string that
	/// passes here parses without throwing in OnConditionSubmit.
	/// </summary>
	public bool CheckNumber(string strNumber)
	{
		int a = 0;
		return int.TryParse(strNumber, out a);
	}

	/// <summary>
	/// Live preview of the typed condition in the label; OnConditionInputDeselect puts back the
	/// cached JoinCondition.
	/// </summary>
	public void OnInputCondition()
	{
		_labelCondition.text = _inputCondition.value;
	}

	public void OnConditionInputDeselect()
	{
		// 변경전 텍스트로 변경
		RefreshConditionText();
	}

	public void OnInputConditionSelect()
	{
		if (_inputCondition == null)
		{
			return;
		}

		// Seeds the input with the cached condition before focusing it, as OnInputSelect does for
		// the notice.
		_inputCondition.value = clanInfo.JoinCondition.ToString();
		_inputCondition.isSelected = true;
	}

	public void OnChangeMarkPopup()
	{
		string popup = "ClanMarkChangePopup";
		if (!UIPopupManager.instance.IsShowPopup(popup))
		{
			Intent intent = new Intent();
			intent.AddIntentData("PARENT", this);
			// OnSuccessChangeMark is passed under SUCCESS; it reruns OnRefresh, so the new mark
			// and every other field are reloaded from ClanManager.
			intent.AddIntentData("SUCCESS", new System.Action(OnSuccessChangeMark));
			UIPopupUtil.ShowPopup(popup, intent);
		}
	}

	public void OnSuccessChangeMark()
	{
		OnRefresh();
	}

    // 클랜 해체
    public void OnClanDelete()
	{
		UIPopupUtil.ShowCommonPopup(BaseTable<LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance.GetItem("Popup_ClanClosuer_Title")
			, BaseTable<LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance.GetItem("Popup_ClanClosuer_Desc")
			, true
			, delegate ()
			{
				// Checked when the confirm button is pressed, against ClanManager's member list.
				// More than one member shows a toast. Otherwise the clan is left through
				// LeaveClanMember, and the callback goes to ClanMainMode without looking at the
				// result.
				if (ClanManager.instance.clanMemberList.Count > 1)
				{
					string toastString = BaseTable<LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance.GetItem("FeedbackToast_ClosuerImpossible");
					Toast toast = Toast.Create(toastString);
					toast.Show();
				}
				else
				{
					ClanManager.instance.LeaveClanMember(ClanManager.instance.clanInfo.ClanIdx,
					delegate
                    (
                        MaldivesUnity.MaldivesResult result
                    )
                    {
						GameManager.instance.Goto("ClanMainMode");
					});
                }
            }
			,
			null
			, BaseTable<LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance.GetItem("Popup_ClanClosuer_Button_ClanClosuer")
			, null);
	}
}
