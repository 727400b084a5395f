/*
 * Fills one leaderboard row with rank, profile picture, flag, name, score and tier image, taken
 * from either a TCRankingProfile or a division top-ranking entry. Both InitListItem overloads
 * store the board and member index and end in SetListItem. SetListItem prefers the local player's
 * own data when the row belongs to that player. Separately, SetChangeRankSprite sets the
 * rank-change arrow and percentile, MyListItem toggles the own-row highlight, and
 * RankerMatchButtonDisabled sets the ranker match button state. OnClickHome hands the row's member
 * index back to the board.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Marlboro;
using Marlboro.Common;
using Marlboro.DivisionLeague;
using Champion;
using Champion.UI;
using Marlboro.StringTable;
using Marlboro.MatchRound;
using Marlboro.Xml;

public class UILeaderBoardListItem : MonoBehaviour
{
    /// <summary>
    /// Values are indexes into listChangeRank, so that list must hold the five sprites in this
    /// order.
    /// </summary>
    enum eChangeRank : int
    {
        doubleUp = 0,
        up = 1,
        doubleDown = 2,
        down = 3,
        equal = 4,
    }

    TCRankingProfile rankData;
    long memberIdx;
    long tierScore;
    [Header( "[ScrollItem Info]" )]
    [SerializeField] private UISprite myRankingSprite;
    [SerializeField] private UILabelHelper myRankingLabel;
    [SerializeField] private UITexture myImg;
    [SerializeField] private UILabel myNickName;
    [SerializeField] private UILabelHelper myTrophy;
    [SerializeField] private UISprite myCountry;

    [SerializeField] private UILabel changeRankLabel;
    [SerializeField] private UILabelHelper rankRate;
    [SerializeField] private UIButton rankerMatchBtn;
    UILeaderBoard leaderBoard;

    [SerializeField] private GameObject tweenTarget;

    /// <summary>
    /// A rise of at least doubleUp_Value places counts as a double up in SetChangeRankSprite.
    /// </summary>
    [SerializeField] private int doubleUp_Value = 20;
    [SerializeField] private int doubleDown_Value = -20;

    [SerializeField] List<UISprite> listRank = new List<UISprite>();
    [SerializeField] List<UISprite> listChangeRank = new List<UISprite>();
    [SerializeField] UISprite highlight;

    [SerializeField] UITexture tierTexture;

    public TCRankingProfile TCrankData { get { return rankData; } }

    /// <summary>
    /// A null profile leaves the row untouched. The ranker match button is shown or hidden before
    /// the row contents are filled.
    /// </summary>
    public void InitListItem( TCRankingProfile profile, UILeaderBoard target, bool isShowRankerMatchButton, bool isRankerMatchButtonDisabled )
    {
        if (profile == null) return;

        leaderBoard = target;
        rankData = profile;
        memberIdx = profile.MemberIdx;

        SetRankerMatchBtn( isShowRankerMatchButton, isRankerMatchButtonDisabled );
        SetListItem( profile.Rank, profile.ThumbnailUrl, profile.Country, profile.DisplayName, profile.Score );
    }

    /// <summary>
    /// A null topRank fills the row with the local player's picture, flag and name, with rank and
    /// score 0.
    /// </summary>
    public void InitListItem( UILeaderBoard target, DivisionTopRankingProfileData topRank )
    {
        if (topRank == null)
        {
            var pcData = MonoSingleton<PCDataManager>.instance;
            SetListItem( 0, pcData.ThumbnailUrl, pcData.Country, pcData.userName, 0 );
            return;
        }

        leaderBoard = target;
        memberIdx = topRank.MEMBER_IDX;

        SetListItem( topRank.TODAY_RANK, topRank.THUMBNAIL_URL, topRank.COUNTRY, topRank.USER_NAME, topRank.SCORE );
    }

    private void SetListItem( int ranking, string thumbnail, string country, string name, long score )
    {
        var pcData = MonoSingleton<PCDataManager>.instance;
        // The player's own row uses local profile data for picture, flag and name rather than the
        // values passed in.
        if (pcData.IsMyself( memberIdx ))
        {
            // 유저 데이터가 있으면..
            SetThumbnailImage( pcData.ThumbnailUrl );
            SetFlagImage( pcData.Country );
            SetNickName( pcData.userName );
        }
        else
        {
            SetThumbnailImage( thumbnail );
            SetFlagImage( country );
            SetNickName( name );
        }

        SetRankingSprite( ranking );
        SetTrophyScore( score );
        tierScore = score;
        SetTierImage();
    }

    /// <summary>
    /// Ranks 1 to 3 show the matching medal sprite at index rank - 1 and hide the number. Any other
    /// positive rank shows the number instead; for example, rank 2 turns on listRank[1] and rank 15
    /// shows 15. All medals are hidden first so a reused row does not keep an old one.
    /// </summary>
    private void SetRankingSprite( long ranking )
    {
        for (int i = 0; i < listRank.Count; i++)
        {
            listRank[i].gameObject.SetActive( false );
        }

        if (myRankingLabel == null || myRankingSprite == null || ranking <= 0)
        {
            myRankingLabel.gameObject.SetActive( true );
            myRankingLabel.DoRefresh( string.Empty );
            return;
        }

        if (ranking <= 3 && ranking <= listRank.Count)
        {
            int sprite = (int)ranking - 1;
            listRank[sprite].gameObject.SetActive( true );
            myRankingLabel.gameObject.SetActive( false );
        }
        else if (ranking > 0)
        {
            myRankingLabel.gameObject.SetActive( true );
            myRankingLabel.DoRefresh( ranking );
        }
    }

    private void SetThumbnailImage( string thumbnailUrl )
    {
        if (myImg != null)
        {
            MarlboroExtension.SetThumbnailImage( this, myImg, thumbnailUrl );
        }
    }

    private void SetFlagImage( string country )
    {
        // A country without a matching flag sprite leaves the current flag unchanged.
        if (myCountry != null && myCountry.Exist( country ))
        {
            myCountry.SetFlagImage( country );
        }
    }

    private void SetNickName( string name )
    {
        // An empty name leaves the previous text in place.
        if (myNickName != null && !string.IsNullOrEmpty( name ))
        {
            myNickName.text = name;
        }
    }

    private void SetTrophyScore( long score )
    {
        if (myTrophy != null && !string.IsNullOrEmpty( score.ToString() ))
        {
            myTrophy.Text = score.ToString();
        }
    }

    private void SetTierImage()
    {
        if (tierTexture != null)
        {
            // The tier image is chosen from the tier table by the score shown in this row.
            var boxData = BaseTable<int, TierData, TierContainer, TierTable>.Instance.GetBoxData( (int)tierScore, 0 );
            tierTexture.SetTexture( boxData.TierImage );
        }
    }

    private void SetRankerMatchBtn( bool showRankerMatch, bool disableRankerMatch )
    {
        if (rankerMatchBtn != null)
        {
            rankerMatchBtn.gameObject.SetActive( showRankerMatch );
            if (showRankerMatch)
            {
                RankerMatchButtonDisabled( disableRankerMatch );
            }
        }
    }

    /// <summary>
    /// The rank comes from the division league manager for the given member. The empty name is
    /// ignored by SetNickName, and the score shows 0.
    /// </summary>
    public void Empty( long mamberIDX )
    {
        int ranking = MonoSingleton<DivisionLeagueManager>.instance.GetRank( mamberIDX, false );

        SetRankingSprite( ranking );
        SetThumbnailImage( string.Empty );
        SetFlagImage( string.Empty );
        SetNickName( string.Empty );
        SetTrophyScore( 0 );
    }

    public void RankerMatchButtonDisabled( bool isDisabled )
    {
        rankerMatchBtn.isEnabled = !isDisabled;
    }

    /// <summary>
    /// The rank change is yesterday's rank minus today's, so a positive value is a rise. With no
    /// yesterday rank (0 or below), it counts as no change and shows a dash. Example: yesterday 50
    /// and today 20 gives 30, which is at least doubleUp_Value 20, so the double-up sprite shows.
    /// Yesterday 10 and today 15 gives -5, which is shown as 5 with the down sprite.
    /// </summary>
    public void SetChangeRankSprite( float yesterDay_Rank, float today_Rank, float total_count )
    {
        if (changeRankLabel == null || listChangeRank.Count == 0)
        {
            return;
        }

        for (int i = 0; i < listChangeRank.Count; i++)
        {
            listChangeRank[i].gameObject.SetActive( false );
        }

        int changeSprite = 0;

        int changeRank = 0;
        if (yesterDay_Rank > 0)
        {
            changeRank = (int)(yesterDay_Rank - today_Rank);
        }
        else
        {
            changeRank = 0;
        }

        string changeTxt = "-";
        if (changeRank > 0)
        {
            changeTxt = string.Format( BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( "Scene_LeaderBoard_TotalRankUp_Color" ), changeRank );
            changeSprite = (int)eChangeRank.up;

            if (changeRank >= doubleUp_Value)
            {
                changeSprite = (int)eChangeRank.doubleUp;
            }
        }
        else if (changeRank < 0)
        {
            changeRank = changeRank * (-1);
            changeTxt = string.Format( BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( "Scene_LeaderBoard_TotalRankDown_Color" ), changeRank );
            changeSprite = (int)eChangeRank.down;

            if (changeRank >= -doubleDown_Value)
            {
                changeSprite = (int)eChangeRank.doubleDown;
            }
        }
        else
        {
            changeSprite = (int)eChangeRank.equal;
        }

        // The percentile is today's rank divided by the total count, times 100, passed through
        // MathExt.RoundUpFix. For example, rank 20 of 400 gives 5. A zero total or a zero result
        // shows a dash.
        double percent = 0;
        if (total_count > 0)
        {
            percent = (double)((today_Rank / total_count) * 100);
        }

        string percentTxt = percent > 0 ? MathExt.RoundUpFix( percent ).ToString() : "-";

        rankRate.DoRefresh( percentTxt );
        changeRankLabel.text = changeTxt;
        listChangeRank[changeSprite].gameObject.SetActive( true );

    }

    public void MyListItem( bool isMyListItem )
    {
        if (isMyListItem)
        {
            highlight.gameObject.SetActive( true );
        }
        else
        {
            highlight.gameObject.SetActive( false );
        }
    }

    /// <summary>
    /// Passes the row's member index to the board, and does nothing until an InitListItem call has
    /// set the board.
    /// </summary>
    public void OnClickHome()
    {
        if (leaderBoard != null)
        {
            leaderBoard.OnClickHome( memberIdx );
        }
    }
}
