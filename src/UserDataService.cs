/*
 * Wraps user-data and profile server requests in callback-style static methods. Most requests that
 * change the player's own data go through RequestProfileAction, which refreshes the cached profile
 * in PCDataManager from a successful reply before calling back. Lookups of other members instead
 * parse their result from the reply and pass it to the callback. Every callback is optional and
 * runs after success or failure alike.
 */
using MaldivesUnity.LitJson;
using MaldivesUnity;
using Marlboro.UserData;

public class UserDataService
{
    /// <summary>
    /// Callback type for requests that report only success or failure.
    /// </summary>
    public delegate void OnActionResult(MaldivesResult result);
    public delegate void GamePlayDataAction(MaldivesResult result, GamePlayData data);
    public delegate void UserProfileAction(MaldivesResult result, UserProfileData profile);
    public delegate void OnProfileAction(MaldivesResult result, ProfileData profile);
    public delegate void OnUpdateFacebookImgUrlResult(MaldivesResult result);

    /// <summary>
    /// The refresh happens before the callback, so a callback that reads PCDataManager sees the
    /// updated profile. On failure the cached profile is left as is, and the callback still gets
    /// the failed result.
    /// </summary>
    static void RequestProfileAction(string url, JsonData input, OnActionResult result)
    {
        MaldivesUnityController.Instance.SendPacket(url, input, (action_result, req, ack) =>
        {
            if (action_result.isSuccess == true)
            {
                PCDataManager.instance.RefreshProfile(ack, true);
            }
            if (result != null)
            {
                result(action_result);
            }
        });
    }

    /// <summary>
    /// Sends an empty input; the reply goes through the same profile refresh as the change
    /// requests.
    /// </summary>
    public static void RequestDownloadUserData(OnActionResult result)
    {
        JsonData input = new JsonData();
        RequestProfileAction("UserData/DownloadUserData", input, result);
    }

    public static void RequestChangeUserName(string userName, OnActionResult result)
    {
        JsonData input = new JsonData();
        input["USER_NAME"] = userName;
        RequestProfileAction("UserData/ChangeUserName", input, result);
    }
    public static void RequestChangeGameFriendGiftAllow(bool allow, OnActionResult result)
    {
        JsonData input = new JsonData();
        input["GAME_FRIEND_GIFT_ALLOW"] = allow;
        RequestProfileAction("UserData/ChangeGameFriendGiftAllow", input, result);
    }
    /// <summary>
    /// Unlike the change requests, the reply is not applied to the cached profile; only the result
    /// is passed on.
    /// </summary>
    public static void RequestOpenReview(OnActionResult result)
    {
        JsonData input = new JsonData();
        MaldivesUnityController.Instance.SendPacket("UserData/OpenReview", input, (review_result, req, ack) =>
        {
            if (result != null)
            {
                result(review_result);
            }
        });
    }
    public static void RequestChangeTimeZone(int timezone, OnActionResult result)
    {
        JsonData input = new JsonData();
        input["TIMEZONE"] = timezone;
        RequestProfileAction("UserData/ChangeTimezone", input, result);
    }
    public static void RequestChangeUserIntro(string introMessage, OnActionResult result)
    {
        JsonData input = new JsonData();
        input["USER_INTRO_MSG"] = introMessage;
        RequestProfileAction("UserData/ChangeUserIntro", input, result);
    }
    
    public static void RequestChangeUserProfileVisible(bool visible, OnActionResult result)
    {
        JsonData input = new JsonData();
        input["VISIBLE_YN"] = visible;
        RequestProfileAction("UserData/ChangeUserProfileVisible", input, result);

    }
    /// <summary>
    /// Data is null whenever the request fails, so callbacks must check the result or the data
    /// before use.
    /// </summary>
    public static void RequestGamePlayData(long memberIdx, GamePlayDataAction callback)
    {
        JsonData input = new JsonData();
        input["TARGET_MEMBER_IDX"] = memberIdx;
        MaldivesUnityController.Instance.SendPacket("UserData/PlayedUserData", input, (result, req, ack) =>
        {
            GamePlayData data = null;
            if (result.isSuccess == true)
            {
                data = ack.ToObject<GamePlayData>("GAME_PLAY_DATA");
            }

            if (callback != null)
            {
                callback(result, data);
            }
        });
    }
    /// <summary>
    /// Reads the profile from the reply's PICKED_NPC_DATA entry; as in RequestGamePlayData, the
    /// callback gets null data on failure.
    /// </summary>
    public static void RequestUserProfileData(long memberIdx, UserProfileAction callback)
    {
        JsonData input = new JsonData();
        input["TARGET_MEMBER_IDX"] = memberIdx;
        MaldivesUnityController.Instance.SendPacket("Profile/RequestProfile", input, (result, req, ack) =>
        {
            UserProfileData data = null;
            if (result.isSuccess == true)
            {
                data = ack.ToObject<UserProfileData>("PICKED_NPC_DATA");
            }

            if (callback != null)
            {
                callback(result, data);
            }
        });
    }
}
