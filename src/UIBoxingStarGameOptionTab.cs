/*
 * Drives the game options tab. On entering the panel, Initialize copies the stored sound and BGM
 * volumes and the vibration flag into the widgets, and prepares the language popup and account
 * buttons. The change callbacks are switched on one fixed update later through isInitialized.
 * Slider and toggle callbacks write back to Options, and the BGM path restarts scene music when
 * the volume goes from zero to audible. Account handlers link platforms through GameService, then
 * refresh the matching platform items and the account buttons. Withdraw, logout and link prompts
 * all go through ShowPopup.
 */
using MaldivesUnity;
using Marlboro.StringTable;
using Marlboro.Xml;
using System.Collections;
using UnityEngine;

public class UIBoxingStarGameOptionTab : UITabActivity
{
    #region Serialize Member
    [Header("Options")]
    [SerializeField] UIBoxingStarLanguageChangePopup languageChangePopup;

    [SerializeField] UISlider soundSlider;
    [SerializeField] UISlider bgmSlider;
    [SerializeField] UIToggle vibrationToggle;
    [SerializeField] GameObject vibrationObj;

    [Header("Account")]
    [SerializeField] Champion.UI.UIPlatformItem[] platformItems;
	[SerializeField] UIToggle toggleDomestic;
	[SerializeField] UIButton[] buttonsAccount;

    [SerializeField] UITable tableButtons;

    [Header("Popups")]
    [SerializeField] PopupInfo popupWithdraw;
    [SerializeField] PopupInfo popupLogoutCommon;
    [SerializeField] PopupInfo popupLogoutGameCenter;
    [SerializeField] PopupInfo popupLogoutGooglePlay;
    [SerializeField] PopupInfo popupLinkSuccess;
    [SerializeField] PopupInfo popupLinkGameCenter;
    [SerializeField] PopupInfo popupLinkGooglePlay;
    #endregion Serialize Member

    #region Local Member
    /// <summary>
    /// Stays false until DelayedInitialize finishes, so change events raised while Initialize
    /// pushes stored values into the widgets do not write those values back. It is never reset
    /// here, so it stays true on later entries.
    /// </summary>
    bool isInitialized;
    #endregion Local Member

    #region Public Callback
    public void OnChangeSoundValue()
    {
        if (!isInitialized)
            return;

        if (soundSlider == null)
            return;

        var effectVolume = (int)Mathf.Clamp(soundSlider.value * 10, 0, 10f);

        // The clamped 0..1 slider value is passed with false here, where OnChangeBgmValue passes
        // true for the BGM slider.
        Options.SetVolume(Mathf.Clamp(soundSlider.value, 0, 1f), false);
    }

    public void OnChangeBgmValue()
    {
        if (!isInitialized)
            return;

        if (bgmSlider == null)
            return;

        // The volume before the change is kept so that, after Apply, a move from silent to audible
        // can be detected.
        var oldVolume = Options.bgmVolume;
        var newVolume = (int)Mathf.Clamp(bgmSlider.value * 10, 0, 10f);
        Options.SetVolume(Mathf.Clamp(bgmSlider.value, 0, 1f), true);
        Options.Apply();

        float sceneBgmVolume = Options.bgmVolume;
        // Example: moving the slider from 0 to 0.1 gives oldVolume 0 and a positive new volume, so
        // scene music is re-entered. Moving from 0.5 to 0.6 leaves the playing music alone.
        bool needRefreshBgm = oldVolume == 0 && sceneBgmVolume > 0;
        // Re-entering the scene needs a live GameManager that has a scene manager. Without one,
        // the refresh is skipped.
        if (MonoSingleton<GameManager>.available && MonoSingleton<GameManager>.instance.sceneManager != null && needRefreshBgm)
            SoundManager.OnSceneEnter(MonoSingleton<GameManager>.instance.sceneManager.sceneData);
    }

    /// <summary>
    /// Steps the slider by one notch; with numberOfSteps 10, each press adds 0.1. The explicit
    /// OnChangeSoundValue call applies the new value, and it is still gated by isInitialized.
    /// </summary>
    public void OnSoundPlus()
    {
        if (soundSlider != null)
            soundSlider.value += 1f / soundSlider.numberOfSteps;
        OnChangeSoundValue();
    }

    /// <summary>
    /// Mirror of OnSoundPlus. The clamp in OnChangeSoundValue keeps the stored volume within 0..1.
    /// </summary>
    public void OnSoundMinus()
    {
        if (soundSlider != null)
            soundSlider.value -= 1f / soundSlider.numberOfSteps;
        OnChangeSoundValue();
    }

