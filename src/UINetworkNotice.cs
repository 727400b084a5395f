/*
 * Sizes a notice bubble to the collider area around a target. SetNoticeInfo stores the target,
 * texture and url and then calls Refresh. Refresh needs the target to be set, because it reads the
 * target's game object to find the collider on it or its parents.
 */
using UnityEngine;

public class UINetworkNotice : MonoBehaviour
{
    #region ui

    [SerializeField] private string poolName;

    [SerializeField] private UISprite noticeSprite;

    [SerializeField] private UISprite backSprite;

    [SerializeField] private UILabel noticeText;
    #endregion
    #region field

    private MonoBehaviour target;
    private UITexture targetTexture;
    private string targetUrl;
    #endregion
    public void SetNoticeInfo(MonoBehaviour targetScript, UITexture targetTex, string url)
    {
        target = targetScript;
        targetTexture = targetTex;
        targetUrl = url;

        Refresh();
    }

    void OnEnable()
    {
        UIWidget widget = GetComponent<UIWidget>();

        // Forces the widget to redraw each time the notice is enabled.
        if (widget != null)
            widget.Invalidate(true);
    }
    
    void Refresh()
    {


        //notice parent object(align with)
        BoxCollider area = NGUITools.FindInParents<BoxCollider>(target.gameObject);


        UIWidget widget = GetComponent<UIWidget>();

        if (area != null && widget != null)
        {
            // The width is the collider's width minus 50, the text is clamped to that width and
            // the back sprite adds 20 in each direction. For example, a 300-wide area gives 250,
            // so 280-wide text becomes 250 wide and the back becomes 270.
            int maxWidth = (int)area.size.x -50;
            //set area size
            widget.width = maxWidth;
            widget.height = (int)area.size.y;

            noticeText.AssumeNaturalSize();

            noticeText.width = noticeText.width > maxWidth ? maxWidth : noticeText.width;

            backSprite.width = noticeText.width + 20;
            backSprite.height = noticeText.height + 20;
        }
    }

    public void OnNoticeClick()
    {

    }
}
