/*
 * Holds the static Facebook state the game reads: login status, access token data, the cached
 * player profile, invite counters and the list of members already invited. FBGraph's profile
 * callback fills the profile through OnUserData, and the profile getters return null until then.
 * Friend status checks and time-based friend rules are handed on to the social friend service and
 * FriendService. For analytics, an in-app item becomes a parameter map of product id, number,
 * goods type and market type, plus a float price taken from billing or from the cash shop table.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Facebook.Unity;
using Marlboro.StringTable;
using Marlboro.GameCustomData;
using MaldivesUnity.Util;
using MaldivesUnity;
using Marlboro.Friend;
using Marlboro.GameItem;
using Marlboro.Bill;
using Marlboro.Xml;

public static class FBManager
{
	public static bool IsLoggedIn
	{
		// Requires the SDK to be initialized as well as logged in.
		get { return FB.IsInitialized && FB.IsLoggedIn; }
	}

    public static void InitData()
    {
        // Resets only the friend paging flag; the counters and the invite list keep their values.
        IsLimitation = false;
    }

    public class FBProfile
    {
        public string id;
        public string name;
        public string url;
    }

    /// <summary>
    /// Null until OnUserData runs, then replaced as a whole each time.
    /// </summary>
    static FBProfile _userProfile = null;

    public static string GetAuthToken()
    {
        // Returns null when the player is not logged in or the SDK has no current token.
        if (FB.IsLoggedIn == false)
            return null;

        AccessToken current = AccessToken.CurrentAccessToken;
        if (current == null)
            return null;

        return current.TokenString;
    }

    /// <summary>
    /// Uses the same checks as GetAuthToken and returns the token's Facebook user id.
    /// </summary>
    public static string GetPlayerId()
    {
        if (FB.IsLoggedIn == false)
            return null;
        AccessToken current = AccessToken.CurrentAccessToken;
        if (current == null)
            return null;

        return current.UserId;
    }

    public static void OnUserData(string _id, string _name, string _url)
    {
        FBProfile profile = new FBProfile()
        {
            id = _id,
            name = _name,
            url = _url
        };
        // A new object is made on each call, so references obtained earlier from GetUserData keep
        // the old values.
        _userProfile = profile;
    }

    public static FBProfile GetUserData()
    {
        return _userProfile;
    }

    public static string GetUserImageUrl()
    {
        if (_userProfile == null)
        {
            return null;
        }
        return _userProfile.url;
    }

    public static string GetUserName()
    {
        if (_userProfile == null)
        {
            return null;
        }
        return _userProfile.name;
    }

    public static bool IsFacebookFriend(string facebookId)
    {
        return MaldivesBase<MaldivesSocialFriend>.Instance.IsFacebookFriend(facebookId);
    }

    public static bool IsFacebookMark(MaldivesUnity.eFriendType type, string facebookId)
    {
        return MaldivesBase<MaldivesSocialFriend>.Instance.IsFacebookMark(type, facebookId);
    }

    #region 제한 API 사용 제한

    public static int facebookInviteCount
    {
        get; set;
    }

    public static int completeInviteCount
    {
        get; set;
    } 

    /// <summary>
    /// Set by FBGraph.GetFacebookFriends when a page comes back shorter than its limit.
    /// </summary>
    public static bool IsLimitation
    {
        get; set;
    }

    /// <summary>
    /// Member indexes already invited; AddInvite ignores duplicates, so each index appears only
    /// once.
    /// </summary>
    static List<long> _inviteList = new List<long>();

    public static bool FindInvite(long memberIdx)
    {
        return _inviteList.Contains(memberIdx);
    }

    public static void AddInvite(long memberIdx)
    {
        if (_inviteList.Contains(memberIdx) == true)
            return;
        _inviteList.Add(memberIdx);
    }

    // 하루에 보낼 수 있는 횟수를 계산한다.
    public static bool CanTodayInvite()
    {
        // The count must be strictly below the table limit: with a limit of 5, counts 0 to 4 allow
        // an invite and 5 blocks it.
        return facebookInviteCount < BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetTodayInviteLimit();
    }
    #endregion

    #region 기존 FaceBookManager
    // 친구의 마지막 접속 시간을 통한 휴면 상태(No_action)
    public static bool IsRestStateFriend(FriendProfileData friend)
    {
        return FriendService.IsRestStateFriend(friend);
    }

    public static bool CanSendGift(FriendProfileData friend)
    {
        return FriendService.CanSendGift(friend);
    }

    // 마지막 접속시간 가져오기
    public static TimeSpan GetLastLoginTime(FriendProfileData friend)
    {
        return FriendService.GetLastLoginTime(friend);
    }

    public static int Sort(Marlboro.Friend.FriendProfileData dataA, Marlboro.Friend.FriendProfileData dataB)
    {
        // Compares B to A, so the newest last login time sorts first.
        return dataB.LastLoginTime.CompareTo(dataA.LastLoginTime);
    }

    #endregion

    #region 분석 관련

    public static void LogPurchase(InAppItemData inAppItem)
    {
        if (FB.IsLoggedIn == false)
            return;

        if (inAppItem == null)
        {
            return;
        }

        var firebaseData = GetFacebookLogParameters(inAppItem);
    }

    // SDK Level
    public static void LogPurchase(string purchaseProductID, int purchaseProductNO)
    {
        if (FB.IsLoggedIn == false)
            return;

        // Looks up the item by product id and number; unknown products are not logged.
        var inAppItem = BaseTable<KeyValuePair<string, int>, InAppItemData, InAppItemContainer, InAppItemTable>.Instance.GetItemData(purchaseProductID, purchaseProductNO);
        if (inAppItem == null)
            return;

        LogPurchase(inAppItem);
    }

    ///////////////////////////////////////////////////////////////////////////////////////

    public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
    {
        if (FB.IsLoggedIn == false)
            return;
    }

    public static void LogAppEvent(string logEvent, InAppItemData inAppItem)
    {
        if (FB.IsLoggedIn == false)
            return;

        // Builds the parameters and passes their float price on as the value to sum; a null item
        // stops here.
        var parameters = GetFacebookLogParameters(inAppItem);
        if (parameters == null)
            return;

        LogAppEvent(logEvent, (float)parameters["PriceAmount"], parameters);
    }

    static Dictionary<string, object> GetFacebookLogParameters(InAppItemData inAppItem)
    {


        if (inAppItem == null)
        {
            return null;
        }

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        ShopItemData cashItem = null;

        // Billing info is looked up by product id; a product that is not a bill item and whose id
        // parses as an integer is treated as a cash shop item instead.
        BillGoodsInfo billInfo = MaldivesUnity.MaldivesPurchase.Find(inAppItem.productID);

        int cashIndex = 0;
        if (inAppItem.isBill == false && int.TryParse(inAppItem.productID, out cashIndex))
            cashItem = GameItemTable.Instance.GetShopItemData(cashIndex);

        string priceString = string.Empty;
        int priceAmount = 0;

        // Bill items take the display price from billing and the amount from LogPriceKakao, which
        // stays 0 if it does not parse. Cash items use the shop price, so 1500 gives a string with
        // group separators and an amount of 1500. If neither item is found, the price stays 0.
        if (billInfo != null && inAppItem.isBill == true)
        {
            priceString = MaldivesUnity.MaldivesPurchase.GetPrice(billInfo);
            int.TryParse(inAppItem.LogPriceKakao, out priceAmount);
        }
        else if (cashItem != null)
        {
            priceString = cashItem.priceAmount.ToString("n0");
            priceAmount = cashItem.priceAmount;
        }

        parameters["ProductID"] = inAppItem.productID;
        parameters["ProductNo"] = inAppItem.productNo;
        parameters["GoodsType"] = inAppItem.GoodsType.ToString();
        parameters["MarketType"] = inAppItem.MarketType.ToString();
        // Stored as a float so that LogAppEvent can cast it straight back.
        parameters["PriceAmount"] = (float)priceAmount;

        return parameters;
    }

    static string GetParameterStr(Dictionary<string, object> parameters)
    {
        // Joins the pairs as key:value separated by commas, such as ProductNo:3,PriceAmount:1500,
        // and trims the final comma.
        StringBuilder builder = new StringBuilder();
        foreach (KeyValuePair<string, object> pair in parameters)
        {
            builder.Append(pair.Key).Append(":").Append(pair.Value.ToString()).Append(',');
        }

        string result = builder.ToString();
        result = result.TrimEnd(',');

        return result;
    }

    #endregion
}
