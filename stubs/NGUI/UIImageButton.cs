// Stand-in for NGUI: UIImageButton (a button drawn by sprites: the target sprite shows the normal, hover, pressed or
// disabled sprite by the touch and by whether its collider is on; no collider counts as on).
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
    public UISprite target;
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;
    public bool pixelSnap = false;

    public bool isEnabled
    {
        get
        {
            Collider col = GetComponent<Collider>();
            return col == null || col.enabled;
        }
        set
        {
            Collider col = GetComponent<Collider>();
            if (col == null)
                return;
            if (col.enabled != value)
            {
                col.enabled = value;
                UpdateImage();
            }
        }
    }

    private void OnEnable()
    {
        if (target == null)
            target = GetComponentInChildren<UISprite>();
        UpdateImage();
    }

    private void UpdateImage()
    {
        if (target != null)
        {
            if (isEnabled)
                SetSprite(UICamera.IsHighlighted(gameObject) ? hoverSprite : normalSprite);
            else
                SetSprite(disabledSprite);
        }
    }

    private void OnHover(bool isOver)
    {
        if (isEnabled && target != null)
            SetSprite(isOver ? hoverSprite : normalSprite);
    }

    private void OnPress(bool pressed)
    {
        if (pressed)
            SetSprite(pressedSprite);
        else
            UpdateImage();
    }

    private void SetSprite(string sprite)
    {
        if (target == null || target.atlas == null || target.atlas.GetSprite(sprite) == null)
            return;
        target.spriteName = sprite;
        if (pixelSnap)
            target.MakePixelPerfect();
    }
}
