/*
 * Shows the current promoter match as a poster. Match and opponent come from the match manager,
 * text and the background come from the match table, and both fighters are rendered into textures
 * in their pose clips. The reward is the first item of the match's reward package, multiplied by
 * the ad bonus. After a successful rewarded ad, the ad button is disabled, an effect plays and the
 * reward label counts up with DOTween. The popup cancels itself when the match time runs out, and
 * OnClose detaches the render textures and destroys the effect.
 */
using Marlboro;
using Marlboro.Advertisement;
using Marlboro.PromoterMatch;
using Marlboro.Rewards;
using System.Collections.Generic;
using UnityEngine;

using Champion.Advertisement;
using Champion.UI;
using DG.Tweening;
using NorveVan;
using Marlboro.StringTable;

public class UIPromoterMatchPopup : UIPopupActivity
{    
    [SerializeField]
    private UILabelHelper playerName;
    [SerializeField]      
    private UILabelHelper opponentName;
    [SerializeField]
    private UILabelHelper title;
    [SerializeField]
    private UILabelHelper condition;
    [SerializeField]
    private UILabelHelper labelTime;

    [SerializeField]
    private UIRemainTime matchRemainTime;    

    [SerializeField]
    private UILabelHelper labelRewardValue;   
    [SerializeField]
    private UITexture rewardTexture;
    [SerializeField]
    private UISprite rewardSprite;

    [SerializeField]
    private UILabelHelper myScore;
    [SerializeField]
    private SimpleRenderTexture playerRenderTexture;
    [SerializeField]
    private SimpleRenderTexture enemyRenderTexture;
    [SerializeField]
    private UILabelHelper opponentScore;       

    [SerializeField]
    private UIGrid gridButtons;
    [SerializeField]
    private UICustomButton buttonAd;
    [SerializeField]
    private string adEffectName;    
    [SerializeField]
    private GameObject adEffectTarget;
    [SerializeField]
    private string scoringAudioName;
    [SerializeField]
    private float bonusScoringDuration = 2f;

	/// <summary>
	/// Created only after a successful ad reward, and destroyed in OnClose.
	/// </summary>
	private EffectObject effect;

    private PromoterMatchInfo matchInfo;
    /// <summary>
    /// Setting the info also loads its match table row and the first reward of its package. A null
    /// info leaves MatchData and MatchReward as they were.
    /// </summary>
    private PromoterMatchInfo MatchInfo
    {
        get
        {
            return matchInfo;
        }
        set
        {
            matchInfo = value;
            if (MatchInfo != null)
            {
                MatchData = BaseTable<int, PromoterMatchData, PromoterMatchContainer, PromoterMatchTable>.Instance.GetPromoterMatchData(matchInfo.MatchId);
                List<RewardItem> rewardItems = BaseTable<int, List<RewardItem>, RewardContainer, RewardTable>.Instance.GetPackageItem(MatchData.Reward_PackageID);
                // An empty package keeps the previous MatchReward, which is still null on first
                // use.
                if(rewardItems != null && rewardItems.Count > 0)
                {
                    MatchReward = rewardItems[0];
                }
            }
        }
    }

    private PcCharacterData OpponentData;    
    private PromoterMatchData MatchData;    
    private RewardItem MatchReward;    
    /// <summary>
    /// The reward amount currently shown, already multiplied. UpdateBonus raises it by the bonus
    /// delta.
    /// </summary>
    private int rewardValue;

    /// <summary>
    /// Only the OK callback travels in the intent. Match and opponent data are read from the
    /// manager in OnCreate.
    /// </summary>
    public static Intent Create(OnClickAction onOK)
    {
        Intent it = new Intent();
        it.AddIntentData<OnClickAction>("ON_OK", onOK);

        return it;
    }

    public override void OnCreate(Intent it)
    {
        MatchInfo = MonoSingleton<PromoterMatchManager>.instance.matchInfo;
        OpponentData = MonoSingleton<PromoterMatchManager>.instance.OpponentData;

        if (MatchInfo != null)
        {            
            SetRemainTime(MatchInfo.MatchLimitTime);
        }        
       
        if(MatchData != null)
        {
            string titleText = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(MatchData.Match_Name);
            SetText(title, titleText);
            string conditionText = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(MatchData.Match_Desc1);
            SetText(condition, conditionText);

            SetBackground(MatchData.PosterBG_Image);

            SetText(playerName, MonoSingleton<PCDataManager>.instance.userName);
            SetText(myScore, MonoSingleton<PCDataManager>.instance.LeaderScore);
        }
         
        if(OpponentData != null)
        {
            SetText(opponentName, OpponentData.name);
            SetText(opponentScore, OpponentData.LeaderScore);
        }  

        // Runs even with no reward, so the label then shows 0.
        SetReward(MatchReward);

        SetOnOK(it);

        InitAd();

        // Both fighter objects are shown through render textures and posed with the clips named in
        // the match row.
        playerRenderTexture.Attach(GameManager.player.gameObject);
        enemyRenderTexture.Attach(GameManager.enemy.gameObject);
        if (MatchData != null)
        {
            SetAnimation(GameManager.player, MatchData.PosClip_PC);
            SetAnimation(GameManager.enemy, MatchData.PoseClip_NPC);
        }
    }

    private void SetAnimation(Character character, string animName)
    {
        AnimationHelper animHelper = character.GetComponent<AnimationHelper>();        
        animHelper.Play(animName);
    }

