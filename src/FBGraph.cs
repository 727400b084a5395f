/*
 * Wraps Facebook Graph and app request calls for the player's own profile, friend lookups and
 * invitations, and passes the results to FBManager and the social friend service. Each call is
 * asynchronous: its callback checks the result, parses the raw JSON with GraphUtil, and then
 * caches or reports it. Friend paging sets FBManager.IsLimitation when a page comes back short.
 * Only Facebook friends that the friend service does not yet know are sent on for lookup.
 */
using Facebook.Unity;
using MaldivesUnity;
using Marlboro.Friend;
using Marlboro.GameCustomData;
using Marlboro.GameItem;
using Marlboro.StringTable;
using Marlboro.Xml;
using System;
using System.Collections.Generic;


public static class FBGraph
{
    #region  기본 유저 프로필

    public static void GetPlayerInfo()
    {
        // Asks for the id, name and a 120 by 120 picture; the callback stores them through
        // FBManager.OnUserData.
        string apiPath = "/me?fields=id,name,picture.width(120).height(120)";
        FB.API(apiPath, HttpMethod.GET, GetPlayerInfoCallback);
    }
    static void GetPlayerInfoCallback(IGraphResult result)
    {
        if (CheckError(result))
            return;
        string facebookID = null;
        string name = null;
        string url = null;

        Dictionary<string, string> profile = GraphUtil.DeserializeJSONProfile(result.RawResult);
        // Returns without storing anything when the profile cannot be parsed.
        if (profile == null)
            return;

        facebookID = profile["id"].ToString();
        name = profile["name"].ToString();
        url = GraphUtil.DeserializePictureURL(result.RawResult);

        FBManager.OnUserData(facebookID, name, url);
    }
    #endregion


    #region 기존 FacebookRequest

    public static void GetFriendInfo()
    {
        // Does nothing when the social friend service is not available or the friend list is
        // empty.
        if (MaldivesBase<MaldivesSocialFriend>.Available == false)
            return;

        List<FriendProfileData> friendList = MaldivesBase<MaldivesSocialFriend>.Instance.GetFriendList(eFriendType.Friend);
        if (friendList == null || friendList.Count == 0)
            return;

        MaldivesBase<MaldivesSocialFriend>.Instance.CheckFacebookMark(friendList);
    }

    public static void CheckFacebookFriend(string facebookId, Action<bool> onCallback = null)
    {
        string query = string.Format("/me/friends/{0}", facebookId);
        // Queries a single friend edge; the callback gets true when the reply parses as a friend
        // list, and is never called when the result is null.
        FB.API(query, HttpMethod.GET, (IGraphResult result) =>
        {
            if (CheckError(result))
                return;

            List<object> myFriends = GraphUtil.DeserializeJSONFriends(result.RawResult);

            if (onCallback != null)
            {
                onCallback(myFriends != null);
            }
        });
    }

    public static void GetFacebookFriends(int _limit, int _offset, Action onCallback = null)
    {
        // Pages through friends using the given limit and offset.
        string query = string.Format("/me/friends?fields=id,name&limit={0}&offset={1}", _limit, _offset);
        FB.API(query, HttpMethod.GET, (IGraphResult result) =>
        {
            if (CheckError(result))
                return;

            List<object> friendList = GraphUtil.DeserializeJSONFriends(result.RawResult);
            if (friendList == null)
                friendList = new List<object>();
            // A page shorter than the limit is the last one; for a limit of 25 with 10 friends
            // returned, IsLimitation becomes true.
            FBManager.IsLimitation = _limit > friendList.Count;
            CacheFacebookFriends(friendList, onCallback);
        });
    }

    public static void SendInviteMessage(Action<bool> callback = null)
    {
        // Reports false at once when the player is not logged in.
        if (FB.IsLoggedIn == false)
        {
            if (callback != null)
                callback(false);
            return;
        }

        // The title shows today's invite limit from the custom data table.
        int totalInvteCnt = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetTodayInviteLimit();
        string title = StringTable.Instance.Format("Popup_Globalfriendmenu_Facebookfriend_API_Title", totalInvteCnt);
        string message = StringTable.Instance.GetItem("Popup_Globalfriendmenu_Facebookfriend_API_Invite");

        // Sends only to friends who do not use the app yet; the callback gets true when the result
        // is non-null.
        FB.AppRequest(
            message: message,
            filters: new string[] { "app_non_users" },
            to: null,
            data: string.Empty,
            title: title,
            callback: (IAppRequestResult result) =>
            {
                bool success = CheckError(result) == false;
                if (success == true)
                {
                    List<string> inviteIds = GraphUtil.DeserializeInvateJSONFriends(result.RawResult);
                }

                if (callback != null)
                    callback(success);
            });
    }
	
	public static void SendFacebookMessage(string userID, string title, string message, FacebookDelegate<IAppRequestResult> onCallBack)
	{
		// Returns silently when the player is not logged in, so onCallBack is never called in that
		// case.
		if(FB.IsLoggedIn == false)
		{
			return;
		}
		
		// Sends a request to exactly one user.
		FB.AppRequest(
			message: message,
			to: new string[]{ userID },
			filters: null,
			excludeIds: null,
			maxRecipients: null,
			data: String.Empty,
			title: title,
			callback: onCallBack
			);
	}
	
	/// <summary>
	/// Keeps only ids the friend service does not already hold as Facebook friends. When none are
	/// new, the callback runs at once; otherwise the service request receives the callback.
	/// </summary>
	static void CacheFacebookFriends(List<object> newFriends, Action onCallback)
	{
		List<string> findList = new List<string>();
		for(int i=0; i<newFriends.Count; ++i)
		{
			var dictData = newFriends[i] as Dictionary<string, object>;
			if(GetFindFriend(eFriendType.Facebook, dictData["id"] as string) == true)
			{
				continue;
			}
			
			findList.Add(dictData["id"] as string);
		}
		
		if(findList.Count == 0)
		{
			if(onCallback != null)
				onCallback();
			return;
		}
		MaldivesBase<MaldivesSocialFriend>.Instance.RequestFaceBookFriendList(findList, onCallback);
	}
	
	
	
	#endregion

    /// <summary>
    /// Only a null result counts as an error.
    /// </summary>
    static bool CheckError(IResult result)
    {
        if (result == null)
            return true;

        return false;
    }

    /// <summary>
    /// True when the friend service already holds a friend with this type and id.
    /// </summary>
    static bool GetFindFriend(MaldivesUnity.eFriendType type, string id)
    {
        FriendProfileData find = MaldivesBase<MaldivesSocialFriend>.Instance.Find(type, id);
        return find != null;
    }
}
