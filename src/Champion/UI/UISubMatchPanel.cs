using Marlboro;
using Marlboro.StringTable;
using Marlboro.Xml;
using UnityEngine;

namespace Champion.UI
{
	/// <summary>
	/// 서브매치 메인 패널
	/// 그룹매치, 다이렉트 매치, 기록보기 버튼만 존재함으로
	/// 패널 하나당 해당 모드의 메인 게임모드의 상위 상태로 만들어줘야 함
	/// </summary>
	public class UISubMatchPanel : UIPanelActivity, IResponse
    {
		/// <summary>
		/// 언랭크 매치의 그룹매치에 해당하는 것 ID : GroupMatchSelectMode
		/// </summary>
		[SerializeField]
		private UICustomButton buttonGroupMatch;

		/// <summary>
		/// 언랭커 매치가 잠겨있을시 버튼에 출력할 스트링 아이디, 에디터에서 지정해줄 것
		/// </summary>
		[SerializeField]
		private string stringIdGroupMatchLocked;

		/// <summary>
		/// 언랭커 매치가 불가능할시 버튼에 출력할 스트링 아이디, 에디터에서 지정해줄 것
		/// </summary>
		[SerializeField]
		private string stringIdGroupMatchUnavailable;

		public override void OnEnter()
		{
			base.OnEnter();
			GroupMatchSelectMode gms = GameManager.instance.GetGameMode<GroupMatchSelectMode>("GroupMatchSelect");
			if (gms != null)
			{
				gms.ResetSelection();
			}
			UpdateGroupMatchButtonState();
		}

		private void UpdateGroupMatchButtonState()
		{
			if (buttonGroupMatch == null)
			{
				return;
			}

			if (GroupMatchManager.instance.Unlocked == false)
			{
				buttonGroupMatch.SetDisableStringID(stringIdGroupMatchLocked);
				return;
			}

			buttonGroupMatch.isEnabled = GroupMatchManager.instance.Active;
			UIWaitResponse.instance.Add(this, false);
			GroupMatchManager.instance.RequestMatchInfo((bool success) =>
			{
				if (success)
				{
					buttonGroupMatch.isEnabled = true;
				}
				else
				{
					string text = StringTable.Instance.GetItem(stringIdGroupMatchUnavailable);
					buttonGroupMatch.SetDisable(text);
				}

				UIWaitResponse.instance.Remove(this);
			});
		}

		public void OnClickRecord()
		{
			GameManager.instance.Goto("DefenseRecordMode");
		}
    }
}
