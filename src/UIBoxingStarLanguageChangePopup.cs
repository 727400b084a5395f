/*
 * Runs the language picker. Init resolves the current language, falling back to a fixed default
 * when the stored one is unsupported, and builds the supported languages keyed by their
 * display-name strings. Opening the list fills a recycling scroll view from that list through
 * OnScrolling and scrolls near the current language. Picking a language other than the active one
 * asks for confirmation. It then releases the loaded strings, selects and saves the new language,
 * and restarts the app. OnClose drops the cached list so the next Init rebuilds it.
 */
using UnityEngine;
using Marlboro;
using Marlboro.StringTable;
using System;
using System.Collections.Generic;
using Marlboro.Xml;
using MaldivesUnity;

public class UIBoxingStarLanguageChangePopup : MonoBehaviour
{
    /// <summary>
    /// Header item showing the chosen language. It is separate from the selectedLanguage id below.
    /// </summary>
    [SerializeField] LanguageListItem _selectedLanguage;
    [SerializeField] UIWidget _flagListObjects;
    [SerializeField] GameObject _boxCollider;
    /// <summary>
    /// Language id that the list marks as selected. It changes only after a language change is
    /// confirmed.
    /// </summary>
    LangId selectedLanguage;
    /// <summary>
    /// Keyed by display-name string and sorted case-insensitively, so list order and scroll indices
    /// follow the names.
    /// </summary>
    SortedList<string, LangId> languageList;
    System.Action _callBack;
    [SerializeField] UIRecyclingScrollView _scrollView;
    [SerializeField] UIPanel _scollBackgroundPanel;
    /// <summary>
    /// True only when the last picked item differs from the active string-table language. It guards
    /// OnChangeLanguage.
    /// </summary>
    bool canSubmit;

    LangId _defaultNationForUnselectors = LangId.KOREAN;

    bool isShowLanguageList
    {
        get
        {
            // The list counts as shown only while its widget alpha is exactly 1. The setter
            // toggles the blocking collider together with the alpha.
            return _flagListObjects != null ? (_flagListObjects.alpha == 1) : false;
        }
        set
        {
            if(_flagListObjects != null)
                _flagListObjects.alpha = (value ? 1 : 0);
            if (_boxCollider != null)
                _boxCollider.SetActive(value);
        }
    }

    public void Init()
    {
        // Set during the list build once selectedLanguage is found among the supported languages.
        LangId systemLanguage = LangId.NONE;

        // 초기 시스템 디바이스 언어 또는 저장된 언어값.
        selectedLanguage = StringTable.Language;

        // 언어 설정이 지원 언어셋과 달라 선택불가인 경우.
        if (selectedLanguage == LangId.NONE)
        {
            selectedLanguage = _defaultNationForUnselectors;
        }

        if (languageList == null)
        {
            languageList = new SortedList<string, LangId>(StringComparer.InvariantCultureIgnoreCase);

            // Walks every enum value, skipping the MAX and NONE markers and any language the
            // string table does not support.
            for (int i = 0; i < EnumUtil<LangId>.Instance.EnumCount; i++)
            {
                LangId langId = EnumUtil<LangId>.Instance.EnumValues[i];
                if (langId == LangId.MAX || langId == LangId.NONE)
                    continue;

                if (!StringTable.CheckSupportLanguage(langId))
                    continue;

                if (systemLanguage == LangId.NONE && langId == selectedLanguage)
                {
                    systemLanguage = langId;
                }

                var nationalName = $"Scene_OptionPopup_Language_{langId}";
                // A language without its display-name string is left out. A second language with
                // the same display name is skipped, and the first one is kept.
                if (StringTable.Instance.TryGetItem(nationalName, out var korName))
                {
                    if (languageList.ContainsKey(korName))
                        continue;

                    languageList.Add(korName, langId);
                }
            }
        }

        _selectedLanguage.SetLanguage(systemLanguage, null);
        SetScrollviewDepth();
    }

    /// <summary>
    /// Puts the background panel one depth above the scroll view panel; scroll view depth 10 gives
    /// 11.
    /// </summary>
    void SetScrollviewDepth()
    {
        if (_scrollView == null)
            return;

        UIPanel _scrollViewPanel = _scrollView.GetComponent<UIPanel>();
        if (_scrollViewPanel != null)
        {
            _scollBackgroundPanel.depth = _scrollViewPanel.depth + 1;
        }
    }

    /// <summary>
    /// 언어리스트를 펼치는 버튼
    /// </summary>
    public void OnSelectedLanguageButton()
    {
        isShowLanguageList = true;
        // Each opening re-initializes the scroll view with the current list count so that
        // OnScrolling fills the rows.
        _scrollView.Initialization(languageList.Count, OnScrolling);
        AutoSelect();
        UpdateSelectMark();
    }

