/*
 * Shrinks _container to _pressScale while it is pressed and sets it to unit scale on release,
 * which overwrites any other scale the container had.
 */
using UnityEngine;

public class UIPressScaleAnimControl : MonoBehaviour
{
    [SerializeField]
    protected Transform _container;

    [SerializeField]
    protected Vector3 _pressScale = new Vector3(0.9f, 0.9f, 1f);

    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            _container.localScale = _pressScale;
        }
        else
        {
            _container.localScale = Vector3.one;
        }
    }
}
