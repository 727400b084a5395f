/*
 * Plays a sequence of NGUI tweeners on tweenTarget, started by the configured NGUI input trigger
 * or on enable. The entries in _tweenResources are templates: the first play of an index adds a
 * component of the same type to tweenTarget, copies the template's public fields into it by
 * reflection, and reuses it from then on. When an instance finishes, the index advances. In
 * Continuously style the next tween plays at once; in StepByStep style the code waits for another
 * Play call. After the last tween, without looping, callWhenFinished is sent to eventReceiver.
 * Start must run before Play, since it allocates the instance array.
 */
using UnityEngine;
using System;

public class TweenManager : MonoBehaviour
{
	public enum eAnimateStyle
	{
		Continuously,
		StepByStep,
	}

    public UITweener[]      _tweenResources;
    public GameObject       tweenTarget = null;
	public eAnimateStyle    _style = eAnimateStyle.Continuously;
    public AnimationOrTween.Trigger trigger = AnimationOrTween.Trigger.OnClick;
    public bool             _isLoop = false;
    public bool             _playOnAwake = false;
    public GameObject 	    eventReceiver = null;                    // 콜백을 받을 게임오브젝트.
    public string			callWhenFinished;

    public int curIndex { get { return animIndex; } }

	/// <summary>
	/// Keeps LateUpdate from autoplaying until Start has chosen tweenTarget and allocated the
	/// instances.
	/// </summary>
	bool mStarted = false;
    int animIndex = 0;
    bool update = false;

    protected UITweener[]  _tweenInstance = null;

	/// <summary>
	/// Initialize the object.
	/// </summary>
	void Start ()
	{
        mStarted = true;

        if( tweenTarget == null )
            tweenTarget = gameObject;

        Init();
	}

    void Init()
    {
        _tweenInstance = new UITweener[ _tweenResources.Length ];
    }

    /// <summary>
    /// Only sets a flag. The rewind to index 0 and the autoplay happen in the next LateUpdate,
    /// which on first enable comes after Start.
    /// </summary>
    void OnEnable() { update = true; }

    void LateUpdate()
    {
        if (mStarted && update)
        {
            update      = false;
            animIndex   = 0;

            if (_playOnAwake) Play();
        }
    }

    void OnHover( bool isOver )
    {
        if( enabled == false ) return;

        if( trigger == AnimationOrTween.Trigger.OnHover ||
            ( trigger == AnimationOrTween.Trigger.OnHoverTrue && isOver ) ||
            ( trigger == AnimationOrTween.Trigger.OnHoverFalse && !isOver ) )
            Play();
    }

    void OnPress( bool isPressed )
    {
        if( enabled == false ) return;

        if( trigger == AnimationOrTween.Trigger.OnPress ||
            ( trigger == AnimationOrTween.Trigger.OnPressTrue && isPressed ) ||
            ( trigger == AnimationOrTween.Trigger.OnPressFalse && !isPressed ) )
            Play();
    }

    void OnClick()
    {
        if (!enabled || trigger != AnimationOrTween.Trigger.OnClick) return;
        Play();
    }

    void OnDoubleClick()
    {
        if( enabled == false || trigger != AnimationOrTween.Trigger.OnDoubleClick) return;
        Play();
    }

    void OnSelect( bool isSelected )
    {
        if( enabled == false ) return;
        if( trigger == AnimationOrTween.Trigger.OnSelect ||
            ( trigger == AnimationOrTween.Trigger.OnSelectTrue && isSelected ) ||
            ( trigger == AnimationOrTween.Trigger.OnSelectFalse && !isSelected ) )
            Play();
    }

    void OnActivate( bool isActive )
    {
        if( enabled == false ) return;

        if( trigger == AnimationOrTween.Trigger.OnActivate ||
            ( trigger == AnimationOrTween.Trigger.OnActivateTrue && isActive ) ||
            ( trigger == AnimationOrTween.Trigger.OnActivateFalse && !isActive ) )
            Play();
    }