    /// <summary>
    /// Same stepping as OnSoundPlus, but for the BGM slider, so a step up from zero also triggers
    /// the scene music refresh.
    /// </summary>
    public void OnBgmPlus()
    {
        if (bgmSlider != null)
            bgmSlider.value += 1f / bgmSlider.numberOfSteps;
        OnChangeBgmValue();
    }

    public void OnBgmMinus()
    {
        if (bgmSlider != null)
            bgmSlider.value -= 1f / bgmSlider.numberOfSteps;
        OnChangeBgmValue();
    }

    /// <summary>
    /// Clamp01 keeps a stored volume outside 0..1 from being pushed into the slider.
    /// </summary>
    void SetSlider(ref UISlider slider, float value)
    {
        slider.value = Mathf.Clamp01(value);
    }

    public void OnVibrationToggle()
    {
        // Ignored until callbacks are armed, so the value OnActiveVibrationToggle just set is not
        // written straight back.
        if (!isInitialized)
            return;

        Options.vibration = vibrationToggle.value;
    }
    #endregion Public Callback

    void Initialize()
    {
        if (soundSlider != null)
            SetSlider(ref soundSlider, Options.soundVolume);
        if (bgmSlider != null)
            SetSlider(ref bgmSlider, Options.bgmVolume);

        if (toggleDomestic != null)
        {
            toggleDomestic.value = MaldivesNative.IsDomestic();
            // The button table is flagged to lay itself out again after the domestic toggle is
            // set.
            if(tableButtons != null)
                tableButtons.repositionNow = true;
        }

        OnActiveVibrationToggle(Options.vibration);

        // Init rebuilds the popup's language list when OnLeavePanel or OnClose has cleared it, and
        // shows the current language.
        languageChangePopup.Init();
        RefreshAccountButtons();

        // Must be the last step, so that isInitialized turns true only after every widget above
        // holds its stored value.
        StartCoroutine(DelayedInitialize());
    }

    IEnumerator DelayedInitialize()
    {
        // 바로 호출하면 UI가 반영되기전에 이벤트리스너가 호출되므로 딜레이를 준다.
        yield return new WaitForFixedUpdate();
        isInitialized = true;
    }

    void CheckVibrationSupport()
    {
        if (!SystemInfo.supportsVibration && vibrationObj != null)
        {
            GameObjectUtils.SafeDestroy(vibrationObj);
            vibrationObj = null;
        }
    }

    /// <summary>
    /// Only sets the widget. Options is written through OnVibrationToggle once callbacks are armed.
    /// </summary>
    void OnActiveVibrationToggle(bool active)
    {
        if (vibrationToggle == null)
            return;

        vibrationToggle.value = active;
    }

    #region Tab Callback
    public override void OnEnterPanel()
    {
        Initialize();
    }

    public override void OnLeavePanel()
    {
        // Leaving and closing both drop the popup's cached language list, so the next entry
        // rebuilds it from the string table.
        languageChangePopup.OnClose();
    }

    public override void OnClose()
    {
        languageChangePopup.OnClose();
    }
    #endregion Tab Callback

    /// <summary>
    /// Each id is looked up only when non-empty. An empty id leaves that text null when passed to
    /// ShowCommonPopup.
    /// </summary>
    void ShowPopup(PopupInfo info, UIPopupActivity.OnClickAction ok, UIPopupActivity.OnClickAction cancel)
    {
        string title = null;
        string desc = null;
        string ok_text = null;
        string cancel_text = null;

        if (!string.IsNullOrEmpty(info.titleId))
            title = StringTable.Instance.GetItem(info.titleId);

        if (!string.IsNullOrEmpty(info.descId))
            desc = StringTable.Instance.GetItem(info.descId);

        if (!string.IsNullOrEmpty(info.okId))
            ok_text = StringTable.Instance.GetItem(info.okId);

        if (!string.IsNullOrEmpty(info.cancelId))
            cancel_text = StringTable.Instance.GetItem(info.cancelId);

        UIPopupUtil.ShowCommonPopup(title, desc, info.type, ok, cancel, ok_text, cancel_text);
    }

    #region Platform Callbacks
    /// <summary>
    /// Returns at once when the default platform is already linked. On success only the default
    /// platform's items and the account buttons refresh. It also serves as the OK action of the
    /// logout and link prompts.
    /// </summary>
    public void OnClickDefaultPlatform()
    {
        var type = Champion.CustomSocial.DefaultPlatform;

		if (GameService.IsLinked(type))
			return;

		GameService.Link(type, (result, linkInfo) => {
			if (result.isSuccess)
			{
                RefreshPlatformItem(type);
                RefreshAccountButtons();
			}
			else
			{
				UIPopupShortcut.CreateServerRequestFailed(result);
			}
		});
    }