    private void SetBackground(string prefabName)
    {               
        GameObject top = ResourceManager.LoadPrefab(MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.POPUP, prefabName));
        if (top != null)
        {
            GameObjectUtils.AttatchObject(transform, top);
        }
    }

    private void SetRemainTime(System.DateTime expireTime)
    {
        if(matchRemainTime != null)
        {
            matchRemainTime.Set(expireTime);
            // Expiry goes through OnCancel, so running out of time closes the popup by the same
            // path as cancelling.
            matchRemainTime.Finished += OnMatchTimeExpired;
        }        
    }

    private void OnMatchTimeExpired()
    {
        OnCancel();
    }

    private void SetText(UILabelHelper label, object param)
    {
        if (label == null)
        {
            return;
        }

        // The value is wrapped as the single format argument of the label helper.
        label.DoRefresh(new object[] { param });
    }

    private void SetReward(RewardItem reward)
    {
        if (rewardSprite != null)
        {
            rewardSprite.Set(reward);
        }

        if (rewardTexture != null)
        {
            rewardTexture.Set(reward);
        }

        int handler = GetBonusHandler();
        // The shown value is the base value times the ad multiplier. A base of 100 with a
        // multiplier of 2 shows 200, and no reward shows 0.
        rewardValue = reward != null ? reward.VALUE * handler : 0;
        SetText(labelRewardValue, rewardValue);            
    }

    /// <summary>
    /// The multiplier comes from the ad unit configured for the promoter bonus. It falls back to 1
    /// when the table row or the ad unit is missing or its value is not positive, so the result is
    /// always at least 1.
    /// </summary>
    private int GetBonusHandler()
    {
        int handler = 1;

        AdUnitData adData = BaseTable<int, AdUnitData, AdContainer, AdTable>.Instance.Get("PromoterBonus");
        if (adData != null)
        {
            AdUnit adUnit = MonoSingleton<Champion.Advertisement.AdManager>.instance.Get(adData.ID);
            if(adUnit != null && adUnit.Value > 0)
            {
                handler = adUnit.Value;
            }
        }
        return handler; 
    }

    private void InitAd()
    {
        if(buttonAd != null)
        {            
            // The ad button is shown only when an ad is ready. In that case the ad view is logged
            // and this ad name is marked as current on the ad manager.
            bool ready = MonoSingleton<PromoterMatchManager>.instance.IsAdReady();            
            buttonAd.gameObject.SetActive(ready);
            if (ready)
            {
                LogManager.instance.UserAction(LogBase.ActionName.ADMOB_FUNCTION_SHOW, "PromoterBonus");
                MonoSingleton<Champion.Advertisement.AdManager>.instance.curAdName = "PromoterBonus";
            }
        }

        if(gridButtons != null)
        {
            // The grid lays out again after the ad button is shown or hidden.
            gridButtons.Reposition();
        }

    }

    public void ChangeObjectLayers()
    {
        playerRenderTexture.ChangeCullingMask();
        enemyRenderTexture.ChangeCullingMask();
    }

    public override void OnClose()
    {
		if (effect != null) 
		{
			effect.Destroy ();
			effect = null;
		}

        playerRenderTexture.Detach();
        enemyRenderTexture.Detach();

        ChangeObjectLayers();

    }

    public void OnAdReward()
    {
        // The manager reports the result through OnRequestAdBonus, which does nothing on failure.
        MonoSingleton<PromoterMatchManager>.instance.RequestAdBonus(OnRequestAdBonus);
    }

    private void OnRequestAdBonus(bool success)
    {
        if (!success)
        {
            return;
        }

        if(buttonAd != null)
        {
            string disableMessage = null;
            if(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.IsExist("Ad_Alert_Disable_Applied"))
            {
                disableMessage = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Ad_Alert_Disable_Applied");
            }

            // The localized message is passed when that string exists, otherwise null.
            buttonAd.SetDisable(disableMessage);
        }

        if (string.IsNullOrEmpty(adEffectName) == false)
        {
            // The effect is placed on the configured target, or on the popup itself when none is
            // set.
            GameObject dest = adEffectTarget != null ? adEffectTarget : gameObject;
            effect = EffectObject.Create(dest, adEffectName);
            if (effect != null)
            {
                effect.Play();
            }
        }

        int handler = GetBonusHandler();
        if (handler > 0)
        {
            // The delta is added on top of the value already shown. With 200 shown and a
            // multiplier of 2, the delta is 200 and the label counts to 400. A multiplier of 1
            // gives 0, so there is no animation.
            int delta = rewardValue * (handler - 1);
            UpdateBonus(delta);
        }
    }

    void UpdateBonus(int delta)
    {
        if (delta == 0)
        {
            return;
        }

        // The tween runs from the old value to the new one. rewardValue jumps to the final total
        // at once, so the completion handler writes the new total.
        Tweener tweener = DOVirtual.Float(rewardValue, rewardValue + delta, bonusScoringDuration, OnBonusScoringUpdate);
        tweener.OnComplete(OnBonusScoringComplete);
        rewardValue += delta;

        if (string.IsNullOrEmpty(scoringAudioName) == false)
        {
            AudioController.Play(scoringAudioName);
        }
    }

    void OnBonusScoringUpdate(float val)
    {
        // Rounded up, so a tween value of 200.2 shows as 201.
        SetText(labelRewardValue, Mathf.CeilToInt(val));
    }

    void OnBonusScoringComplete()
    {
        // Writes the exact final total and stops the scoring sound started in UpdateBonus.
        SetText(labelRewardValue, rewardValue);

        if (string.IsNullOrEmpty(scoringAudioName) == false)
        {
            AudioController.Stop(scoringAudioName);
        }

    }
}