    /// <summary>
    /// 현재 선택중인 아이템이 중앙에 오도록 자동 정렬.
    /// </summary>
    private void AutoSelect()
    {
        string key = $"Scene_OptionPopup_Language_{selectedLanguage}";
        string korName = StringTable.Instance.GetItem(key);
        // With no list entry for the current language, the list scrolls to the middle row instead.
        if (!languageList.ContainsKey(korName))
        {
            _scrollView.AutoScroll(languageList.Count / 2);
            return;
        }

        int index = languageList.IndexOfKey(korName);

        // With more than 5 entries, the index is clamped to 2..Count-3. Example: with 8 entries,
        // index 6 becomes 5, and the lines below give 5+1-8 = -2. With 4 entries the index becomes
        // 2, giving 2+1-4 = -1.
        if (languageList.Count > 5)
        {
            if (index < 2)
                index = 2;
            else if (index > (languageList.Count - 3))
                index = languageList.Count - 3;
        }
        else
        {
            index = languageList.Count / 2;
        }

        index++; // index가 0부터 시작하니 인원수에 맞추기 위해 1 추가   
        index -= languageList.Count; // 시작 위치로 재조정(-indexcount)
        _scrollView.AutoScroll(index);
    }

    /// <summary>
    /// ScrollView 생성때 리스너로 전달해줌.
    /// </summary>
    private void OnScrolling(UIRecyclingListItem item, int index)
    {
        LanguageListItem toggle = item.GetComponent<LanguageListItem>();
        if (toggle == null)
            return;

        LangId langId = LangId.NONE;
        // index is the row position in the name-sorted list. A lookup that yields NONE leaves the
        // row unbound.
        string keyName = languageList.Keys[index];

        languageList.TryGetValue(keyName, out langId);

        if(langId != LangId.NONE)
            toggle.SetLanguage(langId, OnSelectLanguage);

        UpdateSelectMark();

    }

    /// <summary>
    /// Marks only the row whose language equals selectedLanguage. It reruns after each fill because
    /// rows are recycled.
    /// </summary>
    private void UpdateSelectMark()
    {
        var enumerator = _scrollView.Items.GetEnumerator();
        while (enumerator.MoveNext())
        {
            LanguageListItem toggle = enumerator.Current.GetComponent<LanguageListItem>();
            if (toggle == null)
                return;

            toggle.SetSelected(toggle.langId == selectedLanguage);
        }
    }

    /// <summary>
    /// 언어 선택 리스너.
    /// </summary>
    private void OnSelectLanguage(LanguageListItem selected)
    {
        if (selected == null)
            return;

        // The comparison is against the active language rather than selectedLanguage, so picking
        // the running language again just closes the list without a prompt.
        canSubmit = selected.langId != StringTable.Language;
        isShowLanguageList = false;
        OnChangeLanguage(selected);
    }

    /// <summary>
    /// 언어변경.
    /// </summary>
    public void OnChangeLanguage(LanguageListItem selected)
    {
        if (!canSubmit)
            return;

        var title = StringTable.Instance.GetItem("Popup_LanguagePackApplicationGuide_Title");
        var desc = StringTable.Instance.GetItem("Popup_LanguagePackApplicationGuide_Desc");

        // Cancel does nothing, so nothing is saved and the list stays closed. Only OK commits the
        // change.
        UIPopupUtil.ShowCommonPopup(title, desc, true, () =>
        {
            selectedLanguage = selected.langId;
            var key = $"Scene_OptionPopup_Language_{selected.langId}";
            string result = StringTable.Instance.GetItem(key);
            LangId sysLangid = LangId.NONE;
            // The header is updated by looking up the language's display name in the list; a
            // language not found there leaves the header unchanged.
            languageList.TryGetValue(result, out sysLangid);
            if (sysLangid != LangId.NONE)
            {
                this._selectedLanguage.SetLanguage(sysLangid, null);
            }

            // 언어 리소스 교체 필요
            ((BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>)StringTable.Instance).Release();

            // 변경 언어 전달
            MaldivesLocale.SelectLanguage(selectedLanguage);
            
            // 저장
            Champion.Util.Configuration.SetLanguage(selectedLanguage);

            // Restart
            if(Application.isPlaying)
                MaldivesUnityController.Instance.Restart();
        }, () =>
        {
        });
    }

    public void DisableLanguageList()
    {
        isShowLanguageList = false;
    }

    public void OnClose()
    {
        // Dropping the list makes the next Init rebuild it with the names of the language active
        // at that time.
        languageList = null;
    }
}
