/*
 * Sets the listed objects active only for domestic users, and opens the cancellation policy page
 * in a web view popup when the detail button is clicked.
 */
using System.Collections.Generic;
using UnityEngine;

public class UICancelInfo : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> hideObjects;

    [SerializeField]
    private string url = "http://agreement.example/policy/common/ko/cancel.html";


    private void Awake()
    {
        bool isDomestic = MaldivesNative.IsDomestic();

        for (int i = 0; i < hideObjects.Count; i++)
            hideObjects[i].SetActive(isDomestic);
    }

    public void OnDetailButtonClick()
    {
        UIPopupUtil.ShowWebviewPopup(url);
    }
}
