/*
 * A tab button that shows on or off objects for its checked state and reacts to NGUI input events.
 * Each handler checks enabled and the chosen trigger, then calls Send. Send runs onTrigger if it
 * is set; otherwise it sends functionName to a target object, or to that object and all of its
 * children.
 */
using System;
using UnityEngine;


[RequireComponent(typeof(BoxCollider))]
public class UITabButton : MonoBehaviour
{
    public enum Trigger
    {
        OnClick,
        OnMouseOver,
        OnMouseOut,
        OnPress,
        OnRelease,
        OnDoubleClick
    }
    [SerializeField] protected GameObject[] _tabOn;             // 탭 버튼 On 표시 타겟
    [SerializeField] protected GameObject[] _tabOff;            // 탭 버튼 Off 표시 타겟
    [SerializeField] protected UILabel[] _buttonText;
    public GameObject target;           // 메시지 전달 대상
    public string functionName;         // 호출될 함수 이름
    [HideInInspector]
    public Action onTrigger;
    public int tabID;
    public Trigger trigger = Trigger.OnClick; // 메시지 전달 조건
    public bool includeChildren = false; // 모든 자식 객체들 역시 메시지 전달할 것인지 여부
    protected bool mStarted = false;
    protected bool mHighlighted = false;

    protected bool _checked = false;
    /// <summary>
    /// Setting the value switches every _tabOn object to the new state and every _tabOff object to
    /// the opposite.
    /// </summary>
    public virtual bool isChecked
    {
        get { return _checked; }
        set
        {
            _checked = value;

            foreach (GameObject go in _tabOn)
                go.SetActive(_checked);

            foreach (GameObject go in _tabOff)
                go.SetActive(!_checked);
        }
    }


    protected void Start() { mStarted = true; }
    /// <summary>
    /// Re-reports hover only after Start and only if the button was highlighted, so a pointer that
    /// left while the button was disabled still fires an OnMouseOut trigger.
    /// </summary>
    protected void OnEnable() { if (mStarted && mHighlighted) OnHover(UICamera.IsHighlighted(gameObject)); }

    /// <summary>
    /// 이벤트 처리함수
    /// </summary>
    protected void OnHover(bool isOver)
    {
        if (enabled)
        {
            if ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))
            {
                Send();
            }
            // Recorded even when no trigger fires, so that OnEnable can use it.
            mHighlighted = isOver;
        }
    }

    protected void OnPress(bool isPressed)
    {
        if (enabled)
        {
            if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))
            {
                Send();
            }
        }
    }

    protected void OnClick()
    {
        if (enabled && trigger == Trigger.OnClick)
        {
            Send();
        }
    }

    protected void OnDoubleClick()
    {
        if (enabled && trigger == Trigger.OnDoubleClick)
        {
            Send();
        }
    }


    /// <summary>
    /// 함수 호출
    /// </summary>
    protected void Send()
    {
        // onTrigger takes precedence; when it is set, no message is sent.
        if (this.onTrigger != null)
        {
            this.onTrigger();
            return;
        }

        if (string.IsNullOrEmpty(functionName))
        {
            return;
        }

        // A missing target falls back to this button's own object, and the field keeps that value
        // afterwards.
        if (target == null)
        {
            target = gameObject;
        }

        if (includeChildren)
        {
            // GetComponentsInChildren includes target itself and, by default, only active
            // descendants; each one receives the message with this button's object as the
            // argument.
            Transform[] transforms = target.GetComponentsInChildren<Transform>();

            for (int i = 0, imax = transforms.Length; i < imax; ++i)
            {
                Transform t = transforms[i];
                t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void SetButtonText(string text)
    {
        if (_buttonText != null)
        {
            for (int i = 0; i < _buttonText.Length; i++)
            {
                _buttonText[i].text = text;
            }
        }

    }
}
