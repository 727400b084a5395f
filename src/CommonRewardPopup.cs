/*
 * Shows a reward popup whose contents come from an Intent built by CreatePopupInfo. OnCreate fills
 * the labels, the reward texture and the OK and cancel handlers. For a gear reward with SENDMAIL
 * set to false, it instead hides the other objects and leaves the result to the glove effect path.
 * OnCreateCompleted then either fires the FSM "play" event or shows the glove result panel. The
 * isMail flag, set during OnCreate, links the two calls.
 */
using Marlboro.GameItem;
using Marlboro.StringTable;
using Marlboro.Xml;
using UnityEngine;
using Marlboro;
using Champion.UI;

public class CommonRewardPopup : UIPopupActivity
{
    [SerializeField]
    UILabel _title;
    [SerializeField]
    UILabel _name;
    [SerializeField]
    UILabel _desc;
    [SerializeField]
    UILabel _btnLabel;
    [SerializeField]
    UITexture _rewardTexture;
    [SerializeField]
    GameObject _beginEffectObject;

    [SerializeField]
    PlayMakerFSM _FSM;
    [SerializeField]
    GameObject _gloveEffetObjects;
    [SerializeField]
    GloveResult _resultPanel;

    [SerializeField]
    GameObject[] _anotherObjects;

    GameObject _beginEffect;

    CommonReward _reward;
    string title;

    bool isMail = true;

    /// <summary>
    /// Only non-empty strings and a non-null reward are stored, so missing values leave their keys
    /// absent from the Intent.
    /// </summary>
    public static PopupInfo CreatePopupInfo(string popupTitle, string popupDesc, string rewardName, CommonReward reward)
    {
        var it = new Intent();
        if (!string.IsNullOrEmpty(popupTitle))
            it["TITLE"] = popupTitle;
        if (!string.IsNullOrEmpty(popupDesc))
            it["DESC"] = popupDesc;
        if (!string.IsNullOrEmpty(rewardName))
            it["NAME"] = rewardName;
        if (reward != null)
            it["REWARD"] = reward;

        return new PopupInfo("CommonRewardPopup", it, true);
    }

    public override void OnCreate(Intent it)
    {
        title = (string)it["TITLE"];
        _reward = (CommonReward)it["REWARD"];
        // Without a reward there is nothing to display, so the popup manager is asked to close a
        // popup before any field is filled.
        if (_reward == null)
        {
            MonoSingleton<UIPopupManager>.instance.ClosePopup();
            return;
        }

        if (IsMainOptionType(_reward._rewardID))
        {
            if (it.Contains("SENDMAIL"))
            {
                isMail = (bool)it["SENDMAIL"];
                // For a direct gear grant, the texture, labels and OK and cancel handlers below
                // are skipped, and OnCreateCompleted shows the glove result instead.
                if(!isMail)
                {
                    foreach (var item in _anotherObjects)
                    {
                        item.SetActive(false);
                    }

                    return;
                }
                else
                    _gloveEffetObjects.SetActive(false);
            }
            else
                _gloveEffetObjects.SetActive(false);
        }
        else
            _gloveEffetObjects.SetActive(false);

        _rewardTexture.Set(_reward);
        _title.text = title;
        _name.text = (string)it["NAME"];
        _desc.text = (string)it["DESC"];
        _btnLabel.text = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Common_Popup_Button_Confirmation_Color",
            BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_Confirmation"));
        SetOnOK(it);
        SetOnCancel(it);

        if (it.Contains("EFFECTON"))
        {
            if ((bool)it["EFFECTON"])
            {
                // Created at most once per popup instance and kept in _beginEffect, so later
                // creation reuses it. It is parented to the popup at its local origin.
                if (_beginEffect == null)
                {
                    _beginEffect = GameObject.Instantiate(_beginEffectObject);
                    _beginEffect.transform.parent = this.transform;
                    _beginEffect.transform.localPosition = Vector3.zero;
                }

            }
        }


    }
    public override void OnClose()
    {
    }

    public override void OnCancel()
    {
    }

    bool IsMainOptionType(int id)
    {
        GameItemData gloveData = GameItemTable.Instance.GetItemData(id);
        if (gloveData == null || gloveData.category != GameItemCategory.GEAR)
            return false;

        return true;
    }


    public override void OnCreateCompleted()
    {

        base.OnCreateCompleted();

        // The else branch also runs when no FSM is assigned. It shows the glove result only if the
        // reward id is a gear in the item table.
        if (_FSM != null && isMail)
            _FSM.SendEvent("play");
        else
        {
            var glove = GameItemTable.Instance.GetGear(_reward._rewardID);
            if (glove == null)
                return;

            _gloveEffetObjects.SetActive(true);

            _resultPanel.Init(title, null, true, _reward._rewardID);
        }
    }
}
