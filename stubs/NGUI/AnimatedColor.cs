// Stand-in for NGUI: AnimatedColor (a colour an animation drives, given to the object's widget each frame).
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class AnimatedColor : MonoBehaviour
{
    public Color color = Color.white;

    private UIWidget mWidget;

    private void OnEnable()
    {
        mWidget = GetComponent<UIWidget>();
        LateUpdate();
    }

    private void LateUpdate()
    {
        if (mWidget != null)
            mWidget.color = color;
    }
}
