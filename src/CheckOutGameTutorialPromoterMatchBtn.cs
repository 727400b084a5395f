/*
 * On wake, gives this GameObject to the out-game tutorial manager as the promoter match button, if
 * that manager exists.
 */
using UnityEngine;

public class CheckOutGameTutorialPromoterMatchBtn : MonoBehaviour
{
	public CheckOutGameTutorialPromoterMatchBtn()
    {

    }

	// Use this for initialization
	void Awake ()
    {
        if (MonoSingleton<OutGameTutorialManager>.instance != null)
        {
            MonoSingleton<OutGameTutorialManager>.instance.SetPromoterMatchBtn(gameObject);
        }
	}
}
