/*
 * Drives the win-reward box: a 0–10 point bar plus one of three state views, chosen from the
 * points and the current stamina. Refresh and server responses feed SetWinningRewardUI, which sets
 * the points, then the box image, then the visible state. With no stamina, a countdown to the next
 * charge sends a time-box info request, and its reply calls Refresh again. At 10 points, a click
 * opens the box on the server and resets the bar.
 */
using System;
using System.Collections.Generic;
using MaldivesUnity.Util;
using UnityEngine;
using Marlboro.Rewards;
using Marlboro.Box;
using Marlboro;
using Marlboro.UserData;

using Champion.Game;
using Champion.UI;

public class UIWinningReward : MonoBehaviour
{
    [SerializeField]
    private UIRemainTime remainTime;

    private int _activePoint;
    private int activePointMax;

    [SerializeField]
    private UILabelHelper labelRewardPoint;

    private int _rewardPoint;

    [SerializeField]
    private UISlider sliderRewardPoint;

    /// <summary>
    /// Points needed to open the box; rewardPoint is clamped to 0 through this value, so a server
    /// value of 13 shows as 10.
    /// </summary>
    public static readonly int REWARD_POINT_MAX = 10;

    /// <summary>
    /// The enum values index listState and listBoxTexture, so both lists must be ordered Wait,
    /// Normal, Open.
    /// </summary>
    public enum WinningRewardState
    {
        Wait,    // 스태미나가 없는 상태
        Normal,  // 10점이 모이지 않은 상태
        Open     // 10점이 모여 승리 보상을 받을 수 있는 상태
    }

    private WinningRewardState state = WinningRewardState.Normal;

    [SerializeField]
    List<GameObject> listState = new List<GameObject>();

    [SerializeField]
    List<UITexture> listBoxTexture = new List<UITexture>();

    public int activePoint
    {
        get { return _activePoint; }
        set { _activePoint = value; }
    }

    public int rewardPoint
    {
        get { return _rewardPoint; }
        set { _rewardPoint = Mathf.Clamp(value, 0, REWARD_POINT_MAX); }
    }

    public bool isActive
    {
        get { return _activePoint > 0; }
    }

    public void Refresh(PlayerTimeBox timeBox)
    {
        if (timeBox == null)
        {
            return;
        }

        SetActivePoint((int)PCDataManager.Instance.CurrentStamina, (int)PCDataManager.Instance.MaxChargeStamina);
        SetWinningRewardUI(timeBox.winningbox_point);
    }

    public void Reset()
    {
        SetWinningRewardUI(0);
    }

    /// <summary>
    /// 승리보상 관련 기능 초기화
    /// </summary>
    public void SetWinningRewardUI(int point)
    {
        SetPoint(point);

        BoxData boxData = TimeBox.GetWinningBoxData();
        if (boxData == null)
            return;

        // Points take priority: a full bar opens the box even with no stamina; below that, zero
        // stamina means Wait.
        if (rewardPoint >= REWARD_POINT_MAX)
        {
            SetBoxImageUI(boxData.BoxImage, WinningRewardState.Open);
            ChangeState(WinningRewardState.Open);
        }
        else if (isActive == false)
        {
            SetBoxImageUI(boxData.BoxImage, WinningRewardState.Wait);
            ChangeState(WinningRewardState.Wait);
        }
        else if (isActive == true)
        {
            SetBoxImageUI(boxData.BoxImage, WinningRewardState.Normal);
            ChangeState(WinningRewardState.Normal);
        }
    }

    /// <summary>
    /// 포인트를 셋팅한다.
    /// </summary>
    private void SetPoint(int point)
    {
        if (labelRewardPoint == null || sliderRewardPoint == null)
        {
            return;
        }

        // The check uses the state from before this call, so while in Wait the points, label,
        // slider and notification stay as they were.
        if (state != WinningRewardState.Wait)
        {
            rewardPoint = point;

            //라벨에 포인트 셋팅
            labelRewardPoint.DoRefresh(rewardPoint, REWARD_POINT_MAX);

            //슬라이더 퍼센트 워딩
            float value = Mathf.Clamp01(rewardPoint / (float)REWARD_POINT_MAX);
            // For example, 7 points gives 0.7; the float cast keeps the integer division from
            // rounding down to 0.
            sliderRewardPoint.value = value;

            NotificationExtension.SetWinningReward(rewardPoint);
        }
    }

