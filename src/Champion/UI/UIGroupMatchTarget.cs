/*
 * Shows one opponent card in a group match: profile previews, skills, gloves, sponsor info, a
 * boxer render texture, a profile message and the opponent's current division ranking. Init binds
 * the card to a slot index and fills it from GroupMatchManager. It then subscribes to the
 * manager's profile and ranking events so that later updates refill the card; OnDestroy removes
 * those handlers. ReadyEnter and PlayEnter slide the card in, staggered by index. A selection
 * change raises the boxer texture depth, tells the group match select mode and fires onSelect.
 */
using Champion.UI.Boxer;
using DG.Tweening;
using Marlboro;
using Marlboro.Vip;
using Marlboro.DivisionLeague;
using Marlboro.MatchBot;
using Marlboro.MatchRound;
using Marlboro.Replay;
using UnityEngine.UI;
using UnityEngine;

namespace Champion.UI
{
public class UIGroupMatchTarget : MonoBehaviour
{
    [SerializeField] private OpponentPreviewInfo previewInfo;
    [SerializeField] private OpponentPreviewSkill previewSkill;
    [SerializeField] private OpponentPreviewGlove previewGlove;
    [SerializeField] private UIBoxerInfoSponsor sponsorInfo;


    [Header("Ranking")]
    [SerializeField] private UIWidgetStyleController styleRanking;
    [SerializeField] private UILabelHelper labelRanking;
    [SerializeField] private UILabelHelper labelScore;

    [SerializeField] private UIToggle toggleSelect;
    [SerializeField] private UITexture textureBoxer;
    [SerializeField] private UILabelHelper labelProfileMessage;

    [SerializeField] private DOTweenAnimation tweenEnter;

    public bool Selected => toggleSelect != null && toggleSelect.value;

    /// <summary>
    /// Reused across profile updates and replaced with a fresh instance when the slot has no
    /// profile.
    /// </summary>
    private stOpponentData opponentData = new stOpponentData();
    private UIWidget mWidget;

    private MatchUserProfile matchProfile;

    private int index;
    /// <summary>
    /// Depth captured in Awake. It stays null when no boxer texture is assigned, and then selection
    /// does not change any depth.
    /// </summary>
    private int? textureDepthBackup = null;

    private Vector3 enterStartPos;
    private Vector3 enterEndPos;
    /// <summary>
    /// Tween started by PlayEnter, cleared in OnTweenComplete.
    /// </summary>
    private Tweener playingTween;

    public event System.Action<int> onSelect;

    private long MemberIdx => opponentData.memberIdx;
           
    /// <summary>
    /// The index picks the profile slot, the render texture name and the entry delay. The card is
    /// filled before subscribing, so it shows current data at once and refreshes on later events.
    /// </summary>
    public void Init( int index )
    {
        this.index = index;

        OnProfileUpdate();
        OnRankingUpdate();

        MonoSingleton<GroupMatchManager>.instance.OnProfileUpdate += OnProfileUpdate;
        MonoSingleton<GroupMatchManager>.instance.OnRankingUpdate += OnRankingUpdate;
    }

    /// <summary>
    /// Must be called before PlayEnter, because it records the current position as the end point.
    /// It then moves the card to the x of the tween's end value, which becomes the start of the
    /// slide.
    /// </summary>
    public void ReadyEnter()
    {
        if (tweenEnter == null)
            return;

        enterStartPos = transform.localPosition;
        enterStartPos.x = tweenEnter.endValueV3.x;
        enterEndPos = transform.localPosition;
        transform.localPosition = enterStartPos;
    }

    /// <summary>
    /// Slides back to the recorded x after a delay of the tween's delay times the index. Example: a
    /// 0.1 second delay starts card 0 at once and card 2 at 0.2 seconds. The ease curve is used
    /// over the ease type when present, and the tween's onStart event is passed on when it has one.
    /// </summary>
    public void PlayEnter()
    {
        if (tweenEnter == null)
            return;

        float delay = tweenEnter.delay * index;
        TweenParams tweenParams = new TweenParams().SetDelay( delay ).OnComplete( OnTweenComplete );
        if (tweenEnter.easeCurve != null)
            tweenParams.SetEase( tweenEnter.easeCurve );
        else
            tweenParams.SetEase( tweenEnter.easeType );
        if (tweenEnter.hasOnStart)
            tweenParams.OnStart( tweenEnter.onStart.Invoke );
        
        playingTween = transform.DOLocalMoveX( enterEndPos.x, tweenEnter.duration ).SetAs( tweenParams );
        playingTween.Restart();
    }
    
    public void OnTweenComplete()
    {
        playingTween = null;
    }

    private void Awake()
    {
        if (textureBoxer != null)
        {
            textureDepthBackup = textureBoxer.depth;
        }

        mWidget = GetComponent<UIWidget>();
    }

    private void OnDestroy()
    {
        // Handlers are removed only while the manager reports itself available.
        if (MonoSingleton<GroupMatchManager>.available == true)
        {
            MonoSingleton<GroupMatchManager>.instance.OnProfileUpdate -= OnProfileUpdate;
            MonoSingleton<GroupMatchManager>.instance.OnRankingUpdate -= OnRankingUpdate;
        }
    }

