/*
 * Decides whether the review popup may show, using a stored flag that OnReviewDone turns off.
 */
using Marlboro;
using Marlboro.Xml;
using MaldivesUnity.Util;

public class ReviewController
{

    private const string KEY_NAME = "ReviewPopupEnable";

    private static bool ReviewPopupEnable
    {
        // Reads the stored flag with true as the default.
        get { return CommonUtil.GetBool(KEY_NAME, true); }
        set { CommonUtil.SetBool(KEY_NAME, false); }
    }

    public static void OnReviewDone()
    {
        ReviewPopupEnable = false;
    }

    public static bool CheckShow()
    {
        //리뷰 완료한 상태면 보여주지 않는다.
        if (ReviewPopupEnable == false)
            return false;

        //타임박스가 없거나 빈 슬롯이 있으면 보여주지 않는다.
        if (TimeBoxService.TimeBoxData == null || TimeBoxService.IsExistEmptySlot())
            return false;

        // This is reached only when the review is not done, time box data exists and no time box
        // slot is empty.
        return true;
    }
}
