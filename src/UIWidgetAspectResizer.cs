/*
 * Once at Start, resets the aspect ratio of the widget on this object if it is a sprite or
 * texture; other widget kinds are left alone.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class UIWidgetAspectResizer : MonoBehaviour
{
    [SerializeField]
    private UIWidget target;

    void Awake()
    {
        // Awake fills an unassigned target from the same GameObject, so Start can rely on it.
        if (target == null)
        {
            target = GetComponent<UIWidget>();
        }
    }

    void Start()
    {
        if (target == null)
        {
            return;
        }

        if (target is UISprite)
        {
            UISprite sprite = target as UISprite;
            DoResize(sprite);
        }
        else if (target is UITexture)
        {
            UITexture texture = target as UITexture;
            DoResize(texture);
        }
    }

    void DoResize(UISprite sprite)
    {
        sprite.ResetAspectRatio();
    }

    void DoResize(UITexture texture)
    {
        texture.ResetAspectRatio();
    }
}
