/*
 * An NGUI button that swaps its target sprite between normal, pressed, disabled and
 * disabled-pressed names, and picks the click sound name from its enabled state. A click runs
 * either the onEnable or the onDisable delegate list. If Awake finds a UIButtonColor on the same
 * object, all of this logic is skipped and isEnabled is forwarded to that component instead.
 * OnEnable fills in a missing sprite or audio reference and applies the current state.
 */
using UnityEngine;
using System.Collections.Generic;


[AddComponentMenu("NGUI Extension/UI/TC Image Button")]
[RequireComponent(typeof(BoxCollider), typeof(UIPlayAudioToolkit))]
public class TCImageButton : MonoBehaviour
{
    /// <summary>
    /// Set to this button only while its click delegates run, then reset to null.
    /// </summary>
    public static TCImageButton current;

    public UISprite target;
    public string normalSprite;
    public string pressedSprite;
    public string disabledSprite;
    public string disablePressedSprite;
    public string _enableClickSoundName;
    public string _disableClickSoundName;

    public Animation _disableAnimation;

    
    
    public List<EventDelegate> onEnable = new List<EventDelegate>();
    public List<EventDelegate> onDisable = new List<EventDelegate>();

    /// <summary>
    /// Holds the enabled state only when no UIButtonColor was found.
    /// </summary>
    bool _isEnabled = true;
    UIPlayAudioToolkit _audio;

    UIButtonColor button;

    #region UIButtonColor support

    void Awake()
    {
        button = GetComponent<UIButtonColor>();
    }

    /// <summary>
    /// This is true when Awake found a UIButtonColor. Awake runs before OnEnable, so the checks
    /// there already see it.
    /// </summary>
    private bool isReplaced
    {
        get { return button != null; }
    }

    /// <summary>
    /// Whether the button is currently enabled.
    /// </summary>

    public bool isEnabled
    {
        get
        {
            if (button != null) return button.isEnabled;
            return _isEnabled;
        }
        // With a UIButtonColor the value is only forwarded. The sprite and sound are refreshed
        // only in this component's own mode.
        set
        {
            if (button != null)
            {
                button.isEnabled = value;
            }
            else
            {
                _isEnabled = value;
                UpdateImage();
                UpdateSound();
            }
        }
    }

    #endregion

    void OnEnable()
    {
        if ( isReplaced == false )
        {
            if ( target == null )
            {
                target = GetComponentInChildren<UISprite>();
            }

            if (_audio == null)
            {
                _audio = GetComponent<UIPlayAudioToolkit>();
            }
            
            UpdateImage();
            UpdateSound();
        }
    }

    /// <summary>
    /// In the editor, any empty sprite name defaults to the target's current sprite name. A state
    /// left unset then shows the same sprite instead of failing in SetSprite.
    /// </summary>
    void OnValidate()
    {
        if ( isReplaced == false )
        {
            if ( target != null )
            {
                if ( string.IsNullOrEmpty( normalSprite ) )
                {
                    normalSprite = target.spriteName;
                }

                if ( string.IsNullOrEmpty( pressedSprite ) )
                {
                    pressedSprite = target.spriteName;
                }

                if ( string.IsNullOrEmpty( disabledSprite ) )
                {
                    disabledSprite = target.spriteName;
                }

                if ( string.IsNullOrEmpty( disablePressedSprite ) )
                {
                    disablePressedSprite = target.spriteName;
                }
            }
        }
    }

    void UpdateSound()
    {
        if ( isReplaced == false )
        {
            if (_audio != null)
            {
                _audio.audioName = isEnabled ? _enableClickSoundName : _disableClickSoundName;
            }
        }
    }

    void UpdateImage()
    {
        if ( isReplaced == false )
        {
            if ( target != null )
            {
                if ( isEnabled )
                    SetSprite( normalSprite );
                else
                    SetSprite( disabledSprite );
            }
        }
    }

    /// <summary>
    /// Pressing shows the pressed variant that matches the enabled state; releasing restores the
    /// normal or disabled sprite through UpdateImage.
    /// </summary>
    void OnPress( bool pressed )
    {
        if ( isReplaced == false )
        {
            if ( pressed )
                SetSprite( isEnabled ? pressedSprite : disablePressedSprite );
            else
                UpdateImage();
        }
    }

    void OnClick()
    {
        if ( isReplaced == false )
        {
            current = this;
            if ( isEnabled )
            {
                EventDelegate.Execute( onEnable );
            }
            else
            {
                EventDelegate.Execute( onDisable );
                // A disabled click plays the disable animation after the onDisable delegates have
                // run.
                ShowDisableAnimation();
            }
            current = null;
        }
    }

    /// <summary>
    /// Names missing from the atlas are ignored and the previous sprite stays. For example, a
    /// misspelled pressedSprite leaves the normal sprite showing while pressed.
    /// </summary>
    void SetSprite( string sprite )
    {
        if ( target == null ||
            target.atlas == null ||
            target.atlas.GetSprite( sprite ) == null )
            return;

        target.spriteName = sprite;
    }


    void ShowDisableAnimation()
    {
        if (_disableAnimation != null)
        {
            _disableAnimation.Play();
        }
    }
}
