/*
 * Fills a price-and-confirm popup from Intent keys: a price icon and amount, a title, a
 * description, a button label and callbacks. Whether a price is given decides the layout. With a
 * price, the label goes to the left button and the price object stays visible. Without one, the
 * centred button is shown instead. Tapping the button runs the stored callback.
 */
using UnityEngine;

public class CommonRequireResourcePopup : UIPopupActivity
{
    [SerializeField] UILabel _price;
    [SerializeField] UISprite _priceType;
    [SerializeField] UILabelHelper _desc;

    [SerializeField] UILabelHelper _title;

    [SerializeField] UILabelHelper _labelBtnLeft;
    [SerializeField] UILabelHelper _labelBtnCenter;

    [SerializeField] GameObject _priceObj;

    public System.Action _btnCallback;

    public override void OnCreate(Intent it)
    {
        // Ends up true only when a "Price" key exists, because the price check below overwrites
        // whatever the "PriceType" check set. It then decides which button gets the label and
        // which objects are active.
        bool ret = false;

        if (it.Contains("PriceType"))
        {
            string s = it["PriceType"] as string;

            string iconName = MarlboroExtension.GetPriceIconName(s);
            _priceType.spriteName = iconName;
            
            ret = true;
        }
        else
            ret = false;


        if (it.Contains("Price"))
        {
            string s = it["Price"] as string;
            
            if (s != null)
            {
                _price.text = s;
            }
            
            ret = true;
        }
        else
            ret = false;


        if (it.Contains("Title"))
        {
            var str = it["Title"] as string;
            if (str != null)
            {
                _title.Text = str;
            }
        }


        if (it.Contains("Desc"))
        {
            var str = it["Desc"] as string;
            if (str != null)
            {
                _desc.Text = str;
            }
        }


        if (it.Contains("BtnLabel"))
        {
            string s = it["BtnLabel"] as string;

            if (s != null)
            {
                // When a price is shown the label goes on the left button; otherwise it goes on
                // the centred one, which is activated at the end.
                if (ret)
                {
                    _labelBtnLeft.DoRefresh(s);
                }
                else
                {
                    _labelBtnCenter.DoRefresh(s);
                }
            }

        }

        if (it.Contains("Callback"))
        {
            System.Action action = it["Callback"] as System.Action;
            if (action != null)
            {
                _btnCallback = action;
            }
        }


        if(it.Contains("OnCancel"))
        {
            var onCancel = it["OnCancel"] as System.Action;

            _onCancel = delegate ()
            {
                onCancel();
            };
        }

        _priceObj.SetActive(ret);
        _labelBtnCenter.gameObject.SetActive(!ret);
	}


    /// <summary>
    /// Does nothing unless a "Callback" key supplied a non-null action.
    /// </summary>
    public void OnClickBtn()
    {
        if (_btnCallback != null)
        {
            _btnCallback();
        }
    }


    public override void OnClose()
	{
	}
}