    /// <summary>
    /// _tweenResources의 인덱스 인자에 맞는 애니메이션을 재생합니다.
    /// </summary>
    /// <param name="index"></param>
    public void Play( int index )
    {
        // The index is clamped into the template range. With 3 templates, Play(5) plays index 2
        // and Play(-1) plays index 0.
        animIndex = Mathf.Clamp( index, 0, _tweenResources.Length - 1 );
        Play();
    }

    /// <summary>
    /// 애니메이션을 재생합니다.
    /// </summary>
    public void Play()
    {
        // Without looping, an index past the end stops here. With looping, this check is skipped.
        if( _isLoop == false && ( _tweenResources.Length <= animIndex ) )
            return;

        if( _tweenInstance == null ) return;

        // 복사
        if( _tweenInstance[ animIndex ] == null )
        {
            // The instance gets the template's concrete type, so the reflected field copy lines up
            // field for field.
            Type type = _tweenResources[ animIndex ].GetType();
            _tweenInstance[ animIndex ] = tweenTarget.AddComponent( type ) as UITweener;

            CopyComponent<UITweener>( ref _tweenResources[ animIndex ], ref _tweenInstance[ animIndex ] );
        }

        _tweenInstance[ animIndex ].enabled = true;
        
        // 이벤트 추가
        EventDelegate.Set( _tweenInstance[ animIndex ].onFinished, new EventDelegate.Callback( onAnimationFinishedEventDelegate ) );

        // Rewinding before Play(true) restarts the tween forward from its start, even if the
        // instance has already run.
        _tweenInstance[ animIndex ].ResetToBeginning();
        _tweenInstance[ animIndex ].Play( true );
    }
    
    /// <summary>
    /// animIndex is read when the tween finishes, so the callback passes whichever instance the
    /// current index points to.
    /// </summary>
    void onAnimationFinishedEventDelegate() { onAnimationFinished( _tweenInstance[ animIndex ] ); }

    /// <summary>
    /// 애니메이션을 다 재생했으면 다음번 애니메이션을 재생합니다.
    /// </summary>
    void onAnimationFinished( UITweener tweener )
    {
        // 다 재생했다면 여기끝. 없다면 다음 횟수 진행
        if( _isLoop == false && ( _tweenResources.Length - 1 <= animIndex ) )
        {
            // Without looping, finishing the last index ends the sequence: the tweener stays
            // enabled and the index is unchanged. SendMessage with DontRequireReceiver does not
            // complain when no method matches the name.
            if( eventReceiver != null )
                eventReceiver.SendMessage( callWhenFinished, SendMessageOptions.DontRequireReceiver );
            return;     
        }

        // 컨트롤 시점 애니메이션, 다음껄 끝내고 그다음꺼 재생
        tweener.enabled = false;

        // 다음 애니메이션 재생
        if( _tweenResources.Length - 1 > animIndex ) animIndex++;
        else if( _isLoop ) animIndex = 0;

        // By this point the finished tweener is disabled and the index has moved on or wrapped.
        // For example, with 3 looping tweens, index 2 wraps to 0. Continuously then plays at once;
        // StepByStep leaves that index ready for the next Play call.
        switch( _style )
        {
            // 애니메이션을 계속 재생
            case eAnimateStyle.Continuously: Play(); break;

            // 사용자가 스텝바이스텝으로 재생
            case eAnimateStyle.StepByStep: break;
        }
    }

    /// <summary>
    /// Copies only the public fields returned by GetFields, not properties. The ref parameters
    /// themselves are never reassigned.
    /// </summary>
    void CopyComponent<T>( ref T from, ref T to )
	{
		System.Reflection.FieldInfo[] info = from.GetType().GetFields();
		foreach( var inf in info )
			inf.SetValue( to, inf.GetValue( from ) );
    }
}