    /// <summary>
    /// After a successful request, Linked either prompts to link the default platform too or
    /// confirms success. AlreadyExist offers to switch to the existing account. Any other link type
    /// only refreshes.
    /// </summary>
    public void OnClickExtraPlatform()
    {
        var type = Champion.CustomSocial.ExtraPlatform;

        if (GameService.IsLinked(type))
			return;

		GameService.Link(type, (result, linkInfo) => {
			if (result.isSuccess)
			{
                switch(linkInfo.platformLinkType)
                {
                    case Marlboro.GameAuth.PlatformLinkType.Linked:
                    {
                        bool needLinkDefault = !GameService.IsLinked(Champion.CustomSocial.DefaultPlatform);
                        if (needLinkDefault)
                            ShowLinkDefaultPlatformPopup();
                        else
                            OnLinkSuccessExtraPlatform();
                        break;
                    }
                    case Marlboro.GameAuth.PlatformLinkType.AlreadyExist:
                        OnLinkErrorAlreadyExist(type, linkInfo);
                        break;
                }

                // Runs for every successful outcome, including AlreadyExist, after the popup for
                // that outcome has been requested.
                RefreshPlatformItem(type);
                RefreshAccountButtons();

                MaldivesMailPost.Instance.Invalidate();
			}
			else
			{
				UIPopupShortcut.CreateServerRequestFailed(result);
			}
		});
    }
    #endregion Platform Callbacks

    public void OnClickWithdraw()
    {
        // Withdrawal runs only from the popup's OK; cancel does nothing.
        ShowPopup(popupWithdraw, GameService.Withdraw, null);
    }

    public void OnClickLogOut()
    {
        // With the default platform unlinked, OK links it and cancel logs out. The Game Center or
        // Google Play text is chosen by whether the default platform type is Apple. Otherwise a
        // plain confirm logs out on OK.
        bool needLinkDefault = !GameService.IsLinked(Champion.CustomSocial.DefaultPlatform);
        if (needLinkDefault)
        {
            bool isApple = Champion.CustomSocial.DefaultPlatform == Marlboro.GameAuth.PlatformType.Apple;
            PopupInfo info = isApple ? popupLogoutGameCenter : popupLogoutGooglePlay;
            ShowPopup(info, OnClickDefaultPlatform, GameService.Logout);
        }
        else
        {
            ShowPopup(popupLogoutCommon, GameService.Logout, null);
        }
    }

    /// <summary>
    /// Shown after an extra-platform link while the default platform is still unlinked. OK starts
    /// the default link, and cancel does nothing.
    /// </summary>
    void ShowLinkDefaultPlatformPopup()
    {
        bool isApple = Champion.CustomSocial.DefaultPlatform == Marlboro.GameAuth.PlatformType.Apple;
        PopupInfo info = isApple ? popupLinkGameCenter : popupLinkGooglePlay;
        ShowPopup(info, OnClickDefaultPlatform, null);
    }

    void OnLinkSuccessExtraPlatform()
    {
        ShowPopup(popupLinkSuccess, null, null);
    }

    /// <summary>
    /// Hands the found-history popup, through intent keys, the existing account's level and user
    /// name when the link result carries them, plus an OK action.
    /// </summary>
    void OnLinkErrorAlreadyExist(Marlboro.GameAuth.PlatformType platformType, Marlboro.GameAuth.GetLinkResult linkInfo)
    {
        Intent intent = new Intent();

        if (linkInfo != null)
        {
            intent.AddIntentData("LEVEL", linkInfo.level);
            intent.AddIntentData("USER_NAME", linkInfo.userName);
        }

        // Captures platformType so that the change targets the platform that reported
        // AlreadyExist.
        UIPopupActivity.OnClickAction ok = () => {
            GameService.Change(platformType);
        };
        intent.AddIntentData("ON_OK", ok);

        UIPopupUtil.ShowPopup("GameHistoryFoundPopup", intent, true);
    }

    void RefreshPlatformItem(Marlboro.GameAuth.PlatformType type)
    {
        // Every item of the matching type refreshes, so several items for one platform all update.
        foreach(var item in platformItems)
        {
            if (item.platformType == type)
                item.Refresh();
        }
    }

    /// <summary>
    /// Each non-null account button is enabled exactly when GameService.canLogout is true. A null
    /// array is skipped.
    /// </summary>
    void RefreshAccountButtons()
    {
        if (buttonsAccount != null)
        {
            foreach(var button in buttonsAccount)
            {
                if (button != null)
                    button.isEnabled = GameService.canLogout;
            }
        }
    }

    #region Local Classes
    /// <summary>
    /// Inspector-filled description of one common popup: its type and the string-table ids for the
    /// title, body and two buttons. Any id may be left empty.
    /// </summary>
    [System.Serializable]
    struct PopupInfo
    {
        public CommonPopupType type;
        public string titleId;
        public string descId;
        public string okId;
        public string cancelId;
    }
    #endregion Local Classes
}