    private void OnProfileUpdate()
    {
        // Reads the profile for this slot. A null profile yields an empty opponent, so the
        // previews and sponsor info show no data.
        matchProfile = MonoSingleton<GroupMatchManager>.instance.Get( index );

        if (matchProfile != null)
        {
            opponentData.type = OpponentType.Target;
            opponentData.name = matchProfile.UserName;
            opponentData.url = matchProfile.ProfileImgUrl;
            opponentData.country = matchProfile.Country;
            opponentData.memberIdx = matchProfile.MemberIdx;
            // ConvertAll builds a new list, so appending the megapunch skill below does not change
            // the profile's own skill list.
            opponentData.skills = matchProfile.Skills.ConvertAll<Evdebex.Skill.BaseSkillItem>( skill => skill );
            opponentData.skillPreset = new Skill.SkillPreset( matchProfile.SkillSlots, false );
            opponentData.vipInfo = matchProfile.VipData;
            opponentData.mainGlove = matchProfile.GetOutfitGear();
            opponentData.subGloves = matchProfile.GearItems;

            // 서브 장비들의 옵션 적용
            MonoSingleton<GameItemManager>.instance.ApplyGearOptions( GameManager.enemy, matchProfile.GearItems );

            // UI상에 MegapunchSkill 표시
            var megapunchSkill = GameManager.enemy.skillSystem.megapunchSkill;
            // The megapunch skill is read from GameManager.enemy after that enemy received this
            // profile's gear options. It is added only when present.
            if (megapunchSkill != null)
            {
                opponentData.skills.Add( megapunchSkill );
            }
        }
        else
        {
            opponentData = new stOpponentData();
        }

        if (previewInfo != null)
        {
            previewInfo.Init( opponentData );
        }

        if (previewSkill != null)
        {
            previewSkill.Init( opponentData );
        }

        if (previewGlove != null)
        {
            previewGlove.Init( opponentData );
        }

        if (sponsorInfo != null)
        {
            sponsorInfo.Set( opponentData.vipInfo, false );
        }

        InitBoxerTexture();
        UpdateProfileMessage();
    }

    private void OnRankingUpdate()
    {
        UpdateRanking();
    }
    
    private void InitBoxerTexture()
    {
        if (textureBoxer == null)
        {
            return;
        }

        // Each slot shows its own render texture, named by index; for example, the first card uses
        // GroupMatchTarget0.
        textureBoxer.mainTexture = RenderTextureHelper.GetTexture( string.Format( "GroupMatchTarget{0}", index ) );
    }

    private void UpdateProfileMessage()
    {
        if (labelProfileMessage == null)
        {
            return;
        }

        string text = string.Empty;
        if (matchProfile != null)
        {
            text = matchProfile.IntroMsg;
        }

        labelProfileMessage.DoRefresh( text );
    }

    private void UpdateRanking()
    {
        DivisionRankingProfileData rankingData = MonoSingleton<DivisionLeagueManager>.instance.GetCurrentRanking( MemberIdx );

        if (styleRanking != null)
        {
            // Ranks 1 to 3 select style slots 0 to 2. Missing ranking data and ranks above 3 use
            // the default style.
            if (rankingData != null && rankingData.Tierrank <= 3)
            {
                styleRanking.Select( rankingData.Tierrank - 1 );
            }
            else
            {
                styleRanking.Select( styleRanking.DefaultStyleName );
            }
        }

        if (labelRanking != null)
        {
            // Without ranking data, both the rank and the score labels show a dash.
            if (rankingData != null)
            {
                labelRanking.DoRefresh( rankingData.Tierrank );
            }
            else
            {
                labelRanking.DoRefresh( "-" );
            }
        }

        if (labelScore != null)
        {
            if (rankingData != null)
            {
                labelScore.DoRefresh( rankingData.SCORE );
            }
            else
            {
                labelScore.DoRefresh( "-" );
            }
        }
    }

    public void Select()
    {
        if (toggleSelect == null)
        {
            return;
        }

        toggleSelect.value = true;
    }

    /// <summary>
    /// A selected card draws one depth step above its stored depth so the boxer overlaps its
    /// neighbours, and drops back when deselected. onSelect fires with the index both when the card
    /// is selected and when it is deselected.
    /// </summary>
    public void OnSelectChange()
    {
        if (toggleSelect != null)
        {
            if (textureBoxer != null && textureDepthBackup.HasValue == true)
            { 
                textureBoxer.depth = toggleSelect.value ? textureDepthBackup.Value + 1 : textureDepthBackup.Value;
            }

            // 상대 선택 씬인 경우 정보 업데이트
            var selectMode = MonoSingleton<GameManager>.instance.GetGameMode<GroupMatchSelectMode>( "GroupMatchSelect" );
            if (selectMode != null)
            {
                selectMode.OnTargetSelected( index, toggleSelect.value );
            }
        }

        if (onSelect != null)
        {
            onSelect( index );
        }
    }
}

} // namespace Champion.UI
