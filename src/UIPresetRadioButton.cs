/*
 * A preset tab radio button that shows the on or off tab sprite and a localized, color-formatted
 * preset name whenever its checked state changes. OnChanged refreshes both of these, and for a
 * checked locked preset it opens a purchase-guide popup.
 */
using UnityEngine;
using Marlboro;
using Marlboro.Xml;
using Marlboro.StringTable;

public class UIPresetRadioButton : RadioButton
{
    [SerializeField]
    private GameObject lockObject;

	[SerializeField]
    private UISprite activeSprite;

	[SerializeField]
    private UILabelHelper buttonName;
	[SerializeField]
    private UILabelHelper _disableButtonName;

	[SerializeField]
    private string activeSpriteName = "TCH_ShopGUI_frm_btn_ShopTab_On";
	[SerializeField]
    private string deactiveSpriteName = "TCH_ShopGUI_frm_btn_ShopTab_Off";

	/// <summary>
	/// Returns false, so OnChanged shows the normal name label, hides the lock object and opens no
	/// popup.
	/// </summary>
	[System.Obsolete("당분간 잠긴 프리셋은 없습니다.")]
    private bool isLocked
    {
        get
        { 
            return false;
        }
    }

    public override void Init(int id, GameObject sendTarget)
    {
        base.Init(id, sendTarget);
    }

    protected override void OnChanged()
    {
        // The label toggles share this check, so the two name labels switch only when a lock
        // object is assigned.
        if (lockObject != null)
        {
            lockObject.SetActive(isLocked);
            _disableButtonName.gameObject.SetActive(isLocked);
            buttonName.gameObject.SetActive(!isLocked);
        }

        RefreshLabel();
        RefreshSprite();

        if (isChecked && isLocked)
        {
            Intent pramas = new Intent();
            pramas.AddIntentData("TITLE", StringTable.Instance.GetItem("Popup_ProfilePresetPurchaseGuide_Title"));
            pramas.AddIntentData("CONTENTS", StringTable.Instance.GetItem("Popup_ProfilePresetPurchaseGuide_Desc"));
            pramas.AddIntentData("ON_OK_NAME", StringTable.Instance.GetItem("Popup_ProfilePresetPurchaseGuide_Button_GoToPurchase"));
            pramas.AddIntentData("POPUP_TYPE", CommonPopupType.OK_CANCEL);
            UIPopupUtil.ShowCommonPopup(pramas, true);
        }
    }

    protected void RefreshLabel()
    {
        if (isLocked == true)
        {
            // The preset title key is built from the button id, so ID 2 reads
            // "Common_PresetIdx_2".
            string title = StringTable.Instance.GetItem(string.Format("Common_PresetIdx_{0}", ID));
            _disableButtonName.Text = StringTable.Instance.Format("Scene_Skill_PresetButton_LockColor", title);
            return;
        }

        // Checked and unchecked buttons wrap the same preset name in different color formats.
        string targetName = isChecked ? "Scene_Skill_PresetButton_ActiveColor" : "Scene_Skill_PresetButton_DeActiveColor";
        string name = StringTable.Instance.GetItem(string.Format("Common_PresetIdx_{0}", ID));
        buttonName.Text = StringTable.Instance.Format(targetName, name);
    }

    protected void RefreshSprite()
    {
        string imageName = isChecked ? activeSpriteName : deactiveSpriteName;
        activeSprite.spriteName = imageName;
    }
}