    #region BoxImage가 바뀌는 메소드
    // 승전보상 이미지를 셋팅합니다.
    private void SetBoxImageUI(string boxImage, WinningRewardState state)
    {
        if (listBoxTexture.Count == 0)
        {
            return;
        }

        int idx = (int)state;
        // Each state has its own texture slot, and only the slot for the given state receives the
        // box image.
        listBoxTexture[idx].SetTexture(boxImage);
    }

    #endregion
    /// <summary>
    /// 스태미나 정보 초기화
    /// </summary>
    private void SetActivePoint(int currentPoint, int maxPoint)
    {
        activePointMax = maxPoint;
        activePoint = currentPoint;
    }

    #region UI State 변경
    /// <summary>
    /// 상태에 따라 UI 대기, 일반, 오픈으로 나눈다.
    /// </summary>
    private void ChangeState(WinningRewardState newState)
    {
        if (listState.Count == 0)
        {
            return;
        }

        // Hides the previous state's view before showing the new one, so the old view does not
        // stay visible.
        listState[(int)state].SetActive(false);
        state = newState;
        listState[(int)newState].SetActive(true);

        if (state == WinningRewardState.Wait)
        {
            // The countdown ends when the next stamina charge is due, ChargeRemain from now.
            DateTime remain = CommonUtil.UTCNow + PCDataManager.Instance.ChargeRemain;
            remainTime.Set(remain);
            // Removing before adding keeps a single subscription when Wait is entered repeatedly.
            remainTime.Finished -= OnWaitTimeExpired;
            remainTime.Finished += OnWaitTimeExpired;
        }
        else
        {
            remainTime.Finished -= OnWaitTimeExpired;
        }
    }

    /// <summary>
    /// TimeBoxInfo 요청
    /// </summary>
    private void OnWaitTimeExpired()
    {
        // The handler removes itself, so each countdown end sends one request.
        TimeBoxService.RequestTimeBoxInfo(OnResultTimeBoxInfo);
        remainTime.Finished -= OnWaitTimeExpired;
    }
    #endregion

    /// <summary>
    /// 승리 보상 박스 클릭
    /// </summary>
    public void OnClick()
    {
        // Clicks do nothing until the bar is full.
        if (state != WinningRewardState.Open)
            return;

        BoxData boxData = TimeBox.GetWinningBoxData();
        // The open request is handed to the inventory check as its callback rather than sent
        // directly.
        ResourceShortage.CheckInventory(boxData.InventoyCheckValue,
            () =>
            {
                //승리 보상 박스 클릭 패킷 요청
                TimeBoxService.RequestWinningBoxOpen(OnWinningBoxResult);
            });       
    }

    /// <summary>
    /// 오픈해서 약탈한 결과
    /// </summary>
    public void OnWinningBoxResult(MaldivesUnity.MaldivesResult result, PlayerTimeBox timeBox, Intent it = null)
    {
        if (result.isSuccess)
        {
            if (it != null)
            {
                // The box id and reward list come from the intent under these keys and feed the
                // box-open popup.
                int boxId = (int)it["BOX_ID"];
                List<GameItemReward> itemList = it["REWARD_LIST"] as List<GameItemReward>;

                //(옵션은 팝업으로 띄워주자)
                UIPopupUtil.ShowBoxOpenPopup(boxId, itemList);
            }
            
            // After opening, stamina is read again and the bar resets to 0, which then picks Wait
            // or Normal from that stamina.
            SetActivePoint((int)PCDataManager.Instance.CurrentStamina, (int)PCDataManager.Instance.MaxChargeStamina);
            Reset();
        }
        else
        {
            UIPopupShortcut.CreateServerRequestFailed(result);
        }
    }

    /// <summary>
    /// 스태미나 정보 요청 응답에 대한 처리 (버튼)
    /// </summary>
    public void OnResultTimeBoxInfo(MaldivesUnity.MaldivesResult result, PlayerTimeBox timeBox)
    {
        if (result.isSuccess)
        {
            Refresh(timeBox);
        }
        else
        {
            UIPopupShortcut.CreateServerRequestFailed(result);
        }
    }
}
