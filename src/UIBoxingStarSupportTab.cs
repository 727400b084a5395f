/*
 * Fills the support tab. On entry it shows the logged-in UID in the account label, hides the
 * coupon popup, sets the domestic toggle and re-lays out the button grid. For a review build it
 * also hides the listed objects and repositions their table. Button handlers copy the UID or open
 * the terms popup, the support web view, the coupon popup or the community URL.
 */
using MaldivesUnity;
using Marlboro.StringTable;
using Marlboro.Xml;
using UnityEngine;

public class UIBoxingStarSupportTab : UITabActivity
{
    [SerializeField] UILabel accountIdText;
    [SerializeField] GameObject couponPopupObj;

    [SerializeField] GameObject[] hidesOnReview;
    [SerializeField] UITable tableHides;

    [SerializeField] GameObject couponButton;
    [SerializeField] UIGrid buttonGrid;
    [SerializeField] UIToggle isDomesticToggle;

    bool guestLogin { get { return GameService.isGuest; } }
    string loginUID { get { return PCDataManager.instance.UID; } }

    #region Tab Callback
    public override void OnEnterPanel()
    {
        UpdateAccountIdLabel();

        couponPopupObj.SetActive(false);
        couponButton.SetActive(true);
        isDomesticToggle.value = MaldivesNative.IsDomestic();
        // The grid is laid out again after the coupon button is forced active.
        buttonGrid.repositionNow = true;

        if (NorveVan.NorveVanHelper.IsReveiwVersion)
        {
            if (hidesOnReview != null)
            {
                foreach (var go in hidesOnReview)
                {
                    if (go != null)
                        go.SetActive(false);
                }
            }

            if (tableHides != null)
                tableHides.Reposition();
        }
    }

    void UpdateAccountIdLabel()
    {
        if (accountIdText != null)
        {
            accountIdText.text = StringTable.Instance.Format("OptionPopup_Support_AccId_Value", loginUID);
        }
    }

    public void OnCopy()
    {
        // Copies the raw UID rather than the formatted label text.
        ClipboardBinding.SetMessage(loginUID);
    }

    public void OnTerms()
    {
        UIPopupUtil.ShowPopup("UITermsPopup", null, true);
    }

    public void OnSupport()
    {
        // The support URL is built from both the UID and the user name.
        string url = NorveVan.NorveVanClient.GetCsUrl(loginUID, PCDataManager.instance.userName);
        UIPopupUtil.ShowWebviewPopup(url);
    }

    public void OnNotice()
    {
    }

    public void OnCoupon()
    {
        couponPopupObj.SetActive(true);
    }


    public void OnCloseCoupon()
    {
        couponPopupObj.SetActive(false);
    }

    public void OnCommunity()
    {
        var communityURL = StringTable.Instance.GetItem("OptionPopup_Community_Url");
        // An empty URL, or the literal value Test, shows an error toast instead of opening the
        // browser.
        if (string.IsNullOrEmpty(communityURL) || communityURL == "Test")
        {
            var toast = Champion.UI.Toast.Create(StringTable.Instance.GetItem("OptionPopup_Community_ErrorToast"));
            toast.Show();
        }
        else
        {
            Application.OpenURL(communityURL);
        }
    }


    public void OnCredit()
    {
    }

    public override void OnLeavePanel() { }
    public override void OnClose() { }
    #endregion Tab Callback
}
