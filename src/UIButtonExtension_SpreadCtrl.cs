/*
 * Closes every spread button's children when a touch or click lands outside their sub buttons.
 * Awake gathers each HideChildren into one callback. Update fires that callback when the input
 * does not both hit NGUI UI and hover a sub button.
 */
using System;
using UnityEngine;


public class UIButtonExtension_SpreadCtrl : MonoBehaviour
{
    private Action _onTouchEventCallback;
    [SerializeField] private UIButtonExtension_Spread[] _SubButtons;

    private void Awake()
    {
        for (int i = 0; i < _SubButtons.Length; ++i)
        {
            if (_SubButtons[i] != null)
            {
                _onTouchEventCallback += _SubButtons[i].HideChildren;
            }
        }
    }
    bool CheckCollisionInSubBtns()
    {
        bool isHit = false;
        // Every button is checked without stopping at the first hit, so each one whose child is
        // hovered sets the shared lock.
        for (int i = 0; i < _SubButtons.Length; ++i)
        {
            if( _SubButtons[i] != null && _SubButtons[i].CheckCollisionInSubButton() )
            {
                isHit = true;
            }
        }

        return isHit;
    }

    private void Update()
    {
        if (Input.touchCount > 0)
        {
            // Acts only when the first touch ends; any touch that hits UI over a sub button keeps
            // the children open.
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                bool isClickAnyUi = false;
                foreach (var touch in Input.touches)
                {
                    if (UICamera.Raycast(touch.position) && CheckCollisionInSubBtns())
                    {
                        isClickAnyUi = true;
                    }
                }

                if( !isClickAnyUi )
                {
                    _onTouchEventCallback();
                }
            }
        }
        else if( Input.anyKeyDown )
        {
            // Without touches, any key or mouse button press is tested at the mouse position.
            bool isClickAnyUi = false;
            if (UICamera.Raycast(Input.mousePosition) && CheckCollisionInSubBtns())
            {
                isClickAnyUi = true;
            }

            if(!isClickAnyUi)
            {
                _onTouchEventCallback();
            }
        }
    }
}
